/*
 * Keeps an inspector-filled list of textures and returns the first whose name matches exactly,
 * skipping empty slots, or null.
 */
using UnityEngine;

public class TextureAssets : MonoBehaviour {

	public string TexturePath;
	
	[ButtonAttribute("SetTexture","テクスチャセット")]
	public int SetTextureButton;
	public Texture[] TextureList;
	
	public Texture GetTexture(string name){
		foreach( Texture asset in TextureList ){
			if( null == asset  ){
				continue;
			}
			if( asset.name != name ){
				continue;
			}
			return asset;
		}
		return null;
	}
	
	public void SetTexture(){
	}
}
