using UnityEngine;

public class WebViewManager : UIBase {
	public static WebViewManager SharedInstance;

	private void Awake(){
		// Like TalkWindowManager, a newer instance destroys the existing one and does not register
		// itself.
		if (SharedInstance != null)
		{
			Destroy(SharedInstance.gameObject);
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
