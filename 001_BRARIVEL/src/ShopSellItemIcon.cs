/*
 * Shows one selected sale entry: it loads the atlas asset from the entry's icon path
 * asynchronously, applies its sprite name, and shows the selected count.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class ShopSellItemIcon : MonoBehaviour
{
	private void OnDestroy()
	{
		this.IsDestroyed = true;
	}

	public void Set(ShopItemDataSell item)
	{
		if (this.ItemIcon != null)
		{
			AssetBundleManager.GetAsset(item.IconAssetPath, delegate(UnityEngine.Object asset, bool isError)
			{
				// The callback can arrive after this object is destroyed, and the flag set in
				// OnDestroy stops it from touching the sprite.
				if (isError || asset == null || this.IsDestroyed)
				{
					return;
				}
				UIAtlas component = (asset as GameObject).GetComponent<UIAtlas>();
				if (component != null)
				{
					this.ItemIcon.atlas = component;
					this.ItemIcon.spriteName = item.IconSpriteName;
				}
			}, true);
		}
		if (this.CountLabel != null)
		{
			this.CountLabel.text = item.SelectedCount.ToString();
		}
	}

	public UISprite ItemIcon;

	public UILabel CountLabel;

	private bool IsDestroyed;
}
