/*
 * Holds the character camera found on the same object, plus the background texture used when the
 * blur falls outside its range. LoadBGTexture replaces that texture from an asset-bundle prefab.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvEventCamera
	 *			アドベンチャー関連のキャラクターカメラを制御
	 */
	//=============================================================================
	public class AdvEventCamera : MonoBehaviour
	{
		#region メンバ変数
		[SerializeField]
		private Texture2D		m_texBG;		// ブラー用範囲外時のテクスチャ
		private Camera			m_camera;		// キャラクターカメラ
		#endregion // メンバ変数

		// プロパティ :::::::::::::::::::::::::::::::::::
		public Texture2D	BGTexture { get { return m_texBG; } set { m_texBG = value; } }
		public Camera		Cam { get { return m_camera; } }
		// :::::::::::::::::::::::::::::::::::::::::::::

		private void	Awake()
		{
			// カメラ取得
			m_camera = GetComponent< Camera >();
		}

		// ブラー用範囲外時の切り替え
		public void	LoadBGTexture( string name )
		{
			string path = "Adv2/Textures/" + name;
			AssetBundleManager.GetAsset( path, 
										( Object assetObj, bool isError )=>
										{
											// The callback may run after this component is
											// destroyed, so it returns without touching fields.
											// The asset must be a GameObject carrying a UITexture.
											if( isError )	return;
											if( this == null )	return;
											UITexture texture = ( assetObj as GameObject ).GetComponent<UITexture>();
											m_texBG = (Texture2D)texture.mainTexture;
									   	},
									   false );
		}			
	}
}
