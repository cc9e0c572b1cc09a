/*
 * Shows a web page inside a prefab panel, or hands brow: links to the system browser. Open and
 * DummyOpen load the WebView prefab from Resources and call Init or DummyInit on it. Init wires
 * the close button and starts LoadURL, which adds a WebViewObject fitted between LeftTopPoint and
 * RightBottomPoint. Page messages go to CallbackEvent, where Awake's handler disposes the panel on
 * "WebViewClose"; disposing runs m_didEnd and then destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebView : UIBase , IDisposable {
	public Transform ScreenTarget;
	public Transform LeftTopPoint;
	public Transform RightBottomPoint;
	public Action<string> CallbackEvent;
	
	private WebViewObject m_webViewObject;
	private string m_callbackMessage;
	private Action m_didEnd;

	public static void Open(string url, Action didEnd = null, Action<string> didTapButton = null) {
		
		// Every "brow:" is stripped, and the remainder must be an absolute URI, since the Uri
		// constructor throws on relative strings.
		if (Regex.Match(url, "brow:").Success) {
			string sampleUrl = Regex.Replace (url, "brow:", string.Empty);
			Uri uri = new Uri (sampleUrl);

			string exe_url = uri.AbsoluteUri;

			Application.OpenURL (exe_url);
		} else {
			var obj = Instantiate (Resources.Load ("System/WebView/WebView")) as GameObject;
			var manager = obj.GetComponent<WebView> ();
			manager.Init (url, didEnd, didTapButton);
		}
	}

	public static void DummyOpen(string path, Action didEnd = null) {
		var obj = Instantiate (Resources.Load ("System/WebView/WebView")) as GameObject;
		var manager = obj.GetComponent<WebView> ();
		manager.DummyInit (path, didEnd);
	}
	
	private void Awake(){
		CallbackEvent += (msg)=>
		{
			if (msg == "WebViewClose") {
                Dispose ();
			}
		};
	}

	protected override void OnDestroy() {
		m_didEnd = null;
		CallbackEvent = null;
		base.OnDestroy();
	}

	public void Dispose() {
		RunDestroy();
	}
	private void RunDestroy() {
		if (m_didEnd != null) {
			m_didEnd();
		}
		Destroy(gameObject);
	}

	public void Init(string url, Action didEnd = null, Action<string> didTapButton = null) {
		m_didEnd = didEnd;
		// Added rather than assigned, so the caller's handler runs alongside Awake's close
		// handler.
		CallbackEvent += didTapButton;
		
		StartCoroutine(LoadURL(url));
		
		EventDelegate.Add(GetScript<UIButton>("ButtonClose").onClick, new EventDelegate.Callback(DidTapClose));
	}

	public void DummyInit(string path, Action didEnd = null) {
		m_didEnd = didEnd;
		
		// The named prefab is placed in the scroll view instead of a loaded page.
		InstantiatePrefab(GetScript<UIScrollView>("ScrollView").gameObject,
		                  (Resources.Load ("System/WebView/" + path) as GameObject));
		
		EventDelegate.Add(GetScript<UIButton>("ButtonClose").onClick, new EventDelegate.Callback(DidTapClose));
	}
	
	private IEnumerator LoadURL(string url) {
		// Waits one frame, so the view is created after Init has returned and the close button is
		// wired.
		yield return null;

		m_webViewObject = gameObject.AddComponent<WebViewObject>();
		// The lambda reads CallbackEvent when a message arrives, so handlers added later still
		// receive it.
		m_webViewObject.Init(Localization.Get("NET_ERR_CANT_CONNECT_SRV_01").Replace("\n", "<br>"), string.Empty, (msg) => {
			CallbackEvent(msg);
		});
		var cam = UICamera.mainCamera;
		if (cam != null) {
			var ltPoint = cam.WorldToScreenPoint(LeftTopPoint.position);
			var rbPoint = cam.WorldToScreenPoint(RightBottomPoint.position);
			// Screen coordinates start at the bottom left, so top is height minus the top-left y
			// and right is width minus the bottom-right x. On a 1080x1920 screen, a top-left point
			// at (40, 1800) gives left 40 and top 120. Without a UI camera, the margins stay
			// unset.
			m_webViewObject.SetMargins((int)ltPoint.x,
			                           (int)(Screen.height - ltPoint.y),
			                           (int)(Screen.width - rbPoint.x),
			                           (int)rbPoint.y);
		}
		m_webViewObject.LoadURL(url);
		m_webViewObject.SetVisibility(true);
		m_webViewObject.SetVisibilityButton(false);
		
		// JS to unity
		switch (Application.platform) {
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.IPhonePlayer:
		{
			// Gives the page Unity.call(msg), which appends and then removes an iframe whose src
			// is unity: followed by msg.
			var script =
				@"window.addEventListener('load', function() {
					window.Unity = {
						call:function(msg) {
							var iframe = document.createElement('IFRAME');
							iframe.setAttribute('src', 'unity:' + msg);
							document.documentElement.appendChild(iframe);
							iframe.parentNode.removeChild(iframe);
							iframe = null;
						}
					}
				}, false);";
			
			m_webViewObject.EvaluateJS(script);
			break;
		}
		default:
			break;
		}
	}
	
	private void DidTapClose() {
		Dispose();
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
}
