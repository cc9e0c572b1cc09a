/*
 * Keeps the money a sale will yield. AddGetMoney accumulates it and enables the sell button while
 * the total is positive, and ResetLabels zeroes it and refreshes owned money and item count from
 * the inventory.
 */
using UnityEngine;
using BRARIVEL;

public class ShopReceiptSell : MonoBehaviour
{
	public int TotalGetMoney { get; private set; }

	public void Init()
	{
		this.ResetLabels();
	}

	public void ResetLabels()
	{
		this.TotalGetMoney = 0;
		InventoryData inventoryData = BRARIVELApp.InventoryData;
		this.SellButton.isEnabled = false;
		this.GetMoneyLabel.text = "0";
		this.MyMoneyLabel.text = inventoryData.Yen.ToString();
		this.labelHave.text = inventoryData.ItemCount.ToString();
		this.labelHaveMax.text = inventoryData.ItemLimit.ToString();
	}

	public void AddGetMoney(int value)
	{
		// Additions that would exceed 99999999 are ignored rather than clamped.
		if (this.TotalGetMoney + value > MaxMoney)
		{
			return;
		}
		this.TotalGetMoney += value;
		this.SellButton.isEnabled = (this.TotalGetMoney > 0);
		this.GetMoneyLabel.text = this.TotalGetMoney.ToString();
	}

	private const int MaxMoney = 99999999;

	[SerializeField]
	private UILabel GetMoneyLabel;

	[SerializeField]
	private UILabel MyMoneyLabel;

	[SerializeField]
	private UIButton SellButton;

	[SerializeField]
	private UILabel labelHave;

	[SerializeField]
	private UILabel labelHaveMax;
}
