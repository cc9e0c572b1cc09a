// Stand-in for the web view plugin (WebViewObject): records the URL and the visibility; no page is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string Url { get; private set; }
	public bool Visible { get; private set; }

	public void Init(string errorMessage, string userAgent, Action<string> callback) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void LoadURL(string url) => Url = url;
	public void SetVisibility(bool visibility) => Visible = visibility;
	public void SetVisibilityButton(bool visibility) { }
	public void EvaluateJS(string js) { }
}
