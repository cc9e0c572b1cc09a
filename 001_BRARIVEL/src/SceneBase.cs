/*
 * Base for per-scene root objects that persist across loads. A static registry keeps one root per
 * GameObject name, and SharedInstance is the active one. When a newly loaded root's name is
 * already registered, the cached root wins. Screens are prefabs from Objects, built under
 * ScreenRoot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シーンの基底クラス
/// </summary>
public class SceneBase : MonoBehaviour {

	public static SceneBase SharedInstance = null;
	/// <summary>
	/// A destroyed root compares equal to null under Unity's overload, so its stale entry is
	/// overwritten by the next Awake.
	/// </summary>
	public static Dictionary<string,SceneBase> SharedInstanceList;

	public UnityEngine.Object[] Objects = null;
	public GameObject ScreenRoot;
	
	private GameObject m_currentScreen;
	public GameObject CurrentScreen {
		get { return m_currentScreen; }
		set { m_currentScreen = value; }
	}
	
	private bool isCache;
	public bool IsCache {
		get { return isCache; }
		set { isCache = value; }
	}
	
	// 型を指定して取得
	public static T Get<T>() where T:Component {
		if(null == SharedInstance) {
			return null;
		}
		// Casting through object gives null instead of throwing when the instance is not a T.
		return (object)SharedInstance as T;
	}
	
	protected virtual void Awake() {
		if( null == SharedInstanceList ) {
			SharedInstanceList = new Dictionary<string, SceneBase>();
		}
		// A live root with this name, such as one left inactive by a cached scene change, is
		// reactivated and made current. This new copy is destroyed, so the old state survives.
		if( SharedInstanceList.ContainsKey(name) && SharedInstanceList[name] != null ) {
			SharedInstance = SharedInstanceList[name];
			SharedInstance.gameObject.SetActive( true );
			Destroy( gameObject );
			return;
		}
		SharedInstance = this;
		SharedInstanceList[name] = this;

		// Without an assigned ScreenRoot, one is created with NGUI constrained scaling at a
		// 1136x640 reference size.
		if( ScreenRoot == null ) {
			ScreenRoot = new GameObject("ScreenRoot");
			ScreenRoot.transform.parent = transform;
			
			var rootComponent  = ScreenRoot.AddComponent<UIRoot> ();
			rootComponent.scalingStyle = UIRoot.Scaling.Constrained;
			rootComponent.manualWidth = 1136;
			rootComponent.manualHeight = 640;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	protected virtual void OnDestroy() {
		if( m_currentScreen != null ) {
			Destroy( m_currentScreen );
			m_currentScreen = null;
		}
	}
	
	/// <summary>
	/// シーン遷移時に初めて来たとき
	/// </summary>
	public virtual void Init( Hashtable option = null) {
	}
	
	/// <summary>
	/// シーン遷移時にキャッシュから持ってくる
	/// </summary>
	public virtual void InitCache( Hashtable option = null) {
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}
	
	
	public UnityEngine.Object GetObject(string name) {
		foreach(var value in Objects) {
			if( value.name != name ) {
				continue;
			}
			return value;
		}
		return null;
	}
	
	/// <summary>
	/// prefabを使ってオブジェクトを生成する
	/// </summary>
	public GameObject InstantiatePrefab(GameObject parent,string name) {
		GameObject go = GetObject(name) as GameObject;
		return InstantiatePrefab(parent, go);
	}
	/// <summary>
	/// Setting transform.parent preserves world position by rewriting local values. They are saved
	/// and restored so the clone keeps the prefab's own local pose under parent.
	/// </summary>
	public static GameObject InstantiatePrefab(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Instantiate(prefab);
		Vector3 pos = go.transform.localPosition;
		Quaternion rot = go.transform.localRotation;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = (parent != null) ? parent.transform : null;
		go.transform.localPosition = pos;
		go.transform.localRotation = rot;
		go.transform.localScale  = scale;
		return go;
	}
	
	/// <summary>
	/// Destroys the previous screen before creating the next, keeping one current screen.
	/// </summary>
	public GameObject UpdateScreen(string name) {
		if( m_currentScreen != null ) {
			Destroy( m_currentScreen );
		}
		m_currentScreen = InstantiatePrefab(ScreenRoot,name);
		return m_currentScreen;
	}
}
