/*
 * Opens the WebView_demo prefab under the UIRoot child and destroys this object when it closes.
 */
using UnityEngine;

public class WebViewDemo : UIBase {

	public void Init() {
		var go = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject,
		                           "WebView_demo");
		var script = go.GetComponent<WebView_demo>();
		script.Init(DidTapClose);
	}

	private void DidTapClose() {
		Destroy(gameObject);
	}
}
