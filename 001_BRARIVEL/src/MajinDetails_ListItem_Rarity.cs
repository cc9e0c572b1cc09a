/*
 * A selectable rarity row. It stores a rarity number, shows a matching sprite and hands itself to
 * the callback on tap, while IsSelect drives the row's toggle.
 */
using UnityEngine;

public class MajinDetails_ListItem_Rarity : UIBase
{
    int m_rarity;
    System.Action<MajinDetails_ListItem_Rarity> m_didTap;

    public int Rarity { get { return m_rarity; } }
    /// <summary>
    /// Write-only; it sets the UIToggle found under the row's own name.
    /// </summary>
    public bool IsSelect { set { GetScript<UIToggle>(name).value = value; } }
    
    public void Init(int rarity, System.Action<MajinDetails_ListItem_Rarity> didTap = null)
    {
        m_rarity = rarity;
        m_didTap = didTap;

        // The rarity is padded to three digits, so rarity 5 gives icon_rarity_txt_005; the next
        // line copies the same name to the button so its normal state shows it.
        GetScript<UISprite>("PGM_rarity").spriteName = "icon_rarity_txt_" + m_rarity.ToString("d3");
        GetScript<UIButton>(name).normalSprite = GetScript<UISprite>("PGM_rarity").spriteName;

        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    void DidTapItem()
    {
        if (m_didTap != null)
            m_didTap(this);
    }
}
