/*
 * Icon for one benediction in the fortune-telling list. Set stores the benediction, its price junk
 * and its list index, then finds the first inventory junk with that price CN. It loads that junk's
 * icon texture, shows how many such junk the inventory holds, and marks the icon when the user's
 * BenedictionCN equals the benediction's CN.
 */
using System;
using System.Linq;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Master;

public class UranaiItemIcon : MonoBehaviour
{
	private void OnDestroy()
	{
		this.bDestroy = true;
	}

	public int Index { get; private set; }

	public MstBenediction.List Benediction { get; private set; }

	public MstPrice.Junk PriceItem { get; private set; }

	public JunkData Junk { get; private set; }

	public void Set(MstBenediction.List benediction, MstPrice.Junk price, int index)
	{
		this.Index = index;
		this.Benediction = benediction;
		this.PriceItem = price;
		// The list screen creates icons only for price junk present in the inventory, and the
		// first match found here becomes the junk paid in the request.
		this.Junk = BRARIVELApp.InventoryData.JunkList.Find((JunkData p) => p.CN == this.PriceItem.CN);
		AssetBundleManager.GetAsset(this.Junk.AssetIconPath + this.Junk.AssetIconName, delegate(UnityEngine.Object asset, bool isError)
		{
			if (isError || this.bDestroy || asset == null)
			{
				return;
			}
			UITexture component = (asset as GameObject).GetComponent<UITexture>();
			if (component != null)
			{
				this.itemIcon.mainTexture = component.mainTexture;
			}
		}, true);
		this.countLabel.text = BRARIVELApp.InventoryData.JunkList.Count((JunkData p) => p.CN == this.Junk.CN).ToString();
		this.invokedIcon.gameObject.SetActive(BRARIVELApp.UserData.BenedictionCN == this.Benediction.CN);
		// Prefixes the two-digit index, such as 03_, to the object name, and each Set call adds
		// another prefix.
		base.name = index.ToString("00") + "_" + base.name;
	}

	public bool Invoked
	{
		set
		{
			this.invokedIcon.gameObject.SetActive(value);
		}
	}

	public void Select()
	{
		base.gameObject.GetComponent<UIToggle>().value = true;
	}

	[SerializeField]
	private UITexture itemIcon;

	[SerializeField]
	private UISprite invokedIcon;

	[SerializeField]
	private UILabel countLabel;

	private bool bDestroy;
}
