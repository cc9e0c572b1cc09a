/*
 * List row that shows a majin's name, level, icon and frame sprites. The values come either as
 * plain arguments or from a Majin object, which the row then exposes through MajinInfo.
 */
using UnityEngine;

public class MajinListItem : MonoBehaviour
{
	
	[SerializeField] private UILabel		m_nameLabel;
	[SerializeField] private UILabel		m_levelLabel;
	[SerializeField] private UISprite 		m_icon;
	[SerializeField] private UISprite		m_frame;
	[SerializeField] private UISprite		m_checkMark;
	[SerializeField] private UISprite		m_baseMark;
	[SerializeField] private UILabel		m_numLabel;
	[SerializeField] private UISprite		m_element;

	/// <summary>
	/// Set only by SetParam; Set and Set2 leave it unchanged.
	/// </summary>
	private Majin m_majinInfo;

	public Majin MajinInfo {
		get {
			return m_majinInfo;
		}
	}
	
	public void	Set(string name, int level, string iconName, string frameName)
	{
		m_nameLabel.text = name;
		m_levelLabel.text = "Lv. " + level.ToString();
		m_icon.spriteName = iconName;
		m_frame.spriteName = frameName;
	}

	public void	Set2(int num, string name, int level, string iconName, string frameName, string elementName)
	{
		// num is 0-based and shown 1-based with three digits, so 9 shows "No. 010".
		m_numLabel.text = "No. " + (num+1).ToString("D3");
		m_element.spriteName = elementName;
		m_nameLabel.text = name;
		m_levelLabel.text = "Lv. " + level.ToString();
		m_icon.spriteName = iconName;
		m_frame.spriteName = frameName;
	}
	
	
	public void	SetParam(Majin majin)
	{
		m_majinInfo = majin;
		m_nameLabel.text = majin.Name;
		m_levelLabel.text = "Lv. " + majin.Lv.ToString();
		// The icon and frame sprite names are derived from the majin by IconStringMaker.
		m_icon.spriteName = IconStringMaker.MakeIconString(majin);
		m_frame.spriteName = IconStringMaker.MakeRarityIconString(majin);
	}
}
