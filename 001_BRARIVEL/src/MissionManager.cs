/*
 * Runs a mission script line by line as a state machine in Update. Each line is a comma-separated
 * command. AnalysisCommand adds the matching Mission.ScriptBase component to this GameObject and
 * passes it the remaining fields. NextCommand keeps advancing
 * GameStateManager.Mission.NextExecLine until a command is still running, StopExec asks for a
 * halt, or the list runs out. The static m_isExecMission flag links script loading to execution
 * across scenes: loading clears it, entering eExec sets it, and Resum clears it again so a halted
 * script can continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using Adv2;
using BRARIVEL.Net.Master;

/// <summary>
/// 
/// </summary>
public class MissionManager : MonoBehaviour {

	/// <summary>
	/// 実行中スクリプト.
	/// </summary>
	private Mission.ScriptBase		m_sExecScript	= null;

	/// <summary>
	/// 実行ステップ.
	/// </summary>
	private EExecStep				m_step			= EExecStep.eIdle;

	/// <summary>
	/// 進行状況.
	/// </summary>
	private int						m_progress		= 0;

	/// <summary>
	/// スキップ.
	/// </summary>
	private bool					m_bSkip			= false;

	/// <summary>
	/// 停止.
	/// </summary>
	private bool					m_bBreak		= false;

	/// <summary>
	/// ミッションスクリプト読み込み中か.
	/// </summary>
	private static bool				m_isExecMission	= true;	// 1度しかミッション開始処理に行けないはず

	/// <summary>
	/// オープニングミッション.
	/// </summary>
	private static readonly int		cOpeningMission	= 1;

	/// <summary>
	/// 
	/// </summary>
	/// <param name="skip"></param>
	public void SetSkip( bool skip )
	{
		m_bSkip	= skip;
	}

	/// <summary>
	/// Clears the flag so that, once Mission.State is eStarted, Update moves from eIdle back into
	/// eExec and NextCommand continues from the saved NextExecLine; MissionMovie_Scene calls this
	/// when its movie is over.
	/// </summary>
	public static void Resum()
	{
		m_isExecMission	= false;
	}
	/// <summary>
	/// Sets the flag back so the next eLoadScript state makes Update start a fresh script load.
	/// </summary>
	public static void Reboot()
	{
		m_isExecMission	= true;
	}

	/// <summary>
	/// 実行ステップ.
	/// </summary>
	protected enum EExecStep
	{
		eIdle,		// 待機.
		eExec,		// 実行.
		eNetWait,	// 通信待ち.
	}
	/// <summary>
	/// 
	/// </summary>
	private void Update()
	{
		switch( m_step ){
		case EExecStep.eIdle:
			//　ミッションスクリプトをロードしていなければロード開始.
			if (GameStateManager.Mission.State == MissionInfo.EState.eLoadScript && m_isExecMission) {
				// The flag is cleared right after this StartCoroutine, so later frames still in
				// eLoadScript do not start a second load. The callback sends the quest start only
				// for a non-Kairoku, unsuspended mission that has quest info; otherwise the step
				// stays eIdle and waits for eStarted.
				StartCoroutine (GameStateManager.Mission.LoadMissionScript (() => {
					// クエストを始める
					if (!GameStateManager.IsKairoku && GameStateManager.Mission.MstQuestInfo != null && !GameStateManager.Mission.IsSuspend) {
						StartCoroutine (NetStartQuest ());
						// Update does nothing in eNetWait; NetStartQuest puts the step back to
						// eIdle only when the request succeeded.
						m_step = EExecStep.eNetWait;
					}
				}));

				m_isExecMission = false;
			}
			else if (GameStateManager.Mission.State == MissionInfo.EState.eStarted && !m_isExecMission) {
				// Reached once the script is loaded (flag false) and the mission reports eStarted;
				// setting the flag true keeps this branch from firing again until Resum clears it.
				m_step	= EExecStep.eExec;
				Sound_Manager.BGM.Stop (0.5f);
				m_isExecMission = true;
				TutorialController.UpdatePoint( "MISSION_START" );
			}
			break;
		case EExecStep.eExec:
			// A finished script is dropped here and the next lines run in the same frame; a script
			// that is still running is polled again next frame.
			if (null == m_sExecScript || m_sExecScript.IsEnd) {
				if(null != m_sExecScript) {
					Destroy( m_sExecScript );
					m_sExecScript = null;
				}
				
				// 次のコマンドへ
				NextCommand();
			}
			else if( m_bSkip ){
				// While skip is on, the running script is told to skip on every frame until it
				// ends.
				if (m_sExecScript != null) {
					m_sExecScript.Skip ();
				}
			}
			break;
		case EExecStep.eNetWait:
			break;
		}
	}

	/// <summary>
	/// 
	/// </summary>
	private void NextCommand()
	{
		while (GameStateManager.Mission.m_sScriptTextList.Length > GameStateManager.Mission.NextExecLine) {
			// The index is post-incremented before the command runs, so a command that halts the
			// loop leaves NextExecLine on the following line and a resume does not repeat it.
			int nCurLine = GameStateManager.Mission.NextExecLine ++;

			AnalysisCommand (GameStateManager.Mission.m_sScriptTextList [nCurLine] );
			
			// A command still running after Init, such as end_mission or unlock_stage, which
			// finish in a coroutine, stops the loop; Update then polls its IsEnd.
			if(null != m_sExecScript && !m_sExecScript.IsEnd) {
				break;
			}
			
			// スクリプトを削除
			if(null != m_sExecScript) {
				Destroy( m_sExecScript );
				m_sExecScript = null;
			}

			// m_bBreak is set by StopExec during a command's Init; the loop stops after that
			// command, and the flag is reset for the next resume.
			if( true == m_bBreak ){ m_bBreak = false; break; }
		}

		// This also runs when the last command is still running, so a long final command such as
		// end_mission carries on by itself while the manager is already idle with skip and break
		// cleared.
		if (GameStateManager.Mission.m_sScriptTextList.Length <= GameStateManager.Mission.NextExecLine) {
			TutorialController.UpdatePoint( "MISSION_END" );
			m_step	= EExecStep.eIdle;
			m_bSkip = false;
			m_bBreak = false;
		}
	}

	/// <summary>
	/// 
	/// </summary>
	/// <returns></returns>
	private bool AnalysisCommand( string scr )
	{
		// Example: "unlock_stage,12,loc_a" gives the command "unlock_stage" and the arguments
		// ["12","loc_a"]; an unknown command adds no component, so m_sExecScript stays null and
		// NextCommand moves on.
		string[]	pScriptData	= scr.Split(',');

		string	strCommand	= pScriptData[0];
		
		switch( strCommand ){
		case "area":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptArea>();
			break;
		case "move_scene":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptMoveScene>();
			break;
		case "wait_scenario":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptWaitScenario>();
			break;
		case "unlock_stage":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptUnlockStage>();
			break;
		case "lock_stage":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptLockStage>();
			break;
		case "end_mission":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptEndMission>();
			break;
		case "unlock_area":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptUnlockArea>();
			break;
		case "lock_area":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptLockArea>();
			break;
		case "warp":
			m_sExecScript = gameObject.AddComponent<Mission.ScriptWarp>();
			break;
		case "movie":
			// Under this exact combination of quest CN, section and section index, a movie command
			// only sets IsMoviePlay and adds no script, so no movie scene opens; while IsMoviePlay
			// stays true, later movie commands create ScriptMovie as usual.
			if(!GameStateManager.IsMoviePlay && GameStateManager.Mission.CN == 2 && GameStateManager.Mission.Section == 1 && GameStateManager.Mission.IndexMstSection == 0){
				// 擬似的チェック一度だけ.
				GameStateManager.IsMoviePlay	= true;
			}
			else{
                m_sExecScript = gameObject.AddComponent<Mission.ScriptMovie>();
            }
            break;
		}
		if( null != m_sExecScript ){
			// Drops field 0, the command name; a line with no commas gives an empty argument
			// array, which several scripts treat as an immediate End.
			string[] pArgument	= new string[pScriptData.Length-1];
			for( int i=0; i<pArgument.Length; i++ ){ pArgument[i] = pScriptData[i+1]; }
			m_sExecScript.Init( pArgument, m_bSkip );
		}
		return	true;
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="progress"></param>
	public void	StopExec( int progress )
	{
		// m_progress is 0 after Init, so any progress above 0 halts: the break flag stops
		// NextCommand after the current command, and eIdle keeps Update from calling it again.
		// Example: wait_scenario with 1 halts, with 0 does nothing.
		if( m_progress < progress ){ m_bBreak = true; m_step = EExecStep.eIdle; }
	}

	public void AddStageInfo(int stageID, string locName)
	{
		SStageInfo info	= new SStageInfo();
		info.stageID	= stageID;
		info.locName	= locName;
		info.isClear	= false;
		info.progress	= 0;
		// Assigns at index stageID, replacing any earlier entry for that ID with an uncleared one
		// at progress 0.
		GameStateManager.Mission.m_listStageInfo[ stageID ]	= info;
	}
	public void RemoveStageInfo(int stageID)
	{
		GameStateManager.Mission.RemoveStageInfo( stageID );
	}

	/// <summary>
	/// 
	/// </summary>
	public void	Init()
	{
		// Returns to the state before any script load; ScriptEndMission calls this after resetting
		// GameStateManager.Mission, so the next eLoadScript starts a fresh load.
		m_isExecMission = true;
		m_step = EExecStep.eIdle;
		m_progress = 0;
		m_bSkip = false;
		m_bBreak = false;
	}

	/// <summary>
	/// クエスト開始送信.
	/// </summary>
	/// <returns></returns>
	private IEnumerator NetStartQuest()
	{
		bool	isError = false;

		// The connecting icon is left hidden for the quest whose CN equals cOpeningMission.
		if( cOpeningMission != GameStateManager.Mission.MstQuestInfo.CN ){
			NetworkManager.ShowConnectingIconTips ();
		}

		ReqQuestQuestStart QQS = new ReqQuestQuestStart();

		QQS.QUEST_CN		= GameStateManager.Mission.MstQuestInfo.CN;

		QQS.OnFinishEvent += new Action<bool>( 
			(bool isErr)=>{ isError = isErr; } 
		);

		BRARIVEL.Net.NetworkManager.ConnectBy(QQS);
		// isError is written by the finish callback, so it is read only after IsExec drops.
		while( BRARIVEL.Net.NetworkManager.IsExec ){ yield return null; }

		if(isError){ yield return !isError; yield break; }

		// eIdle lets Update enter eExec once Mission.State becomes eStarted; after an error the
		// step stays eNetWait.
		m_step	= EExecStep.eIdle;

		yield return !isError;
	}

	/// <summary>
	/// クエスト放棄送信.
	/// </summary>
	/// <returns></returns>
	public static IEnumerator NetGiveUpQuest()
	{
		bool	isError			= false;

		ReqQuestQuestGiveUp	api	= new ReqQuestQuestGiveUp();

		api.QUEST_CN	= GameStateManager.Mission.MstQuestInfo.CN;

		api.OnFinishEvent	+= new Action<bool>( 
			(bool isErr)=>{ isError = isErr; } 
		);
		
		NetworkManager.ConnectBy(api);
		while( NetworkManager.IsExec ){ yield return null; }

		if(isError){ yield return !isError; yield break; }

		yield return !isError;
	}

	/// <summary>
	/// セクション開始送信.
	/// </summary>
	/// <returns></returns>
	public static IEnumerator NetSectionStart()
	{
		if(GameStateManager.IsKairoku){
			yield return true;	// 放浪塔は強制確定でtrue
			yield break;
		}
		
		bool	isError = false;

		BRARIVEL.Net.Master.MstQuest.Section section
			= GameStateManager.Mission.GetCurMstSection();
		// With no current master section the coroutine ends without yielding a result and leaves
		// IsSectionStarted untouched.
		if( null == section ){ yield break; }

        ReqQuestSectionStart QSS = new ReqQuestSectionStart();

		QSS.QUEST_CN	= GameStateManager.Mission.MstQuestInfo.CN;
		QSS.SECTION_NO	= section.NO;

		QSS.OnFinishEvent += new Action<bool>( 
			(bool isErr)=>{ isError = isErr; }
		);

		BRARIVEL.Net.NetworkManager.ConnectBy(QSS);
		while( BRARIVEL.Net.NetworkManager.IsExec ){ yield return null; }

		if(isError){ yield return !isError; yield break; }

		// シーケンス前に一度だけ送信.
		GameStateManager.Mission.IsSectionStarted	= true;

		yield return !isError;
	}

	/// <summary>
	/// セクション終了送信.
	/// </summary>
	/// <returns></returns>
	public static IEnumerator NetSectionFinish()
	{
		// Always reports success here and nothing is sent; a replay's section index moves on as a sent finish moves it.
		if(GameStateManager.IsKairoku || Adv2.AdvMain.IsSpecialMission){
			if(GameStateManager.IsKairoku){ GameStateManager.Mission.IncIndexMstSection(); }
			yield return true;	// 放浪塔や、SpecialMissionは強制確定でtrue
			yield break;
		}
		
		bool	isError = false;

		BRARIVEL.Net.Master.MstQuest.Section section
			= GameStateManager.Mission.GetCurMstSection();
		if( null == section ){ yield break; }

        ReqQuestSectionFinish QSF = new ReqQuestSectionFinish();

        QSF.QUEST_CN	= GameStateManager.Mission.MstQuestInfo.CN;
		QSF.SECTION_NO	= section.NO;

		QSF.OnFinishEvent += new Action<bool>( 
			(bool isErr)=>{ isError = isErr; } 
		);

		BRARIVEL.Net.NetworkManager.ConnectBy(QSF);
		while( BRARIVEL.Net.NetworkManager.IsExec ){ yield return null; }

		// After a failed request the index is not advanced, so GetCurMstSection still returns the
		// same section.
		if(isError){ yield return !isError; yield break; }

        // インデクス更新.
        GameStateManager.Mission.IncIndexMstSection();

		yield return !isError;
	}

	/// <summary>
	/// デバッグ用クエスト開始送信.
	/// </summary>
	public class DbgReqQuestQuestStart : ReqQuestQuestStart
	{
		/// <summary>
		/// Returns a fixed JSON object whose QUEST.QUEST_DISABLE field is "1"; nothing else differs
		/// from ReqQuestQuestStart.
		/// </summary>
		public override string GetDebugJson ()
		{
			return "{\"QUEST\":{\"QUEST_DISABLE\":\"1\"}}";
		}
	}
}
