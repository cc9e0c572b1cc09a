/*
 * Stores a banner's list index and shows the given texture on its UITexture.
 */
using UnityEngine;

public class Gacha_ListItem_Banner : UIBase
{

	public int Index;
	
	public void Init(int index, Texture texture)
	{
		Index = index;
		GetComponent<UITexture>().mainTexture = texture;
	}
	
}
