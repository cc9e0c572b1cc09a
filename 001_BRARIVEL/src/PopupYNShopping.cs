/*
 * Extends the yes/no popup with before/after number panels for purchase, development, selling,
 * Sephirah use and the shop buy and sell screens. Each Set method calls the base Init, turns on
 * its section and copies list values into labels by position, so the lists must reach every index
 * that mode reads or ArgumentOutOfRangeException is thrown. Only the two shop modes hide all
 * sections first through HideAllContents; the others leave other sections as they were.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;

public class PopupYNShopping : PopupYN
{
    /// <summary>
    /// Parallel lists read by index: before holds the current amounts and after the computed ones;
    /// what each index means depends on the Set method.
    /// </summary>
    public class PopupData
    {
        // 今の所持金
        public List<int> beforeValueList = new List<int>();
        // 計算結果
        public List<int> afterValueList = new List<int>();
    }

    /// <summary>
    /// The same before/after lists plus the items listed as icons on the shop sell screen.
    /// </summary>
    public class PopupDataItemSell
    {
        // 今の所持金
        public List<int> beforeValueList = new List<int>();
        // 計算結果
        public List<int> afterValueList = new List<int>();
        
        // 売却アイテムの一覧
        public List<ShopItemDataSell> sellItemList = new List<ShopItemDataSell>();
    }

    /// <summary>
    /// TWO shows the two-row frame; THREE shows the three-row frame and fills a third row from
    /// index 2.
    /// </summary>
    public enum FrameStyle
    {
        TWO,
        THREE
    }

	public void SetPurchase( PopupData data, FrameStyle frameStyle, string msg, Action didTapYes, Action didTapNo )
	{
		// Reads indexes 0 and 1 of both lists, and index 2 as well when the frame is THREE.
		Init(msg, didTapYes, didTapNo, false);

        GetScript<Transform>("02_kounyu").gameObject.SetActive(true);
        // Both frames are hidden first so only the one picked by the switch ends up visible.
        GetScript<UISprite>("stripe_waku_2").gameObject.SetActive(false);
        GetScript<UISprite>("stripe_waku_3").gameObject.SetActive(false);

        GetScript<Transform>("dev_yen").gameObject.SetActive(true);
        GetScript<UILabel>("need_01/Label03_score2").text = data.beforeValueList[0].ToString();
        GetScript<UILabel>("need_01/Label02_score1").text = data.afterValueList[0].ToString();

        GetScript<Transform>("dev_item").gameObject.SetActive(true);
        GetScript<UILabel>("need_02/Label03_score2").text = data.beforeValueList[1].ToString();
        GetScript<UILabel>("need_02/Label02_score1").text = data.afterValueList[1].ToString();

        // セフィラはWALL_tutorialシナリオ以外では使わないのでOFF
        GetScript<Transform>("dev_sephira111").gameObject.SetActive(false);

        switch (frameStyle)
        {
            case FrameStyle.TWO:
                GetScript<UISprite>("stripe_waku_2").gameObject.SetActive(true);
                break;
            case FrameStyle.THREE:
                GetScript<UISprite>("stripe_waku_3").gameObject.SetActive(true);
                GetScript<Transform>("dev_sephira").gameObject.SetActive(true);
                GetScript<UILabel>("dev_sephira_before3").text = data.beforeValueList[2].ToString();
                GetScript<UILabel>("dev_sephira_after3").text = data.afterValueList[2].ToString();
                break;
        }
	}

	public void SetDevelop( PopupData data, FrameStyle frameStyle, string msg, Action didTapYes, Action didTapNo )
	{
		// Same steps and indexes as SetPurchase, but in the development section with its own
		// labels.
		Init(msg, didTapYes, didTapNo, false);

        GetScript<Transform>("01_kaihatu").gameObject.SetActive(true);
        GetScript<UISprite>("stripe_waku_2").gameObject.SetActive(false);
        GetScript<UISprite>("stripe_waku_3").gameObject.SetActive(false);
        
        GetScript<Transform>("dev_yen").gameObject.SetActive(true);
        GetScript<UILabel>("dev_yen_before1").text = data.beforeValueList[0].ToString();
        GetScript<UILabel>("dev_yen_after1").text = data.afterValueList[0].ToString();
        
        GetScript<Transform>("dev_item").gameObject.SetActive(true);
        GetScript<UILabel>("dev_item_before2").text = data.beforeValueList[1].ToString();
        GetScript<UILabel>("dev_item_after2").text = data.afterValueList[1].ToString();
        
        // セフィラはWALL_tutorialシナリオ以外では使わないのでOFF
        GetScript<Transform>("dev_sephira111").gameObject.SetActive(false);

        switch (frameStyle)
        {
            case FrameStyle.TWO:
                GetScript<UISprite>("stripe_waku_2").gameObject.SetActive(true);
                break;
            case FrameStyle.THREE:
                GetScript<UISprite>("stripe_waku_3").gameObject.SetActive(true);
                GetScript<Transform>("dev_sephira").gameObject.SetActive(true);
                GetScript<UILabel>("dev_sephira_before3").text = data.beforeValueList[2].ToString();
                GetScript<UILabel>("dev_sephira_after3").text = data.afterValueList[2].ToString();
                break;
        }
	}

    public void SetSell( PopupData data, string msg, Action didTapYes, Action didTapNo )
	{
		// Needs indexes 0 and 1 in both lists, each giving one before/after pair.
		Init (msg, didTapYes, didTapNo, false);

        GetScript<Transform>("04_baikyaku").gameObject.SetActive(true);
        GetScript<UILabel>("Label02_score1_yen").text = data.beforeValueList[0].ToString();
        GetScript<UILabel>("Label03_score2_yen").text = data.afterValueList[0].ToString();
        GetScript<UILabel>("Label02_score1_ste").text = data.beforeValueList[1].ToString();
        GetScript<UILabel>("Label03_score2_ste").text = data.afterValueList[1].ToString();
	}

    public void SetUseSephiraMode(PopupData data, string msg, Action didTapYes, Action didTapNo)
    {
        // Needs indexes 0 and 1 in both lists, shown in the 03_kakutyou section.
        Init(msg, didTapYes, didTapNo, false);

        GetScript<Transform>("03_kakutyou").gameObject.SetActive(true);
        GetScript<UILabel>("Label02_score1_se").text = data.beforeValueList[0].ToString();
        GetScript<UILabel>("Label03_score2_se").text = data.afterValueList[0].ToString();
        GetScript<UILabel>("Label02_score1_all").text = data.beforeValueList[1].ToString();
        GetScript<UILabel>("Label03_score2_all").text = data.afterValueList[1].ToString();
    }

    /// <summary>
    /// ジャンクかセフィラを購入する時のモード
    /// </summary>
	public void SetShopBuyMode( Action onTapYes, PopupData param, Action onTapNo = null )
	{
        // Passes a null message, then hides every section before showing the shop purchase one.
        Init(null, onTapYes, onTapNo, false);

		HideAllContents();
		GetScript<Transform>("11_shop_kounyu").gameObject.SetActive(true);

        // 現在所持数 ( 計算前 )
        GetScript<UILabel>("dev_yen_before").text = param.beforeValueList[0].ToString();
        // The before list needs four entries and the after list two; after index 0 pairs with
        // before index 1, after index 1 with before index 3, and before indexes 0 and 2 have no
        // after value.
        GetScript<UILabel>("dev_item_before").text = param.beforeValueList[1].ToString();
        GetScript<UILabel>("dev_sephira_before").text = param.beforeValueList[2].ToString();
        GetScript<UILabel>("dev_sephira2_before").text = param.beforeValueList[3].ToString();

        // 計算結果 ( 計算後 )
        GetScript<UILabel>("dev_item_after").text = param.afterValueList[0].ToString();
        GetScript<UILabel>("dev_sephira2_after").text = param.afterValueList[1].ToString();
	}

    public void SetShopSellMode(Action onTapYes, PopupDataItemSell param, GameObject iconPrefab, Action onTapNo = null)
    {
        Init(null, onTapYes, onTapNo, false);

        // Hides every section before showing the shop sell one; only index 0 of each list is read.
        HideAllContents();
        GetScript<Transform>("12_shop_baikyaku").gameObject.SetActive(true);

        // 現在所持数 ( 計算前 )
        GetScript<UILabel>("Label02_score1").text = param.beforeValueList[0].ToString();

        // 計算結果 ( 計算後 )
        GetScript<UILabel>("Label03_score2").text = param.afterValueList[0].ToString();

        var sv = GetScript<UIScrollView>("scroll__listitem_27_shop_popup");

        foreach (ShopItemDataSell sid in param.sellItemList)
        {
            // One icon per sell item is made under the scroll view's object; an instance without a
            // ShopSellItemIcon component is left unfilled.
            var icon = InstantiatePrefab(sv.gameObject, iconPrefab).GetComponent<ShopSellItemIcon>();
            if (icon != null)
            {
                icon.Set(sid);
            }
        }

        // The scroll view is reset after the icons are added so the list starts at its beginning.
        sv.ResetPosition();
    }

    /// <summary>
    /// Turns off all six content sections so nothing from an earlier set-up stays visible in the
    /// shop modes.
    /// </summary>
    void HideAllContents()
    {
        GetScript<Transform>("01_kaihatu").gameObject.SetActive(false);
        GetScript<Transform>("02_kounyu").gameObject.SetActive(false);
        GetScript<Transform>("03_kakutyou").gameObject.SetActive(false);
        GetScript<Transform>("04_baikyaku").gameObject.SetActive(false);
        GetScript<Transform>("11_shop_kounyu").gameObject.SetActive(false);
        GetScript<Transform>("12_shop_baikyaku").gameObject.SetActive(false);
    }
}
