/*
 * Keeps the running cost of a purchase. Callers add the money and Sephirah cost of each selection,
 * and the component keeps both totals, colours each one red when it exceeds what the inventory
 * holds, and enables the buy button once either total is non-zero. Init or ResetLabels zeroes the
 * totals and refreshes the owned amounts and item count labels from the inventory.
 */
using UnityEngine;
using BRARIVEL;

public class ShopReceiptBuy : MonoBehaviour
{
	private const int MaxMoney = 99999999;

	private const int MaxSephirah = 99999999;

	public int NeedMoney { get; private set; }

	public int NeedSephirah { get; private set; }

	public void Init()
	{
		this.ResetLabels();
		this.BuyButton.isEnabled = this.GetBuyButtonState();
	}

	public void AddNeedMoney(int value)
	{
		// An addition that would push the total past 99999999 is dropped, not clamped, and the
		// total and labels stay unchanged. Negative values pass this check.
		if (this.NeedMoney + value > 99999999)
		{
			return;
		}
		this.NeedMoney += value;
		// The colour is compared with the inventory on each call, so it reflects the holdings at
		// the last change.
		if (this.NeedMoney > BRARIVELApp.InventoryData.Yen)
		{
			this.NeedMoneyLabel.color = Color.red;
		}
		else
		{
			this.NeedMoneyLabel.color = Color.black;
		}
		this.BuyButton.isEnabled = this.GetBuyButtonState();
		this.NeedMoneyLabel.text = this.NeedMoney.ToString();
	}

	public void AddNeedSephirah(int value)
	{
		if (this.NeedSephirah + value > 99999999)
		{
			return;
		}
		this.NeedSephirah += value;
		if (this.NeedSephirah > BRARIVELApp.InventoryData.Sephirah)
		{
			this.NeedMahousekiLabel.color = Color.red;
		}
		else
		{
			this.NeedMahousekiLabel.color = Color.black;
		}
		this.BuyButton.isEnabled = this.GetBuyButtonState();
		this.NeedMahousekiLabel.text = this.NeedSephirah.ToString();
	}

	public void ResetLabels()
	{
		this.NeedMoney = 0;
		this.NeedSephirah = 0;
		InventoryData inventoryData = BRARIVELApp.InventoryData;
		this.BuyButton.isEnabled = false;
		this.NeedMoneyLabel.text = "0";
		this.MyMoneyLabel.text = inventoryData.Yen.ToString();
		this.NeedMahousekiLabel.text = "0";
		this.MyMahousekiLabel.text = inventoryData.Sephirah.ToString();
		this.labelHave.text = inventoryData.ItemCount.ToString();
		this.labelHaveMax.text = inventoryData.ItemLimit.ToString();
	}

	public void UpdateMySephirahLabel()
	{
		this.MyMahousekiLabel.text = BRARIVELApp.InventoryData.Sephirah.ToString();
	}

	private bool GetBuyButtonState()
	{
		// Enabled when either total is non-zero; affordability is shown only by label colour and
		// is not checked here.
		return this.NeedMoney != 0 || this.NeedSephirah != 0;
	}

	[SerializeField]
	private UILabel NeedMoneyLabel;

	[SerializeField]
	private UILabel MyMoneyLabel;

	[SerializeField]
	private UILabel NeedMahousekiLabel;

	[SerializeField]
	private UILabel MyMahousekiLabel;

	[SerializeField]
	private UIButton BuyButton;

	[SerializeField]
	private UILabel labelHave;

	[SerializeField]
	private UILabel labelHaveMax;
}
