/*
 * Draws "Ver." followed by m_romVersion as white, 20-point, left-aligned IMGUI text in a fixed
 * 160×20 box at (600, 50) on every GUI pass; Awake builds the style once.
 */
using UnityEngine;

public class DispVersion : MonoBehaviour {
	public int			m_romVersion;

	//変数郡
	private GUIStyle 		m_style;			//GUIStyle
	private GUIStyleState	m_styleState;		//状態
	private Rect			m_rect = new Rect(600, 50, 160, 20);
	private int				m_fontSize = 20;		//フォントサイズ
	
	//初期化
	void Awake ()
	{
		//GUIスタイル初期化
		m_styleState = new GUIStyleState();
		m_styleState.textColor = Color.white;
		
		m_style = new GUIStyle();
		m_style.alignment = TextAnchor.MiddleLeft;
		m_style.fontSize = m_fontSize;
		m_style.normal = m_styleState;
	}
	
	//GUI表示
	void OnGUI()
	{
		GUI.Label (m_rect, "Ver." + m_romVersion.ToString (), m_style);
	}
}
