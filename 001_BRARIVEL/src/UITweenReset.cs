using UnityEngine;

/// <summary>
/// Restarts the tweeners of one tween group on this object, or below it with m_inChildren.
/// </summary>
public class UITweenReset : MonoBehaviour
{
	public int m_tweenGroup = 0;
	public bool m_inChildren = false;
	public UITweener[] m_tween = new UITweener[0];

	void Awake()
	{
		Collect();
	}

	private void Collect()
	{
		m_tween = m_inChildren ? GetComponentsInChildren<UITweener>(true) : GetComponents<UITweener>();
	}

	public void ResetTweenForward()
	{
		ResetTween(true);
	}

	public void ResetTweenReverse()
	{
		ResetTween(false);
	}

	/// <summary>
	/// Each tweener of the group restarts from its start (forward) or its end (reverse).
	/// </summary>
	public void ResetTween(bool forward)
	{
		Collect();
		foreach (var tw in m_tween)
		{
			if (tw.tweenGroup != m_tweenGroup)
			{
				continue;
			}
			if (forward)
			{
				tw.PlayForward();
			}
			else
			{
				tw.PlayReverse();
			}
			tw.ResetToBeginning();
		}
	}
}
