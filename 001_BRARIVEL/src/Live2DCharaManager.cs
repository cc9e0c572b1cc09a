/// <summary>
/// UI管理クラス.
/// </summary>
public class Live2DCharaManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// CreateEX instantiates this prefab and reads the Sys.Live2DChara component from the root of
	/// the instance.
	/// </summary>
	public UnityEngine.GameObject 				Live2DCharaPrefab;

	public static Live2DCharaManager 			SharedInstance;

	private Sys.Live2DChara						m_live2DChara;
	private Sys.Live2DCharaModel				m_live2DCharaModel;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		// If an instance already exists, this one's GameObject is destroyed and this one does not
		// register itself.
		if( SharedInstance != null )
		{
			Destroy( this.gameObject );
			return;
		}
		SharedInstance = this;

		// The surviving instance persists across scene loads, together with any character created
		// under it.
		DontDestroyOnLoad( this.gameObject );
	}

	/// <summary>
	/// Live2Dキャラの作成処理.
	/// </summary>
	/// <param name="parent">親.</param>
	/// <param name="bRenderTextureMode">テクスチャにレンダリングを行うか true:する/ false:しない.</param>
	public static void Create( UnityEngine.GameObject parent, bool bRenderTextureMode = false )
	{
		if( null == SharedInstance )						{ return; }
		SharedInstance.CreateEX ( parent, bRenderTextureMode );
	}
	/// <summary>
	/// Without a parent argument, the character is placed under the manager's own GameObject.
	/// </summary>
	public static void Create( bool bRenderTextureMode = false )
	{
		if( null == SharedInstance )						{ return; }
		SharedInstance.CreateEX ( SharedInstance.gameObject, bRenderTextureMode );
	}

	/// <summary>
	/// Live2Dキャラの作成処理.
	/// </summary>
	/// <param name="parent">親.</param>
	/// <param name="bRenderTextureMode">テクスチャにレンダリングを行うか true:する/ false:しない.</param>
	public void CreateEX( UnityEngine.GameObject parent = null, bool bRenderTextureMode = false )
	{
		// Only one character is kept, so an earlier one is destroyed first. The model reference is
		// cleared as well, because SetModel placed the model under that character.
		if( null != m_live2DChara )
		{
			Destroy( m_live2DChara.gameObject );
			m_live2DCharaModel = null;
		}

		UnityEngine.GameObject instance = Instantiate( Live2DCharaPrefab ) as UnityEngine.GameObject;

		// Prefabの中に設定されている差分を取得しておく
		UnityEngine.Vector3 tmp_localPosition = instance.transform.localPosition;
		UnityEngine.Quaternion tmp_localRotation = instance.transform.localRotation;
		UnityEngine.Vector3 tmp_localScale = instance.transform.localScale;


		// Assigning transform.parent keeps the world placement, so the prefab's local position,
		// rotation and scale captured above are written back after reparenting.
		instance.transform.parent = ( null != parent ) ? parent.transform : this.transform;

		// 差分を設定
		instance.transform.localPosition = tmp_localPosition;
		instance.transform.localRotation = tmp_localRotation;
		instance.transform.localScale = tmp_localScale;

		m_live2DChara = instance.GetComponent<Sys.Live2DChara>();
		
		// CreateRenderTexture turns on the character's child RenderCamera and turns off
		// NormalCamera.
		if( true == bRenderTextureMode )
		{
			m_live2DChara.CreateRenderTexture();
		}
	}

	/// <summary>
	/// Live2Dキャラの削除処理.
	/// </summary>
	public static void Remove()
	{
		if( null == SharedInstance )						{ return; }
		SharedInstance.RemoveEX ();
	}
	/// <summary>
	/// Live2Dキャラの削除処理実体.
	/// </summary>
	public void RemoveEX()
	{			
		if (null == m_live2DChara)			{ return; }

		Destroy( m_live2DChara.gameObject );
		m_live2DChara = null;
		m_live2DCharaModel = null;
	}

	/// <summary>
	/// Live2Dモデルのリロード処理.
	/// </summary>
	public static void LoadModel( string name )
	{
		if( null == SharedInstance )						{ return; }
	
		// Loads the model prefab from "Adv2/Live2D/" plus the name through AssetBundleManager. On
		// error the callback returns early and the current model stays in place.
		AssetBundleManager.GetAssetSync( "Adv2/Live2D/" + name, ( UnityEngine.Object asset, bool isError ) =>
		{
			if (isError)		{ return; }

			SharedInstance.LoadModelEX( asset as UnityEngine.GameObject );
		}, false );
	}
	public static void LoadModel( UnityEngine.GameObject prefab )
	{
		if( null == SharedInstance )						{ return; }
		SharedInstance.LoadModelEX( prefab );
	}
	public void LoadModelEX( UnityEngine.GameObject prefab )
	{
		// A model can be loaded without calling Create first; in that case a character is created
		// under the manager.
		if (null == m_live2DChara)
		{
			this.CreateEX ();
		}


		// The previous model is destroyed before the new one is instantiated, so at most one model
		// instance exists at a time.
		if (null != m_live2DCharaModel)
		{
			Destroy( m_live2DCharaModel.gameObject );
		}

		UnityEngine.GameObject instance = Instantiate( prefab ) as UnityEngine.GameObject;
		m_live2DCharaModel = instance.GetComponent<Sys.Live2DCharaModel> ();

		m_live2DChara.SetModel ( m_live2DCharaModel );
	}

	/// <summary>
	/// レンダーテクスチャの取得.
	/// </summary>
	public UnityEngine.RenderTexture GetRenderTexture()
	{
		// Returns null when there is no character; otherwise returns the character's own render
		// texture field.
		if (null == m_live2DChara)			{ return null; }
		return m_live2DChara.GetRenderTexture ();
	}
}
