/*
 * Shows one required-material row: Set stores the needed and held counts for the properties to
 * return and writes the level, element sprite and both count labels.
 */
using UnityEngine;

public class NeedMaterialListItem : MonoBehaviour {
	[SerializeField]
	private UILabel	m_levelLabel;
	[SerializeField]
	private UILabel	m_needNumLabel;
	[SerializeField]
	private UILabel	m_havinigNumLabel;
	[SerializeField]
	private UISprite	m_element;
	
	private int	m_needNum;
	private int m_havingNum;
	
	public int NeedNum{
		get{return m_needNum;}
	}
	
	public int HavinigNum{
		get{return m_havingNum;}
	}
	
	public void Set(int templateID,int level, string elementName,int needNum,int havinigNum){
		m_needNum = needNum;
		m_havingNum = havinigNum;
		m_levelLabel.text = "Lv. " + level;
		m_element.spriteName = elementName;
		m_needNumLabel.text = "×" + needNum;
		// For example, level 3, need 5 and holding 2 show "Lv. 3", "×5" and "(2)".
		m_havinigNumLabel.text = "(" + havinigNum + ")";
	}
}
