/*
 * Lets the player choose which part of the base majin to compose. Init walks part slots 1 to 6,
 * pairing each with a button name in cPartsSelectBtnTbl. For slots the base majin's type allows,
 * it shows the part's info and enables the button only when the part exists, is not limit-broken
 * and is at its level limit. A tap stores the matching slot in Screen_Majin_Comp.SelectPart, then
 * the panel reverses its animation, runs the callback and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class Panel_CompSelectPart : UIBase {
	public GameObject m_prfPartSelectInfo;
	
	private Animation m_animation;
	private string m_animClipName;
	private System.Action m_actionPostSelect;

	/// <summary>
	/// Entry i belongs to part slot i + 1, so "btn_04" at index 0 is slot 1; Init and DidTapPart
	/// both depend on this order.
	/// </summary>
	private readonly string[] cPartsSelectBtnTbl = new string[]{
		"btn_04",	// 足
		"btn_05",	// 右腕
		"btn_03",	// 後足
		"btn_01",	// 前足
		"btn_02",	// 左腕
		"btn_06",	// 羽
	};
	
	private readonly string cHaichiPartInfo = "haichi__majin_parts_info";
	
	/// <summary>
	/// パーツ情報設定
	/// </summary>
	/// <param name="part">この設定データ.</param>
	/// <param name="parent">座標としての親.</param>
	private void SetPartBoxSelectInfo( MajinParts part, GameObject parent ){
		if( part == null ){
			DeletePartBoxSelectInfo( parent );
			return;
		}
		GameObject prefab = GameObject.Instantiate( m_prfPartSelectInfo ) as GameObject;
		// Setting the parent keeps the world position, so the prefab's own local position is saved
		// and restored after reparenting.
		Vector3 p = prefab.transform.localPosition;
		prefab.transform.parent = parent.transform;
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localPosition = p;
		
		MajinPartInfoItem info = prefab.GetComponent<MajinPartInfoItem>();
		info.SetPartInfo( part );
	}
	
	private void DeletePartBoxSelectInfo( GameObject parent ){
		foreach( Transform t in parent.transform ){
			GameObject.Destroy( t.gameObject );
		}
	}
	
	public void Init( System.Action action ){

		// 閉じるボタン
		EventDelegate.Add( GetScript<UIButton>( "Btn_close" ).onClick, DidTapClose );
		m_animation = GetScript<Animation>( "anime_02" );
		m_animClipName = m_animation.clip.name;
		// ベースマジン取得
		Majin baseMajin = Screen_Majin_Comp.SharedInstance.GetBaseMajin();
		
		UIButton btn;
		
		if( baseMajin != null ){
			
			MajinParts part = null;

			// Part slots 1 through 6; slot 0 is not offered.
			for( int i=1; i<7; ++i ){
				bool enable = false;	// ボタン無効
				btn = GetScript<UIButton>(cPartsSelectBtnTbl[i-1]);
				
				// 部品情報表示先取得
				GameObject partInfoObj=null;
				
				// 表示親検索
				foreach( Transform t in btn.transform.parent ){
					if( t.name == cHaichiPartInfo ){
						partInfoObj = t.gameObject;
						break;
					}
				}
				
				// Slots the majin type cannot carry get no info box and stay disabled.
				if( GameDefine.cEnableSetPartTbl[(int)baseMajin.Type,i] ){
					// マジンパーツ取得
					part = baseMajin.MajinPartsArray[i];
					// 取得したマジンのパーツ情報を設定
					SetPartBoxSelectInfo( part, partInfoObj );
					// マジンが存在し、リミットブレイク済みでなく、レベルが最大であったらボタン有効
					enable = ( part != null && !part.IsLimitBreak && part.Lv == part.LvLimit );
				}
				else{
					DeletePartBoxSelectInfo( partInfoObj );
				}
				
				btn.isEnabled = enable;
				
				EventDelegate ed = new EventDelegate( this, "DidTapPart" );
				ed.parameters[0].obj = btn.gameObject;
				btn.onClick.Add( ed );
			}
		}
		m_actionPostSelect = action;
	}

	
	private void DidTapPart( GameObject obj ){
		for( int i = 0; i < cPartsSelectBtnTbl.Length; ++i ){
			if( cPartsSelectBtnTbl[i] == obj.name ){
				// Reverses the table mapping: a button found at index i selects slot i + 1.
				Screen_Majin_Comp.SharedInstance.SelectPart = (GameDefine.EMajinPart)(i+1);
				break;
			}
		}

		StartCoroutine( OnClosePanel(m_actionPostSelect) );
	}

	private void DidTapClose(){
		// アクション関数返却なし
		StartCoroutine( OnClosePanel(null) );
	}
	
	private IEnumerator OnClosePanel( System.Action action ){
		m_animation[ m_animClipName ].time = m_animation.clip.length;
		m_animation[ m_animClipName ].speed = -1f;
		m_animation.Play ();
		while(m_animation.isPlaying){
			yield return true;
		}
		
		if( action != null ){
			action();
		}
		
		Destroy( this.gameObject );
	}
}
