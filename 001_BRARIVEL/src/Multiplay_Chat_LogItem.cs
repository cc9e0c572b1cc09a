using UnityEngine;

/// <summary>
/// One line of the chat log: "name:text" in the sender's colour, and the time it was sent.
/// </summary>
public class Multiplay_Chat_LogItem : MonoBehaviour
{
	public UILabel m_text;
	public UILabel m_time;

	public void SetText(string name, string text, Color color, string time)
	{
		m_text.text = string.IsNullOrEmpty(name) ? text : name + ":" + text;
		m_text.color = color;
		if (m_time != null)
		{
			m_time.text = time;
		}
	}
}
