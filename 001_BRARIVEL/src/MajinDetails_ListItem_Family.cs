/*
 * A list row for a family member, with two ways to fill it. Init shows a known demon's icon, short
 * name and model sprite and makes the row tappable. InitNotfound shows a placeholder icon and
 * question marks and disables the button. Both paths load the icon asynchronously and set the
 * labels right away.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Classes;

public class MajinDetails_ListItem_Family : UIBase
{
    System.Action<MajinDetails_ListItem_Family> m_didTap;
    
    public void Init(DemonData demon, System.Action<MajinDetails_ListItem_Family> didTap = null)
    {
        m_didTap = didTap;

        // Unity's null check inside the callback skips the texture update if the row was destroyed
        // before the bundle loaded.
        AssetBundleManager.GetAsset(demon.AssetIconPath + demon.AssetIconName, (asset, isError) =>
        {
            if (this == null) return;
            if (isError) return;
            var icon = (asset as GameObject).GetComponent<UITexture>();
            GetScript<UITexture>("PGM_icon").mainTexture = icon.mainTexture;
        }, true);

        GetScript<UILabel>("PGM_name").text = demon.ShortName;
        GetScript<UISprite>("PGM_model").gameObject.SetActive(true);
        GetScript<UISprite>("PGM_model").spriteName = demon.AssetModelName;

        // A tap hands this row to m_didTap; with no callback given, the tap does nothing.
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    public void InitNotfound(DemonData demon)
    {
        // The placeholder icon comes from the same folder as the demon's own icon, with only the
        // asset name replaced.
        AssetBundleManager.GetAsset(demon.AssetIconPath + "icon_majin_none", (asset, isError) =>
        {
            if (this == null) return;
            if (isError) return;
            var icon = (asset as GameObject).GetComponent<UITexture>();
            GetScript<UITexture>("PGM_icon").mainTexture = icon.mainTexture;
        }, true);

        GetScript<UILabel>("PGM_name").text = "？？？";
        GetScript<UISprite>("PGM_model").gameObject.SetActive(true);
        // The model sprite still shows the real demon's model name; only the icon and the name are
        // hidden.
        GetScript<UISprite>("PGM_model").spriteName = demon.AssetModelName;

        // This path registers no tap handler and disables the button, so the row cannot be tapped.
        GetScript<UIButton>(name).isEnabled = false;
    }

    void DidTapItem()
    {
        if (m_didTap != null)
            m_didTap(this);
    }
}
