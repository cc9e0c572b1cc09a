/*
 * Shows a demon skill's name as a tappable list entry and hides the "PGM_elements_01_up" sprite.
 * When the button found by the object's own name is clicked, it passes itself to the optional
 * callback.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class Majin_ListItem_SkillName : UIBase
{

    public DemonSkillData DemonSkillData { get { return m_data; } }

    public void Init(DemonSkillData data, Action<Majin_ListItem_SkillName> didTapItem = null)
    {
        m_data = data;
        m_didTapItem = didTapItem;
        GetScript<UILabel>("PGM_name").text = m_data.Name;
        GetScript<UISprite>("PGM_elements_01_up").gameObject.SetActive(false);
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    private DemonSkillData m_data;
    private Action<Majin_ListItem_SkillName> m_didTapItem;

    void DidTapItem()
    {
        if (m_didTapItem != null)
        {
            m_didTapItem(this);
        }
    }
}
