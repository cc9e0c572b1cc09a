// Stand-in for the movie player plugin (MediaPlayerCtrl): no picture or sound; a loaded movie reports ready on the next frame and ends one second after Play.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_ERROR { }
	public enum MEDIAPLAYER_STATE { NOT_READY, LOADING, READY, PLAYING, END }

	const float MovieSeconds = 1f;
	public Action OnReady, OnEnd;
	public Action<MEDIAPLAYER_ERROR, MEDIAPLAYER_ERROR> OnVideoError;
	MEDIAPLAYER_STATE state;
	string fileName;
	float volume, played;

	public void Load(string strFileName)
	{
		fileName = strFileName;
		state = MEDIAPLAYER_STATE.LOADING;
	}

	public void Play()
	{
		if (state != MEDIAPLAYER_STATE.READY) return;
		played = 0f;
		state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void SetVolume(float fVolume) => volume = fVolume;

	void Update()
	{
		if (state == MEDIAPLAYER_STATE.LOADING)
		{
			state = MEDIAPLAYER_STATE.READY;
			OnReady?.Invoke();
		}
		else if (state == MEDIAPLAYER_STATE.PLAYING && (played += Time.deltaTime) >= MovieSeconds)
		{
			state = MEDIAPLAYER_STATE.END;
			OnEnd?.Invoke();
		}
	}
}
