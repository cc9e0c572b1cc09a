/*
 * Store popup: Open loads the prefab from Resources and calls Init, which starts the loading
 * coroutine, shows the current Sephirah balance and starts a tutorial. The coroutine waits for
 * product info, may download a sale banner, queries the inventory for the product IDs, then builds
 * one list row per product. Tapping a row goes through a payment check and a yes/no prompt to
 * StartPurchase. The back and web buttons are wired only after loading ends, and closing runs the
 * didEnd callback before destroying the popup.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using BradeRel;
using BradeRel.Unity;
using System;
using System.IO;
using System.Collections;
using System.Linq;
using UnityEngine;

public class Purchase_Popup : UIBase
{
	Action m_didEnd;
	public static void Open(Action didEnd = null)
	{
		((GameObject)Instantiate(Resources.Load("Common/Purchase/Purchase_Popup"))).GetComponent<Purchase_Popup>().Init(didEnd);
	}
	void Init(Action didEnd)
	{
		m_didEnd = didEnd;
		StartCoroutine(_Init());
		UpdateDisp();
		TutorialController.TutorialPlay (TutorialDefine.FirstSephirah);
	}
	IEnumerator _Init()
	{
		bool bFinished = false;
		bool bSucceed = false;
		PurchaseItemInfo[] itemInfos = null;
		NetworkManager.DisplayConnectingIcon = true;

		// The callback sets local flags that the loop below polls once per frame, turning the
		// asynchronous call into a wait inside the coroutine.
		PurchaseManager.GetItemInfo((bool success, PurchaseItemInfo[] info) => {
			bFinished = true;
			bSucceed = success;
			itemInfos = info;
		});
		while (!bFinished) yield return null;

		// load banner
        byte[] image = null;
        // The banner is fetched only during a bargain sale that has a banner path; it is cached
        // under the caches directory with MD5.ComputeHash as the hash, and if no cache file exists
        // afterwards the banner is skipped.
        if (PurchaseData.IsBargainSale && !string.IsNullOrEmpty (PurchaseData.BannerPath)) {
            var p = new DownloadCoroutine.Params {
                url = NetworkManager.CurrentAssetURL + "banner/" + PurchaseData.BannerPath,
                cacheDir = CSSystem.CachesDirectoryPath,
                getHash = MD5.ComputeHash
            };
            
            yield return StartCoroutine(DownloadCoroutine.DownloadAndCacheByMD5(p));
            if (File.Exists (p.CachePath)) {
                image = File.ReadAllBytes (p.CachePath);
            }
        
            Texture bannerTexture = null;
            if (image != null) {
                // LoadImage resizes the 0x0 Texture2D to the image's own size.
                var tex = new Texture2D (0, 0);
                tex.LoadImage (image);
                bannerTexture = tex;
            }

            if (bannerTexture != null) {
                var sale = GetScript<Transform> ("sale_set");
                if (sale != null) {
                    sale.gameObject.SetActive (true);
                }
                
                var tex = GetScript<UITexture>("AssetBundle_Purchase");
                if (tex != null) {
                    tex.mainTexture = bannerTexture;
                }
            }
        }

		// On failure or null info no rows are built, but the connecting icon is still hidden and
		// the buttons are still wired below.
		if (bSucceed && itemInfos != null)
		{
			bFinished = false;
			PurchaseManager.QueryInventory(itemInfos.Select(x => x.Response.PRODUCT_ID).ToArray(), () => {
				bFinished = true;
			});
			while (!bFinished) yield return null;

			foreach (var i in itemInfos)
			{
				var obj = InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Purchase_ListItem");
				obj.AddComponent<Purchase_ListItem>().Init(
					i,
					item => {
					Sound_Manager.SE.PlaySE(ESEKind.eENTER);
					if (!PurchaseManager.IsEnablePayment())
					{
						PopupManager.Create<PopupOK>("PopupOK").Init(
							"購入が制限されています。",
							() => {
						});
						return;
					}
					PopupManager.Create<PopupYN>("PopupYN").Init(
						"購入しますか？",
						() => {
						StartCoroutine(StartPurchase(item));
					},
						() => {
					});
				});
			}
			GetScript<UIGrid>("Grid").repositionNow = true;
		}
		NetworkManager.DisplayConnectingIcon = false;

		EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, DidTapClose);
		EventDelegate.Add(GetScript<UIButton>("btn_houkannkei").onClick, DidTapWebView);

		// An interrupted earlier payment shows a notice whose OK closes the whole store through
		// DidTapClose.
		if (IABEventListener.HasInterruptedPayment)
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(
				"前回の購入処理が正常に終了しませんでした。\nデータを更新します",
				() => {
				DidTapClose();
			});
		}
	}

	IEnumerator StartPurchase(Purchase_ListItem item)
	{
		bool bFinished = false;
		bool bSucceed = false;
		NetworkManager.DisplayConnectingIcon = true;

		PurchaseManager.Purchase(item.Info.Response.PRODUCT_ID, (bool success) => {
			bFinished = true;
			bSucceed = success;
		});
		while (!bFinished) yield return null;

		if (IABEventListener.HasInterruptedPayment)
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(
				"前回の購入処理が正常に終了しませんでした。\nデータを更新します",
				() => {
				DidTapClose();
			});
		}

		NetworkManager.DisplayConnectingIcon = false;
		// IsUpdateNow is set whether or not the purchase succeeded.
		StatusMoneySet.IsUpdateNow = true;
		if (bSucceed)
		{
			UpdateDisp();

			// 購買要素
			BRARIVELApp.BillingTrackingManager.SendPurchase(item.Info.Response.NAME, item.Info.Response.CN, item.Info.Response.YEN);
			PartyTrackManager.SendPaymentEvent(item.Info.Response.NAME, item.Info.Response.CN, "JPY", item.Info.Response.YEN);

			// coroutine.Current holds the request's last yielded value, read as success; exactly
			// one history entry triggers the first-purchase event.
			var coroutine = APIHelper.ReqCommon<ReqPurchaseHistory>(true);
			yield return StartCoroutine(coroutine);
			if ((bool)coroutine.Current) {
				var data = NetworkManager.ResponseCache.PURCHASE;
				if (data != null && data.HISTORY.Length == 1) {
					BRARIVELApp.BillingTrackingManager.SendFirstPurchase();
				}
			}
		}
		yield break;
	}

	void UpdateDisp()
	{
		GetScript<UILabel>("lab_score").text = BRARIVELApp.InventoryData.Sephirah.ToString();
	}
	void DidTapWebView()
	{
		WebView.Open(NetworkManager.ResponseCache.URL.GetURL("WEB_SPECIFIED"));
		Sound_Manager.SE.PlaySE (ESEKind.eENTER, false, 0.0f);
	}
	void DidTapClose()
	{
		if (m_didEnd != null)
		{
			m_didEnd();
		}
		Destroy(gameObject);
		Sound_Manager.SE.PlaySE (ESEKind.eCANCEL, false, 0.0f);
	}
}
