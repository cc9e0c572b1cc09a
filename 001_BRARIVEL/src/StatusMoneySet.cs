/*
 * Shows the player's currency counts on the status screen, and its buy button opens the purchase
 * popup. The popup's callback, or the static flag below, makes the display refresh.
 */
using UnityEngine;

/// <summary>
/// ステータスシーンのセフィラを扱います.
/// </summary>
public class StatusMoneySet : UIBase 
{
	/// <summary>
	/// Static refresh request shared by all instances. Whichever instance's Update sees it true
	/// calls Set, which clears the flag, so instances updating later in the same frame do not
	/// refresh.
	/// </summary>
	static public bool IsUpdateNow = false;
	[SerializeField]
	UILabel mahouseki;
	[SerializeField]
	UILabel money;
	[SerializeField]
	UILabel steelLabel;
	[SerializeField]
	UILabel steel;
	[SerializeField]
	UILabel supportLabel;
	[SerializeField]
	UILabel support;
	
	void Awake()
	{
		EventDelegate.Set(
			GetScript<UIButton>("Btn_Sephirah_buy").onClick,
			new EventDelegate.Callback(DidTapBuy)
		);
	}
	
	void DidTapBuy() 
	{
		Purchase_Popup.Open(delegate{Set();});
	}
	
	void Update()
	{
		if(IsUpdateNow)
		{
			Set();
		}
	}
	
	public void Set()
	{
		// The parameterless refresh always shows the steel pair and feeds it ScrapIron. It also
		// updates the exploit count and the bargain icon.
		Set(BRARIVELApp.InventoryData.Sephirah,BRARIVELApp.InventoryData.Yen, BRARIVELApp.InventoryData.ScrapIron, true);
		
		GetScript<UILabel>("PGM_exploit_count").text = BRARIVELApp.InventoryData.Exploit.ToString();
		var obj = GetScript<Transform>("Btn_Sephirah_buy/info_icon_set");
		if( obj != null ) obj.gameObject.SetActive(PurchaseData.IsBargainSale);
		
		IsUpdateNow = false;
	}
	
	/// <summary>
	/// v is written to both the steel and the support label. isSteel only decides which label pair
	/// is visible.
	/// </summary>
	public void Set(int mahouseki, int money, int v, bool isSteel)
	{
		this.mahouseki.text = mahouseki.ToString();
		this.money.text = money.ToString();
		this.steel.text = v.ToString();
		this.support.text = v.ToString();
		this.steelLabel.gameObject.SetActive(isSteel);
		this.steel.gameObject.SetActive(isSteel);
		this.supportLabel.gameObject.SetActive(!isSteel);
		this.support.gameObject.SetActive(!isSteel);
	}

	public void SetForWeapon(bool isSteel = true)
	{
		this.steelLabel.gameObject.SetActive(isSteel);
		this.steel.gameObject.SetActive(isSteel);
		this.supportLabel.gameObject.SetActive(!isSteel);
		this.support.gameObject.SetActive(!isSteel);
		GetScript<Transform>("Lab_sefira").gameObject.SetActive(true);
		GetScript<Transform>("PGM_support").gameObject.SetActive(true);
	}
	public void SetActive(string name, bool bFlag)
	{
		GetScript<Transform>(name).gameObject.SetActive(bFlag);
	}
}
