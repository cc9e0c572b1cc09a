/*
 * A list row for a part that is built from a bare number. It shows the part's name at once and
 * fills in the icon when the asset bundle load returns.
 */
using UnityEngine;
using BRARIVEL;

public class MajinDetails_ListItem_Evolution : UIBase
{
    public void Init(int cn)
    {
        // The row builds its own DemonPartsData from cn, with the fixed arguments 1 and 40.
        var parts = new DemonPartsData(cn, 1, 40);
        AssetBundleManager.GetAsset(parts.AssetIconPath + parts.AssetModelName, (asset, isError) =>
        {
            // Unity's overloaded == makes this true once the row has been destroyed, so a late
            // load callback does nothing.
            if (this == null) return;
            if (isError) return;
            var icon = (asset as GameObject).GetComponent<UITexture>();
            GetScript<UITexture>("PGM_icon").mainTexture = icon.mainTexture;
        }, true);

        GetScript<UILabel>("PGM_name").text = parts.PartsName;
    }
}
