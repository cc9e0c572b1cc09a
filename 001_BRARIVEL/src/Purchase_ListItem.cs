/*
 * One product row: Init stores the info and callback, writes the name and price, shows the sale
 * set and sub-name when ICON_SUB is 1, and wires the button named like this object to DidTap,
 * which passes this row to the callback.
 */
using System;
using UnityEngine;

public class Purchase_ListItem : UIBase
{
	Action<Purchase_ListItem> m_didTap;
	public PurchaseItemInfo Info { get; private set; }
	/// <summary>
	/// Returns COUNT of the first ITEM entry, else of the first MATERIAL entry, else 0; e.g. an
	/// empty ITEM collection falls through to MATERIAL.
	/// </summary>
	public int Count
	{
		get
		{
			if (Info == null) return 0;
			if (Info.Response == null) return 0;

			if (Info.Response.ITEM != null)
			{
				foreach (var c in Info.Response.ITEM)
				{
					return c.COUNT;
				}
			}
			if (Info.Response.MATERIAL != null)
			{
				foreach (var c in Info.Response.MATERIAL)
				{
					return c.COUNT;
				}
			}
			return 0;
		}
	}

	public void Init (PurchaseItemInfo info, Action<Purchase_ListItem> didTap = null)
	{
		Info = info;
		m_didTap = didTap;

		GetScript<UILabel>("Label_01").text = Info.Response.NAME;
		GetScript<UILabel>("Label_02").text = Info.detail.Price.ToString ();

		// set sale params
		if (IsBargainSale()) {
			var sale = GetScript<Transform>("sale_set");
			if (sale != null) {
				sale.gameObject.SetActive(true);
			}

			var sale_label = GetScript<UILabel>("lab_sefira_add");
			if (sale_label != null) {
				sale_label.text = string.IsNullOrEmpty(Info.Response.NAME_SUB) ? string.Empty : Info.Response.NAME_SUB;
			}
		}

        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTap);
	}

	void DidTap()
	{
		if (m_didTap != null)
		{
			m_didTap(this);
		}
	}

	private bool IsBargainSale() {
		if (Info == null || Info.Response == null) {
			return false;
		}

		return Info.Response.ICON_SUB == 1;
	}
}
