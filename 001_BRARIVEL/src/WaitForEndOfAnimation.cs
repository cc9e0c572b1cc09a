using UnityEngine;
using System.Collections;

/// <summary>
/// Runs, one frame per step, until the Animation has stopped playing; with play it starts the
/// default clip first.
/// </summary>
public class WaitForEndOfAnimation : IEnumerator
{
	private Animation m_anim;

	public WaitForEndOfAnimation(Animation anim, bool play = false)
	{
		m_anim = anim;
		if (play)
		{
			anim.Play();
		}
	}

	public object Current
	{
		get { return null; }
	}

	public bool MoveNext()
	{
		return m_anim != null && m_anim.isPlaying;
	}

	public void Reset()
	{
	}
}
