/*
 * Keeps an inspector-filled list of text assets and returns the first whose name matches exactly,
 * skipping empty slots, or null.
 */
using UnityEngine;

public class TextAssets : MonoBehaviour {

	public string AssetPath;
	
	[ButtonAttribute("SetAssetList","セット")]
	public int SetAssetButton;
	public TextAsset[] AssetList;
	
	public TextAsset GetAsset(string name){
		foreach( TextAsset asset in AssetList ){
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
	
	public void SetAssetList(){
	}
}
