/*
 * Plays a full-screen streamed movie. Init ends at once when suspended; otherwise it starts
 * OnExec. OnExec hides the current camera, loads the movie from the asset URL at BGM volume and
 * waits for ready with a timeout. It then plays the movie with a fade in and waits for its end, a
 * tap or an error before fading out. End destroys the movie object and turns the camera back on,
 * so the same cleanup runs whether the movie played or failed.
 */
using UnityEngine;
using System.Collections;

using System.IO;
using BradeRel.Unity;

namespace Adv2
{
    //ムービー再生
    public class ScriptMovie : ScriptBase
    {
        protected enum EState
        {
            eID,
        }

        GameObject			m_fullScreenMovie = null;
        private MediaPlayerCtrl m_ctrl;
        /// <summary>
        /// Set by BlockDisp when the screen is tapped; OnExec's play loop stops on it.
        /// </summary>
        private bool		m_isTapBlockMovie	= false;

        //エラー時間
        private float		     m_fErrorTime = 5.0f;
		
		/// <summary>
		/// ムービーのインデックス.
		/// </summary>
		private int				 m_iMovie;

        public override void Init(string[] data, bool skip)
        {
            if (GameStateManager.Mission.IsSuspend)
            {
                End();
                return;
            }
			
			//	ムービーのインデックスを取得.
			m_iMovie = GetInt(data, (int)EState.eID, -1);
            
            //中断不可
            Manager.SetActiveCollSkipMovie(true);
			
			//	@01で冒頭ムービーは必ず見せる
			if( m_iMovie == 0
			    && !GameStateManager.IsKairoku
			    && GameStateManager.Mission.CN == 1 
			    && GameStateManager.Mission.Section == 0
			    && GameStateManager.Mission.IndexMstSection == 8 )
			{
				GameStateManager.IsMoviePlay = false;
			}
			
            //開始処理と同時に、終了を待つ処理を呼び出す
            StartCoroutine(OnExec());
        }

        protected IEnumerator OnExec()
        {
            //メインカメラを切る
            Manager.GetCurCamera().gameObject.SetActive(false);

            //動画再生用フルスクリーンUIシーン作成
            m_fullScreenMovie = Manager.GetFullScreenMovie();
            m_ctrl = m_fullScreenMovie.GetComponentInChildren<MediaPlayerCtrl>();

            //	ゲームオプションからBGMの音量取得.
            OptionSaveData opt = new OptionSaveData(CSSystem.PermanentDirectoryPath + Setup_Option.OPTION_FILE);
            // The volume comes from the saved option file's BGM setting, read fresh each time a
            // movie plays.
            m_ctrl.SetVolume(opt.BGMVolume);
			
            // Video ready event
            bool isReady = false;
            // The handlers only set local flags, which the loops below poll each frame.
            m_ctrl.OnReady += delegate()
            {
                isReady = true;
            };

            // Video end event
            bool isEndMovie = false;
            m_ctrl.OnEnd += delegate()
            {
                isEndMovie = true;
            };

            // Error event
            bool isError = false;
            m_ctrl.OnVideoError += delegate(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
            {
                isError = true;
            };

            // Load video
            m_ctrl.Load(BRARIVEL.Net.NetworkManager.CurrentAssetURL + "movie/" + GameDefine.cMovieFileList[m_iMovie]);

            //ローディングまたはエラーまで待機
            float time = 0f;
            // Time accumulates per frame, so after 5 seconds without OnReady the load counts as an
            // error and the movie is never played.
            while (!isReady && !isError)
            {
                time += Time.deltaTime;
                if (time < m_fErrorTime)
                {
                    yield return null;
                }
                else
                {
                    isError = true;
                }
            }

            if (!isError)
            {
                //ムービー再生
                m_ctrl.Play();

                //フェード再生
                MonoSingleton<FadeManager>.instance.SetFadeTime(0.5f);
                MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);

                //再生終了、タップ、エラーまで待機
                while (!isEndMovie && !m_isTapBlockMovie && !isError)
                {
                    yield return null;
                }

                //フェード終了待機
                MonoSingleton<FadeManager>.instance.FadeOut(EFadeType.eFADE_NONE);
                // The fade out runs whether the movie ended, was tapped or failed mid-play, and
                // End waits for it to finish.
                while (MonoSingleton<FadeManager>.instance.IsFade())
                {
                    yield return null;
                }
            }

            End();
        }

        protected override void End()
        {
            // The movie object is null when End runs from the suspend path in Init, before OnExec
            // has created it.
            if (m_fullScreenMovie != null)
            {
                Destroy(m_fullScreenMovie);
                m_fullScreenMovie = null;
            }

            //メインカメラをオンにする
            Manager.GetCurCamera().gameObject.SetActive(true);

            base.End();
        }


        //処理
        public override void BlockDisp()
        {
            //シーン画面をタッチで再生終了させる
            m_isTapBlockMovie = true;
        }

        //アセットダウンロード
        private IEnumerator DownLoadMovieFile(string url, string cachePath)
        {
            // The coroutine's last value is true on success and false on failure. An existing
            // cache file yields true at once; otherwise the download is written to cachePath.
            bool isError = false;
            if (File.Exists(cachePath))
            {
                //キャッシュが使えれば使う
                byte[] assets = File.ReadAllBytes(cachePath);
                if (assets != null)
                {
                    yield return (!isError);
                    yield break;
                }
            }

            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            if (null == www || null != www.error)
            {
                //エラー
                isError = true;
            }
            else
            {
                //キャッシュ作成
                File.WriteAllBytes(cachePath, www.bytes);
            }
            if (null != www)
            {
                www.Dispose();
            }

            yield return (!isError);
        }

        private void Reboot()
        {
            //	SEとVOを止めて安心.
            Sound_Manager.SE.Stop();
            Sound_Manager.VO.Stop();

            // The scene change follows the sound stops, so no effect or voice keeps playing into
            // the reboot scene.
            Scenes.Change("reboot", null, false);
        }
    }
}
