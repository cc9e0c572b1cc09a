using UnityEngine;

/// <summary>
/// Chat log window of the multiplay screens: keeps each message in GameStateManager's log when
/// asked, and shows it in its own list.
/// </summary>
public class Multiplay_Chat : MonoBehaviour
{
	public Color m_systemColor = Color.white;
	public Color[] m_playerColor = new Color[] { Color.blue, Color.yellow, Color.magenta, Color.green };

	public GameObject m_prfChatLogItem;
	public UIGrid m_chatLogGrid;

	private static Multiplay_Chat g_scrInst;

	public static Multiplay_Chat GetInst()
	{
		return g_scrInst;
	}

	void Awake()
	{
		g_scrInst = this;
	}

	void OnDestroy()
	{
		if (g_scrInst == this)
		{
			g_scrInst = null;
		}
	}

	/// <summary>
	/// A player number picks that player's colour; -1 and any other number give the system colour.
	/// </summary>
	public Color GetTextColor(int textColor)
	{
		if (0 <= textColor && textColor < m_playerColor.Length)
		{
			return m_playerColor[textColor];
		}
		return m_systemColor;
	}

	public void CreateChatLog(string name, string text, int textColor, bool isSave, string time)
	{
		if (isSave)
		{
			ChatMessageData data = new ChatMessageData();
			data.name = name;
			data.text = text;
			data.color = textColor;
			data.time = time;
			GameStateManager.AddChatLog(data);
		}
		if (null == m_chatLogGrid)
		{
			return;
		}
		GameObject newObj = UIBase.InstantiatePrefab(m_chatLogGrid.gameObject, m_prfChatLogItem);
		if (null == newObj)
		{
			return;
		}
		newObj.GetComponent<Multiplay_Chat_LogItem>().SetText(name, text, GetTextColor(textColor), time);
		m_chatLogGrid.Reposition();
	}
}
