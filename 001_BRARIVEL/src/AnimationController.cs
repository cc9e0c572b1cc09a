using UnityEngine;

/// <summary>
/// Plays the in and out clips of this object's Animation. When a play ends, OnAnimEndMethod is
/// sent to sendObj if both are set.
/// </summary>
public class AnimationController : MonoBehaviour
{
	public string m_inAnimName = "in";
	public string m_outAnimName = "out";
	public GameObject sendObj = null;
	public string OnAnimEndMethod = null;

	private Animation m_animation;
	private string m_playName = null;
	private bool m_sent = true;

	void Awake()
	{
		m_animation = GetComponent<Animation>();
	}

	public void PlayInAnimation()
	{
		Play(m_inAnimName, false);
	}

	public void PlayOutAnimation()
	{
		Play(m_outAnimName, false);
	}

	public void PlayForceInAnimation()
	{
		Play(m_inAnimName, true);
	}

	public void PlayForceOutAnimation()
	{
		Play(m_outAnimName, true);
	}

	/// <summary>
	/// Without force, a clip that is already playing goes on; with force it starts again.
	/// </summary>
	private void Play(string name, bool force)
	{
		if (m_animation == null)
		{
			return;
		}
		if (!force && m_playName == name && m_animation.IsPlaying(name))
		{
			return;
		}
		m_playName = name;
		m_sent = false;
		m_animation.Stop();
		m_animation.Play(name);
	}

	public bool IsAnimationEnd()
	{
		return m_animation == null || !m_animation.isPlaying;
	}

	public bool IsInAnimationEnd()
	{
		return m_playName == m_inAnimName && IsAnimationEnd();
	}

	public bool IsOutAnimationEnd()
	{
		return m_playName == m_outAnimName && IsAnimationEnd();
	}

	void Update()
	{
		if (m_sent || !IsAnimationEnd())
		{
			return;
		}
		m_sent = true;
		if (sendObj != null && !string.IsNullOrEmpty(OnAnimEndMethod))
		{
			sendObj.SendMessage(OnAnimEndMethod);
		}
	}
}
