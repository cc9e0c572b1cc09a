// Stand-in for the push and tracking plugins (OneSignal, Partytrack, FoxPlugin): each call is recorded in PluginCalls.Calls; nothing is sent.
using System;
using System.Collections.Generic;

public class OneSignal
{
	/// <summary>
	/// The notificationReceived handler is kept nowhere and never called in this stub, where
	/// OneSignal calls it for each notification that arrives.
	/// </summary>
	public static void Init(string appId, string googleProjectNumber, Action<string, Dictionary<string, object>, bool> notificationReceived) => PluginCalls.Record("OneSignal.Init", appId, googleProjectNumber);
	public static void SendTag(string tagName, string tagValue) => PluginCalls.Record("OneSignal.SendTag", tagName, tagValue);
}

public static class Partytrack
{
	public static void start(int appId, string appKey) => PluginCalls.Record("Partytrack.start", appId, appKey);
	public static void sendEvent(int eventId) => PluginCalls.Record("Partytrack.sendEvent", eventId);
	public static void sendPayment(string itemName, int itemNum, string itemPriceCurrency, double itemPrice) => PluginCalls.Record("Partytrack.sendPayment", itemName, itemNum, itemPriceCurrency, itemPrice);
}

public static class FoxPlugin
{
	public static void sendConversion(string url) => PluginCalls.Record("FoxPlugin.sendConversion", url);
	public static void sendStartSession() => PluginCalls.Record("FoxPlugin.sendStartSession");
	public static void setListenerGameObject(string gameObjectName) => PluginCalls.Record("FoxPlugin.setListenerGameObject", gameObjectName);
	public static void checkVersionWithDelegate() => PluginCalls.Record("FoxPlugin.checkVersionWithDelegate");
	public static void sendLtv(int conversionId) => PluginCalls.Record("FoxPlugin.sendLtv", conversionId);
	public static void addParameter(string name, string value) => PluginCalls.Record("FoxPlugin.addParameter", name, value);
	public static void sendEvent(string eventName, string action, string label, int value) => PluginCalls.Record("FoxPlugin.sendEvent", eventName, action, label, value);
	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency) =>
		PluginCalls.Record("FoxPlugin.sendEventPurchase", eventName, action, label, orderId, sku, itemName, price, quantity, currency);
}
