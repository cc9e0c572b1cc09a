/*
 * Sale screen that lists every owned majin and majin part in one grid. The player toggles rows
 * into a sale selection, and the screen shows the selected rows plus the items, materials and
 * money they would yield. Init creates the sort and filter state and then calls
 * UpdateScrollViewMajin, which builds the rows, repositions them and rebuilds the sell and
 * exchange lists. The selection lives only in each row's IsSelect. Every later step reads it
 * through GetComponentsInChildren without includeInactive, so rows hidden by the filter drop out
 * of the lists, the price and the sale. Selling goes through a confirmation popup, SellPlay's
 * network request and a result popup, and then the screen is rebuilt.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

/// <summary>
/// 売却画面トップ
/// </summary>
public class MajinSell_Screen_Top : UIBase
{
	/// <summary>ソートデータ</summary>
	private SortData m_sortData;
	/// <summary>フィルターデータ</summary>
	private FilterData m_filterData;

    /// <summary>初期化処理</summary>
    public void Init()
    {
		// ソートデータの初期化
		m_sortData = new SortData( "MajinSellItem" );
		// These objects are keyed by "MajinSellItem", which is separate from the keys the
		// owned-list view uses.
		m_filterData = new FilterData( "MajinSellItem" );

		// マアジンリストの初期化
		UpdateScrollViewMajin();

		// ボタンイベントの追加
		EventDelegate.Add( GetScript<UIButton>("Btn_sort").onClick, this.DidTapSort );
		EventDelegate.Add( GetScript<UIButton>("Btn_sell").onClick, this.DidTapSell );
		EventDelegate.Add( GetScript<UIButton>("Btn_back").onClick, this.DidTapReturn );

		// The FirstMajinSell tutorial is requested only after the rows and buttons are set up.
		TutorialController.TutorialPlay(TutorialDefine.FirstMajinSell);
    }


	/// <summary>
	/// ScrollViewMajinの更新
	/// </summary>
	public void UpdateScrollViewMajin()
	{
		// Both row types are removed because majin rows and parts rows share Grid_majin.
		RemoveItems<Majin_ListItem_Majin>();
		RemoveItems<Majin_ListItem_MajinParts>();

		// bln stays true only when both inventory lists are empty, and it then shows
		// PGM_not_display.
		bool bln = true;

		// マジンリストの作成
		foreach( DemonData data in BRARIVELApp.InventoryData.DemonList )
		{
			// Each majin row starts with IsDispBlack set and at x 2000. The grid reposition in
			// RepositionList then lays it out.
			var listItem = InstantiatePrefab( GetScript<UIGrid>("Grid_majin").gameObject, "Majin_ListItem_Majin" ).AddComponent<Majin_ListItem_Majin>();
			listItem.Init( data, DidTapListItemMajin );
			listItem.IsDispBlack = true;
			listItem.transform.localPosition = new Vector3( 2000, 0, 0 );
			// Rows in a deck or in custody get a marker and are made untouchable. Rows with VendCN
			// 0 are also made untouchable but get no marker. A row can meet several of these
			// conditions at once.
			if( NetworkManager.ResponseCache.DECK.IsDeckJoin(data) )
			{
				listItem.IsDeckJoin = true;
				listItem.IsTouch = false;
			}
			if( data.Custody == true )
			{
				listItem.IsCustody = true;
				listItem.IsTouch = false;
			}
			if (data.VendCN == 0)
			{
				listItem.IsTouch = false;
			}
			bln = false;
		}
		// マジンパーツリストの作成
		foreach( DemonPartsData data in BRARIVELApp.InventoryData.DemonPartsList )
		{
			// Parts rows use the same majin-row prefab with the parts component added. They get no
			// deck, custody or VendCN check.
			var listItem = InstantiatePrefab( GetScript<UIGrid>("Grid_majin").gameObject, "Majin_ListItem_Majin" ).AddComponent<Majin_ListItem_MajinParts>();
			listItem.Init( data, DidTapListItemMajinParts );
			listItem.transform.localPosition = new Vector3( 2000, 0, 0 );
			bln = false;
		}
		
		RepositionList();
		
		// This runs after RepositionList, and it depends only on whether any row was created, not
		// on the filter.
		GetScript<Transform>("PGM_not_display").gameObject.SetActive( bln );
		
		// After a rebuild, the sell and exchange lists are recomputed from the new rows'
		// selection.
		UpdateScrollViewSellItem();
		UpdateScrillViewExchangeItem();
	}
	
	/// <summary>リストの並び替え</summary>
	/// <param name="bSort">入力フィルターを起動するかどうか</param>
	public void RepositionList( bool bSort = false )
	{
		bool bln = false;
		
		// マジンの設定
		foreach( Majin_ListItem_Majin item in gameObject.GetComponentsInChildren<Majin_ListItem_Majin>( true ) )
		{
			// The scheme matches the parts list: the name carries the sort score for
			// SortByNumericNameDesc, and rows that fail the filter are deactivated. Both row types
			// go through it.
			item.name = m_sortData.SortScoreName( item.MajinData );
			item.gameObject.SetActive( m_filterData.IsActive(item.MajinData) );
			
			if( m_filterData.IsActive(item.MajinData) )
			{
				bln = true;
			}
		}
		// マジンパーツの設定
		foreach( Majin_ListItem_MajinParts item in gameObject.GetComponentsInChildren<Majin_ListItem_MajinParts>( true ) )
		{
			item.name = m_sortData.SortScoreName( item.DemonPartsData );
			item.gameObject.SetActive( m_filterData.IsActive(item.DemonPartsData) );
			
			if( m_filterData.IsActive(item.DemonPartsData) )
			{
				bln = true;
			}
		}
		
		GetScript<UIGrid>("Grid_majin").sorting = UIGrid.Sorting.Custom;
		GetScript<UIGrid>("Grid_majin").onCustomSort = m_sortData.SortByNumericNameDesc;
		GetScript<UIGrid>("Grid_majin").repositionNow = true;
		// Unlike the parts list, the scroll view is reset on every reposition here, and
		// hideInactive is not set.
		GetScript<UIScrollView>("ScrollView_majin").ResetPosition();
		
		GetScript<UILabel>("PGM_sort_type").text = m_sortData.SortType;
		GetScript<UILabel>("PGM_sort_order").text = m_sortData.OrderType;
		
		
		// ソート時にヒット件数が0件なら入力フィルター
		if( bSort )
		{
			// The no-results popup appears only when the call came from the sort dialog and no row
			// of either type passed the filter.
			if( bln == false )
			{
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FILTER_DATA_NOTHING"), () => {}, true );
			}
		}
		
	}

	/// <summary>
	/// ScrollViewSellItemの更新
	/// </summary>
	private void UpdateScrollViewSellItem()
	{
		// The sell list is rebuilt from scratch from the selected rows that are currently active,
		// majin first and then parts.
		RemoveItems<MajinShortInfo_ListItem>();
		
		// マジンリストの作成
		foreach( Majin_ListItem_Majin item in transform.GetComponentsInChildren<Majin_ListItem_Majin>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			// majin keeps the source row for the details callback, which has to update that row.
			var majin = item;
			GameObject obj = InstantiatePrefab( this.GetScript<UITable>("Table_sell_item").gameObject, "MajinShortInfo_ListItem" );
			MajinShortInfo_ListItem listItem = obj.GetComponent<MajinShortInfo_ListItem>();
			listItem.Init( item.DemonData, (MajinShortInfo_ListItem infoItem) => {
				// When the callback passed to Open runs, a majin that is now in custody leaves the
				// sale. Its row is marked custody, deselected and made untouchable, and both lists
				// are rebuilt. Otherwise nothing changes.
				MajinDetails_Screen.Open( infoItem.DemonData, () => {
					if( infoItem.DemonData.Custody == false )
					{
						return;
					}
					majin.IsCustody = true;
					majin.IsSelect = false;
					majin.IsTouch = false;
					UpdateScrollViewSellItem();
					UpdateScrillViewExchangeItem();
				});
			} );
		}

		// マジンパーツリストの作成
		foreach( Majin_ListItem_MajinParts item in transform.GetComponentsInChildren<Majin_ListItem_MajinParts>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			GameObject obj = InstantiatePrefab( this.GetScript<UITable>("Table_sell_item").gameObject,"MajinShortInfo_ListItem" );
			MajinShortInfo_ListItem listItem = obj.GetComponent<MajinShortInfo_ListItem>();
			// Parts rows open their details with no callback, so nothing is updated afterwards.
			listItem.Init( item.DemonPartsData, (MajinShortInfo_ListItem infoItem) => {
				MajinDetails_Screen.Open( infoItem.DemonPartsData, null );
			} );
		}
		
		GetScript<UITable>("Table_sell_item").repositionNow = true;
	}

	/// <summary>
	/// ScrillViewExchangeItemの更新
	/// </summary>
	private void UpdateScrillViewExchangeItem()
	{
		// 交換素材リストの削除
		RemoveItems<CommonItemNum_ListItem>();
		
		// price sums the Count of every item entry with CN 30004. For example, two selected rows
		// yielding 100 and 150 of it show 250. Every other item CN gets its own row, built with
		// ItemData(CN, 1) and the count passed separately.
		int price = 0;
		InventoryCountList itemData = GetExchangeItemList();
		InventoryCountList materialData = GetExchangeMaterialList();
		
		// 交換アイテムリストの作成
		foreach( InventoryCountData data in itemData.List )
		{
			// 30004番は金
			if( data.CN == 30004 )
			{
				price += data.Count;
			}
			else
			{
				GameObject obj = InstantiatePrefab( GetScript<UITable>("Table_exchange_item").gameObject, "CommonItemNum_ListItem" );
				CommonItemNum_ListItem listItem = obj.GetComponent<CommonItemNum_ListItem>();
				listItem.Init( new ItemData(data.CN,1), data.Count );
			}
		}
		// 交換アイテムリストの作成
		foreach( InventoryCountData data in materialData.List )
		{
			// Every material entry gets a row, and none is folded into the price.
			GameObject obj = InstantiatePrefab( GetScript<UITable>("Table_exchange_item").gameObject, "CommonItemNum_ListItem" );
			CommonItemNum_ListItem listItem = obj.GetComponent<CommonItemNum_ListItem>();
			listItem.Init( new MaterialData(data.CN), data.Count );
		}
		
		GetScript<UITable>("Table_exchange_item").repositionNow = true;
		
		GetScript<UILabel>("PGM_sell_price").text = price.ToString();
	}
	
	/// <summary>
	/// 売却素材アイテムリストの取得
	/// </summary>
	/// <returns> 売却素材アイテムリストデータ</returns>
	private InventoryCountList GetExchangeItemList()
	{
		// Walks the selected active majin rows and then the parts rows, looking up each VendCN in
		// the VEND master. A missing vend entry or a null ITEM array skips that row. Otherwise
		// each listed item is added with its COUNT.
		InventoryCountList data = new InventoryCountList();
		
		// 売却マジンリストの取り出し
		foreach( Majin_ListItem_Majin item in transform.GetComponentsInChildren<Majin_ListItem_Majin>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			MstVend.List vendData = MasterDataManager.SharedInstance.Cache.VEND.GetListDataFromCN(item.DemonData.VendCN);
			
			if( vendData == null )
			{
				continue;
			}
			
			if( vendData.ITEM == null )
			{
				continue;
			}
			
			foreach( MstVend.Item itemData in vendData.ITEM )
			{
				data.AddItem( itemData.CN, itemData.COUNT );
			}
		}
		// 売却マジンパーツリストの取り出し
		foreach( Majin_ListItem_MajinParts item in transform.GetComponentsInChildren<Majin_ListItem_MajinParts>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			MstVend.List vendData = MasterDataManager.SharedInstance.Cache.VEND.GetListDataFromCN(item.DemonPartsData.VendCN);
			
			if( vendData == null )
			{
				continue;
			}
			
			if( vendData.ITEM == null )
			{
				continue;
			}
			
			foreach( MstVend.Item itemData in vendData.ITEM )
			{
				data.AddItem( itemData.CN, itemData.COUNT );
			}
		}
		
		return data;
	}

	/// <summary>
	/// 売却素材マテリアルリストの取得
	/// </summary>
	/// <returns> 売却素材アイテムリストデータ</returns>
	private InventoryCountList GetExchangeMaterialList()
	{
		// Follows the same walk as GetExchangeItemList but reads the MATERIAL array, skipping rows
		// whose vend entry or MATERIAL array is null.
		InventoryCountList data = new InventoryCountList();
		
		// 売却マジンリストの取り出し
		foreach( Majin_ListItem_Majin item in transform.GetComponentsInChildren<Majin_ListItem_Majin>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			MstVend.List vendData = MasterDataManager.SharedInstance.Cache.VEND.GetListDataFromCN(item.DemonData.VendCN);
			
			if( vendData == null )
			{
				continue;
			}
			
			if( vendData.MATERIAL == null )
			{
				continue;
			}
			
			foreach( MstVend.Material materialData in vendData.MATERIAL )
			{
				data.AddItem( materialData.CN, materialData.COUNT );
			}
		}
		// 売却マジンパーツリストの取り出し
		foreach( Majin_ListItem_MajinParts item in transform.GetComponentsInChildren<Majin_ListItem_MajinParts>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			MstVend.List vendData = MasterDataManager.SharedInstance.Cache.VEND.GetListDataFromCN(item.DemonPartsData.VendCN);
			
			if( vendData == null )
			{
				continue;
			}
			
			if( vendData.MATERIAL == null )
			{
				continue;
			}
			
			foreach( MstVend.Material materialData in vendData.MATERIAL )
			{
				data.AddItem( materialData.CN, materialData.COUNT );
			}
		}
		
		return data;
	}

	/// <summary>
	/// 売却価格の取得
	/// </summary>
	/// <returns> 売却価格</returns>
	private int GetSellPrice()
	{
		// Reuses GetExchangeItemList and reads its CN 30004 entry. If nothing is selected, or
		// nothing yields that CN, the price is 0.
		InventoryCountList itemData = GetExchangeItemList();
		
		InventoryCountData data = itemData.GetDataFromCN(30004);
		if( data == null )
		{
			return 0;
		}
		return data.Count;
	}

	/// <summary>
	/// マジンがタップされた
	/// </summary>
	/// <param name="item">マジンアイテム</param>
	private void DidTapListItemMajin(Majin_ListItem_Majin item)
	{
		// Each tap flips the row's selection and rebuilds both right-hand lists, so the price
		// always follows the current selection.
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		item.IsSelect = !item.IsSelect;
		UpdateScrollViewSellItem();
		UpdateScrillViewExchangeItem();
	}

	/// <summary>
	/// マジンパーツがタップされた
	/// </summary>
	/// <param name="item">マジンパーツアイテム</param>
	private void DidTapListItemMajinParts(Majin_ListItem_MajinParts item)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		item.IsSelect = !item.IsSelect;
		UpdateScrollViewSellItem();
		UpdateScrillViewExchangeItem();
	}

	/// <summary>
	/// 戻るボタンがタップされた
	/// </summary>
	private void DidTapReturn()
	{
		// Return goes to the majin top scene by ID rather than back through history.
		Scenes.Change( ESceneID.eMAJIN_TOP, null );
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	/// <summary>
	/// 売却ボタンがタップされた
	/// </summary>
	private void DidTapSell()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		MajinSell_Confirmation_Popup popup = InstantiatePrefab( gameObject, "MajinSell_Confirmation_Popup" ).GetComponent<MajinSell_Confirmation_Popup>();
		// The popup gets the current Yen and Yen plus GetSellPrice(). SellPlay is its confirm
		// action, and the last argument is an empty action.
		popup.Init(
			BRARIVELApp.InventoryData.Yen,
			BRARIVELApp.InventoryData.Yen + GetSellPrice(),
			this.SellPlay,
			()=>{});
		// The selected active rows are added to the popup one by one, and UpdateList is called
		// once after all of them are added.
		foreach( Majin_ListItem_Majin item in transform.GetComponentsInChildren<Majin_ListItem_Majin>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			popup.AddMaterial( item.DemonData );
		}
		foreach( Majin_ListItem_MajinParts item in transform.GetComponentsInChildren<Majin_ListItem_MajinParts>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			popup.AddMaterial( item.DemonPartsData );
		}
		
		popup.UpdateList();
	}
	
	/// <summary>
	/// ソートボタンがタップされた
	/// </summary>
	private void DidTapSort()
	{
		var popup = PopupManager.Create<PopupSort>( "PopupSort" );
		popup.Init( "01_majin_set", m_sortData, m_filterData, (SortData sort, FilterData filter) => {
			m_sortData = sort;
			m_filterData = filter;
			RepositionList( true );
		});
	}
    
	/// <summary>売却処理</summary>
	private void SellPlay()
	{
		// Only the IDs of the selected active rows go into the request, majin and parts in
		// separate arrays.
		var demonList = new System.Collections.Generic.List<BRARIVEL.Net.Classes.Vend.Demon>();
		foreach( Majin_ListItem_Majin item in transform.GetComponentsInChildren<Majin_ListItem_Majin>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			var vendDemon = new BRARIVEL.Net.Classes.Vend.Demon();
			vendDemon.ID = item.DemonData.ID;
			demonList.Add(vendDemon);
		}

		var demonPartList = new System.Collections.Generic.List<BRARIVEL.Net.Classes.Vend.DemonParts>();
		foreach( Majin_ListItem_MajinParts item in transform.GetComponentsInChildren<Majin_ListItem_MajinParts>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			var vendDemonParts = new BRARIVEL.Net.Classes.Vend.DemonParts();
			vendDemonParts.ID = item.DemonPartsData.ID;
			demonPartList.Add(vendDemonParts);
		}
		
		// prevYen is read before the request so the result popup can show the amount before and
		// after the sale.
		var prevYen = BRARIVELApp.InventoryData.Yen;

		ReqInventoryVendDemon req = new ReqInventoryVendDemon();
		req.DEMON = demonList.ToArray();
		req.DEMON_PARTS = demonPartList.ToArray();
		// If the request fails, the handler returns with no popup and no screen rebuild.
		req.OnFinishEvent += (bool bError) =>
		{
			if( bError == true )
			{
				return;
			}

			// ポップアップを表示
			MajinSell_Result_Popup popup = InstantiatePrefab( gameObject, "MajinSell_Result_Popup" ).GetComponent<MajinSell_Result_Popup>();
			popup.Init( prevYen, BRARIVELApp.InventoryData.Yen, NetworkManager.RecentResponseCache.GET, () => {
				// 持ちきれないアイテムが大量にあった場合、ポップアップ表示
				if( NetworkManager.RecentResponseCache.GET.IsPresent() == true
					)
				{
					PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("SYS_ERR_STOCK_LIMIT_TO_PRESENT" ), () =>
						{
							MajinSell_Scene.UpdateScreen_Top();
						}, true );
				}
				else
				{				
					// 画面を更新
					MajinSell_Scene.UpdateScreen_Top();
				}
			});
			// The voice line plays right after the result popup is created, not when it closes.
			Sound_Manager.VO.Play("vo_0012_210");
		};
		// The request is sent here, and the OnFinishEvent handler above runs when it finishes.
		NetworkManager.ConnectBy(req);
	}
    
	/// <summary>
	/// 選択中かどうか
	/// </summary>
	/// <returns>選択中かどうか</returns>
	private bool IsSelect()
	{
		// マジンの設定
		foreach( Majin_ListItem_Majin item in transform.GetComponentsInChildren<Majin_ListItem_Majin>() )
		{
			// Returns true at the first selected active row, checking majin before parts, and
			// returns false only when none is selected.
			if( item.IsSelect == false )
			{
				continue;
			}
			return true;
		}
		// マジンパーツの設定
		foreach( Majin_ListItem_MajinParts item in transform.GetComponentsInChildren<Majin_ListItem_MajinParts>() )
		{
			if( item.IsSelect == false )
			{
				continue;
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Every frame, the sell button is enabled only while at least one active row is selected.
		GetScript<UIButton>("Btn_sell").isEnabled = IsSelect();
	}
}
