/*
 * Wraps a button so that other components can register one of their methods, by name, as a click
 * handler.
 */
using UnityEngine;

public class RescueIcon : MonoBehaviour
{
	public UIButton    m_btnIcon;

	public void AddOnClick(MonoBehaviour target, string func)
	{
		m_btnIcon.onClick.Add(new EventDelegate(target, func));
	}
}
