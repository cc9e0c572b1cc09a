/*
 * The sell result popup. It lists the obtained materials from a ResGet response in a table, shows
 * the before and after money and their difference, and runs an optional callback before destroying
 * itself when OK is tapped.
 */
using UnityEngine;
using System.Collections.Generic;

public class MajinSell_Result_Popup : UIBase
{
	public	void Init(int money0, int money1, BRARIVEL.Net.ResGet getList, System.Action didTapOk = null)
	{
		m_didTapOk		= didTapOk;


		BRARIVEL.InventoryCountList inventoryCountList = new BRARIVEL.InventoryCountList();
		foreach(BRARIVEL.Net.ResGet.GetCatalogItem lItem in getList.GetMaterialList())
		{
			// A COUNT of 0 is entered as 1.
			inventoryCountList.AddItem( lItem.CN, (lItem.COUNT != 0) ? lItem.COUNT : 1 );
		}

		foreach( BRARIVEL.InventoryCountData data in inventoryCountList.List )
		{
			CommonItemNum_ListItem	limitItem = InstantiatePrefab(GetScript<UITable>("Table_item").gameObject, "CommonItemNum_ListItem3").GetComponent<CommonItemNum_ListItem>();
			limitItem.Init( new BRARIVEL.MaterialData( data.CN ), data.Count );
		}
		GetScript<UITable>( "Table_item" ).repositionNow = true;

		EventDelegate.Add(GetScript<UIButton>("btn_center").onClick, 		DidTapOk);

		// The gain is money1 minus money0. For example, 100 then 350 shows 250.
		GetScript<UILabel>( "dev_yen_need" ).text = ( money1 - money0 ).ToString( );
		GetScript<UILabel>( "score2" ).text = money0.ToString( );
		GetScript<UILabel>( "score1" ).text = money1.ToString( );
	}

	#region Private
	private System.Action		m_didTapOk		= null;
	private void DidTapOk()
	{
		if(m_didTapOk != null)
		{
			m_didTapOk();
		}
		Destroy(gameObject);
	}
	#endregion
}
