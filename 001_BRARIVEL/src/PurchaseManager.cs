/*
 * Gives game code static billing calls that forward to one scene instance. GetItemInfo builds the
 * buyable item list from the cached purchase master, loading it through APIHelper when it is
 * missing. It keeps only displayed entries that the store's SKU details also know. Purchase and
 * QueryInventory forward to IABEventListener, and ReqCommit sends a store purchase to the game
 * server. Purchase results arrive at the handlers registered in Start, which run the stored
 * callback once and then clear it. Each static method stores its callback on the instance, so a
 * second call replaces the first call's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net;
using static BRARIVEL.Net.ResPurchase;
using BradeRel.Unity;
using System.Linq;

/// <summary>
/// Pairs one purchase master entry with the store's SKU detail for the same product id.
/// _GetItemInfo fills detail and drops any item that has none.
/// </summary>
public class PurchaseItemInfo
{
    public PurchaseItemInfo(List purchase)
    {
        Response = purchase;
    }

    public List Response { get; private set; }

    public IabSkuDetail detail { get; set; }
}

/// <summary>
/// 課金管理クラス
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// アイテム情報取得完了コールバック
    /// </summary>
    /// <param name="bSuccess">成功/失敗</param>
    /// <param name="validItems">取得アイテム情報</param>
    public delegate void GetItemInfoCallback(bool bSuccess, PurchaseItemInfo[] validItems);

    /// <summary>
    /// アイテム購入完了コールバック
    /// </summary>
    /// <param name="bSuccess">成功/失敗</param>
    public delegate void PurchaseCallback(bool bSuccess);

    /// <summary>
    /// 在庫リスト取得完了コールバック
    /// </summary>
    public delegate void QueryInventoryCallback();

    /// <summary>
    /// Holds the first PurchaseManager to wake. The static methods all go through this field.
    /// </summary>
    private static PurchaseManager _instance;

    private GetItemInfoCallback m_getItemInfoCallback;

    private PurchaseCallback m_purchaseCallback;

    private QueryInventoryCallback m_queryInventoryCallback;

    // ==============================================================================
    // メンバー変数
    // ==============================================================================

    private List<PurchaseItemInfo> m_purchaseItemInfos = new List<PurchaseItemInfo>();

    // 購入処理が終わったかどうか
    private bool m_bFinishedPurchase = false;

    // 購入が成功したかどうか
    private bool m_bSucceedPurchase = false;

    //============================================================
    // Unity Event
    //============================================================

    private void Awake()
    {
        // Destroy(this) removes only the duplicate component and leaves its GameObject in place.
        if (_instance != null)
        {
            Destroy(this);
            return;
        }

        _instance = this;
    }

    private void Start()
    {
        // RegistPurchaseEvent overwrites its slots, so from here on this instance receives every
        // purchase result.
        IABEventListener.RegistPurchaseEvent(PurchaseDidSuccess, PurchaseDidFailure);
    }

    /// <summary>
    /// 課金が可能かどうかフラグを返します
    /// </summary>
    /// <returns>true:決済可能/false:決済不可能</returns>
    public static bool IsEnablePayment()
    {
        // Mirrors the plugin's billing-supported event, so it reads false until that event
        // arrives.
        return IABEventListener.IsCanPayment;
    }

    /// <summary>
    /// サーバから課金情報を取得し、GoogleServerからアイテム情報を取得します
    /// </summary>
    /// <param name="finishedCallback">完了コールバック</param>
    public static void GetItemInfo(GetItemInfoCallback finishedCallback)
    {
        CSDebug.Assert(_instance != null, "PurchaseManager._instance == null!!");

        _instance.m_getItemInfoCallback = finishedCallback;
        // If a second call comes before the first coroutine ends, both runs report to the newer
        // callback stored above.
        _instance.StartCoroutine(_instance._GetItemInfo());
    }

    /// <summary>
    /// 在庫リストを取得
    /// </summary>
    /// <param name="productIds">商品IDリスト</param>
    /// <param name="finishedCallback">完了コールバック</param>
    public static void QueryInventory(string[] productIds, QueryInventoryCallback finishedCallback)
    {
        CSDebug.Assert(_instance != null, "PurchaseManager._instance == null!!");

        _instance.m_queryInventoryCallback = finishedCallback;

        // QueryInventoryDidFinish forwards to the stored callback whether the query succeeded or
        // failed.
        IABEventListener.QueryInventoryRequest(productIds, _instance.QueryInventoryDidFinish);
    }

    /// <summary>
    /// 指定した商品IDの商品を購入します
    /// </summary>
    /// <param name="productId">商品ID</param>
    /// <param name="finishedCallback">完了コールバック</param>
    public static void Purchase(string productId, PurchaseCallback finishedCallback)
    {
        CSDebug.Assert(_instance != null, "PurchaseManager._instance == null!!");

        _instance.m_purchaseCallback = finishedCallback;

        // The stored callback runs later from PurchaseDidSuccess or PurchaseDidFailure. For a
        // completed purchase, that happens only after the server commit has answered.
        IABEventListener.PurchaseRequest(productId);
    }

    /// <summary>
    /// サーバーに情報を送りコミットします
    /// </summary>
    /// <param name="data">購入情報</param>
    /// <param name="callback">コミットコールバック</param>
    public static void ReqCommit(IabPurchase data, Action<int, string> callback)
    {
        CSDebug.Assert(_instance != null, "PurchaseManager._instance == null!!");

        // With no instance, the commit fails at once with status -1, which ReqPaymentAndroid
        // treats as an error.
        if (_instance == null)
        {
            if (callback != null)
            {
                callback(-1, string.Empty);
            }

            return;
        }

        _instance.StartCoroutine(_instance._ReqCommit(data, callback));
    }

    //============================================================
    // 非公開
    //============================================================

    private IEnumerator _GetItemInfo()
    {
        // The master is requested only when the cache lacks it. APIHelper's coroutine leaves a
        // bool in Current telling whether the request succeeded.
        if (NetworkManager.ResponseCache.PURCHASE == null ||
            NetworkManager.ResponseCache.PURCHASE.LIST == null)
        {
            // APIの情報が無いのでリクエストする
            IEnumerator co = APIHelper.ReqPurchaseMaster();
            yield return StartCoroutine(co);

            if ((bool)co.Current == false)
            {
                // 取得失敗

                if (m_getItemInfoCallback != null)
                {
                    m_getItemInfoCallback(false, null);
                }

                yield break;
            }
        }
        

        // The cache is checked again because a successful request may still leave it without a
        // list.
        if (NetworkManager.ResponseCache.PURCHASE == null ||
            NetworkManager.ResponseCache.PURCHASE.LIST == null)
        {
            // 取得失敗

            if (m_getItemInfoCallback != null)
            {
                m_getItemInfoCallback(false, null);
            }

            yield break;
        }

        // The list is rebuilt on every call and keeps only entries whose DISP_FLG is 1. For
        // example, flags 1, 0, 1 keep the first and third entries.
        m_purchaseItemInfos.Clear();
        for (int i = 0; i < NetworkManager.ResponseCache.PURCHASE.LIST.Length; i++)
        {
            List cached = NetworkManager.ResponseCache.PURCHASE.LIST[i];
            if (cached.DISP_FLG != 1)
            {
                continue;
            }

            m_purchaseItemInfos.Add(new PurchaseItemInfo(cached));
        }

        // goolgeのサーバと情報を照らし合わせて表示可能なアイテムを取得する
        var productIds = m_purchaseItemInfos.Select(x => x.Response.PRODUCT_ID).ToArray();
        // Either store callback sets the completion flag, but only success sets productDetail. A
        // null productDetail after the wait therefore means the query failed.
        bool bCompleteGetItemDetail = false;
        IabSkuDetail[] productDetail = null;
        IABEventListener.QuerySkuDetailsRequest(productIds,
            (IabSkuDetail[] detail) =>
            {
                productDetail = detail;
                bCompleteGetItemDetail = true;
            },
            (IabResult result) =>
            {
                bCompleteGetItemDetail = true;
            });

        // Checks once per frame until either store callback has run.
        while (bCompleteGetItemDetail == false)
        {
            yield return null;
        }

        if (productDetail == null)
        {
            if (m_getItemInfoCallback != null)
            {
                m_getItemInfoCallback(false, null);
            }
        }
        else
        {
            // アプリ側には登録してあるが、googleのサーバには登録されていない場合もあるので、ここで処理する

            List<PurchaseItemInfo> delete = new List<PurchaseItemInfo>();

            foreach (var item in m_purchaseItemInfos)
            {
                // Items the store did not return are collected and removed after the loop, because
                // the list cannot change while foreach walks it. For example, server ids A, B and
                // C with store details for A and C return two items.
                item.detail = System.Array.Find(productDetail, x => item.Response.PRODUCT_ID == x.ProductID);// productDetailにある商品IDならそこに保存
                if (item.detail == null)
                {
                    delete.Add(item);
                }
            }

            // 有効なアイテムのみを残す

            foreach (var item in delete)
            {
                m_purchaseItemInfos.Remove(item);
            }

            // 完了
            if (m_getItemInfoCallback != null)
            {
                // Returns an array copy of the list. The list itself stays on the instance until
                // the next call clears it.
                m_getItemInfoCallback(true, m_purchaseItemInfos.ToArray());
            }
        }
    }

    /// <summary>
    /// The callback is cleared after use. A later report without a new Purchase call, such as a
    /// purchase replayed from inventory, therefore calls nothing.
    /// </summary>
    private void PurchaseDidSuccess(IabPurchase purchase)
    {
        if (m_purchaseCallback != null)
        {
            m_purchaseCallback(true);
            m_purchaseCallback = null;
        }
    }

    private void PurchaseDidFailure(IabResult result)
    {
        // A user cancel finishes without a popup. Any other response shows an OK popup with the
        // localized text followed by the code in parentheses, so response 5 ends in "(5)". In that
        // case the callback runs from the popup's delegate rather than immediately.
        bool cancel = result.Response == GoogleIAB.BILLING_RESPONSE_RESULT_USER_CANCELED;
        if (cancel == false)
        {
            string message = Localization.Get("PURCHASE_FAILED") + "(" + result.Response + ")";

            // 通信や決済エラーのポップアップが表示されないように
            NetworkManager.DisplayConnectingIcon = false;
            PopupOK pop = PopupManager.Create<PopupOK>("PopupOK");
            pop.Init(message, delegate()
            {
                if (m_purchaseCallback != null)
                {
                    m_purchaseCallback(false);
                    m_purchaseCallback = null;
                }
            }, true);
        }
        else
        {
            if (m_purchaseCallback != null)
            {
                m_purchaseCallback(false);
                m_purchaseCallback = null;
            }
        }
    }

    private void QueryInventoryDidFinish()
    {
        if (m_queryInventoryCallback != null)
        {
            m_queryInventoryCallback();
        }
    }

    /// <summary>
    /// ユーザー認証情報を生成、送信
    /// </summary>
    /// <param name="data">購入情報</param>
    /// <param name="callback">コミットコールバック</param>
    private IEnumerator _ReqCommit(IabPurchase data, Action<int, string> callback)
    {
        // Loads the master the same way as _GetItemInfo. Every early exit reports status -1 with
        // an empty error code.
        if (NetworkManager.ResponseCache.PURCHASE == null ||
            NetworkManager.ResponseCache.PURCHASE.LIST == null)
        {
            // APIの情報が無いのでリクエストする
            IEnumerator co = APIHelper.ReqPurchaseMaster();
            yield return StartCoroutine(co);

            // マスタ情報が取れなかった場合はエラー
            if ((bool)co.Current == false)
            {
                if (callback != null)
                {
                    callback(-1, string.Empty);
                }

                yield break;
            }
        }

        // マスタ情報が拾えていない
        if (NetworkManager.ResponseCache.PURCHASE == null ||
            NetworkManager.ResponseCache.PURCHASE.LIST == null)
        {
            if (callback != null)
            {
                callback(-1, string.Empty);
            }

            yield break;
        }


        // mergeID商品IDとProductIdを商品IDをマスタより見つける
        var response = System.Array.Find(NetworkManager.ResponseCache.PURCHASE.LIST, p => p.PRODUCT_ID == data.ProductId);
        // The commit needs the master entry's CN, so a product id missing from the master list
        // fails before anything is sent.
        if (response == null)
        {
            if (callback != null)
            {
                callback(-1, string.Empty);
            }

            yield break;
        }

        // コミットリクエスト送信
        BRARIVEL.Net.NetworkManager.ConnectBy(new BRARIVEL.Net.ReqPurchaseCommit()
        {
            PURCHASE_CN = response.CN,
            PURCHASE_PLATFORM = 2,
            PURCHASE_RECEIPT = data.OriginalJson,
            ENCODE_SIGNATURE = data.Signature,
        });

        // Waits while NetworkManager reports a request in progress, then passes the API status and
        // error code from RecentResponseCache to the callback.
        while (NetworkManager.IsExec == true)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback(NetworkManager.RecentResponseCache.API.STATUS, NetworkManager.RecentResponseCache.API.ERROR_CODE);
        }
    }
}
