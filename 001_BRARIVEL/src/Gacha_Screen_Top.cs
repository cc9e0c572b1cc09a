/*
 * Builds the gacha top screen and sends draw requests. Init looks up one open gacha for each of
 * four rarity slots, checking basic entries before step-up ones. Each one found gets a tab and a
 * 3D capsule in the circle view, and a missing slot gets a disabled placeholder tab. Turning the
 * circle view calls UpdateList, which shows the names, prices, banner and 10-draw button state for
 * that gacha. The draw buttons go through GachaLot, which fakes a result during the tutorial and
 * otherwise checks expiry and stock, asks for confirmation, then sends the request and hands the
 * result to Gacha_Scene.
 */
using UnityEngine;
using System.Collections.Generic;

// 追加モジュールを使用可能に
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

public class Gacha_Screen_Top : UIBase
{
	public Texture[] BannerList;

	//毎回 Init するので、staticではないと他のシーンへ行った時に対応できないです。
	public static Gacha_Screen_Top SharedInstance;

	/// <summary>
	/// Holds only the gachas that were found, in slot order. A slot that got a placeholder tab has
	/// no entry here.
	/// </summary>
	public List<GachaData> GachaDataList{
		get{
			return m_gachaList;
		}
	}

	/// <summary>
	/// Write-only, and only forwards the index to the circle view. No range check is made here.
	/// </summary>
	public int CenterIndex{
		set{
			GetScript<CircleView>("PGM_circle_root").CenterIndex = value;
		}
	}

	//StatusMoneySet
	StatusMoneySet m_status;

	//現在選択してるカプセルのID（m_gachaListを参照する用）
	int m_currentIndex = 0;
	
	/// <summary>
	/// UpdateList indexes this list by circle-view position, so an entry is added only together
	/// with its capsule and the two counts stay equal.
	/// </summary>
	List<GachaData> m_gachaList;

	//=============================================================================
	/*!
	 *  @brief	Awake
	 */
	//=============================================================================
	void Awake () {
		// Unity's Destroy takes effect at the end of the frame, so the duplicate still finishes
		// this Awake.
		if ( SharedInstance != null ) {
			// init different from screen
			Destroy(gameObject);
		}
		else {
			// first init
			SharedInstance = this;
		}
	}
	
	//=====================================
	//
	#region ## 初期化 ##

	public void Init (GachaData gacha)
	{
		// Rebuilt on each Init, so old entries from an earlier call are not kept.
		m_gachaList = new List<GachaData>();

		// get all data
		bool isExistStepUp = false;
		// The order of this array sets both the tab order and which gacha gets capsule index 0, 1
		// and so on.
		int[] rarityList = new int[] {
				(int)EGACHARARE.eALL,
				(int)EGACHARARE.eRARE1,
				(int)EGACHARARE.eRARE2,
				(int)EGACHARARE.eRARE3,
			};
		for(int n = 0; n < rarityList.Length; n++)
		{
			GachaData data = GetGachaDataFromRarity(rarityList[n]);
			// The placeholder tab gets index -1 and no callback, and it adds neither a capsule nor
			// a list entry. Later indexes therefore skip the empty slot.
			if( data == null ) {
				// ダミーで生成しとく
				Gacha_ListItem_TopButton top = InstantiatePrefab(GetScript<UITable>("PGM_tab_root").gameObject, "Gacha_ListItem_TopButton").GetComponent<Gacha_ListItem_TopButton>(); 
				top.Init(-1, null);
				// The "d3" format pads to three digits, so a slot value of 2 gives the key
				// GACHA_TYPE_NAME_002. Real tabs use data.Type instead of the slot value.
				top.TypeName = Localization.Get("GACHA_TYPE_NAME_" + ((int)rarityList[n]).ToString("d3"));
				// タブ押せなくして、カプセルは生成しない
				top.GetComponent<UIButton>().isEnabled = false;
				top.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			}
			else {
				// ステップアップガチャがあればチュートリアルがある
				if (data.Type == (int)GachaData.GACHA_TYPE.eStep){
					isExistStepUp = true;
				}
				m_gachaList.Add(data);

				// add to entry table
				int index = GetScript<CircleView>("PGM_circle_root").ItemList.Count;
				// tab item
				Gacha_ListItem_TopButton top = InstantiatePrefab(GetScript<UITable>("PGM_tab_root").gameObject, "Gacha_ListItem_TopButton").GetComponent<Gacha_ListItem_TopButton>(); 
				// The lambda captures this loop's own index, so each tab centers its own capsule.
				top.Init(index, delegate(Gacha_ListItem_TopButton item) {
					GetScript<CircleView>("PGM_circle_root").CenterIndex = index;
					
					// Update Point
					TutorialController.UpdatePoint("GACHA_TAB_TAP");
				});
				top.TypeName = Localization.Get("GACHA_TYPE_NAME_" + data.Type.ToString("d3"));
				top.SetRank(data.Rank);
				// capsule3d item
				GameObject capsule = (GameObject)Instantiate(GetPrefab("Gacha_ListItem_TopCapsule")); 
				Gacha_ListItem_TopCapsule item = capsule.GetComponent<Gacha_ListItem_TopCapsule>();
				item.Init(index);
				item.SetRank(data.Rank);
				GetScript<CircleView>("PGM_circle_root").AddItem(item.gameObject);
				// These back-links let UpdateList toggle the matching tab.
				data.Index = index;
				data.TabObject = top;
				data.CapObject = item;
			}
		}

		GetScript<UITable>("PGM_tab_root").repositionNow = true;
		
		// UpdateList runs whenever the circle view reports a new center.
		GetScript<CircleView>("PGM_circle_root").OnCenterChangeEvent = delegate (int index) {
			UpdateList(index);
		};
		
		EventDelegate.Add(GetScript<UIButton>("PGM_gacha_lotx01").onClick, DidTapLotx01);
		EventDelegate.Add(GetScript<UIButton>("PGM_gacha_lotx10").onClick, DidTapLotx10);
		EventDelegate.Add(GetScript<UIButton>("PGM_webview01").onClick, DidTapWebView01);
		EventDelegate.Add(GetScript<UIButton>("PGM_webview02").onClick, DidTapWebView02);
		EventDelegate.Add(GetScript<UIButton>("PGM_goto_majin").onClick, DidTapGoToMajin);
		EventDelegate.Add(GetScript<UIButton>("PGM_back").onClick, DidTapBack);
		
		GetScript<UICenterOnChild>("PGM_banner_root").onCenter = OnCenterBanner;

		// Defaults to capsule 0 when no gacha was passed or none matches.
		int i = 0;
		//最初にセンターにしたい物がある場合、中央表示にしておく
		foreach(var k in m_gachaList){
			if (gacha == null)
				break;

			// The requested gacha is matched by comparing MstData with ==, not by the GachaData
			// object.
			if (k.MstData == gacha.MstData) {
				i = k.Index;
				break;
			}
		}
		
		// This needs at least one open gacha, because with an empty list m_gachaList[0] throws.
		// The list is filled directly here and not left to the center-change event.
		UpdateList(i);
		GetScript<CircleView>("PGM_circle_root").CenterIndex = i;
		GetScript<CircleView>("PGM_circle_root").ResetPosition();

		if (isExistStepUp){
			TutorialController.TutorialPlay(TutorialDefine.FirstStepUpGacha);
		}
		// Update Point
		TutorialController.UpdatePoint("GACHA_TOP");

		// Creates the money/status header, showing the 03_support part and hiding 04_steel.
		// OnDestroy removes it.
		m_status = InstantiatePrefab(this.gameObject, "00_status_money_set").GetComponent<StatusMoneySet>();
		m_status.SetActive("03_support", true);
		m_status.SetActive("04_steel", false);
		
		UpdateHeaderInfo();
	}
	
	/// <summary>
	/// Builds a new GachaData for each master row and returns the first one that has the right Rank
	/// and IsOpen. A basic gacha wins over a step-up one. Step-up rows are skipped while the gacha
	/// tutorial is not cleared, and the method returns null if nothing matches.
	/// </summary>
	GachaData GetGachaDataFromRarity(int rarity)
	{
		foreach( var data in MasterDataManager.SharedInstance.Cache.GACHA.BASIC ) {
			GachaData gacha = new GachaData(data);
			if ( gacha.Rank != rarity ) {
				continue;
			}
			if ( gacha.IsOpen == false ) {
				continue;
			}
			return gacha;
		}
		foreach( var data in MasterDataManager.SharedInstance.Cache.GACHA.STEPUP ) {
			// ステップアップにはチュートリアルのクリア条件がある！！
			if (!TutorialController.IsClear(TutorialDefine.Gacha))continue;

			GachaData gacha = new GachaData(data);
			if (gacha.Rank != rarity) {
				continue;
			}
			if (gacha.IsOpen == false) {
				continue;
			}
			return gacha;
		}

		return null;
	}
	
	/// <summary>
	/// Stores the index for GachaLot and the web-view buttons, then refreshes every detail widget
	/// from that list entry.
	/// </summary>
	void UpdateList(int index)
	{
		m_currentIndex = index;
		GachaData data = m_gachaList[m_currentIndex];

		GetScript<UILabel>("PGM_gacha_name").text = data.Name;
		GetScript<UILabel>("PGM_gacha_detail").text = data.Detail;
		
		// Price rows are labeled by draw count for basic gachas and by first or repeat draw for
		// step-up ones. A row is hidden when no price item is found. A gacha that is neither basic
		// nor step-up leaves the labels and rows as they were.
		if (data.IsBasic)
		{
			MstGacha.Basic gacha = data.BasicData;
			// isStock false returns the first item in the price list whether or not the player
			// holds enough.
			ItemData itemdata1 =  GetPriceItemData(gacha.PRICE.PRICE_1, false);
			ItemData itemdata2 =  GetPriceItemData(gacha.PRICE.PRICE_10, false);
			
			if (itemdata1 != null)
			{
				GetScript<UILabel>("PGM_gacha_count01").text = "1回：";
				GetScript<UILabel>("PGM_gacha_item01").text = itemdata1.Name;
				GetScript<UILabel>("PGM_gacha_price01").text = itemdata1.Count.ToString() + itemdata1.Unit;
			}
			if (itemdata2 != null)
			{
				GetScript<UILabel>("PGM_gacha_count02").text = "10回：";
				GetScript<UILabel>("PGM_gacha_item02").text = itemdata2.Name;
				GetScript<UILabel>("PGM_gacha_price02").text = itemdata2.Count.ToString() + itemdata2.Unit;
			}

			GetScript<Transform>("PGM_gacha_detail_item01").gameObject.SetActive( itemdata1 != null );
			GetScript<Transform>("PGM_gacha_detail_item02").gameObject.SetActive( itemdata2 != null );
		}
		else if (data.IsStepup)
		{
			MstGacha.Stepup gacha = data.StepupData;
			ItemData firstitemdata =  GetPriceItemData(gacha.PRICE.FIRST, false);
			ItemData continueitemdata =  GetPriceItemData(gacha.PRICE.CONTINUE, false);

			if (firstitemdata != null)
			{
				GetScript<UILabel>("PGM_gacha_count01").text = "初回：";
				GetScript<UILabel>("PGM_gacha_item01").text = firstitemdata.Name;
				GetScript<UILabel>("PGM_gacha_price01").text = firstitemdata.Count.ToString() + firstitemdata.Unit;
			}
			if (continueitemdata != null)
			{
				GetScript<UILabel>("PGM_gacha_count02").text = "再抽選：";
				GetScript<UILabel>("PGM_gacha_item02").text = continueitemdata.Name;
				GetScript<UILabel>("PGM_gacha_price02").text = continueitemdata.Count.ToString() + continueitemdata.Unit;
			}
			
			GetScript<Transform>("PGM_gacha_detail_item01").gameObject.SetActive( firstitemdata != null );
			GetScript<Transform>("PGM_gacha_detail_item02").gameObject.SetActive( continueitemdata != null );
		}
		
		data.TabObject.SetToggle(true);
		
		// The banner loads asynchronously. The callback does nothing on error, or when this screen
		// was destroyed first, since a destroyed Unity object compares equal to null.
		AssetBundleManager.GetAsset("Icon/Gacha/"+data.Banner, (asset, isError) => { 
			if (isError) return;
			if (this == null) return;
			UITexture tx = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("PGM_banner").mainTexture = tx.mainTexture;	// テクスチャ領域(UVRect)が保存されないため参照にすると異常表示する
		}, true);
		
		GetScript<UISprite>("PGM_banner_arrow_L").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_banner_arrow_R").gameObject.SetActive(false);

		// The 10-draw button is enabled only after the gacha tutorial is cleared, and only for
		// basic gachas.
		if (!TutorialController.IsClear(TutorialDefine.Gacha)){
			// チュートリアルクリア前は 10連ボタン非アクティブ
			GetScript<UIButton>("PGM_gacha_lotx10").isEnabled = false;
		}
		else{
			// 基本ガチャのみ10連あり
			GetScript<UIButton>("PGM_gacha_lotx10").isEnabled = data.IsBasic;
		}
	}
	
	/// <summary>
	/// Marks as current only the page indicator whose Index equals the centered banner's Index.
	/// </summary>
	void OnCenterBanner(GameObject centerObject)
	{
		int type = centerObject.GetComponent<Gacha_ListItem_Banner>().Index;
		foreach(Gacha_ListItem_BannerPage item in transform.GetComponentsInChildren<Gacha_ListItem_BannerPage>())
		{
			item.SetCurrentPage((item.Index == type));
		}
	}

	void UpdateHeaderInfo()
	{
		m_status.Set();
	}

	//初期化---------------------------------------------------------
	#endregion

	//##############################################################################################
	//View

	//=====================================
	//ガチャ抽選１回ボタン
	void DidTapLotx01()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		GachaLot(1);
	}

	//ガチャ抽選１０回ボタン
	void DidTapLotx10()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		GachaLot(10);
	}

	//抽選要求を送る
	void GachaLot(int count)
	{
		// Reads the gacha under m_currentIndex, which is the one last shown by UpdateList.
		GachaData data = m_gachaList[m_currentIndex];

		// チュートリアル先にデータを挿入して見せる
		if ( !TutorialController.IsClear(TutorialDefine.Gacha) ){
			ResGet.GetCatalogItem getcat = new ResGet.GetCatalogItem();
			getcat.ID = 0;
			if (data.Type == 1){
				getcat.CN = 101; //ライ（NEW）
			}
			else{
				getcat.CN = 802; //エリザベート（STAR）
			}
			getcat.COUNT = 1;
			getcat.NEW = 1;
			
			ResGet resget = new ResGet();
			resget.DEMON = new ResGet.GetCatalogItem[] { getcat };
			resget.PRESENT = new ResGet.GetPresent[] {};
			NetworkManager.ResponseCache.GET = resget;
			Gacha_Scene.UpdateScreen_Event(data);

			return;
		}

		//期限が切れていたらエラー
		if( data.IsOpen == false ) {
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_GACHA_TIMEOUT"), delegate(){
				Scenes.Change("gacha");
			}, true);
			return;
		}

		if ( data.IsBasic ) {
			MstGacha.Basic gacha = data.BasicData;
			// Any count other than 1 uses the 10-draw price.
			ItemData itemdata = GetPriceItemData(count==1?gacha.PRICE.PRICE_1:gacha.PRICE.PRICE_10, false);
			
			// The stock check must come before the popup. A missing price entry ends the tap here.
			if(itemdata == null) return;
			// Compares the cost with the held amount looked up by alias CN. If the player holds
			// less, a shortage popup is shown and no confirmation appears.
			if(itemdata.Count > BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemdata.CN))
			{
				BRARIVELApp.InventoryData.ShortagePopupFromList(new object[]{itemdata}, null);
				return;
			}

			PopupChangeInventory popup = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
			
			// The request is sent only on confirmation. On error nothing more happens, and on
			// success Gacha_Scene shows the result.
			popup.Init(Localization.Get("GACHA_LOT_CHECK"), delegate() {
				//期限が切れていたらエラー
				if( data.IsOpen == false ) {
					PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_GACHA_TIMEOUT"), delegate(){
						Scenes.Change("gacha");
					}, true);
					return;
				}
				
				ReqGachaLot req = new ReqGachaLot();
				req.GACHA_CN = gacha.CN;
				req.USE_ITEM_CN = itemdata.CN;
				req.GACHA_COUNT = count;
				req.OnFinishEvent += (bError) => {
					if(bError)
					{
						return;
					}
					Gacha_Scene.UpdateScreen_Event(data);
				};

				NetworkManager.ConnectBy(req);
			}, delegate() {
				// NOネットワーク通信はしていないので特にレスポンスはいらない
			});
			
			// The popup lists the item name, the amount held and the cost.
			popup.AddItem(itemdata.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemdata.CN), itemdata.Count);
		}
		else if ( data.IsStepup )
		{
			MstGacha.Stepup gacha = data.StepupData;
			// Step-up draws always use the FIRST price and send no count. The count is only passed
			// on to tracking.
			ItemData itemdata = GetPriceItemData(gacha.PRICE.FIRST, false);
			
			if(itemdata.Count > BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemdata.CN))
			{
				BRARIVELApp.InventoryData.ShortagePopupFromList(new object[]{itemdata}, null);
				return;
			}
			
			PopupChangeInventory popup = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
			
			popup.Init(Localization.Get("GACHA_LOT_CHECK"), delegate() {
				ReqGachaStepLot req = new ReqGachaStepLot();
				req.GACHASTEP_CN = gacha.CN;
				req.USE_ITEM_CN = itemdata.CN;
				req.OnFinishEvent += (bError) => {
					if(bError)
					{
						return;
					}
					// The result screen and tracking run only after a response without error.
					Gacha_Scene.UpdateScreen_Stepup(data);

					// トラッキング
					BRARIVELApp.BillingTrackingManager.SendUseGacha(data.Type, count);
				};
				
				NetworkManager.ConnectBy(req);
				
			}, delegate(){
				// NOネットワーク通信はしていないので特にレスポンスはいらない
			});
			
			popup.AddItem(itemdata.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemdata.CN), itemdata.Count);
		}
	}
	
	//マジントップへ行く
	void DidTapGoToMajin()
	{
		Scenes.Change(ESceneID.eMAJIN_TOP);
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}
	
	//ガチャ排出確率
	void DidTapWebView01()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		// Opens a page from the URL table in the response cache, under the WEB_SPECIFIED key.
		WebView.Open(NetworkManager.ResponseCache.URL.GetURL("WEB_SPECIFIED"));
	}
	
	//このガチャについて
	void DidTapWebView02()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		GachaData data = m_gachaList[m_currentIndex];
		// Appends the current gacha's own URL to the WEB_GACHA base URL.
		WebView.Open(NetworkManager.ResponseCache.URL.GetURL("WEB_GACHA")+data.URL);
	}
	
	//戻るボタン
	void DidTapBack()
	{
		Scenes.Change(ESceneID.eHOME);
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
	
	/// <summary>
	/// Returns a new ItemData for the first price entry that qualifies, or null when the CN has no
	/// price list or nothing qualifies. With isStock true, an entry qualifies only if the inventory
	/// holds at least its COUNT. For example, with entries [A×300, B×1] and 100 A held, true gives
	/// B×1 and false gives A×300.
	/// </summary>
	BRARIVEL.ItemData GetPriceItemData(int cn, bool isStock = true)
	{
		MstPrice.List pricelist = MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(cn);
		if(pricelist == null)
		{
			return null;
		}
		
		foreach(var item in pricelist.ITEM)
		{
			if(isStock)
			{
				var itemdata = BRARIVELApp.InventoryData.GetItemDataFromCN(item.CN);

				if(itemdata == null) //ないかもしれないでしょ！
				{
					continue;
				}

				if(itemdata.Count < item.COUNT)
				{
					continue;
				}
			}
			
			return new BRARIVEL.ItemData(item.CN, item.COUNT);
		}
		return null;
	}
	
	//##############################################################################################
	
	//右スクロール
	void DidTapCupsuleTurnR()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		// Moves one step; no wrap or clamp is done here.
		int index = GetScript<CircleView>("PGM_circle_root").CenterIndex+1;
		GetScript<CircleView>("PGM_circle_root").CenterIndex = index;
	}
	
	//左スクロール
	void DidTapCupsuleTurnL()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		int index = GetScript<CircleView>("PGM_circle_root").CenterIndex-1;
		GetScript<CircleView>("PGM_circle_root").CenterIndex = index;
	}
	
	//=====================================
	// For Method
	//=====================================
	protected override void OnDestroy() {
		// m_status stays null if Init never ran.
		if (m_status != null) {
			Destroy(m_status.gameObject);
		}
		base.OnDestroy();
	}
}
