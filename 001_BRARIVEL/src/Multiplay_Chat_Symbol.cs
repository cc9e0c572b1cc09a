using UnityEngine;
using System;

/// <summary>
/// One fixed chat message to choose: a tap passes the item to tapEventHandler. The button's
/// handler is set in Awake, so an owner may replace it with EventDelegate.Set.
/// </summary>
public class Multiplay_Chat_Symbol : MonoBehaviour
{
	public UILabel m_text;
	public Action<Multiplay_Chat_Symbol> tapEventHandler;

	void Awake()
	{
		EventDelegate.Set(GetComponent<UIButton>().onClick, DidTap);
	}

	void DidTap()
	{
		if (tapEventHandler != null)
		{
			tapEventHandler(this);
		}
	}
}
