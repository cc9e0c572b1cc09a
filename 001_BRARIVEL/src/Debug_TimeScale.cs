/*
 * On each GUI pass, a slider sets Time.timeScale from 0, which pauses, up to 10 and labels it.
 */
using UnityEngine;

public class Debug_TimeScale : MonoBehaviour {
	public float		m_fScale = 1.0f;
	
	void OnGUI()
	{
		m_fScale = GUI.HorizontalSlider(new Rect(10, 50, 300, 10), m_fScale, 0f, 10f);
		GUI.Label(new Rect(10, 60, 300, 50), "TimeScale = " + m_fScale );
		Time.timeScale = m_fScale;
	}
}
