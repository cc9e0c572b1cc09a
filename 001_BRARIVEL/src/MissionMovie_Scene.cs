/*
 * Plays one full-screen mission movie and then hands control back to MissionManager. Init reads
 * movie_id from the option table, 0 when absent, and starts OnExec. OnExec streams the file from
 * the asset server, waits until it is ready, plays it between a fade-in and a fade-out, and
 * finally calls MissionManager.Resum. A tap through OnClick ends playback early and also sets
 * IsWarpSkip.
 */
using BRARIVEL;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionMovie_Scene	: SceneBase
{
	//
	public GameObject			m_prfFullScreenMovie;

	private GameObject			m_fullScreenMovie;
	private MediaPlayerCtrl		m_ctrl;

	private bool	m_isTapBlockMovie;
	private int		m_iMovie;
	private float	m_fErrorTime = 5.0f;

	public override void Init ( Hashtable option = null )
	{
		int iMovie = 0;
		if (null != option) {
			if (option.ContainsKey ("movie_id")) {
				iMovie = (int)option ["movie_id"];
			}
		}

		StartCoroutine (OnExec (iMovie));
	}

	private IEnumerator OnExec (int iMovie)
	{
		m_iMovie = iMovie;

		m_fullScreenMovie = Instantiate (m_prfFullScreenMovie) as GameObject;
		m_ctrl = m_fullScreenMovie.GetComponentInChildren<MediaPlayerCtrl> ();
        OptionSaveData oSave = new OptionSaveData(BradeRel.Unity.CSSystem.PermanentDirectoryPath + Setup_Option.OPTION_FILE);
        m_ctrl.SetVolume(oSave.BGMVolume);

		bool isReady = false;
		m_ctrl.OnReady += delegate () {
			isReady = true;
		};
		bool isEndMovie = false;
		m_ctrl.OnEnd += delegate () {
			isEndMovie = true;
		};
		bool isError = false;
		m_ctrl.OnVideoError += delegate (MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra) {
			isError = true;
		};

        // The file name is looked up in GameDefine.cMovieFileList by movie_id and appended to the
        // current asset URL under movie/.
        m_ctrl.Load(BRARIVEL.Net.NetworkManager.CurrentAssetURL +@"movie/" + GameDefine.cMovieFileList[iMovie]);

        float elapsedTime = 0.0f;
		// Gives up after m_fErrorTime seconds of summed frame time, 5 by default; at 60 frames a
		// second that is about 300 frames without OnReady.
		while (!isReady && !isError) {
			elapsedTime += Time.deltaTime;
			if (elapsedTime < m_fErrorTime) {
				yield return null;
			} else {
				isError = true;
			}
		}

		if (!isError) {
			m_ctrl.Play ();
			MonoSingleton<FadeManager>.instance.SetFadeTime (0.5f);
			MonoSingleton<FadeManager>.instance.FadeIn (EFadeType.eFADE_NONE);
			while (!isEndMovie && !m_isTapBlockMovie && !isError) {
				yield return null;
			}

			MonoSingleton<FadeManager>.instance.FadeOut (EFadeType.eFADE_NONE);
			while (MonoSingleton<FadeManager>.instance.IsFade ()) {
				yield return null;
			}
		}

		// Reached after success, a tap or an error, so the mission script continues in every case.
		MissionManager.Resum();
	}
	
	/// <summary>
	/// An existing cache file counts as downloaded and no request is made; otherwise the WWW bytes
	/// are written to cachePath, and the coroutine yields true or false.
	/// </summary>
	private IEnumerator DownLoadMovieFile (string url, string cachePath)
	{
		bool isError = false;

		// ファイルチェック.
		if (System.IO.File.Exists (cachePath)) {
			byte[] assets = System.IO.File.ReadAllBytes (cachePath);
			if (null != assets) {
				yield return !isError;
				yield break;
			}
		}

		WWW www = new WWW (url);
		while (!www.isDone) {
			yield return null;
		}
		
		if (null == www || null != www.error) {
			isError = true;
		} else {
			System.IO.File.WriteAllBytes (cachePath, www.bytes);
		}
		
		if (null != www) {
			www.Dispose ();
		}

		yield return !isError;
	}

	private void Reboot ()
	{
		Sound_Manager.SE.Stop ();
		Sound_Manager.VO.Stop ();
		Scenes.Change ("reboot");
	}

	public void OnClick()
	{
		if (!m_isTapBlockMovie) {
			m_isTapBlockMovie = true;
			// While IsWarpSkip is set, later movie, wait_scenario and warp commands do nothing,
			// until a move_scene command clears it and goes to the stage scene.
			GameStateManager.Mission.IsWarpSkip = true;
		}
	}

}
