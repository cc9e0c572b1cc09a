/*
 * Connects the Android billing plugin to the game. Start subscribes private handlers to
 * IABReceiver's static events and calls IABPlugin.init. The static request methods store the
 * caller's callbacks in static fields and then forward the request to IABPlugin. When the plugin
 * answers, the handlers invoke whichever callback is stored at that moment, so each new request
 * replaces the previous one's callbacks. A purchase in the Purchased state goes to
 * ReqPaymentAndroid, which commits it to the game server through PurchaseManager.ReqCommit and, on
 * a success status, reports it and consumes it. Inventory results are sent down the same purchase
 * path, so pending purchases are committed too.
 */
using UnityEngine;
using System;

/// <summary>
/// Google Play 決済用クラス
/// </summary>
public class IABEventListener : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened listener.
    /// </summary>
    public static IABEventListener SharedInstance{ get; private set; }

    //決済可能かどうかのフラグ
    public static bool IsCanPayment = false;

    //決済のやりなおし要求がかかかっているか
    public static bool HasInterruptedPayment = false;

    //関数デリゲート
    static private Action<IabPurchase> m_purchaseSucceededEvent;
    /// <summary>
    /// Each of these static slots, including the one above, holds a single delegate that is
    /// overwritten on every registration or request, so only the latest caller is notified. The
    /// handlers skip a slot that is null.
    /// </summary>
    static private Action<IabResult> m_purchaseFailedEvent;
    static private Action<IabSkuDetail[]> m_querySkuDetailsSucceededEvent;
    static private Action<IabResult> m_querySkuDetailsFailedEvent;
    static private Action m_queryInventoryEvent;


    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        SharedInstance = this;
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        //デリゲート
        IABReceiver.billingSupportedEvent += BillingSupportedEvent;

        //決済サービス起動
        IABPlugin.init();
        
        //デリゲート
        IABReceiver.querySkuDetailsSucceededEvent += QuerySkuDetailsSucceededEvent;
        // Route the plugin's query, inventory, purchase and consume results to the handlers below.
        IABReceiver.querySkuDetailsFailedEvent += QuerySkuDetailsFailedEvent;
        IABReceiver.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        IABReceiver.queryInventoryFailedEvent += QueryInventoryFailedEvent;
        IABReceiver.purchaseSucceededEvent += PurchaseSucceededEvent;
        IABReceiver.purchaseFailedEvent += PurchaseFailedEvent;
        IABReceiver.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
        IABReceiver.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
    }

    void OnApplicationPause(bool pause)
    {
    }

    void OnApplicationQuit()
    {
        // Releases the plugin's billing service binding when the application quits.
        IABPlugin.unbindService();
    }


    private void BillingSupportedEvent(bool flag)
    {
        // This is the only writer of IsCanPayment, so the flag reads false until the plugin has
        // reported billing support.
        IsCanPayment = flag;
    }

    /// <summary>
    /// コールバックメソッドをセット
    /// </summary>
    /// <param name="didSuccess">成功コールバック</param>
    /// <param name="didFailed">失敗コールバック</param>
    public static void RegistPurchaseEvent( Action<IabPurchase> didSuccess, Action<IabResult> didFailed )
    {
        // PurchaseManager.Start registers here. These two callbacks serve fresh purchases,
        // purchases replayed from inventory, commit results and consume failures alike.
        m_purchaseSucceededEvent = didSuccess;
        m_purchaseFailedEvent = didFailed;
    }

    //==========================================================
    // クエリ
    //==========================================================

    /// <summary>
    /// クエリリクエスト
    /// </summary>
    /// <param name="productList">商品IDリスト</param>
    /// <param name="didSuccess">成功コールバック</param>
    /// <param name="didFailed">失敗コールバック</param>
    public static void QuerySkuDetailsRequest(string[] productList,Action<IabSkuDetail[]> didSuccess, Action<IabResult> didFailed)
    {
        // The callbacks are stored before the query is sent so the result handlers can find them.
        // A later query overwrites them even if this one has not answered yet.
        m_querySkuDetailsSucceededEvent = didSuccess;
        m_querySkuDetailsFailedEvent = didFailed;

        IABPlugin.querySkuDetails(productList);
    }

    private void QuerySkuDetailsSucceededEvent(IabSkuDetail[] skuDetails)
    {
        if (m_querySkuDetailsSucceededEvent != null)
        {
            m_querySkuDetailsSucceededEvent(skuDetails);
        }
    }

    private void QuerySkuDetailsFailedEvent(IabResult failedResult)
    {
        if (m_querySkuDetailsFailedEvent != null)
        {
            m_querySkuDetailsFailedEvent(failedResult);
        }
    }

    //==========================================================
    // 在庫リスト
    //==========================================================

    /// <summary>
    /// 在庫リストリクエスト
    /// </summary>
    /// <param name="productList">商品IDリスト</param>
    /// <param name="finishedCallback">終了コールバック(商品の登録数によるやり直しがある可能性があるので、失敗の概念なし)</param>
    public static void QueryInventoryRequest(string[] productList, Action finishedCallback)
    {
        m_queryInventoryEvent = finishedCallback;

        IABPlugin.queryInventory(productList);
    }

    private void QueryInventorySucceededEvent(IabPurchase[] purchases)
    {
        // HasInterruptedPayment is true when the query returned at least one purchase and false
        // for an empty list. Each purchase is then committed and consumed like a fresh one. For
        // example, two pending purchases start two commits, and the finished callback runs once
        // right after the loop without waiting for their results.
        HasInterruptedPayment = purchases.Length > 0;

        foreach (IabPurchase purchase in purchases)
        {
            this.PurchaseSucceededEvent(purchase);
        }

        if (m_queryInventoryEvent != null)
        {
            m_queryInventoryEvent();
        }
    }

    /// <summary>
    /// Failure runs the same finished callback as success, so the caller cannot tell the two apart,
    /// and HasInterruptedPayment keeps its previous value.
    /// </summary>
    private void QueryInventoryFailedEvent(IabResult result)
    {
        if (m_queryInventoryEvent != null)
        {
            m_queryInventoryEvent();
        }
    }

    //==========================================================
    // 購入
    //==========================================================

    /// <summary>
    /// 購入開始
    /// </summary>
    /// <param name="productID"></param>
    public static void PurchaseRequest(string productID)
    {
        // The result arrives later through PurchaseSucceededEvent or PurchaseFailedEvent, using
        // the callbacks registered through RegistPurchaseEvent.
        IABPlugin.purchaseProduct(productID);
    }

    /// <summary>
    /// Sorts a reported purchase into three outcomes. An empty product id becomes failure code
    /// 2000. A Purchased state is committed to the server. Any other state becomes failure code
    /// 2001 and the product is consumed without a commit.
    /// </summary>
    private void PurchaseSucceededEvent(IabPurchase purchase)
    {
        if (string.IsNullOrEmpty(purchase.ProductId))
        {
            IabResult to = new IabResult(2000, string.Empty);

            if (m_purchaseFailedEvent != null)
            {
                m_purchaseFailedEvent(to);
            }
        }
        else
        {
            if (purchase.PurchaseState == IabPurchase.PurchaseStateKind.Purchased)
            {
                // 購入可能に
                ReqPaymentAndroid(purchase);
            }
            else
            {
                IabResult to = new IabResult(2001, string.Empty);

                if (m_purchaseFailedEvent != null)
                {
                    m_purchaseFailedEvent(to);
                }

                IABPlugin.consumeProduct(purchase.ProductId);
            }
        }
    }

    private void PurchaseFailedEvent(IabResult result)
    {
        if (m_purchaseFailedEvent != null)
        {
            m_purchaseFailedEvent(result);
        }
    }

    //==========================================================
    // 消費
    //==========================================================

    /// <summary>
    /// 消費リクエスト
    /// </summary>
    /// <param name="productID"></param>
    public static void ConsumePurchaseRequest(string productID)
    {
        IABPlugin.consumeProduct(productID);
    }

    private void ConsumePurchaseSucceededEvent(IabPurchase purchase) { }

    /// <summary>
    /// A failed consume goes to the purchase failure callback, so PurchaseManager treats it like a
    /// failed purchase.
    /// </summary>
    private void ConsumePurchaseFailedEvent(IabResult result)
    {
        if (m_purchaseFailedEvent != null)
        {
            m_purchaseFailedEvent(result);
        }
    }

    // ************************************************************

    /// <summary>
    /// Android課金可能状態にする
    /// </summary>
    /// <param name="purchase"></param>
    public static void ReqPaymentAndroid(IabPurchase purchase)
    {
        // ユーザー認証情報を生成、送信
        PurchaseManager.ReqCommit(purchase, (int status, string errorCode) =>
        {
            // The status comes from PurchaseManager's commit. It is -1 when the master list or the
            // product entry cannot be found, and otherwise it is the server's API status. Statuses
            // 1 and 2 both report success and then consume the product. Any other status reports
            // failure code 6 and does not consume.
            switch (status)
            {
                case 1: // 正常

                    if (m_purchaseSucceededEvent != null)
                    {
                        m_purchaseSucceededEvent(purchase);
                    }

                    // Consumption happens only after the commit has returned this status.
                    IABPlugin.consumeProduct(purchase.ProductId);

                    break;
                case 2: // 既に課金済み

                    if (m_purchaseSucceededEvent != null)
                    {
                        m_purchaseSucceededEvent(purchase);
                    }

                    IABPlugin.consumeProduct(purchase.ProductId);

                    break;
                default: // エラー
                    IabResult to = new IabResult(6, string.Empty);

                    if (m_purchaseFailedEvent != null)
                    {
                        m_purchaseFailedEvent(to);
                    }
    
                    break;
            }
        });
    }
}
