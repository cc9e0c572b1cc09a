/*
 * Yes/no popup with three panels, "jihen", "tokumu" and "Event": each Set method shows one panel,
 * hides the others, stores the yes and no callbacks and adds DidTapYes/DidTapNo to that panel's
 * buttons. The overloads taking before and after hide the plain AP label and write the numbers
 * into the AP_new group's children. SetEvent(MissionInfo) works out the AP values itself and picks
 * a layout from the count of needed items. Either tap plays a sound, runs its callback if set,
 * then destroys the popup.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class PopupYNTokumu : UIBase
{
	Action m_didTapYes;
	Action m_didTapNo;
	
	/// <summary>
	/// Shows only the message on the jihen panel; the AP line is blanked rather than hidden.
	/// </summary>
	public void SetJihen(string str, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("jihen/Lab_popup").text = str;
		GetScript<Transform>("jihen").gameObject.SetActive(true);
		GetScript<Transform>("tokumu").gameObject.SetActive(false);
		
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		EventDelegate.Add(GetScript<UIButton>("jihen/btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("jihen/btn_no").onClick, DidTapNo);
		GetScript<UILabel>("jihen/Lab_AP").text = string.Empty;
	}

	public void SetJihen(string str, int before, int after, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("jihen/Lab_popup").text = str;
		GetScript<UILabel>("jihen/Lab_popup_02").gameObject.SetActive(false);
		GetScript<Transform>("jihen").gameObject.SetActive(true);
		GetScript<Transform>("tokumu").gameObject.SetActive(false);
		
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		EventDelegate.Add(GetScript<UIButton>("jihen/btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("jihen/btn_no").onClick, DidTapNo);

		GetScript<UILabel>("jihen/Lab_AP").gameObject.SetActive(false);
		GetScript<UILabel>("jihen/Lab_AP_new").gameObject.SetActive(true);
		// GetComponentsInChildren(true) also returns inactive children and the Lab_AP_new object's
		// own UILabel first, so indices 2 and 3 follow the prefab's child order; reordering those
		// children changes which labels receive after and before.
		var labels = GetScript<UILabel>("jihen/Lab_AP_new").gameObject.GetComponentsInChildren<UILabel>(true);
		labels[2].text = after.ToString();
		labels[3].text = before.ToString();
	}

	public void SetTokumu(string str, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("tokumu/Lab_popup").text = str;
		GetScript<Transform>("jihen").gameObject.SetActive(false);
		GetScript<Transform>("tokumu").gameObject.SetActive(true);
		
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		EventDelegate.Add(GetScript<UIButton>("tokumu/btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("tokumu/btn_no").onClick, DidTapNo);
		GetScript<UILabel>("tokumu/Lab_AP").text = string.Empty;
	}

	public void SetTokumu(string str, int before, int after, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("tokumu/Lab_popup").text = str;
		GetScript<UILabel>("jihen/Lab_popup_02").gameObject.SetActive(false);
		GetScript<Transform>("jihen").gameObject.SetActive(false);
		GetScript<Transform>("tokumu").gameObject.SetActive(true);

		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		EventDelegate.Add(GetScript<UIButton>("tokumu/btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("tokumu/btn_no").onClick, DidTapNo);

		GetScript<UILabel>("tokumu/Lab_AP").gameObject.SetActive(false);
		GetScript<UILabel>("tokumu/Lab_AP_new").gameObject.SetActive(true);
		// Same child-index rule as the jihen overload: element 2 gets after, element 3 gets
		// before.
		var labels = GetScript<UILabel>("tokumu/Lab_AP_new").gameObject.GetComponentsInChildren<UILabel>(true);
		labels[2].text = after.ToString();
		labels[3].text = before.ToString();
	}

	public void SetEvent(string str, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("Event/Lab_popup").text = str;
		GetScript<Transform>("jihen").gameObject.SetActive(false);
		GetScript<Transform>("tokumu").gameObject.SetActive(false);
		GetScript<Transform>("Event").gameObject.SetActive(true);
		
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		EventDelegate.Add(GetScript<UIButton>("Event/btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("Event/btn_no").onClick, DidTapNo);
		GetScript<UILabel>("Event/Lab_AP").text = string.Empty;
	}

	public void SetEvent(MissionInfo mi, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("Event/Lab_popup").text = mi.MissionName;
		GetScript<UILabel>("jihen/Lab_popup_02").gameObject.SetActive(false);
		GetScript<Transform>("jihen").gameObject.SetActive(false);
		GetScript<Transform>("tokumu").gameObject.SetActive(false);
		GetScript<Transform>("Event").gameObject.SetActive(true);
		
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;

		// before is the user's current AP and after is that minus the mission's AP cost; e.g. 50
		// AP and a cost of 12 show 50 and 38. after is not clamped, so a cost above current AP
		// gives a negative number.
		var data = mi.NeededItemData;
		var len = data.Count;
		string before, after;
		before = BRARIVELApp.UserData.CurrentAP.ToString();
		after = (BRARIVELApp.UserData.CurrentAP - mi.AP).ToString();

		// With no needed items, the Event panel's own buttons are wired and the Label02_etc labels
		// get the AP pair.
		if (len == 0)
		{
			EventDelegate.Add(GetScript<UIButton>("Event/btn_yes").onClick, DidTapYes);
			EventDelegate.Add(GetScript<UIButton>("Event/btn_no").onClick, DidTapNo);
			
			GetScript<UILabel>("Event/Lab_AP").gameObject.SetActive(true);
			GetScript<UILabel>("Label02_etc/dev_item_before").text = before;
			GetScript<UILabel>("Label02_etc/dev_item_after").text = after;
		}
		else
		{
			// With needed items, every direct child of Event is hidden first; then only sub-layout
			// "02" (one item) or "03" (two items) is shown with its own buttons. Any other count
			// leaves everything hidden and no buttons wired.
			foreach (Transform tra in GetScript<Transform>("Event"))
				tra.gameObject.SetActive(false);

			if (len == 1)
			{
				GetScript<Transform>("Event/02").gameObject.SetActive(true);
				EventDelegate.Add(GetScript<UIButton>("btn_yes_02").onClick, DidTapYes);
				EventDelegate.Add(GetScript<UIButton>("btn_no_02").onClick, DidTapNo);

				GetScript<UILabel>("Lab_popup_02").text = mi.MissionName;
				GetScript<UILabel>("dev_item_before_02").text = before;
				GetScript<UILabel>("dev_item_after_02").text = after;
				
				SetListItem(GetScript<Transform>("haiti__PopupChangeInventory_ListItem_02/PopupChangeInventory_ListItem"), data[0]);
			}
			else if (len == 2)
			{
				GetScript<Transform>("Event/03").gameObject.SetActive(true);
				EventDelegate.Add(GetScript<UIButton>("btn_yes_03").onClick, DidTapYes);
				EventDelegate.Add(GetScript<UIButton>("btn_no_03").onClick, DidTapNo);

				GetScript<UILabel>("Lab_popup_03").text = mi.MissionName;
				GetScript<UILabel>("dev_item_before_03").text = before;
				GetScript<UILabel>("dev_item_after_03").text = after;
				
				SetListItem(GetScript<Transform>("haiti_01__PopupChangeInventory_ListItem_03/PopupChangeInventory_ListItem"), data[0]);
				SetListItem(GetScript<Transform>("haiti_02__PopupChangeInventory_ListItem_03/PopupChangeInventory_ListItem"), data[1]);
			}
		}
	}

	/// <summary>
	/// The owned count comes from the junk inventory by CN when the item is JunkData, otherwise
	/// from the item inventory by alias CN. The needed count is id.Count, and both go with the name
	/// to a PopupChangeInventory_ListItem added to tra.
	/// </summary>
	void SetListItem(Transform tra, ItemData id)
	{
		var addTra = tra;
		var junk_id = id as BRARIVEL.JunkData;

		int i_count = 0;
		int i_net_count = id.Count;

		if (junk_id != null) {
			i_count = BRARIVELApp.InventoryData.GetJunkDataCountFromCN(junk_id.CN);
		} else {
			i_count = BRARIVELApp.InventoryData.GetItemCountFromAliasCN(id.CN);
		}
		
		addTra.gameObject.AddComponent<PopupChangeInventory_ListItem>().Init(
			id.Name,
			i_count,
			i_net_count
			);
	}

	void PopupClose()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eCANCEL, false, 0.0f);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The callback runs before PopupClose, so the enter sound is followed by the cancel sound as
	/// the popup closes.
	/// </summary>
	void DidTapYes()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eENTER, false, 0.0f);
		if (m_didTapYes != null)
		{
			m_didTapYes();
		}
		PopupClose();
	}
	void DidTapNo()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eCANCEL, false, 0.0f);
		if (m_didTapNo != null)
		{
			m_didTapNo();
		}
		PopupClose();
	}
}
