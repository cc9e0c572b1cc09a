/*
 * Runs the majin sell screen. Start builds a three-column grid of the deck's majins, and each
 * click toggles a checkmark (up to SELL_MAJIN_MAX) and refreshes the projected gain and four
 * material rows. Checked state lives only in each tagged item's "Checkmark" child, so every step
 * re-reads it with a tag search instead of keeping a list. The calls go in order: OnSellConfirm
 * copies the checked items into popup 1 and stores their count. OnPopup1Ok then shows popup 2,
 * adds materials scaled by that count and removes the checked majins from the deck. Last,
 * OnPopup2Ok rebuilds the grid and clears the material rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MajinSellManager : MonoBehaviour
{
	private const string LISTITEM09 = "listitem_09_";
	private const string LISTITEM16 = "listitem_16_";
	private const string LISTITEM16_ROOT = "table___listitem_16_get_material";
	private const string POPUP_DATA_ROOT = "Data";
	private const string POPUP2_DATA_NAME = "listitem_16_get_material";
	private const string MAJIN_ICON_NAME = "icon_majin_";
	private const string MAJIN_RARITY_NAME = "icon_rarity_";
	/// <summary>
	/// CreateMajinItemList puts this tag on every grid item, and the tag searches below use it to
	/// find them. Clones made from those items carry the tag too.
	/// </summary>
	private const string MAJIN_LIST_TAG = "Prefab";
	
	/// <summary>
	/// Once this many items are checked, a click on an unchecked item is ignored; unchecking is
	/// always allowed.
	/// </summary>
	private const int SELL_MAJIN_MAX = 10;
	
	private const string MATERIAL_LV = "score_Lv";
	private const string MATERIAL_ICON_ELEMENT = "icon_element";
	private const string MATERIAL_ELEMENT_LABEL = "score_element";
	private const string MATERIAL_NUM = "score_number";
	
	[SerializeField]
	private GameObject m_backBtn;
	
	[SerializeField]
	private GameObject m_SelectMajinScrollView; // ScrollView の GameObject
	[SerializeField]
	private GameObject m_SelectMajinPrefabRoot; // ScrollView の直下に存在する Table
	[SerializeField]
	private GameObject m_SelectMajinPrefab; // 選択マジンリストのプレハブ
	
	[SerializeField]
	private GameObject m_gainMaterialPrefabRoot; // 獲得素材リストのルート
	[SerializeField]
	private GameObject m_gainMaterialPrefab; // 獲得素材リストのプレハブ
	
	[SerializeField]
	private UILabel m_moneyLabel; // 所持金額
	[SerializeField]
	private UILabel m_gainLabel; // 獲得予定
	
	[SerializeField]
	private GameObject m_sellConfirmBtnEnabled; // 売却確認ボタン（有効）
	[SerializeField]
	private GameObject m_sellConfirmBtnDisabled; // 売却確認ボタン（無効）
	
	[SerializeField]
	private GameObject m_popup1Root; // ポップアップ1のルート
	[SerializeField]
	private GameObject m_popup2Root; // ポップアップ2のルート
	
	[SerializeField]
	private GameObject m_popup1OkBtn; // ポップアップ1 OKボタン
	[SerializeField]
	private GameObject m_popup1NgBtn; // ポップアップ1 NGボタン
	[SerializeField]
	private GameObject m_popup2OKBtn; // ポップアップ2 OKボタン
	
	[SerializeField]
	private GameObject m_popup1MajinScrollView; // ポップアップ1マジンリストのScrollView
	[SerializeField]
	private GameObject m_popup1MajinPrefabRoot; // ポップアップ1マジンリストのルート
	[SerializeField]
	private GameObject m_popup2PrefabRoot; // ポップアップ2獲得素材リストのルート
	
	private MajinUtil m_majinUtil = new MajinUtil();
	
	private List<Majin> m_majinList;
	
	/// <summary>
	/// OnSellConfirm sets this to the number of checked items, and OnPopup1Ok reads it to scale the
	/// granted materials.
	/// </summary>
	private int m_soldNum; // 売却体数
	
	// Use this for initialization
	void Start()
	{
		// 売却確認ボタン
		m_majinUtil.ChangeActiveObj(m_sellConfirmBtnDisabled, m_sellConfirmBtnEnabled);
		
		// ポップアップ初期化
		m_popup1Root.SetActive(false);
		m_popup2Root.SetActive(false);
		
		// 所持金額
		m_moneyLabel.text = BRARIVELApp.InventoryData.Yen.ToString();
		// 獲得予定
		m_gainLabel.text = "0";
		
		// 選択マジンリスト開始
		CreateMajinItemList();
		
		// フェードイン
		MonoSingleton<FadeManager>.instance.FadeIn( EFadeType.eFADE_NONE );
	}
	
	// バックボタン押下
	public void OnBack()
	{
		Scenes.Change(ESceneID.eMAJIN_TOP, null, false );
	}
	
	// マジン選択
	public void OnMajinSelect( GameObject obj )
	{
		// Counts the checks before the toggle. Popup 1 copies also match the tag, but their
		// checkmark is hidden, so they add nothing.
		GameObject[] goArray = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );
		int count = 0;
		
		// 最大選択数カウント
		foreach( GameObject go in goArray )
		{
			if( go.transform.FindChild( "Checkmark" ).gameObject.activeSelf )
			{
				++count;
			}
		}
		
		// チェックマークゲームオブジェクト
		GameObject checkmark = obj.transform.FindChild( "Checkmark" ).gameObject;
		
		// 選択数の制限チェック
		if( checkmark.activeSelf == false && count >= SELL_MAJIN_MAX )
		{
			// 有効過ぎている場合は何もしない
			return;
		}
		
		// チェックマーク表示
		checkmark.SetActive( !checkmark.activeSelf );
		
		// 選択数をカウント
		if( checkmark.activeSelf )
		{
			// count now includes this toggle. For example, with two checked and this one newly
			// checked, count is 3, so the first three material rows show "x3" and the projected
			// gain shows 1500 (500 per majin).
			++count;
		}
		else
		{
			--count;
		}
		
		// 状態レベル
		DispStatusMaterial( count );
		
		// 獲得予定
		m_gainLabel.text = ( 500 * count ).ToString();

		// 売却確認ボタンの切り替え
		m_majinUtil.ChangeActiveObj( m_sellConfirmBtnEnabled, m_sellConfirmBtnDisabled );
	}
	
	/**
	 * 売却確認
	 */
	public void OnSellConfirm()
	{
		// ポップアップ1を表示
		m_popup1Root.SetActive(true);
		
		// マジンリスト初期化
		popupMajinListInit();
		
		// リストを組み立てる
		GameObject[] goArray = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );
		// Position in popup 1, used for both the 100-unit horizontal spacing and the clone's name
		// suffix; it ends as the number of checked items.
		int count = 0;
		
		foreach( GameObject go in goArray )
		{
			// チェックマークの付いているものだけをリストに流す
			if( go.transform.FindChild( "Checkmark" ).gameObject.activeSelf )
			{
				// ポップアップ1の各リスト作成
				
				GameObject prefab = GameObject.Instantiate( go.gameObject ) as GameObject;
				// The grid item itself is cloned, so its name, level and icons carry over. Setting
				// the parent keeps the world position, so the local position and scale are reset
				// right after.
				prefab.transform.parent = m_popup1MajinPrefabRoot.transform;
				prefab.transform.localPosition = new Vector3( count * 100 , 0, 0 );
				prefab.transform.localScale = Vector3.one;
				// For example, the third copy is named listitem_09_002.
				prefab.name = LISTITEM09 + count.ToString("D3");
				
				// チェックマーク非表示
				prefab.transform.FindChild( "Checkmark" ).gameObject.SetActive(false);
				// ボックスコライダー無効
				prefab.GetComponent<BoxCollider>().enabled = false;
				// スクロールビュー登録
				UIDragScrollView drag = prefab.GetComponent<UIDragScrollView>();
				// The copies are for display: with the collider off they take no clicks, and
				// dragging them scrolls popup 1's list.
				drag.scrollView = m_popup1MajinScrollView.GetComponent<UIScrollView>();
				
				count++;
			}
		}
		
		// 売却体数代入
		m_soldNum = count;
	}
	
	// ポップアップ1 OK
	public void OnPopup1Ok()
	{
		// ポップアップ1非表示
		m_popup1Root.SetActive(false);
		// ポップアップ2表示
		m_popup2Root.SetActive(true);
		
		// Clears the previous snapshot before a fresh one is taken.
		popupGainMaterialListInit();
		// Copies the whole material list that DispStatusMaterial filled for the current selection,
		// so popup 2 shows the same four rows and counts.
		GameObject prefab = GameObject.Instantiate( m_gainMaterialPrefabRoot.gameObject ) as GameObject;
		prefab.transform.parent = m_popup2PrefabRoot.transform;
		prefab.transform.localPosition = new Vector3( -147, 70 , 0 );
		prefab.transform.localScale = Vector3.one;
		prefab.name = POPUP2_DATA_NAME;

		// The first arguments are used as they stand. The second argument scales with m_soldNum:
		// one per majin for three entries and two for the last, like the doubled fourth row in
		// DispStatusMaterial. For example, 3 sold gives 3, 3, 3 and 6.
		UserInfo.SItemInfo iteminfo0 = new UserInfo.SItemInfo( 6291462, 1 * m_soldNum );
		UserInfo.SItemInfo iteminfo1 = new UserInfo.SItemInfo( 6291489, 1 * m_soldNum );
		UserInfo.SItemInfo iteminfo2 = new UserInfo.SItemInfo( 6291457, 1 * m_soldNum );
		UserInfo.SItemInfo iteminfo3 = new UserInfo.SItemInfo( 6291477, 2 * m_soldNum );
		
		// 売却素材をinventoryDataに反映
		GameStateManager.UserData.m_itemInfoList.Add(iteminfo0);
		GameStateManager.UserData.m_itemInfoList.Add(iteminfo1);
		GameStateManager.UserData.m_itemInfoList.Add(iteminfo2);
		GameStateManager.UserData.m_itemInfoList.Add(iteminfo3);
		
		// 所持金額
		m_moneyLabel.text = BRARIVELApp.InventoryData.Yen.ToString();
		// 獲得予定
		m_gainLabel.text = "0";

		// 選んだマジンを売却したので、GameStateManagerから削除する
		GameObject[] goArray = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );
		List<int>	majinIdList = new List<int>();
		// count advances in step with the foreach, so goArray[count] is the current go.
		int count = 0;
		foreach( GameObject go in goArray )
		{
			// チェックマークの付いているものだけをリストに流す
			if( goArray[count].transform.FindChild( "Checkmark" ).gameObject.activeSelf )
			{
				int nameLength = go.name.Length;
				// Grid names end in the three-digit index from CreateMajinItemList, so
				// listitem_09_004 gives 4, the majin's position in the deck list the grid was
				// built from.
				int majinNum = int.Parse( go.name.Substring( nameLength - 3, 3 ) );
				majinIdList.Add(majinNum);
			}
			count++;
		}
		// 選択していたマジンを削除
		GameStateManager.UserData.m_deckBuilder.RemoveMajin( majinIdList );
	}
	
	// ポップアップ1 NG
	public void OnPopup1Ng()
	{
		// ポップアップ1非表示
		m_popup1Root.SetActive(false);
	}
	
	// ポップアップ2 OK
	public void OnPopup2Ok()
	{
		// ポップアップ2非表示
		m_popup2Root.SetActive(false);
		
		// 売却確認ボタンの切り替え
		m_majinUtil.ChangeActiveObj( m_sellConfirmBtnDisabled, m_sellConfirmBtnEnabled );
		
		// Rebuilds the grid from the deck list after RemoveMajin; majinListInit drops the old
		// items together with their checks.
		CreateMajinItemList();
		// Clears the material rows to match the gain label reset to 0.
		gainMaterialListInit();
	}
	
	// 選択マジンリスト作成
	private void CreateMajinItemList()
	{
		// マジンリスト初期化
		majinListInit();

		// Item names encode positions in this list, so it must be the same list RemoveMajin later
		// works on.
		m_majinList = GameStateManager.UserData.m_deckBuilder.majinList;
		
		for( int index = 0; index < m_majinList.Count; index++ )
		{
			// プレハブから製作
			GameObject prefab = GameObject.Instantiate( m_SelectMajinPrefab ) as GameObject;
			prefab.transform.parent = m_SelectMajinPrefabRoot.transform;
			
			// 座標
			int x = ( index / 3 ) * -150;
			
			// Three columns: index % 3 picks the horizontal position (0 → -150, 1 → 0, 2 → 150)
			// and index / 3 picks the row. The variable x holds the vertical offset, so index 5
			// sits at (150, -150).
			if( (( index % 3 ) == 1) )
			{
				prefab.transform.localPosition = new Vector3( 0, x, 0 );
			}
			else if( (( index % 3 ) == 2) )
			{
				prefab.transform.localPosition = new Vector3( 150, x, 0 );
			}
			else
			{
				prefab.transform.localPosition = new Vector3( -150, x, 0 );
			}
			prefab.transform.localScale = Vector3.one;
			// The tag makes the item visible to the selection searches and to majinListInit's
			// cleanup.
			prefab.tag = MAJIN_LIST_TAG;
			
			// OnPopup1Ok parses this suffix back into a deck position, so it must stay three
			// digits.
			prefab.name = LISTITEM09 + index.ToString("D3");
			
			// マジンスクリプト
			MajinListItem majinScript = prefab.GetComponent<MajinListItem>();
			
			// マジンデータ
			Majin majinData = m_majinList[index];
			
			// For example, BookId 7 gives icon_majin_007. Rarity is shifted by one, so rarity 0
			// gives icon_rarity_01.
			string icon_majin = MAJIN_ICON_NAME + majinData.BookId.ToString("D3");
			string icon_rarity = MAJIN_RARITY_NAME + ( majinData.Rarity + 1 ).ToString("D2");
			
			majinScript.Set( majinData.Name, majinData.Lv, icon_majin, icon_rarity );

			// マジンリストのScrollView登録
			UIDragScrollView drag = prefab.GetComponent<UIDragScrollView>();
			drag.scrollView = m_SelectMajinScrollView.GetComponent<UIScrollView>();
			
			// チェックマーク非表示
			prefab.transform.FindChild( "Checkmark" ).gameObject.SetActive(false);
			
			// The delegate's first parameter is bound to this item, so OnMajinSelect receives the
			// clicked object. The method name string must match that method.
			EventDelegate e = new EventDelegate( this, "OnMajinSelect" );
			EventDelegate.Parameter p = e.parameters[ 0 ];
			p.obj = prefab;
			UIButton btn = prefab.GetComponent<UIButton>();
			btn.onClick.Add( e );
		}
	}
	
	// マジンリスト初期化
	private void majinListInit()
	{
		// Removes every tagged item, popup 1 copies included; Destroy takes effect at the end of
		// the frame.
		GameObject[] goArray = GameObject.FindGameObjectsWithTag( MAJIN_LIST_TAG );
		
		foreach( GameObject go in goArray )
		{
			GameObject.Destroy( go.gameObject );
		}
	}

	// マジンポップアップ初期化
	private void popupMajinListInit()
	{
		// GetComponentsInChildren includes the root itself, so only the name check spares objects
		// named POPUP_DATA_ROOT.
		Transform[] childTransforms = m_popup1MajinPrefabRoot.GetComponentsInChildren<Transform >();
		foreach( Transform child_transform in childTransforms )
		{
			// データ以外は削除
			if( child_transform.gameObject.name != POPUP_DATA_ROOT )
			{
				GameObject.Destroy( child_transform.gameObject );
			}
		}
	}
	
	// 素材ポップアップ初期化
	private void popupGainMaterialListInit()
	{
		// Same pattern for popup 2; it clears the copy OnPopup1Ok made.
		Transform[] childTransforms = m_popup2PrefabRoot.GetComponentsInChildren<Transform >();
		foreach( Transform child_transform in childTransforms )
		{
			// データ以外は削除
			if( child_transform.gameObject.name != POPUP_DATA_ROOT )
			{
				GameObject.Destroy( child_transform.gameObject );
			}
		}
	}
	
	// 売却の獲得素材リスト初期化
	private void gainMaterialListInit()
	{
		// Same pattern; only objects named LISTITEM16_ROOT survive, which keeps the list root if
		// it carries that name.
		Transform[] childTransforms = m_gainMaterialPrefabRoot.GetComponentsInChildren<Transform >();
		foreach( Transform child_transform in childTransforms )
		{
			// ルートオブジェクト以外は削除
			if( child_transform.gameObject.name != LISTITEM16_ROOT )
			{
				GameObject.Destroy( child_transform.gameObject );
			}
		}
	}
	
	// 状態素材
	private void DispStatusMaterial( int num )
	{
		gainMaterialListInit();
		
		// Always builds four rows, stacked 40 units apart (y = 0, -40, -80, -120). Labels and
		// sprites are fixed per row, and only the count changes.
		for( int index = 0; index < 4; index++ )
		{
			// プレハブから製作
			GameObject prefab = GameObject.Instantiate( m_gainMaterialPrefab ) as GameObject;
			prefab.transform.parent = m_gainMaterialPrefabRoot.transform;
			
			// 座標
			prefab.transform.localPosition = new Vector3( 0, index * -40, 0 );
			prefab.transform.localScale = Vector3.one;
			prefab.name = LISTITEM16 + index.ToString("D2");
			
			// ラベル、スプライトのゲームオブジェクト取得
			GameObject goMatLv = prefab.transform.FindChild( MATERIAL_LV ).gameObject;
			GameObject goMatElement = prefab.transform.FindChild( MATERIAL_ICON_ELEMENT ).gameObject;
			GameObject goElementLabel = prefab.transform.FindChild( MATERIAL_ELEMENT_LABEL ).gameObject;
			GameObject goNum = prefab.transform.FindChild( MATERIAL_NUM ).gameObject;
			
			// 素材タイプの取得
			switch( index )
			{
			case 0:
				goMatLv.GetComponent<UILabel>().text = "Lv.2";
				goMatElement.GetComponent<UISprite>().spriteName = "icon_mat_01_02";
				goElementLabel.GetComponent<UILabel>().text = "（火）";
				goNum.GetComponent<UILabel>().text = "x"+num;
				break;
			case 1:
				goMatLv.GetComponent<UILabel>().text = "Lv.2";
				goMatElement.GetComponent<UISprite>().spriteName = "icon_mat_04_02";
				goElementLabel.GetComponent<UILabel>().text = "（水）";
				goNum.GetComponent<UILabel>().text = "x"+num;
				break;
			case 2:
				goMatLv.GetComponent<UILabel>().text = "Lv.2";
				goMatElement.GetComponent<UISprite>().spriteName = "icon_mat_00_02";
				goElementLabel.GetComponent<UILabel>().text = "（木）";
				goNum.GetComponent<UILabel>().text = "x"+num;
				break;
			default:
				goMatLv.GetComponent<UILabel>().text = "Lv.1";
				goMatElement.GetComponent<UISprite>().spriteName = "icon_mat_03_02";
				goElementLabel.GetComponent<UILabel>().text = "（金）";
				// The fourth row shows double the count, so num 4 gives "x8".
				goNum.GetComponent<UILabel>().text = "x"+num*2;
				break;
			}
		}
	}
}
