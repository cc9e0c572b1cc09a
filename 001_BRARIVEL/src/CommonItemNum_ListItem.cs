/*
 * Fills a list row with a name, a count and an icon. The ItemData and MaterialData overloads load
 * a texture from an asset bundle into the "icon" UITexture. The ID overload looks the item up in
 * the tm_item_info parameter table and sets a sprite name on the "icon" UISprite instead.
 */
using UnityEngine;

public class CommonItemNum_ListItem : UIBase
{
	public void Init(BRARIVEL.ItemData data, int count)
	{
		GetScript<UILabel>("Lab_name").text = data.Name;
		// The count gets two leading spaces, so 7 shows as "  7".
		GetScript<UILabel>("score").text = "  " + count.ToString();

		AssetBundleManager.GetAsset(data.AssetIconPath + data.AssetIconName, (Object asset, bool isError) =>
		{
			// Returns if the row has been destroyed before the asset arrives; if the asset has no
			// UITexture, the icon is left unchanged.
			if (this == null) return;
			if (isError) return;

			var image = (asset as GameObject).GetComponent<UITexture>();
			if (image != null)
			{
				GetScript<UITexture>("icon").mainTexture = image.mainTexture;
				return;
			}
		}, true);
	}
	public void Init(BRARIVEL.MaterialData data, int count)
	{
		GetScript<UILabel>("Lab_name").text = data.Name;
		GetScript<UILabel>("score").text = "  " + count.ToString();

		AssetBundleManager.GetAsset(data.AssetIconPath + data.AssetIconName, (Object asset, bool isError) =>
		{
			if (this == null) return;
			if (isError) return;

			var image = (asset as GameObject).GetComponent<UITexture>();
			if (image != null)
			{
				GetScript<UITexture>("icon").mainTexture = image.mainTexture;
				return;
			}
		}, true);
	}

	public void Init(int tmpID,int num)
	{
		// Only this overload stores the label and sprite references in the member fields.
		m_labName = GetScript<UILabel>("Lab_name");
		m_labNum = GetScript<UILabel>("score");
		m_sprItemIcon = GetScript<UISprite> ("icon");

		BRARIVEL.Net.tm_item_info_list tmpInfo = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_item_info>().GetDataFromID (tmpID);

		m_labName.text = tmpInfo.item_name;
		m_labNum.text = "  " + num;
		m_sprItemIcon.spriteName = tmpInfo.icon_name;
	}

	#region メンバ変数

	UILabel m_labName;		//アイテム名称
	UILabel m_labNum;				//アイテム個数
	UISprite m_sprItemIcon;				//アイテム画像

	#endregion

}
