/*
 * Lets the player pick one majin for composition, either the base or a part donor. Init wires the
 * buttons, caches the open animation's clip, clears any selection and builds the list that matches
 * the panel type. Tapping an icon moves a single checkmark and enables confirm. Confirm writes the
 * pick to Screen_Majin_Comp's shared instance, plays the animation backwards, runs the stored
 * callback and destroys the panel. Close does the same without saving or calling back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_CompSelectBase : UIBase {
	
	public UITable m_Table;
	public GameObject m_labNoMajin;
	public GameObject m_prfMajinList;

	
	private Animation m_animation;
	private string m_animClipName;
	
	private UIButton m_btnConfirm;				// 決定ボタンオブジェクト
	private MajinListItem m_selectMajin;
	private List<GameObject> m_listMajin = new List<GameObject>();	// マジンアイコン表示リスト
	private ECompSelectType m_panelType;		// このパネルで何を選択するのかを決める　ベースマジンか　部品かどちらを選択するか
	private System.Action m_actionPostSelect;	// このパネルが閉じた後の処理
	
	/// <summary>
	/// 初期化.
	/// 　ベースマジンの時とパーツの時で分ける。
	/// </summary>
	public void Init(ECompSelectType type,Majin selectMajin,GameDefine.EMajinPart selectPart,System.Action action ){
		m_panelType = type;
		m_actionPostSelect = action;
		
		m_btnConfirm = GetScript<UIButton>( "Btn_confirm" );
		EventDelegate.Add( m_btnConfirm.onClick, DidTapConfirm );
		EventDelegate.Add( GetScript<UIButton>( "Btn_close" ).onClick, DidTapClose );
		m_animation = GetScript<Animation>( "anime_01" );
		m_animClipName = m_animation.clip.name;

		m_selectMajin = null;
		// Confirm stays disabled until SelectMajinIcon runs, so DidTapConfirm normally has a
		// selection.
		m_btnConfirm.isEnabled = false;
		
		m_labNoMajin.SetActive(false);
		
		if( type == ECompSelectType.eBase ){
			SetBaseMajinList( selectMajin );
		}
		else{
			SetBuiMajinList( selectMajin, selectPart );
		}
	}

	
	/// <summary>
	/// ベースマジンリスト作成
	/// </summary>
	/// <param name="selectMajin">Select majin.</param>
	private void SetBaseMajinList( Majin selectMajin ){
		// Lists every deck majin. The one whose Acquisition equals selectMajin's starts checked,
		// which also enables confirm.
		foreach( Majin majin in GameStateManager.UserData.m_deckBuilder.majinList ){
			GameObject prefab = GameObject.Instantiate( m_prfMajinList ) as GameObject;
			foreach( UIWidget w in prefab.GetComponentsInChildren<UIWidget>() ){
				w.gameObject.layer = LayerMask.NameToLayer("UISystem");
			}
			prefab.transform.parent = m_Table.gameObject.transform;
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = Vector3.zero;
			
			MajinListItem listItem = prefab.GetComponent<MajinListItem>();
			listItem.SetParam( majin );
			EventDelegate eventDelegate = new EventDelegate(this,"DidTapMajinIcon");
			eventDelegate.parameters[0].obj = prefab;
			UIButton btn = prefab.GetComponent<UIButton>();
			btn.onClick.Add( eventDelegate );
			btn.gameObject.layer = LayerMask.NameToLayer("UISystem");

			m_listMajin.Add(prefab);
			if( selectMajin != null && selectMajin.Acquisition == majin.Acquisition ){
				SelectMajinIcon( prefab );
			}
		}
		
		// The table lays the items out on its next update instead of at the zero positions set
		// above.
		m_Table.repositionNow = true;
		
		// ベースにできるマジンがいない
		if( m_listMajin.Count <= 0 ){
			m_labNoMajin.SetActive(true);
		}
	}
	
	/// <summary>
	/// パーツ選択用のマジンリスト作成
	///   パーツ選択時は、ベースマジンと同じマジン種で、同じレアリティかつ最大レベルの部品を持つマジンのみ表示される
	/// </summary>
	/// <param name="selectMajin">Select majin.</param>
	/// <param name="selectPart">Select part.</param>
	private void SetBuiMajinList( Majin selectMajin, GameDefine.EMajinPart selectPart ){

		// The base majin's part in the chosen slot sets the rarity every donor must match.
		MajinParts basePart = selectMajin.MajinPartsArray[(int)selectPart];
		
		MajinParts camparePart = null;
		// The donor already chosen on the composition screen, used to re-check its icon.
		Majin selectedMajin = Screen_Majin_Comp.SharedInstance.GetBuiMajin();
		
		// デッキに搭載しているマジンのみ表示
		foreach( Majin majin in GameStateManager.UserData.m_deckBuilder.majinList ){
			// Skips other majin types and the base majin itself (same Acquisition).
			if( majin.Type != selectMajin.Type 
			   || majin.Acquisition == selectMajin.Acquisition ){
				continue;
			}
			// 合成ベースマジンと同じマジン種であり、部品タイプであるマジンのみ
			camparePart = majin.MajinPartsArray[(int)selectPart];
			// A donor must have the part, with the base part's rarity and at its level limit; for
			// example, a part at Lv 9 with LvLimit 10 is left out.
			if( camparePart == null 
			   || camparePart.Rarity != basePart.Rarity
			   || camparePart.Lv != camparePart.LvLimit ){
				continue;
			}
			GameObject prefab = GameObject.Instantiate( m_prfMajinList ) as GameObject;
			foreach( UIWidget w in prefab.GetComponentsInChildren<UIWidget>() ){
				w.gameObject.layer = LayerMask.NameToLayer("UISystem");
			}
			prefab.transform.parent = m_Table.gameObject.transform;
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = Vector3.zero;
			
			MajinListItem majinItem = prefab.GetComponent<MajinListItem>();
			majinItem.SetParam( majin );
			EventDelegate eventDelegate = new EventDelegate(this,"DidTapMajinIcon");
			eventDelegate.parameters[0].obj = prefab;
			UIButton btn = prefab.GetComponent<UIButton>();
			btn.onClick.Add( eventDelegate );
			btn.gameObject.layer = LayerMask.NameToLayer("UISystem");
			
			m_listMajin.Add(prefab);
			if( selectedMajin != null && selectedMajin.Acquisition == majin.Acquisition ){
				SelectMajinIcon( prefab );
			}
		}
		
		m_Table.repositionNow = true;
		
		// 選択部品を搭載しているマジンがいない
		if( m_listMajin.Count <= 0 ){
			m_labNoMajin.SetActive(true);
		}
	}
	
	/// <summary>
	/// マジンを選択
	/// </summary>
	/// <param name="obj">Object.</param>
	private void DidTapMajinIcon( GameObject obj ){
		SelectMajinIcon( obj );
	}
	
	/// <summary>
	/// 選択したマジンの情報を保持
	///   決定ボタンをタップ可にして、現在選択中のマジンにチェックマークを付け、違うマジンは外す
	/// </summary>
	private void SelectMajinIcon( GameObject obj ){
		// 過去に選択したら
		if( m_selectMajin != null ){
			// チェックマーク非表示
			m_selectMajin.gameObject.transform.FindChild( MajinRearrangeManager.CHECK_MARK ).gameObject.SetActive(false);
		}
		// チェックマーク表示
		obj.transform.FindChild( MajinRearrangeManager.CHECK_MARK ).gameObject.SetActive(true);
		
		// 決定ボタンを有効にする
		m_btnConfirm.isEnabled = true;
		// 選択したアイコン保存
		m_selectMajin = obj.GetComponent<MajinListItem>();
	}
	
	private void DidTapConfirm(){
		if( m_selectMajin != null ){
			// 選択データを保存しておく　パネル画面は参照するのみなので。
			if( m_panelType == ECompSelectType.eBase ){
				Screen_Majin_Comp.SharedInstance.SetBaseMajin( m_selectMajin.MajinInfo );
			}
			else{
				Screen_Majin_Comp.SharedInstance.SetBuiMajin( m_selectMajin.MajinInfo );
			}
		}
		StartCoroutine( OnClosePanel(m_actionPostSelect) );
	}

	private void DidTapClose(){
		StartCoroutine( OnClosePanel(null) );
	}
	
	private IEnumerator OnClosePanel( System.Action action ){
		// Starting at the clip's end with speed -1 plays the opening animation backwards as the
		// closing effect.
		m_animation[m_animClipName].time = m_animation.clip.length;
		m_animation[m_animClipName].speed = -1f;
		m_animation.Play();
		// Yields once per frame until playback ends, so the callback and Destroy wait for the
		// animation.
		while( m_animation.isPlaying ){
			yield return true;
		}
		if( action != null ){
			action();
		}

		// The callback runs first, while the panel still exists.
		Destroy( this.gameObject );
	}
}
