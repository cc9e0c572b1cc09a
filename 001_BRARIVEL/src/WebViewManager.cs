using UnityEngine;

public class WebViewManager : UIBase {
	public static WebViewManager SharedInstance;

	private void Awake(){
		// A newer instance destroys itself and leaves the existing one registered.
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		SharedInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void Create(string url) {
		if (SharedInstance == null) return;
		// The url argument is not passed on; only the prefab is built.
		SharedInstance.InstantiatePrefab(SharedInstance.gameObject, "WebView");
	}
}
