using UnityEngine;
using System;

/// <summary>
/// Shop画面お画面遷移・変化に対応したオブジェクトの操作
/// 各オブジェクトはPrefabより設定する前提を組んでいます(直接ヒエラルキー内にあったGameObjectを渡すと猫ビックリ)
/// </summary>
public class View_ShopObjects : MonoBehaviour 
{
	/// <summary>
	/// 全てタブ
	/// </summary>
	public UIButton AllTab;

	/// <summary>
	/// 道具タブ
	/// </summary>
	public UIButton ItemTab;

	/// <summary>
	/// 材料タブ
	/// </summary>
	public UIButton MaterialTab;

	/// <summary>
	/// 指揮タブ
	/// </summary>
	public UIButton ConductorTab;

	/// <summary>
	/// その他タブ
	/// </summary>
	public UIButton EtceteraTab;

	/// <summary>
	/// 数量限定タブ
	/// </summary>
	public UIButton SpecialPriceItemTab;

	/// <summary>
	/// Only buy mode wires this button, and it leads to the shop's Uranai view.
	/// </summary>
	public UIButton UranaiButton;

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public UIButton BackButton;
	public UIButton buttonSort;

	/// <summary>
	/// リスト用のPrefabを保存しておく
	/// </summary>
	public GameObject ListItemPrefab;

	/// <summary>
	/// 売却ページのアイテムアイコンPrefab
	/// </summary>
	public GameObject SellItemIconPrefab;
	/// <summary>
	/// テーブルのRoot部分
	/// </summary>
	public UITable TableRoot;

	/// <summary>
	/// スクロールリスト
	/// </summary>
	public ScrollList ScrollList;

	/// <summary>
	/// 購入画面の領収書部分
	/// </summary>
	public ShopReceiptBuy receiptBuy;

	/// <summary>
	/// 売却画面の売却ボックス部分
	/// </summary>
	public ShopReceiptSell receiptSell;

	/// <summary>
	/// アイテムアイテムが無いときの表示
	/// </summary>
	public UILabel ItemNoneMsgLabel;

	public StatusMoneySet MoneySet;

	/// <summary>
	/// 決定ボタンが押されたときの挙動を登録するデリゲート
	/// </summary>
	public event Action OnTapDecideButtonEvent;

	/// <summary>
	/// isBuyMode chooses which receipt is active and set up. The other receipt is hidden and not
	/// initialized.
	/// </summary>
	public void Init(bool isBuyMode)
	{
		if (isBuyMode)
		{
			this.receiptBuy.gameObject.SetActive(true);
			this.receiptBuy.Init();

			this.receiptSell.gameObject.SetActive(false);

			// A handler is added on every buy-mode Init, so calling Init again registers the
			// transition twice.
			EventDelegate.Add(this.UranaiButton.onClick, ()=>{Screen_Shop.SharedInstance.UpdateView_ShopUranai();});
		}
		else
		{
			this.receiptBuy.gameObject.SetActive(false);

			this.receiptSell.gameObject.SetActive(true);
			this.receiptSell.Init();

			// The limited-price tab is hidden only in sell mode.
			this.SpecialPriceItemTab.gameObject.SetActive( false );
		}
        this.MoneySet.Set(BRARIVELApp.InventoryData.Sephirah, BRARIVELApp.InventoryData.Yen, BRARIVELApp.InventoryData.ScrapIron, true);
        // This key list matches ReqBuy's refresh, so the balance strip shows the same entries
        // after a purchase.
        this.MoneySet.SetActive("03_support", false);
        this.MoneySet.SetActive("04_steel", true);
	}

	/// <summary>
	/// 決定ボタンが押されたときの挙動
	/// </summary>
	public void OnTapDecideButton()
	{
		if (this.OnTapDecideButtonEvent != null)
		{
			this.OnTapDecideButtonEvent();
		}
	}

	/// <summary>
	/// アイテムの種類と個数の表示を更新する
	/// </summary>
	public void UpdateInventoryUI()
	{
        this.MoneySet.Set(BRARIVELApp.InventoryData.Sephirah, BRARIVELApp.InventoryData.Yen, BRARIVELApp.InventoryData.ScrapIron, true);

        // Adding zero leaves the totals unchanged and only redraws the receipt against the
        // refreshed balances.
        this.receiptBuy.AddNeedMoney(0);
        this.receiptBuy.AddNeedSephirah(0);
        this.receiptBuy.UpdateMySephirahLabel();
	}
}
