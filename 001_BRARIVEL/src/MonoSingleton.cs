/*
 * Gives each MonoBehaviour subclass a single shared instance per type. The instance getter returns
 * the cached component, otherwise adopts one found in the scene or creates a GameObject carrying
 * it. Awake registers the first component and destroys the GameObject of any later duplicate,
 * while OnDestroy and application quit clear the cache and call OnFinalize. Subclasses hook setup
 * and teardown through OnInitialize and OnFinalize.
 */
using UnityEngine;
using System;


public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {

	//--------------------------------------------------------
	// メンバ変数
	//--------------------------------------------------------
	static T m_Instance = null;

	//--------------------------------------------------------
	// コンストラクタ
	//--------------------------------------------------------
	protected MonoSingleton()
	{
	}
	
	//--------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------
	public static T instance
	{
		get {
			// インスタンスがある場合はそのまま返す
			if( m_Instance != null ) return m_Instance;
			
			// インスタンスを取得
			// このゲームオブジェクトにMonoBehaviourが既にアタッチされていた場合、それを取得する
			Type type = typeof(T);
			T instance = FindObjectOfType(type) as T;
			if( instance == null ) {
				// シーン上にインスタンスがない場合は新規作成
				string name = type.ToString();
				// Creating the GameObject with the component runs its Awake, which calls
				// Initialize and fills m_Instance, so the getter can return the cache directly.
				GameObject obj = new GameObject( name, type );
				instance = obj.GetComponent<T>();
				if( instance == null ) {
					return m_Instance;
				}
			} else Initialize( instance );
			return m_Instance;
		}
	}

	//--------------------------------------------------------
	// メンバ関数
	//--------------------------------------------------------
	static void Initialize( T instance ) {
		// 初回
		if(m_Instance == null)
		{ 
			m_Instance = instance;

			// 初期化
			m_Instance.OnInitialize();
		}

		// 別のオブジェクトに初期化済みのクラスがアタッチされている
		else if (m_Instance != instance ) 
		{
			// DestroyImmediateにしないとquitした時とかにエラー出る
			DestroyImmediate(instance.gameObject);
		}
	}

	static void Destroyed( T instance ) {
		// Only the registered instance clears the cache, so destroying a rejected duplicate leaves
		// the singleton in place.
		if( m_Instance == instance )
		{
			m_Instance.OnFinalize();
			m_Instance = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	virtual public void OnInitialize() {}
	
	/// <summary>
	/// 終了化
	/// </summary>
	virtual public void OnFinalize() {}

	//--------------------------------------------------------
	// アプリケーションのイベント
	//--------------------------------------------------------
	void Awake() {
		Initialize((T)this);
	}

	void OnDestroy() {
		Destroyed((T)this);
	}

	void OnApplicationQuit(){
		Destroyed((T)this);
	}
};
