/*
 * A page indicator that stores its index and shows the on_light sprite only while its page is
 * current.
 */
using UnityEngine;

public class Gacha_ListItem_BannerPage : UIBase
{
	
	public int Index;

	public void Init (int index)
	{
		Index = index;
	}
	
	public void SetCurrentPage(bool isCurrent)
	{
		GetScript<UISprite>("on_light").gameObject.SetActive(isCurrent);
	}

}
