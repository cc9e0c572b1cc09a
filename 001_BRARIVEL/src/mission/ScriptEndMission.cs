/*
 * Ends the running mission. Init reads whether to show a result and which scene to go to. Exec
 * sends the quest finish request, shows the result panel when asked, waits until that panel is
 * gone, and calls End. End resets GameStateManager.Mission and the MissionManager, changes scene
 * and destroys the script. Init does not end the script itself, so MissionManager keeps polling
 * IsEnd until Exec reaches End.
 */
using System;
using System.Collections;
using UnityEngine;
using Adv2;
using BRARIVEL;
using BRARIVEL.Net;

namespace Mission
{
	/// <summary>
	/// ミッション終了.
	/// </summary>
	public class ScriptEndMission : ScriptBase
	{
		/// <summary>
		/// 
		/// </summary>
		protected enum EParam
		{
			/// <summary>
			/// リザルト表示.
			/// </summary>
			eResult		= 0,

			/// <summary>
			/// 遷移先.
			/// </summary>
			eDstScene	,

		}

		/// <summary>
		/// リザルト情報.
		/// </summary>
		private AdvResult	m_result	= null;

		/// <summary>
		/// 遷移先シーン.
		/// </summary>
		private ESceneID	m_nextScene;

		/// <summary>
		/// リザルト表示.
		/// </summary>
		private bool		m_isResult	= false;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public override void Init( string[] data, bool skip )
		{
			// A missing or empty field gives the default 1 and shows the result; "0" hides it, and
			// so does a value that fails to parse, since TryParse leaves 0.
			m_isResult	= 0 < GetInt( data, (int)EParam.eResult, 1 );
			
			string	strNextSceneName	= GetParam( data, (int)EParam.eDstScene, ESceneID.eHOME.ToString() );
			// Enum.Parse needs the exact ESceneID member name and throws on an unknown one; an
			// empty field falls back to eHOME.
			m_nextScene = (ESceneID)Enum.Parse( typeof(ESceneID), strNextSceneName );
			
			StartCoroutine( Exec() );
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private IEnumerator Exec()
		{
			// The connecting icon is shown here when there is no result and in End when there is
			// one, so it appears once on either path before the scene change.
			if (!m_isResult) {
				NetworkManager.ShowConnectingIconTips ();
			}
		
			// Exec only waits for this coroutine to finish; the steps below run whether or not the
			// request reported an error.
			yield return StartCoroutine( NetEndQuest () );

			// リザルト生成.
			if ( !GameStateManager.IsKairoku && m_isResult ) {
				if (MonoSingleton<FadeManager>.instance.FadeAlpha > 0f) {
					MonoSingleton<FadeManager>.instance.FadeIn (EFadeType.eFADE_NONE);
				}

                if (AdvMain.SharedInstance != null)
                {
                    AdvMain.SharedInstance.m_UIMng.FadeLayUI(0f, 1f, 0);
                }
				GameObject parent = GameObject.Find ("UI Root/BasePos");
				if (parent != null) {
					GameObject obj = Instantiate (Resources.Load ("Mission/mission_result")) as GameObject;
					obj.transform.parent = parent.transform;
					obj.transform.localScale	= Vector3.one;
					obj.transform.localPosition	= Vector3.zero;
					m_result = obj.GetComponent<AdvResult> ();
					m_result.SetParam (GameStateManager.Mission.MissionName);
				}
			}

			// Unity's null comparison becomes true once the result component is destroyed, so this
			// waits for the panel to close; when no panel was made it passes at once.
			while (null != m_result) {
				yield return null;
			}
			
			End ();
		}

		/// <summary>
		/// 
		/// </summary>
		protected override void End()
		{
			// 表示演出.
			if (m_isResult) {
				BRARIVEL.Net.NetworkManager.ShowConnectingIconTips ();
			}
			
			GameStateManager.Mission.Init();
			Manager.Init();

            Scenes.Change( m_nextScene );
			
			base.End();
		}
		
		/// <summary>
		/// クエスト完了送信.
		/// </summary>
		/// <returns></returns>
		private IEnumerator NetEndQuest()
		{
			if(GameStateManager.IsKairoku){
				yield break;
			}
			
			bool	isError			= false;

			if(null == GameStateManager.Mission.MstQuestInfo){ yield break; }
            
	        ReqQuestQuestFinish	QQF	= new ReqQuestQuestFinish();
			QQF.QUEST_CN		= GameStateManager.Mission.MstQuestInfo.CN;
			
	        QQF.OnFinishEvent	+= new Action<bool>( (bool isErr) => { isError = isErr; } );

	        NetworkManager.ConnectBy(QQF);
	        while( NetworkManager.IsExec ){ yield return null; }

			if(isError){ yield return !isError; yield break; }
        }

	}
}
