/*
 * Holds one text asset reference assigned in the inspector.
 */
using UnityEngine;

public class TextAssetData : MonoBehaviour {
	
	public TextAsset TextData;
}
