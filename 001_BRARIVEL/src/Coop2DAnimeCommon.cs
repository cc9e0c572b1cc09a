/*
 * Play restarts the object; with m_autoDeactive set, Update hides it once m_tweener is no longer
 * active and enabled.
 */
using UnityEngine;

public class Coop2DAnimeCommon : MonoBehaviour 
{
	public UITweener m_tweener;
	public bool m_autoDeactive;

	void Update()
	{
		if (gameObject.activeSelf && m_autoDeactive)
		{
			if (!IsPlaying())
			{
				gameObject.SetActive(false);
			}
		}
	}

	public void Play()
	{
		// Going inactive first makes the next line a real enable even if the object was already
		// active.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public bool IsPlaying()
	{
		return m_tweener.isActiveAndEnabled;
	}
}
