/*
 * Fills one row of the fortune popup list from a ShopItemDataBuy and drives its two actions: using
 * an owned junk item on the matching benediction, or buying that junk first. Init picks which
 * button shows from the user's current benediction, the owned junk count and the balance of alias
 * CN 30001. DidTapUranai confirms and starts Req, which sends the request, plays the optional
 * animation and ends in OnFinished. DidTapBuyUranai confirms and starts ReqBuy, which buys one
 * unit and then calls DidTapUranai. OnFinished re-runs Init with the stored data so the row shows
 * the new state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupUranai_ListItem : UIBase
{
    /// <summary>
    /// Benediction CN chosen in the confirm dialog, kept so OnFinished can build its result text
    /// key after the request and animation.
    /// </summary>
    int m_benedictionCn = 0;

    /// <summary>
    /// 幸福待ち時間演出用Animation
    /// </summary>
    Animation m_uranaiAnime;

    /// <summary>
    /// ショップ上の予知アイテム情報
    /// </summary>
    ShopItemDataBuy m_ShopItemDataBuy;

	/// <summary>
	/// Inits the.
	/// </summary>
	/// <param name="sidb">Sidb.</param>
	public void Init( ShopItemDataBuy sidb, Animation anime )
	{
        // 予知アニメのアニメーション
        m_uranaiAnime = anime;
		// 基本情報データセット
		m_ShopItemDataBuy = sidb;
		TextureGetter.GetTexture(sidb, GetScript<UITexture>("icon"));

        // 幸福待ち中の商品にチェック
        GetScript<Transform>("check").gameObject.SetActive(BRARIVELApp.UserData.BenedictionCN != 0 && BRARIVELApp.UserData.BenedictionCN == GetBenedictionCN());
        GetScript<UISprite>("icon_rarity").spriteName = sidb.RaritySpriteName;

        //説明文です。
        GetScript<UILabel>("Lab_02_info").text = sidb.Detail;

		// Owned junk count for this item's CN; it is shown as the held count and decides between
		// the use and buy buttons below.
		int bIndex = BRARIVELApp.InventoryData.GetJunkDataCountFromCN(sidb.CN);
        GetScript<UILabel>("Lab_03_shoyu/Lab_03_shoyu").text = bIndex.ToString();

        CommonTalkLab lab = GetScript<CommonTalkLab>("Lab_01_item_name");
        lab.Init();
        lab.SetTalkText(sidb.Name, true);
        //cost
        string[] Arr = GetScript<UILabel>("Lab_uranai").text.Split(' ');
        GetScript<UILabel>("Lab_uranai").text = Arr[0] + " " + sidb.Price.ToString();

        // Buttons and the sold-out mark are reset first because OnFinished calls Init again on the
        // same row and the branches below only change what they need.
        GetScript<UIButton>("Btn_buy-uranai").isEnabled = true;
        GetScript<UIButton>("Btn_uranai").isEnabled = true;

        GetScript<Transform>("03_sold_out").gameObject.SetActive(false);

        // Not waiting on this row's benediction: held junk shows the use button; otherwise the buy
        // button is enabled only if the alias-CN-30001 balance covers the price, and is wired only
        // while stock remains.
        if (BRARIVELApp.UserData.BenedictionCN == 0 || BRARIVELApp.UserData.BenedictionCN != GetBenedictionCN())
        {
            if (bIndex > 0)
            {
                GetScript<UIButton>("Btn_uranai").gameObject.SetActive(true);
                GetScript<UIButton>("Btn_buy-uranai").gameObject.SetActive(false);
                // 占いにイベント設定
                EventDelegate.Set(GetScript<UIButton>("Btn_uranai").onClick, DidTapUranai);
            }
            else
            {
                GetScript<UIButton>("Btn_uranai").gameObject.SetActive(false);
                GetScript<UIButton>("Btn_buy-uranai").gameObject.SetActive(true);
                if (BRARIVELApp.InventoryData.GetItemCountFromAliasCN(30001) >= sidb.Price)
                {
                    if (sidb.Stock > 0)
                    {
                        //購入予知機にイベント設定
                        EventDelegate.Set(GetScript<UIButton>("Btn_buy-uranai").onClick, DidTapBuyUranai);
                    }
                    else
                    {
                        GetScript<Transform>("03_sold_out").gameObject.SetActive(true);
                    }
                }
                else
                {
                    GetScript<UIButton>("Btn_buy-uranai").isEnabled = false;
                }
            }
        }
        else
        {
            // 幸福待ち中
            GetScript<UIButton>("Btn_uranai").gameObject.SetActive(true);
            GetScript<UIButton>("Btn_buy-uranai").gameObject.SetActive(false);
            GetScript<UIButton>("Btn_uranai").isEnabled = false;
        }
    }

	/// <summary>
	/// 幸福CN
	/// </summary>
	/// <returns></returns>
	private int GetBenedictionCN()
	{
		// Returns the CN of the first master benediction whose PRICE resolves to a junk entry with
		// this row's CN, or 0 when there is no benediction master or no match; an entry whose
		// price has no junk entry ends the scan with 0.
		var master = BRARIVEL.Net.Master.MasterDataManager.Master;
		if (master.BENEDICTION != null)
		{
			foreach (BRARIVEL.Net.Master.MstBenediction.List benediction in master.BENEDICTION.LIST)
			{
				BRARIVEL.Net.Master.MstPrice.Junk jp = master.PRICE.GetJunkFromCN(benediction.PRICE);
				if (jp == null)
					return 0;

				if (m_ShopItemDataBuy.CN == jp.CN)
				{	
					return benediction.CN; //かぶった商品があった
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Dids the tap item.
	/// </summary>
	private void DidTapUranai()
	{
		// Same scan as GetBenedictionCN, but unresolved prices are skipped and a match also needs
		// an owned junk of this CN so its ID can be sent; the break limits it to one dialog.
		var master = BRARIVEL.Net.Master.MasterDataManager.Master;
		if (master.BENEDICTION != null)
		{
			foreach (BRARIVEL.Net.Master.MstBenediction.List benediction in master.BENEDICTION.LIST)
			{
				BRARIVEL.Net.Master.MstPrice.Junk jp = master.PRICE.GetJunkFromCN(benediction.PRICE);
				if (jp == null)
					continue;

				if (m_ShopItemDataBuy.CN != jp.CN)
				{continue;}

				var junk = BRARIVELApp.InventoryData.JunkList.Find(j => j.CN == m_ShopItemDataBuy.CN);
				if (junk == null)
					continue;


				PopupYN py = PopupManager.Create<PopupYN>("PopupYN");
				py.Init(String.Format(Localization.Get("SHOP_DIALOG_03"), m_ShopItemDataBuy.Name.RemoveTag()), () =>
				{
                   m_benedictionCn = benediction.CN;
					StartCoroutine(Req(benediction.CN ,(int)junk.ID));
				}, () => { }, false);

                //  BRARIVELApp.UserData.BenedictionDetail.Length > 0 の時点で商品の購入経験必須
                if (!string.IsNullOrEmpty(BRARIVELApp.UserData.BenedictionDetail))
                {
                    py.WarningLabel = Localization.Get("SHOP_03");
                }
				break;
			}
		}
	}

	/// <summary>
	/// Req this instance.
	/// </summary>
	/// <returns>The req.</returns>
	private IEnumerator Req(int _benecn , int _itemId)
	{
        // Input stays locked through the request and any animation; it is released on the error
        // path below or in OnFinished.
        LockInputManager.SharedInstance.IsLock = true;
		bool bError = false;
        BRARIVEL.Net.ReqBenedictionBuy req = new BRARIVEL.Net.ReqBenedictionBuy();
        //  幸福CN
        req.BENEDICTION_CN = _benecn;
        //使用するジャンクの設定
        req.USE = new BRARIVEL.Net.Classes.Benediction.Use();
        // The request carries exactly one junk, identified by its inventory ID rather than its CN.
        req.USE.JUNK = new BRARIVEL.Net.Classes.Benediction.Junk[1];
        req.USE.JUNK[0] = new BRARIVEL.Net.Classes.Benediction.Junk();
        req.USE.JUNK[0].ID = _itemId;

		// The callback records the error flag, then the coroutine polls IsExec every frame until
		// the network manager is idle.
		req.OnFinishEvent += (_bError) => { bError = _bError; };
		BRARIVEL.Net.NetworkManager.ConnectBy(req);
		while (BRARIVEL.Net.NetworkManager.IsExec) yield return null;

		if (bError) {
			LockInputManager.SharedInstance.IsLock = false;
			// 通信エラー
			PopupUranai.SharedInstance.UpdateTable();
			yield break;
		}

		//アニメーション
		if( m_uranaiAnime != null ){
			m_uranaiAnime.gameObject.SetActive(true);
			// When Play returns an animation, OnFinished runs from its finish event; a missing
			// Animation or a null result falls through to the direct call below.
			ActiveAnimation anime = ActiveAnimation.Play( m_uranaiAnime, AnimationOrTween.Direction.Forward );
			if (anime != null) {
				EventDelegate.Set(anime.onFinished, OnFinished);
				yield break;
			}
		}
		// No animation plays, so finish straight away.
		OnFinished();
	}

    /// <summary>
    /// 予知機の購入確認
    /// </summary>
    private void DidTapBuyUranai()
    {
        PopupChangeInventory py = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
        py.Init(Localization.Get("SHOP_DIALOG_06"), () => {
            StartCoroutine(ReqBuy());
        }, null);

        // 購入費用はダイヤで支払う
        if( m_ShopItemDataBuy.Price > 0 ){
            // A cost row with the current alias-CN-30001 count and the price is added only when
            // the price is above zero.
            BRARIVEL.ItemData dia = new BRARIVEL.ItemData(30001, m_ShopItemDataBuy.Price);
            py.AddItem(dia.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(dia.CN), dia.Count);
        }
    }

    /// <summary>
    /// 予知機を商人から購入する通信
    /// </summary>
    /// <returns></returns>
    private IEnumerator ReqBuy()
    {
        var name_list = new List<string>();
        //  送信データ生成
        var post = new List<BRARIVEL.Net.Classes.Shop.Buy.List>();
        // One purchase entry: this item's shop CN, its payment item CN and a count of 1.
        BRARIVEL.Net.Classes.Shop.Buy.List data = new BRARIVEL.Net.Classes.Shop.Buy.List();
        data.COM_CN = m_ShopItemDataBuy.ShopItem.CN;
        data.USE_ITEM_CN = m_ShopItemDataBuy.UseItemCN;
        data.COUNT = 1;
        post.Add(data);

        //通信
		bool bError = false;
		BRARIVEL.Net.ReqShopBuy req = new BRARIVEL.Net.ReqShopBuy();
        req.LIST = post.ToArray();
		req.OnFinishEvent += (_bError) => { bError = _bError; };
		BRARIVEL.Net.NetworkManager.ConnectBy(req);
		while (BRARIVEL.Net.NetworkManager.IsExec) yield return null;

		if (bError) {
			LockInputManager.SharedInstance.IsLock = false;
			// 通信エラー
            yield break;
		}

        // On success the list is refreshed and DidTapUranai runs, so a purchase goes straight to
        // the use confirmation for the same item.
        PopupUranai.SharedInstance.UpdateTable();

        DidTapUranai();
        yield break;
	}

	/// <summary>
	/// 幸福を待つ演出終了。
	/// </summary>
	void OnFinished()
	{
        LockInputManager.SharedInstance.IsLock = false;
		if (m_uranaiAnime != null) m_uranaiAnime.gameObject.SetActive(false);

		// The key is the benediction CN padded to four digits, e.g. CN 12 gives
		// BENEDICTION_RESULT_0012.
		string txt = Localization.Get("BENEDICTION_RESULT_" + m_benedictionCn.ToString("D4"));

		PopupOK po = PopupManager.Create<PopupOK>("PopupOK");
		po.Init(txt.ReplaceNewLine(), ()=>{ /* nothing */ }, true);
		PopupUranai.SharedInstance.UpdateTable();
        // Rebuilding the row updates its check mark and buttons to the new benediction state.
        Init(m_ShopItemDataBuy, m_uranaiAnime);
    }
}
