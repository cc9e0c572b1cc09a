/*
 * Holds references to a talk window's text, name and name-reading labels.
 */
using UnityEngine;

public class CommonTalkWindow : MonoBehaviour {
	
	public UILabel[] m_text ;
	public UILabel m_name ;
	public UILabel m_name_rubi ;
}
