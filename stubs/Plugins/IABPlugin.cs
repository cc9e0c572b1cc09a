// Stand-in for the Google Play billing plugin (IABPlugin, GoogleIAB, IabResult, IabSkuDetail): nothing is paid; answers reach the receiver object as the native plugin's would.
using System;
using System.Collections.Generic;
using MiniJSON;

public static class IABPlugin
{
	static string receiver;
	internal static bool paidNext;
	static int orders;
	static readonly Dictionary<string, string> owned = new Dictionary<string, string>();

	public static void setReceiver(string gameObjectName) => receiver = gameObjectName;
	public static void init() => Answer("billingSupported", "true");
	public static void unbindService() { }

	public static void querySkuDetails(string[] skus)
	{
		List<object> l = new List<object>();
		// Every price is empty here, where the store gives each product's price.
		foreach (string sku in skus) l.Add(new Dictionary<string, object> { { "productId", sku }, { "type", "inapp" }, { "price", "" } });
		Answer("querySkuDetailsSucceeded", Json.Serialize(l));
	}

	public static void queryInventory(string[] skus)
	{
		List<object> l = new List<object>();
		foreach (string sku in skus) if (owned.TryGetValue(sku, out string data)) l.Add(Purchase(data));
		Answer("queryInventorySucceeded", Json.Serialize(l));
	}

	public static void purchaseProduct(string sku)
	{
		// No purchase screen opens in this stub: unless GoogleIAB.TestSucceedNextPurchase was
		// called since the last success, the purchase fails as a user cancel.
		if (!paidNext)
		{
			Answer("purchaseFailed", Json.Serialize(new Dictionary<string, object> { { "response", GoogleIAB.BILLING_RESPONSE_RESULT_USER_CANCELED }, { "message", "User canceled." } }));
			return;
		}
		paidNext = false;
		owned[sku] = Json.Serialize(new Dictionary<string, object>
		{
			{ "orderId", "TEST." + ++orders }, { "productId", sku }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
			{ "purchaseState", 0 }, { "developerPayload", "" }, { "purchaseToken", Guid.NewGuid().ToString("N") }
		});
		Answer("purchaseSucceeded", Json.Serialize(Purchase(owned[sku])));
	}

	public static void consumeProduct(string sku)
	{
		if (owned.Remove(sku, out string data)) Answer("consumePurchaseSucceeded", Json.Serialize(Purchase(data)));
		else Answer("consumePurchaseFailed", Json.Serialize(new Dictionary<string, object> { { "response", 8 }, { "message", "Item not owned." } }));
	}

	/// <summary>
	/// Signatures are empty here, where Google Play signs each purchase's data.
	/// </summary>
	static Dictionary<string, object> Purchase(string data) => new Dictionary<string, object> { { "purchaseData", data }, { "signature", "" } };

	static void Answer(string method, string json)
	{
		if (receiver != null) NativeMessages.Send(receiver, method, json);
	}
}

public static class GoogleIAB
{
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
	public static void TestSucceedNextPurchase() => IABPlugin.paidNext = true;
}

public class IabResult
{
	public int Response { get; }
	public IabResult(int response, string message) { Response = response; }
}

public class IabSkuDetail
{
	public string ProductID { get; }
	public string Price { get; }

	public IabSkuDetail(Dictionary<string, object> dict)
	{
		if (dict.ContainsKey("productId")) ProductID = dict["productId"].ToString();
		if (dict.ContainsKey("price")) Price = dict["price"].ToString();
	}
}
