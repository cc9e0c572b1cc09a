/*
 * One reward box on the battle result screen. Each SetParam overload fills it from an item id,
 * item, demon part, material or junk record. Each resets the lid, picks the box sprite from rarity
 * and caches the frame, icon and name widgets; the record overloads also load the icon
 * asynchronously. Open plays the lid animation for one second, after which Update swaps in the
 * item and IsFinish turns true, while QuickOpen shows the item at once. Taps go to the callback
 * set with SetButtonEvent, and Browse reports whether one was delivered.
 */
using UnityEngine;
using System.Collections;
using BRARIVEL;
using BRARIVEL.Net;

public class BattleUIResultGetItem : UIBase {
	
	/// <summary>
	/// マジンのプレハブ
	/// </summary>
	public GameObject m_majinSet;
	/// <summary>
	/// 材料のプレハブ
	/// </summary>
	public GameObject m_materialSet;
	
	/// <summary>
	/// フレームのスプライト
	/// </summary>
	private UISprite m_frame;
	/// <summary>
	/// アイコンのテクスチャ
	/// </summary>
	private UITexture m_icon;
	
	private UILabel m_label;
	
	public Animation		m_dropOpenAnime;
	
	public GameObject		m_openAnimationObj;
	
	public GameObject		m_dropItemObj;
	
	/// <summary>
	/// New表示
	/// </summary>
	public UISprite	m_newIcon;
	
	public UISprite	m_typeIcon;
	
	public UISprite m_boxIcon;
	
	private bool			m_isOpen;
	private bool			m_isFinish;
	private bool			m_isPlaying;
	
	/// <summary>
	/// マジンアイテム獲得時に表現する装備品詳細の窓
	/// </summary>
	public GameObject m_itemDetailWindow;
	
	public GameObject m_NewEff;
	
	private bool			m_isNewGetItem;
	
	public bool m_isNewEffLoop = true;
	
	#region Debug
	
	public bool dbgOpen;
	
	#endregion Debug
	
	private int m_itemId = -1;
	public int ItemID
	{
		get { return m_itemId; }
	}
	
	private System.Action<BattleUIResultGetItem>	m_didTap;
	private BRARIVEL.ItemData m_item;
	public BRARIVEL.ItemData ItemData
	{
		get { return m_item; }
	}
	
	private BRARIVEL.DemonPartsData m_demonPart;
	public BRARIVEL.DemonPartsData DemonParts
	{
		get { return m_demonPart; }
	}
	
	public void SetParam(int itemID , int Rarity = 0)
	{
		// Scans the item table. The first entry whose item_template_id equals itemID wins; if none
		// matches, the frame, name and ItemID keep their previous values.
		ParamFile paramFile		= BRARIVELApp.ParamManager.ParamFileTable[ ParamName.tm_item_info ];
		tm_item_info param		= paramFile.GetData<tm_item_info>();
		
		// 装備品のテーブルから引く
		tm_item_info_list data = null;
		foreach (var data0 in param.items)
		{
			// 指定した装備品IDが一致するものを探す。
			if (itemID == data0.item_template_id)
			{
				data = data0;
				break;
			}
		}
		
		// 材料のセット
		this.m_materialSet.SetActive(true);
		this.m_majinSet.SetActive(false);
		// Init must run before m_frame and m_label are used, because SetBoxtype is what caches
		// them.
		Init( Rarity );
		
		if (data != null)
		{			
			// フレーム
			m_frame.spriteName = string.Format("icon_rarity_{0:D2}", data.rarity);
			
			// 名前
			m_label.text = data.item_name;
			
			m_itemId = data.item_template_id;
		}
			
		// NewIcon
		if (!(GameStateManager.tempDropList.Contains(itemID))) {
			m_newIcon.gameObject.SetActive(true);			
			GameStateManager.tempDropList.Add(itemID);
			GameStateManager.tempDispNewDropList.Add(itemID);
			
		}else{
			m_newIcon.gameObject.SetActive(false);
		}
	}
	
	public void SetParam(BRARIVEL.ItemData data, bool isNew)
	{
		// ふたを閉じる
		this.m_materialSet.SetActive(true);
		this.m_majinSet.SetActive(false);
		m_openAnimationObj.SetActive(true);
		// Stopping the animation and hiding the drop item puts a reused box back into its closed
		// state.
		this.m_dropOpenAnime.Stop();
		this.m_dropItemObj.SetActive(false);
		
		// These ids always get the bronze box whatever their rarity; every other id takes its box
		// from rarity.
		switch(data.CN)
		{
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 30001:
		case 30002:
		case 30003:
		case 30004:
		case 30005:
		case 30006:
		case 30007:
		case 30008:
			SetBoxtype(GameDefine.EBoxType.eBronze);
			break;
		default:
			
			//レアリティで呼出す基礎表示
			Init( data.Rarity.CN );
			break;
		}
		
		if (data != null)
		{
			// テクスチャ
			AssetBundleManager.GetAsset(data.AssetIconPath + data.AssetIconName, (asset, isError) => {
					if (asset == null || isError == true)
					return;

					UITexture tex =(asset as GameObject).GetComponent<UITexture>();
					m_icon.mainTexture =tex.mainTexture;
				}, true);
			
			m_item = data;
			
			// フレーム
			m_frame.spriteName = data.AssetFrameName;
			
			m_newIcon.gameObject.SetActive(isNew);
			
			m_NewEff.SetActive(isNew);
			m_isNewGetItem = isNew;
			
			// 名前
			switch(data.CN)
			{
			case 3:
			case 4:
			case 5:
			case 30003:
			case 30004:
			// For these ids the count is joined in front of the name, so a Count of 3 yields 3
			// followed directly by the name.
			case 30005:		m_label.text = data.Count + data.Name; break;
			
			default:                                m_label.text = data.Name; break;
			}
		}
	}
	
	public void SetParam(BRARIVEL.DemonPartsData data, bool isNew)
	{
		// ふたを閉じる
		this.m_materialSet.SetActive(true);
		this.m_majinSet.SetActive(false);
		m_openAnimationObj.SetActive(true);
		this.m_dropOpenAnime.Stop();
		this.m_dropItemObj.SetActive(false);
		
		// 材料のセット
		Init(data.Rarity);
		
		if (data != null)
		{
			// テクスチャ
			AssetBundleManager.GetAsset(data.AssetIconPath + data.AssetIconName, (asset, isError) => {
					if (asset == null || isError == true)
					return;

					UITexture tex =(asset as GameObject).GetComponent<UITexture>();
					m_icon.mainTexture =tex.mainTexture;
				}, true);
			
			m_demonPart = data;
			
			// フレーム
			m_frame.spriteName = data.AssetFrameName;

			// 名前
			m_label.text = data.Name;
			
			// New
			m_newIcon.gameObject.SetActive(isNew);
			// 種類
			m_typeIcon.gameObject.SetActive(true);
			// Demon parts also show a type sprite named by AssetPartsName.
			m_typeIcon.spriteName = data.AssetPartsName;
			
			m_NewEff.SetActive(isNew);
			m_isNewGetItem = isNew;
		}
	}
	
	public void SetParam(BRARIVEL.MaterialData data, bool isNew)
	{
		// ふたを閉じる
		this.m_materialSet.SetActive(true);
		this.m_majinSet.SetActive(false);
		m_openAnimationObj.SetActive(true);
		this.m_dropOpenAnime.Stop();
		this.m_dropItemObj.SetActive(false);
		
		// 材料のセット
		Init(data.Rarity.CN);
		
		if (data != null)
		{
			// テクスチャ
			AssetBundleManager.GetAsset(data.AssetIconPath + data.AssetIconName, (asset, isError) => {
					if (asset == null || isError == true)
					return;

					UITexture tex =(asset as GameObject).GetComponent<UITexture>();
					m_icon.mainTexture =tex.mainTexture;
				}, true);
			
			// Materials are stored in m_item, so the ItemData property returns them too.
			m_item = data;
			
			// フレーム
			m_frame.spriteName = data.AssetFrameName;
			
			// 名前
			m_label.text =data.Name;
			
			m_newIcon.gameObject.SetActive(isNew);
			
			m_NewEff.SetActive(isNew);
			m_isNewGetItem = isNew;
		}
	}
	
	public void SetParam(BRARIVEL.JunkData data,bool isNew)
	{
		// ふたを閉じる
		this.m_materialSet.SetActive(true);
		this.m_majinSet.SetActive(false);
		m_openAnimationObj.SetActive(true);
		this.m_dropOpenAnime.Stop();
		this.m_dropItemObj.SetActive(false);
		
		// 材料のセット
		Init( data.Rarity.CN);
		
		if (data != null)
		{
			// テクスチャ
			AssetBundleManager.GetAsset((data.AssetIconPath+data.AssetIconName), (asset, isError) => 
				{
					if (asset == null || isError == true)
						return;
					
					UITexture tex =(asset as GameObject).GetComponent<UITexture>();
					m_icon.mainTexture =tex.mainTexture;
				}, true);
			
			m_item = data;
			
			// フレーム
			m_frame.spriteName = data.AssetFrameName;
			
			// 名前
			m_label.text =data.Name;
			
			m_newIcon.gameObject.SetActive(isNew);
			
			m_NewEff.SetActive(isNew);
			m_isNewGetItem = isNew;
		}
	}
	
	private void Init( int RarityCN )
	{
		// 箱種類指定
		GameDefine.EBoxType type = GameDefine.ConvBoxTypeCN( RarityCN );
		// GameDefine.ConvBoxTypeCN maps the rarity number to a box type.
		SetBoxtype( type );
	}
	
	private void SetBoxtype(GameDefine.EBoxType Boxtype)
	{
		switch(Boxtype)
		{
		// eNone and unlisted types leave the box sprite as it was.
		case GameDefine.EBoxType.eNone: 		break;
		case GameDefine.EBoxType.eBronze: 		m_boxIcon.spriteName = "icon_takara_bronze";	break;
		case GameDefine.EBoxType.eSilver:		m_boxIcon.spriteName = "icon_takara_silver";	break;
		case GameDefine.EBoxType.eGold:			m_boxIcon.spriteName = "icon_takara_gold";		break;
		default:
			break;
		}
		
		// フレーム
		Transform chl = m_materialSet.transform.Find("frame");
		if (chl) {
			m_frame = chl.GetComponent<UISprite>();
		}
		// アイコン
		chl = m_materialSet.transform.Find("icon");
		if (chl) {
			m_icon = chl.GetComponent<UITexture>();
		}
		// 名前
		chl = m_materialSet.transform.Find("Lab_name");
		if (chl) {
			m_label =chl.GetComponent<UILabel>();
		}
	}
	
	/// <summary>
	/// 箱をあける
	/// </summary>
	public void Open() {
		// m_isPlaying blocks repeat calls, so the coroutine starts at most once per box.
		if (!m_isPlaying) {
			m_isPlaying =true;
			
			if (m_isNewGetItem) {
				m_NewEff.SetActive(true);
			}
			
			StartCoroutine(DispOpen());
		}
	}
	
	/// <summary>
	/// ポポン
	/// </summary>
	public void QuickOpen() {
		// Shows the item without the coroutine; m_isOpen stays unset, so this path does not change
		// IsFinish.
		m_isPlaying = true;
		
		if (m_isNewGetItem) {
			m_NewEff.SetActive(true);
		}
		
		m_openAnimationObj.SetActive(false);
		m_dropItemObj.SetActive(true);
	}
	
	void Update()
	{
		
		// アニメーションを終了する
		if (m_isOpen && !m_isFinish) {
			m_openAnimationObj.SetActive(false);
			m_dropItemObj.SetActive(true);
			m_isFinish = true;
		}
		
		// Debug switch; Open's m_isPlaying guard ignores every call after the first.
		if (dbgOpen) {
			Open();
		}
	}
	
	/// <summary>
	/// 終了フラグにわたす
	/// </summary>
	public bool IsFinish() 
	{	
		return m_isFinish;
	}
	
	IEnumerator DispOpen() {
		// ふたを開ける
		m_openAnimationObj.SetActive (true);
		this.m_dropOpenAnime.Play();
		Sound_Manager.SE.PlaySE(ESEKind.eCOIN_GET);
		// WaitForSeconds uses scaled time, so the lid animation shows for one second before Update
		// reveals the item.
		yield return new WaitForSeconds(1f);
		
		m_isOpen = true;
	}
	
	/// <summary>
	/// ボタン挙動
	/// </summary>
	public void SetButtonEvent(System.Action< BattleUIResultGetItem > DidTap)
	{
		m_didTap = DidTap;
	}
	
	public void DidTap()
	{
		if (m_didTap != null) {
			m_didTap(this);
			// Browse becomes true only when a callback was set and has run.
			m_isBrowse = true;
		}
	}
	
	private bool			m_isBrowse;
	public bool Browse {
		get { return m_isBrowse; }
	}
}
