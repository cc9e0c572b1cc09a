/*
 * A skill row for one part. It shows the part type and the name of that part's skill, and tapping
 * its dictionary button passes the row to the callback.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Classes;

public class MajinDetails_ListItem_Skill : UIBase
{
    DemonPartsData m_data;
    System.Action<MajinDetails_ListItem_Skill> m_didTapItem;
    
    /// <summary>
    /// Reads through the stored parts, so it is only valid after Init has run.
    /// </summary>
    public DemonSkillData DemonSkillData { get { return m_data.DemonSkillData; } }
    
    public void Init(DemonPartsData parts, System.Action<MajinDetails_ListItem_Skill> didTapItem)
    {
        m_data = parts;
        m_didTapItem = didTapItem;
        
        GetScript<UILabel>("PGM_parts").text = parts.PartsTypeName;
        GetScript<UILabel>("PGM_skill").text = parts.DemonSkillData.Name;

		// Unlike the other rows, the tap target is the child button majin_skill_Dictionary, not
		// the row itself.
		EventDelegate.Add(GetScript<UIButton>("majin_skill_Dictionary").onClick, DidTapItem);
    }

    void DidTapItem()
    {
        if (m_didTapItem != null)
            m_didTapItem(this);
    }
}
