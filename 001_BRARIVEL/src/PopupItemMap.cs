/*
 * Lists the inventory's map-type items as rows in a grid and shows a placeholder when there are
 * none. On close it plays a sound, runs the callback, clears the grid and destroys itself.
 */
using UnityEngine;

public class PopupItemMap : UIBase 
{

	private System.Action m_didTapClose;

	public void Init(System.Action didTapClose)
	{
		m_didTapClose = didTapClose;

		EventDelegate.Add(this.GetScript<UIButton>("PGM_close").onClick, DidTapClose);

		// Stays true when no inventory item is a map type, and then the "PGM_not_display" object
		// stays shown.
		bool isEmpty = true;
		foreach(var data in BRARIVELApp.InventoryData.ItemList)
		{
			if(!data.IsMapType)
				continue;

			var insObj = InstantiatePrefab(this.GetScript<Transform>("PGM_grid").gameObject, "listitem_event_mission_map");
			insObj.GetComponent<listitem_event_mission_map>().Init(data);
			isEmpty = false;
		}
			

		this.GetScript<Transform>("PGM_not_display").gameObject.SetActive(isEmpty);
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	private void PopupClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE);

		if(m_didTapClose != null)
			m_didTapClose();
		
		ClearChildren(this.GetScript<Transform>("PGM_grid").gameObject);
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	private void DidTapClose()
	{
		PopupClose();
	}
}
