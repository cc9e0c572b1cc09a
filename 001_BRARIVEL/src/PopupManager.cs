/*
 * Keeps one persistent parent object under which every popup is created. This lets popups survive
 * scene loads and be counted or removed together.
 */
using UnityEngine;

public class PopupManager : UIBase
{
	public static PopupManager SharedInstance;
	
	private void Awake()
	{
		// A second instance destroys its own object and returns without registering
		// itself.
		if (SharedInstance != null)
		{
			Destroy (gameObject);
			return;
		}

		SharedInstance = this;
		DontDestroyOnLoad (gameObject);
	}
	
	
	/// <summary>
	/// Loads the prefab "Popup/&lt;name&gt;" from Resources, spawns it under the shared instance
	/// and adds T if the prefab lacks it. Returns null when no instance exists.
	/// </summary>
	public static T Create<T>(string name) where T : Component
	{
		// 未配置かShutdown中は生成しない
		if (SharedInstance == null)
		{
			return null;
		}
		TutorialController.UpdatePoint( "POPUP_CREATE" );

		// 生成してセレクタ返却
		GameObject popup = InstantiatePrefab( SharedInstance.gameObject, Resources.Load( "Popup/"+name ) as GameObject );
		if ( popup.GetComponent<T>() == null )
		{
			popup.AddComponent<T>();
		}
		return popup.GetComponent<T>();
	}
	
	/// <summary>
	/// ポップアップが存在するか
	/// </summary>
	/// <returns></returns>
	public static bool ExistAnyPopup()
	{
		// Any child of the manager counts as an open popup.
		return ( SharedInstance != null && SharedInstance.transform.childCount > 0 );
	}


	// すべて削除
	public static void RemoveAllPopup()
	{
		if ( SharedInstance == null )
		{
			return ;
		}
		foreach ( Transform child in SharedInstance.transform )
		{
			Destroy( child.gameObject );
		}
	}
}
