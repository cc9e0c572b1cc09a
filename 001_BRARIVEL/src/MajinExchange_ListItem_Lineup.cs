/*
 * A single row in the exchange lineup. Init fills the name, rarity sprite, up to five price lines,
 * the stock count and an icon from one MajinExchangeData, and wires the up, down and exchange
 * buttons. The count buttons go through the ExchangeCount setter, which clamps the value,
 * refreshes the count label and calls UpdateView to rescale each price line and colour it by
 * current inventory. The exchange button only hands this row back to the owner's callback, which
 * reads ExchangeData and ExchangeCount.
 */
using UnityEngine;

public class MajinExchange_ListItem_Lineup : UIBase
{
	public Color	EnableColor;	//! 交換可能フォントカラー
	public Color	DisableColor;	//! 交換不可能フォントカラー

	private BRARIVEL.MajinExchangeData	m_data			= null;
	private int						m_exchangeCount	= 0;		//! 交換数
	/// <summary>
	/// Supplied by Init and called with this row when the exchange button is tapped; it may be
	/// null, in which case the tap does nothing.
	/// </summary>
	private System.Action<MajinExchange_ListItem_Lineup>	m_didTapExchange;

	public BRARIVEL.MajinExchangeData	ExchangeData {get{return m_data;}}

	/// <summary>
	/// ExchangeData must be set before the setter runs, because it reads ExchangeData.Stock. Init
	/// sets m_data before assigning ExchangeCount = 1.
	/// </summary>
	public int ExchangeCount
	{
		get { return m_exchangeCount; }
		set
		{
			m_exchangeCount = value;
			// The lower bound is applied first and the stock cap second, so the cap wins. With
			// Stock 3, setting 5 gives 3. With Stock 0, the value becomes 1 and then 0.
			if(m_exchangeCount < 1)
			{
				m_exchangeCount = 1;
			}
			if(m_exchangeCount > ExchangeData.Stock)
			{
				m_exchangeCount = ExchangeData.Stock;
			}
			GetScript<UILabel>("PGM_exchange_count").text = m_exchangeCount.ToString();
			UpdateView();
		}
	}

	public void Init(BRARIVEL.MajinExchangeData data, System.Action<MajinExchange_ListItem_Lineup> didTapExchange = null)
	{
		m_data	= data;
		m_didTapExchange	= didTapExchange;

		GetScript<UILabel>("PGM_item_name").text	= BRARIVEL.Text.RemoveRubi(data.Name);
		// Exact type comparison, so a subclass of DemonData or DemonPartsData falls through to the
		// ItemData branch.
		if(data.ExchangeData.GetType() == typeof(BRARIVEL.DemonData))
		{
			BRARIVEL.DemonData	demon	= data.ExchangeData as BRARIVEL.DemonData;
			GetScript<UISprite>("PGM_rarity").spriteName			= demon.AssetRarityName;		//! 悪魔
		}
		else if(data.ExchangeData.GetType() == typeof(BRARIVEL.DemonPartsData))
		{
			BRARIVEL.DemonPartsData parts = data.ExchangeData as BRARIVEL.DemonPartsData;
			GetScript<UISprite>("PGM_rarity").spriteName = parts.AssetRarityName;
		}
		else
		{
			BRARIVEL.ItemData	item	= data.ExchangeData as BRARIVEL.ItemData;
			GetScript<UISprite>("PGM_rarity").spriteName	= item.RaritySpriteName;
		}

		// The prefab has five fixed price slots, PGM_name00 to PGM_need04. Entries past the fifth
		// are not shown, and unused slots are blanked.
		for(int i = 0; i < 5; ++i)
		{
			System.Object	item	= data.PriceList.Length > i ? data.PriceList[i] : null;
			
			if(item == null)
			{
				GetScript<UILabel>("PGM_name" + i.ToString("d2")).text	= string.Empty;
				GetScript<UILabel>("PGM_need" + i.ToString("d2")).text	= string.Empty;
			}
			else
			{
				BRARIVEL.ItemData	item2	= item as BRARIVEL.ItemData;
				GetScript<UILabel>("PGM_name" + i.ToString("d2")).text	= item2.Name;
				GetScript<UILabel>("PGM_need" + i.ToString("d2")).text	= "×" + item2.Count.ToString();
			}
		}

		GetScript<UILabel>("PGM_exchange_recount").text	= m_data.Stock.ToString();

		// Assigning through the property clamps to stock and runs UpdateView. UpdateView
		// overwrites these per-unit labels with scaled amounts and sets their colours.
		ExchangeCount	= 1;

		//! アイテム
		RemoveItems<CommonIcon>();
		CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), data.ExchangeData);

		EventDelegate.Add(GetScript<UIButton>("PGM_up_button").onClick,		DidTapExchangeCountUP);
		EventDelegate.Add(GetScript<UIButton>("PGM_dw_button").onClick,		DidTapExchangeCountDW);
		EventDelegate.Add(GetScript<UIButton>("PGM_exchange_button").onClick,	DidTapExchange);
	}

	//! 交換数変更
	private void DidTapExchangeCountUP()
	{
		ExchangeCount	= ExchangeCount + 1;
	}

	//! 交換数変更
	private void DidTapExchangeCountDW()
	{
		ExchangeCount	= ExchangeCount - 1;
	}

	//! 交換ボタンタップ
	private void DidTapExchange()
	{
		if(m_didTapExchange != null)
		{
			m_didTapExchange(this);
		}
	}

	//! 更新
	private void UpdateView()
	{
		if(m_data == null)
		{
			return;
		}
		for(int i = 0; i < 5; ++i)
		{
			System.Object	item	= m_data.PriceList.Length > i ? m_data.PriceList[i] : null;
			
			if(item == null)
			{
				GetScript<UILabel>("PGM_name" + i.ToString("d2")).text	= string.Empty;
				GetScript<UILabel>("PGM_need" + i.ToString("d2")).text	= string.Empty;
			}
			else
			{
				BRARIVEL.ItemData	item2	= item as BRARIVEL.ItemData;
				// The needed amount scales with the chosen count. An item costing 2 with
				// ExchangeCount 3 shows ×6.
				int				count	= item2.Count * ExchangeCount;
				GetScript<UILabel>("PGM_name" + i.ToString("d2")).text	= item2.Name;
				GetScript<UILabel>("PGM_need" + i.ToString("d2")).text	= "×" + count.ToString();

				// A line turns DisableColor when the held amount, looked up by the item's CN, is
				// below the scaled requirement. Otherwise it uses EnableColor.
				if(BRARIVELApp.InventoryData.GetItemCountFromAliasCN(item2.CN) < item2.Count * ExchangeCount)
				{
					GetScript<UILabel>("PGM_name" + i.ToString("d2")).color	= DisableColor;
					GetScript<UILabel>("PGM_need" + i.ToString("d2")).color	= DisableColor;
				}
				else
				{
					GetScript<UILabel>("PGM_name" + i.ToString("d2")).color	= EnableColor;
					GetScript<UILabel>("PGM_need" + i.ToString("d2")).color	= EnableColor;
				}
			}
		}
	}
}
