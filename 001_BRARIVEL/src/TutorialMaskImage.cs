/*
 * Loads the "Tutorial/"+name asset asynchronously and copies its UITexture's texture onto the
 * child named Texture.
 */
using UnityEngine;

/// <summary>
/// チュートリアルマスク画像
/// </summary>
public class TutorialMaskImage : UIBase
{
	/// <summary>
	/// イメージ更新
	/// </summary>
	public void UpdateImage( string name )
	{
		AssetBundleManager.GetAsset( "Tutorial/" + name, ( asset, isError ) =>
		{
			// Returns if this component was destroyed before the load finished or if the load
			// failed.
			if ( this == null )
			{
				return;
			}
			if ( isError )
			{
				return;
			}
			var tex = ( asset as GameObject ).GetComponent<UITexture>();
			GetScript<UITexture>( "Texture" ).mainTexture = tex.mainTexture;
		}, true );
	}
}
