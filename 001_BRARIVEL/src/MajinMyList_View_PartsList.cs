/*
 * Lists every owned majin part as a row in Grid_parts, shows owned counts and limits, fills a
 * monitor panel for the tapped part, and provides details and sort buttons. Init creates the sort
 * and filter state, so it must run before UpdateList and RepositionList, which both read it.
 * UpdateList rebuilds the rows from the inventory, and RepositionList then names, hides and orders
 * them. A tapped row fills the monitor and is remembered for the details button. The sort popup
 * replaces the sort and filter state and reapplies it.
 */
using UnityEngine;
using BRARIVEL;

/// <summary>
/// マジンパーツリスト
/// </summary>
public class MajinMyList_View_PartsList : UIBase
{
	/// <summary>ソートデータ</summary>
	private SortData m_sortData;
	/// <summary>フィルターデータ</summary>
	private FilterData m_filterData;
	/// <summary>選択中のマジンパーツデータ</summary>
    private DemonPartsData m_selectData;

	/// <summary>初期化</summary>
    public void Init()
	{
		// ソートデータの初期化
		m_sortData = new SortData( "MyMajinList" );
		// Both objects are keyed by "MyMajinList". They must exist before the UpdateList call
		// below, because its RepositionList step reads them.
		m_filterData = new FilterData( "MyMajinList" );


      	// リストの更新
        UpdateList();
		// 所持数の初期化
		GetScript<UILabel>("PGM_majin_count").text = BRARIVELApp.InventoryData.DemonList.Count.ToString();
		// The count and limit labels are written only here, so UpdateList and RepositionList leave
		// them unchanged.
		GetScript<UILabel>("PGM_majin_limit").text = BRARIVELApp.InventoryData.DemonLimit.ToString();
		GetScript<UILabel>("PGM_parts_count").text = BRARIVELApp.InventoryData.DemonPartsList.Count.ToString();
		GetScript<UILabel>("PGM_parts_limit").text = BRARIVELApp.InventoryData.DemonLimit.ToString();
		
		// ボタンイベントの追加
		EventDelegate.Add( GetScript<UIButton>("Btn_syousai").onClick, this.DidTapDetails );
		EventDelegate.Add( GetScript<UIButton>("Btn_sort").onClick, this.DidTapSort );
	}
	
	/// <summary>リストの更新</summary>
	public void UpdateList()
	{
		// リストを削除
		RemoveItems<Majin_ListItem_MajinParts>();

		// パーツリストの作成
		foreach( DemonPartsData data in BRARIVELApp.InventoryData.DemonPartsList )
		{
			// The parts-row component is added onto the prefab named for the majin row, and the
			// result is parented under Grid_parts.
			var listItem = InstantiatePrefab( GetScript<UIGrid>("Grid_parts").gameObject, "Majin_ListItem_Majin" ).AddComponent<Majin_ListItem_MajinParts>();
			listItem.Init( data, this.DidTapListItemMajinParts );
			// Passing true includes inactive children, so every descendant of the new row, hidden
			// or not, is moved to layer 5.
			foreach( Transform transform in listItem.GetComponentsInChildren<Transform>(true) )
			{
				transform.gameObject.layer = 5;
			}
		}
		
		// After the rows are rebuilt, the scroll view is reset and RepositionList applies the
		// current sort and filter with bSort false, so an empty result shows no popup here.
		GetScript<UIScrollView>("Scroll View").ResetPosition();
		RepositionList();
	}
	
	/// <summary>リストの並び替え</summary>
	/// <param name="bSort">入力フィルターを起動するかどうか</param>
	public void RepositionList( bool bSort = false )
	{
		// bln becomes true once any row passes the filter. It is used only for the no-results
		// popup below.
		bool bln = false;
		// マジンパーツの設定
		foreach( Majin_ListItem_MajinParts item in gameObject.GetComponentsInChildren<Majin_ListItem_MajinParts>( true ) )
		{
			// The row name is set to its sort score, because the grid's custom comparison,
			// SortByNumericNameDesc, orders the rows by name.
			item.name = m_sortData.SortScoreName( item.DemonPartsData );
			// Rows that fail the filter are deactivated, not destroyed. A later filter change can
			// reactivate them, and this loop includes inactive rows for that reason.
			item.gameObject.SetActive( m_filterData.IsActive(item.DemonPartsData) );
			
			if( m_filterData.IsActive(item.DemonPartsData) )
			{
				bln = true;
			}
		}
		
		// repositionNow asks the grid to lay out again, and hideInactive keeps the filtered-out
		// rows from taking a slot.
		GetScript<UIGrid>("Grid_parts").sorting = UIGrid.Sorting.Custom;
		GetScript<UIGrid>("Grid_parts").onCustomSort = m_sortData.SortByNumericNameDesc;
		GetScript<UIGrid>("Grid_parts").repositionNow = true;
		GetScript<UIGrid>("Grid_parts").hideInactive = true;


		// ソート時にヒット件数が0件なら入力フィルター
		if( bSort )
		{
			// The popup appears only when the call came from the sort dialog and no row passed the
			// filter.
			if( bln == false )
			{
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FILTER_DATA_NOTHING"), () => {}, true );
			}
		}
		
		
		GetScript<UILabel>("PGM_sort_type").text = m_sortData.SortType;
		GetScript<UILabel>("PGM_sort_order").text = m_sortData.OrderType;
	}

	/// <summary>マジンパーツタップ時の処理</summary>
	/// <param name="item">マジンパーツアイテム</param>
    private void DidTapListItemMajinParts( Majin_ListItem_MajinParts item )
	{
		// The selected part is remembered so that DidTapDetails can open it later.
		m_selectData = item.DemonPartsData;

		// The monitor switches from the info panel to the status panel for the tapped part.
		GetScript<Transform>("PGM_monitor_info").gameObject.SetActive( false );
        GetScript<Transform>("PGM_monitor_status").gameObject.SetActive( true );
		
		GetScript<UILabel>("PGM_monitor_name").text = m_selectData.Name;
		GetScript<UILabel>("PGM_monitor_type_name").text = m_selectData.PartsTypeName;
		GetScript<UISprite>("PGM_monitor_type_icon").spriteName = m_selectData.AssetPartsTypeName;
		
		// The icon loads asynchronously from the concatenated path. If the view has been destroyed
		// by then, Unity's == null is true and the callback returns. On a load error the previous
		// icon stays.
		AssetBundleManager.GetAsset( m_selectData.AssetIconPath+m_selectData.AssetIconName, ( Object asset, bool isError ) => {
			if( this == null )
			{
				return;
			}
			if( isError == true )
			{
				return;
			}
		
			// The loaded asset is treated as a GameObject carrying a UITexture, and only its
			// texture is copied into the monitor.
			UITexture tex = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("PGM_monitor_parts_icon").mainTexture = tex.mainTexture;
		}, true );

		GetScript<UISprite>("PGM_monitor_category_icon").spriteName = m_selectData.AssetPartsName;
		GetScript<UISprite>("PGM_monitor_rarity").spriteName = m_selectData.AssetRarityName;
		// ClearParam runs before SetParam so the diagram shows only this part's parameters.
		GetScript<DiagramGenerater>("PGM_monitor_diagram").ClearParam();
		GetScript<DiagramGenerater>("PGM_monitor_diagram").SetParam( m_selectData.DiagramParam );
		
		GetScript<UILabel>("PGM_hp").text = m_selectData.HP.ToString();
		// Each stat's + and - labels are blanked, so the monitor shows plain values with no
		// comparison.
		GetScript<UILabel>("PGM_hp+").text = string.Empty;
		GetScript<UILabel>("PGM_hp-").text = string.Empty;

		GetScript<UILabel>("PGM_immunity").text = m_selectData.Immunity.ToString();
		GetScript<UILabel>("PGM_immunity+").text = string.Empty;
		GetScript<UILabel>("PGM_immunity-").text = string.Empty;

		GetScript<UILabel>("PGM_defense").text = m_selectData.Armor.ToString();
		GetScript<UILabel>("PGM_defense+").text = string.Empty;
		GetScript<UILabel>("PGM_defense-").text = string.Empty;

		GetScript<UILabel>("PGM_mobility").text = m_selectData.MoveRange.ToString();
		GetScript<UILabel>("PGM_mobility+").text = string.Empty;
		GetScript<UILabel>("PGM_mobility-").text = string.Empty;

		GetScript<UILabel>("PGM_attack").text = m_selectData.Power.ToString();
		GetScript<UILabel>("PGM_attack+").text = string.Empty;
		GetScript<UILabel>("PGM_attack-").text = string.Empty;

		GetScript<UILabel>("PGM_speed").text = m_selectData.Speed.ToString();
		GetScript<UILabel>("PGM_speed+").text = string.Empty;
		GetScript<UILabel>("PGM_speed-").text = string.Empty;
		
		
		// Selection is single: across all rows, including inactive ones, only the tapped row ends
		// with IsSelect true.
		foreach( Majin_ListItem_MajinParts majinParts in gameObject.GetComponentsInChildren<Majin_ListItem_MajinParts>( true ) )
		{
			majinParts.IsSelect = majinParts == item;
		}
}

	/// <summary>詳細ボタンタップ時の処理</summary>
	private void DidTapDetails()
	{
		// Until some part has been tapped, m_selectData is null and the details button does
		// nothing.
		if( m_selectData == null )
		{
			return;
		}
		
		MajinDetails_Screen.Open( m_selectData, null );
	}
    
	/// <summary>ソートボタンタップ時の処理</summary>
	private void DidTapSort()
	{
		PopupSort popup = PopupManager.Create<PopupSort>( "PopupSort" );
		// The popup receives the current sort and filter. On confirm, its callback swaps in the
		// returned objects and calls RepositionList(true), which can show the no-results popup.
		popup.Init( "06_parts_set", m_sortData, m_filterData, ( SortData sort, FilterData filter ) => {
			m_sortData = sort;
			m_filterData = filter;
			RepositionList( true );
		} );
	}
}
