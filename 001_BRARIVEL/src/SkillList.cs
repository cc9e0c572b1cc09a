/*
 * SkillListItem shows one skill row: a name, three effect labels and three level icons, each
 * either lit or unlit. SkillList holds the same three values as plain data, with empty strings by
 * default. Both Set methods read exactly SKILL_EFFECT_LABEL_MAX entries from the array they are
 * given, so a shorter array throws. Null entries are skipped and keep the text they had before.
 */
using UnityEngine;

public class SkillListItem : MonoBehaviour
{
	public const int SKILL_EFFECT_LABEL_MAX = 3;
	public const int SKILL_LEVEL_MAX = 3;

	[SerializeField]
	private UILabel m_skillName;
	[SerializeField]
	private UILabel[] m_skillEffectLabel = new UILabel[SKILL_EFFECT_LABEL_MAX];
	[SerializeField]
	private UIButton m_selectBtn;
	[SerializeField]
	private GameObject[] m_skillLevelIconEnabled = new GameObject[SKILL_LEVEL_MAX];
	[SerializeField]
	private GameObject[] m_skillLevelIconDisabled = new GameObject[SKILL_LEVEL_MAX];

	/// <summary>
	/// Kept separately because the level cannot be read back from the icon states.
	/// </summary>
	private int m_skillLevelNum = 0;

	public string SkillName
	{
		get
		{
			return m_skillName.text;
		}
	}

	public string[] SkillEffectArr
	{
		get
		{
			// Builds a new array from the label texts on each read.
			string[] effectArr = new string[SKILL_EFFECT_LABEL_MAX];
			for (int i = 0; i < SKILL_EFFECT_LABEL_MAX; i++) 
			{
					effectArr[i] = m_skillEffectLabel[i].text;
			}
			return effectArr;
		}
	}
	
	public int SkillLevelNum
	{
		get
		{
			return m_skillLevelNum;
		}
	}

	public void Set(string skillName, string[] skillEffect, int skillLevelNum)
	{
		m_skillName.text = skillName;
		for (int i = 0; i < SKILL_EFFECT_LABEL_MAX; i++) 
		{
			if (skillEffect[i] != null)
			{
				m_skillEffectLabel[i].text = skillEffect[i];
			}
		}
		m_skillLevelNum = skillLevelNum;
		for (int i = 0; i < SKILL_LEVEL_MAX; i++) 
		{
			// Example: level 2 lights icons 0 and 1 and leaves icon 2 unlit; 0 or less leaves all
			// unlit, 3 or more lights all.
			if (i < skillLevelNum) 
			{
				m_skillLevelIconEnabled[i].SetActive(true);
				m_skillLevelIconDisabled[i].SetActive(false);
			} else 
			{
				m_skillLevelIconEnabled[i].SetActive(false);
				m_skillLevelIconDisabled[i].SetActive(true);
			}
		}
	}
}

public class SkillList
{
	private string m_skillName = string.Empty;
	private string[] m_skillEffectArr = new string[SkillListItem.SKILL_EFFECT_LABEL_MAX];
	private int m_skillLevelNum = 0;

	public string SkillName
	{
		get
		{
			return m_skillName;
		}
	}

	public string[] SkillEffectArr
	{
		get
		{
			// Returns the internal array itself, so a caller writing to it changes this object.
			return m_skillEffectArr;
		}
	}

	public int SkillLevelNum
	{
		get
		{
			return m_skillLevelNum;
		}
	}

	public SkillList()
	{
		// Filled with empty strings, and Set skips nulls, so the effect entries stay non-null.
		for (int i = 0; i < m_skillEffectArr.Length; i++) 
		{
			m_skillEffectArr[i] = string.Empty;
		}
	}

	public void Set(string skillName, string[] skillEffectArr, int skillLevelNum)
	{
		m_skillName = skillName;
		for (int i = 0; i < m_skillEffectArr.Length; i++) 
		{
			if (skillEffectArr[i] != null)
			{
				m_skillEffectArr[i] = skillEffectArr[i];
			}
		}
		m_skillLevelNum = skillLevelNum;
	}
}
