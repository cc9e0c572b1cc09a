/*
 * A row that shows one skill's name and reports itself on tap, so the caller can read
 * DemonSkillData.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Classes;

public class MajinDetails_ListItem_SkillParts : UIBase
{
    DemonSkillData m_data;
    System.Action<MajinDetails_ListItem_SkillParts> m_didTapItem;
    
    public DemonSkillData DemonSkillData { get { return m_data; } }
    
    public void Init(DemonSkillData data, System.Action<MajinDetails_ListItem_SkillParts> didTapItem)
    {
        m_data = data;
        m_didTapItem = didTapItem;
        
        GetScript<UILabel>("PGM_skill_name").text = data.Name;
        // Listens on the UIButton that is found under the row's own GameObject name.
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    void DidTapItem()
    {
        if (m_didTapItem != null)
            m_didTapItem(this);
    }
}
