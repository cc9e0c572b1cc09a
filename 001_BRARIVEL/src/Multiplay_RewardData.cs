/*
 * Holds the text, count and icon location that one reward row needs, so Multiplay_Reward_ListItem
 * can show items, demons, parts, weapons, materials and junk the same way. Each typed constructor
 * copies name, detail, icon name and icon path from its data object and takes the count
 * separately.
 */
using UnityEngine;
using BRARIVEL.Net;
public class Multiplay_RewardData {

    public string itemName = string.Empty;
    public string itemDetail = string.Empty;
    public int itemNum = 0;
    public string iconSpriteName;
    public string iconAssetPath;

    /// <summary>
    /// Uses the ID's decimal text as the icon name and leaves iconAssetPath null; string
    /// concatenation treats null as empty, so the list item's lookup key is just the ID, e.g. 120
    /// gives "120".
    /// </summary>
    public Multiplay_RewardData(int iconID, string itemName, string itemDetail, int itemNum)
    {
        this.iconSpriteName = iconID.ToString();
        this.itemNum = itemNum;
        this.itemName = itemName;
        this.itemDetail = itemDetail;
    }

    /// <summary>
    /// The count comes from num, not from the data object.
    /// </summary>
    public Multiplay_RewardData(BRARIVEL.ItemData data, int num)
    {
        this.itemName = data.Name;
        this.itemDetail = data.Detail;
        this.itemNum = num;
        this.iconSpriteName = data.AssetIconName;
        this.iconAssetPath = data.AssetIconPath;

    }
    public Multiplay_RewardData(BRARIVEL.DemonData data, int num)
    {
        this.itemName = data.Name;
        this.itemDetail = data.Detail;
        this.itemNum = num;
        this.iconSpriteName = data.AssetIconName;
        this.iconAssetPath = data.AssetIconPath;
    }
    public Multiplay_RewardData(BRARIVEL.DemonPartsData data, int num)
    {
        this.itemName = data.Name;
        this.itemDetail = data.Detail;
        this.itemNum = num;
        this.iconSpriteName = data.AssetIconName;
        this.iconAssetPath = data.AssetIconPath;
    }
    public Multiplay_RewardData(BRARIVEL.WeaponData data, int num)
    {
        this.itemName = data.Name;
        this.itemDetail = data.Detail;
        this.itemNum = num;
        this.iconSpriteName = data.AssetIconName;
        this.iconAssetPath = data.AssetIconPath;
    }
    public Multiplay_RewardData(BRARIVEL.MaterialData data, int num)
    {
        this.itemName = data.Name;
        this.itemDetail = data.Detail;
        this.itemNum = num;
        this.iconSpriteName = data.AssetIconName;
        this.iconAssetPath = data.AssetIconPath;
    }
    public Multiplay_RewardData(BRARIVEL.JunkData data, int num)
    {
        this.itemName = data.Name;
        this.itemDetail = data.Detail;
        this.itemNum = num;
        this.iconSpriteName = data.AssetIconName;
        this.iconAssetPath = data.AssetIconPath;
    }
}
