// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod): never logged in; each call is recorded and answered with an error.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

public class FBResult
{
	public string Text { get; }
	public string Error { get; }
	internal FBResult(string error) { Text = ""; Error = error; }
}

public static class FB
{
	const string NotLoggedIn = "The user is not logged in.";
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn => false;
	public static string AccessToken => "";

	public static void Init(Action onInitComplete, string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, Action<bool> onHideUnity, string authResponse)
	{
		PluginCalls.Record("FB.Init", appId);
		IsInitialized = true;
		onInitComplete?.Invoke();
	}

	public static void ActivateApp() => PluginCalls.Record("FB.ActivateApp");
	/// <summary>
	/// In this stub Login shows no dialog and never logs in; the callback gets the not-logged-in
	/// error at once, where the SDK asks the user to log in.
	/// </summary>
	public static void Login(string scope, Action<FBResult> callback) => Fail(callback, "FB.Login", scope);
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, WWWForm formData) => Fail(callback, "FB.API", query, method);
	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData) => Fail(callback, "FB.API", query, method);
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, Action<FBResult> callback) =>
		Fail(callback, "FB.Feed", link);

	static void Fail(Action<FBResult> callback, string call, params object[] args)
	{
		PluginCalls.Record(call, args);
		callback?.Invoke(new FBResult(NotLoggedIn));
	}
}
