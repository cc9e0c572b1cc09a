/*
 * A tappable list row that holds one DemonPartsData and shows its name and icon. When tapped, it
 * passes itself to the caller's callback, so the caller can read the held parts through the
 * DemonPartsData property.
 */
using UnityEngine;
using BRARIVEL;

public class MajinDetails_ListItem_EvolutionList : UIBase
{
    DemonPartsData m_parts;
    System.Action<MajinDetails_ListItem_EvolutionList> m_didTap;
    
    public DemonPartsData DemonPartsData { get { return m_parts; } }

    public void Init(DemonPartsData parts, System.Action<MajinDetails_ListItem_EvolutionList> didTap = null)
    {
        m_parts = parts;
        m_didTap = didTap;

        // The icon arrives asynchronously and is dropped if the load fails or the row is gone by
        // then; the name label is set straight away.
        AssetBundleManager.GetAsset(m_parts.AssetIconPath + m_parts.AssetModelName, (asset, isError) =>
        {
            if (this == null) return;
            if (isError) return;
            var icon = (asset as GameObject).GetComponent<UITexture>();
            GetScript<UITexture>("PGM_icon").mainTexture = icon.mainTexture;
        }, true);

        GetScript<UILabel>("PGM_name").text = m_parts.PartsName;

        // The button is looked up by the row's own GameObject name, so the prefab root must carry
        // the UIButton.
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    void DidTapItem()
    {
        if (m_didTap != null)
            m_didTap(this);
    }
}
