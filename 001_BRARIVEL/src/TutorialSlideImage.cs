using UnityEngine;

/// <summary>
/// チュートリアルスライド画像
/// </summary>
public class TutorialSlideImage : MonoBehaviour
{
	/// <summary>
	/// テクスチャリスト.
	/// </summary>
	public Texture[] TextureList;

	/// <summary>
	/// 関連テクスチャ.
	/// </summary>
	public UITexture TexturePath;

	/// <summary>
	/// イメージ更新
	/// </summary>
	public void UpdateImage( string name )
	{
		var tex = GetTexture( name );
		if ( tex == null )
		{
			// An unknown name leaves the current image in place.
			return;
		}
		TexturePath.mainTexture = tex;
	}

	/// <summary>
	/// テクスチャ取得.
	/// </summary>
	private Texture GetTexture( string name )
	{
		// The first texture whose asset name matches exactly is used.
		foreach ( var i in TextureList )
		{
			if ( i.name != name )
			{
				continue;
			}
			return i;
		}
		return null;
	}

	/// <summary>
	/// Attribute test.
	/// </summary>
	[Button( "SetTutorialTexture", "テクスチャセット" )]
	public int SetTutorialTextureButton;
	private void SetTutorialTexture() 
	{
	}
}
