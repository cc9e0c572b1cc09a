/*
 * Runs the scripted tutorial steps as Unity coroutines and holds the static entry points that
 * start them. Each step yields on nested StartCoroutine calls, so a talk, tip, summon or move
 * begins only after the previous one has finished. Battle scripts set m_bLimit for their whole
 * run, and they toggle BattleMain.IsPause so the battle is halted while a talk or tip is on screen
 * and resumed before each scripted action. Home and deck-edit scripts disable every button,
 * re-enable one target, point an arrow at it and wait on a named point. Awake creates the single
 * shared instance with its m_stepList and m_pointList dictionaries, which TutorialPlay and
 * UpdatePoint write into.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;

public partial class TutorialController : UIBase
{
	//====================================================================================================
	/*!
	 *  @brief  本戦
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission00_Battle01()
	{
		// m_bLimit is read by IsTapLimit and is cleared only by the last statement, so the flag
		// covers every step in between, paused or not.
		m_bLimit = true;
		
		// バトルスタート演出待ち.
		yield return StartCoroutine(BattleStartWait());

		// 『＜どろ集め　プロペ＞を協力に召喚する』ポイント待ち.
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_01"));

		// ヒントイメージ.
		yield return StartCoroutine(TipsImage("tutorial_03_03"));
		// The two tip images are shown one after the other while the battle is still paused;
		// because each call is yielded, the second opens only when the first coroutine ends.
		yield return StartCoroutine(TipsImage("tutorial_03_02"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 『＜どろ集め　プロペ＞を召喚する』.
		yield return StartCoroutine(BattleSummon(4, 2, 701, "tutorial_black_01", "tutorial_black_02"));

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_00"));
		// One dialogue is split over several message keys; each BattleTalkWindowUpdateMessageAll
		// finishes before the next key is shown.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_01"));
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_02"));

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_03_07"));
		// TipsOpen is not paired with a close here, so the tip stays up while this line of talk
		// plays.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_03"));
		// メイン武器ゲージ.
		yield return StartCoroutine(TipsOpen("tutorial_03_08"));
		// This second TipsOpen follows the first with no TipsClose between them; the single
		// TipsClose below comes after both.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_04"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());
		// This talk runs after TipsClose, so it plays with no tip on screen.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_05"));

		// バトル開始.
		BattleMain.IsPause = false;

		// プレイヤー5→3へ移動.
		yield return StartCoroutine(BattleMove(4, 2, 3, 2, "tutorial_black_03", "icon_01"));
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_03"));

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_24_01"));
		// Same open, talk, close order as above, this time with the tutorial_24_01 tip.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_04"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());
		// The last line of talk before the battle resumes for the player's own turn.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_05"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// BattlePopupWait is yielded after the turn-move point and before IsPause is set, so the
		// pause starts only once that wait has ended.
		yield return StartCoroutine(BattlePopupWait());
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_06"));

		// パワーヒント.
		yield return StartCoroutine(TipsImage("tutorial_03_01"));

		// バトル開始.
		BattleMain.IsPause = false;

		// プレイヤー3→5へ移動.
		yield return StartCoroutine(BattleMove(3, 2, 5, 2, "tutorial_black_101", "icon_01"));

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// The battle is not paused here: the popup wait ends and the next scripted move starts
		// right away.
		yield return StartCoroutine(BattlePopupWait());
		// プレイヤー5→7へ移動.
		yield return StartCoroutine(BattleMove(5, 2, 7, 2, "tutorial_black_102", "icon_01"));
		
		// Clears the limit flag that was set at entry; IsTapLimit reports false from here on.
		m_bLimit = false;
	}


	//====================================================================================================
	/*!
	 *  @brief  本戦
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission00_Battle02()
	{
		// Set for the whole battle script and cleared only by its final statement.
		m_bLimit = true;
		
		// バトルスタート演出待ち.
		yield return StartCoroutine(BattleStartWait());

		// 『＜どろ集め　プロペ＞を協力に召喚する』ポイント待ち.
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL04_01"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 『赤魔神』を召喚する.
		yield return StartCoroutine(BattleSummon(5, 2, 901, "tutorial_black_04", "tutorial_black_05"));

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_02_01"));

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_04_010"));
		// Talk shown while tutorial_04_010 stays open; the close follows it.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_02_02"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_03"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 味方の敵→９へ移動.
		yield return StartCoroutine(BattleMove(5, 2, 5, 2, "tutorial_black_119", null));

		// 『＜どろ集め　プロペ＞を協力に召喚する』ポイント待ち.
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_04"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 『＜どろ集め　プロペ＞を召喚する』.
		yield return StartCoroutine(BattleSummon(4, 2, 701, "tutorial_black_01", "tutorial_black_02"));

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// バトル停止.
		BattleMain.IsPause = true;

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_04_012"));
		// Talk for the tutorial_04_012 tip, which is closed before the next tip opens.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_05_01"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());
		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_04_011"));
		// Talk for the tutorial_04_011 tip; each tip here gets its own open and close pair, unlike
		// the stacked tips in Battle01.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_05_02"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());
		// Closing talk of this block, shown with no tip open.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_06"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 味方の敵→９へ移動.
		yield return StartCoroutine(BattleMove(5, 2, 5, 2, "tutorial_black_120", null));

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_07"));

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_04_013"));
		// First of three tip and talk pairs; each tip is closed before the next opens.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_08"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());
		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_04_014"));
		// Talk for tutorial_04_014.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_09"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());
		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_04_015"));
		// Talk for tutorial_04_015.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_10"));
		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());

		// Final talk runs with every tip closed, just before the battle is unpaused.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_11"));

		// バトル開始.
		BattleMain.IsPause = false;
		
		// Cleared after the battle resumes, so the rest of the battle runs with no tap limit from
		// this script.
		m_bLimit = false;
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission01()
	{
		// 報酬受け取り完了後の『猫族長田中」会話待ち.
		yield return StartCoroutine(PointWait("HOME_TOP"));
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission02()
	{
		// GetSection() lets a step resume part way. Section 2 or lower runs both parts; section 3
		// or 4 skips the first battle and runs only the deck-edit part; above 4 runs nothing.
		if(GetSection() <= 2)
		{
			// This uses the string overload of StartCoroutine. It finds BattleTutorialStart by
			// name and passes the script name as its single argument, so neither name is checked
			// by the compiler.
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_Mission02_Battle01");
		}
		if(GetSection() <= 4)
		{
			// Unlocks the deck-edit home button before Tutorial_Mission02_01 waits for that page
			// to open.
			TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, false);
			// 強化クエストを選択する.
			yield return StartCoroutine("Tutorial_Mission02_01");
			// GetSection() is read again for each condition, so this battle runs for any section
			// up to 4, whether or not the first battle ran.
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_Mission02_Battle02");
		}
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission02_01()
	{
		// チュートリアルポイント.
		yield return StartCoroutine(PointWait("DECKEDIT_TOP"));

		// With no name, SetUIButtonEnable(false) is used throughout as a blanket disable; only the
		// buttons re-enabled by name afterwards can be pressed.
		SetUIButtonEnable(false);
		// Stops the deck list from scrolling so the highlighted button stays where the arrow
		// points.
		this.FindObjectFromName<UIScrollView>("DeckScrollView").enabled = false;

		// The talk runs to its end before the window is removed on the next line.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL35_01"));
		// The talk window is removed before the arrow is created, so it does not stay over the
		// button.
		TalkWindowRemove();

		// Arrow placed on Btn_sortile with zero offset and zero rotation, labelled "タップ".
		ArrowCreate("Btn_sortile", Vector3.zero, Vector3.zero, "タップ");
		// Re-enables only Btn_sortile after the blanket disable above.
		SetUIButtonEnable(true, "Btn_sortile");

		// The arrow and the single enabled button stay in place until this point is reached.
		yield return StartCoroutine(PointWait("DECKEDIT_TAP_GOTO_BATTLE"));

		// Removes the Btn_sortile arrow before the popup arrow is made.
		ArrowRemove();

		// Disables everything again, which also turns Btn_sortile back off.
		SetUIButtonEnable(false);

		// Second target, btn_yes, gets the same zero offset and "タップ" label.
		ArrowCreate("btn_yes", Vector3.zero, Vector3.zero, "タップ");
		// ArrowLayer(31) is called right after ArrowCreate here, as it is for the other popup and
		// dispose-screen arrows in this file.
		ArrowLayer(31);
		// Only btn_yes can be pressed while this step waits.
		SetUIButtonEnable(true, "btn_yes");

		// The step ends only once the POPUP_TAP point has been reached.
		yield return StartCoroutine(PointWait("POPUP_TAP"));

		// Removes the arrow; buttons are left as they were when the point was reached.
		ArrowRemove();
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission02_Battle01()
	{
		// Covers the scripted part only; it is cleared before the result screen is awaited.
		m_bLimit = true;
		
		// バトルスタート演出待ち.
		yield return StartCoroutine(BattleStartWait());

		// 『＜どろ集め　プロペ＞を協力に召喚する』ポイント待ち.
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		// Sets the battle cost to 3 at the summon point, before the talk and before the scripted
		// BattleSummon of 101.
		BattleMain.GetInst().SetCost(3);

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_01"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(BattleSummon(4, 2, 101, "tutorial_black_103", "tutorial_black_104"));

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// Waits for the popup after the turn move before pausing for the tutorial_10_02 tip.
		yield return StartCoroutine(BattlePopupWait());
		// バトル停止.
		BattleMain.IsPause = true;

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_10_02"));

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_02"));

		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(BattleMove(4, 2, 2, 2, "tutorial_black_121", "icon_03"));

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_03"));

		// 前⇒
		BattleMain.IsPause = false;

		// Cleared before waiting for BATTLE_RESULT, so taps are not limited while the result
		// screen opens, even though this coroutine still pauses for the last talk.
		m_bLimit = false;

		// リザルトを開き終わるまで待つ.
		yield return StartCoroutine(PointWait("BATTLE_RESULT"));

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_04"));

		// バトル開始.
		BattleMain.IsPause = false;
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission02_Battle02()
	{
		// Held from the start-of-battle wait until the final tip image has closed.
		m_bLimit = true;
		
		// バトルスタート演出待ち.
		yield return StartCoroutine(BattleStartWait());

		// 『＜どろ集め　プロペ＞を協力に召喚する』ポイント待ち.
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));

		// Adds 401 to the player's side with 4 before the cost is set; the second scripted
		// BattleSummon below also uses 401.
		BattleMain.PlayerMajinAdd(401, 4);
		// Sets the cost to 5 at the summon point, before the pause and the first talk.
		BattleMain.GetInst().SetCost(5);
		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_01"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(BattleSummon(4, 2, 802, "tutorial_black_01", "tutorial_black_112"));

		// バトル停止.
		BattleMain.IsPause = true;

		// ＨＵＤを開く.
		yield return StartCoroutine(TipsOpen("tutorial_11_011"));

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_02"));

		// ＨＵＤをを閉じる.
		yield return StartCoroutine(TipsClose());

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(BattleSummon(4, 3, 401, "tutorial_black_07", "tutorial_black_02"));

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_03"));

		// バトル開始.
		BattleMain.IsPause = false;

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));

		// 自キャラのターン終了待ち.
		yield return StartCoroutine(BattleMove(4, 2, 2, 2, "tutorial_black_123", "icon_06"));

		// バトル停止.
		BattleMain.IsPause = true;

		// 会話.
		yield return new WaitForSeconds(3.0f);
		// Runs after a fixed three-second WaitForSeconds that follows the pause.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_04_01"));

		// The tip opens after the first talk line and is closed only after the second.
		yield return StartCoroutine(TipsOpen("tutorial_20_01"));
		// Second half of the talk, shown over the tutorial_20_01 tip.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_04_02"));
		// Closed before the separate TipsImage so the two do not overlap.
		yield return StartCoroutine(TipsClose());

		// ヒント.
		yield return StartCoroutine(TipsImage("tutorial_11_02"));

		// 前⇒
		BattleMain.IsPause = false;
		
		// Cleared after unpausing, at the end of the battle script.
		m_bLimit = false;
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission03()
	{
		// Only marks btn_jihen as the next home point; nothing is awaited.
		TutorialHomeIconManager.SetNextPoint("btn_jihen");
		// yield break makes this an iterator that ends at once, so it can still be started like
		// the other steps.
		yield break;
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission05()
	{
		// Runs the elements lesson only while the section is 4 or lower; higher sections make this
		// step finish at once.
		if (GetSection() <= 4) {
			// 属性システム講座.
			yield return StartCoroutine("Tutorial_BattleElements");
		}
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission06()
	{
		// The next point is set before the wait, so the home icon is marked while the player
		// starts mission 7.
		TutorialHomeIconManager.SetNextPoint("btn_jihen");

		// 『＜劣勢＞だれいつ勇者のパレード』終了メッセージ待ち.
		yield return StartCoroutine(MissionStartWait(7));

		// m_bPlaying, exposed through IsPlaying, is true only from the end of the mission-start
		// wait until HOME_TOP is reached.
		m_bPlaying = true;

		// 「地変結果」ページを解放した.
		yield return StartCoroutine(PointWait("MISSION_END"));

		// 猫族長田中会話終了待ち.
		yield return StartCoroutine(PointWait("HOME_TOP"));

		// Reset after HOME_TOP; if the coroutine is stopped before this line, the flag keeps its
		// value.
		m_bPlaying = false;
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission08()
	{
		// Looks up quest 9 in the cached response. Null data falls through and runs the step;
		// CLEAR above 0 ends it. So CLEAR 0 or a missing entry both play the tutorial, while CLEAR
		// 1 skips it.
		var questData = NetworkManager.ResponseCache.QUEST.GetDataFromCN(9);
		if (questData == null) {
			// NOOP.
		}
		else if(questData.CLEAR > 0)
		{
			// Ends early for an already cleared quest, before any next point is set.
			yield break;
		}
		// Reached when the quest data is null or its CLEAR is 0 or below.
		TutorialHomeIconManager.SetNextPoint("btn_jihen");
		// 『＜劣勢＞ヴォルッコル』を開始する.
		yield return StartCoroutine(MissionStartWait(9));

		// 「地変結果」ページを解放した.
		yield return StartCoroutine(PointWait("MISSION_END"));

		// 猫族長田中会話終了待ち.
		yield return StartCoroutine(PointWait("HOME_TOP"));
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission10()
	{
		// Same check as Tutorial_Mission08, here for quest 11; a missing entry still plays the
		// step.
		var questData = NetworkManager.ResponseCache.QUEST.GetDataFromCN(11);
		if (questData == null) {
			// NOOP.
		}
		else if(questData.CLEAR > 0)
		{
			// Already cleared: nothing is marked and nothing is awaited.
			yield break;
		}
		// Marks btn_jihen before waiting for mission 11 to start.
		TutorialHomeIconManager.SetNextPoint("btn_jihen");
		// 『＜劣勢＞ゾウモスの墓場』を開始する.
		yield return StartCoroutine(MissionStartWait(11));

		// 「地変結果」ページを解放した.
		yield return StartCoroutine(PointWait("MISSION_END"));

		// 猫族長田中会話終了待ち.
		yield return StartCoroutine(PointWait("HOME_TOP"));
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission13()
	{
		// Same clear check for quest 14.
		var questData = NetworkManager.ResponseCache.QUEST.GetDataFromCN(14);
		if (questData == null) {
			// NOOP.
		}
		else if(questData.CLEAR > 0)
		{
			// Skips the whole step when quest 14 has CLEAR above 0.
			yield break;
		}
		// Marks btn_jihen for mission 14.
		TutorialHomeIconManager.SetNextPoint("btn_jihen");
		// 『＜劣勢＞ツインコボ式猫じゃらし』を開始する.
		yield return StartCoroutine(MissionStartWait(14));

		// 「地変結果」ページを解放した.
		yield return StartCoroutine(PointWait("MISSION_END"));

		// 猫族長田中会話終了待ち.
		yield return StartCoroutine(PointWait("HOME_TOP"));
	}


	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission98()
	{
		// Three cumulative gates, with GetSection() read again before each. Section 2 or lower
		// runs all three weapon battles; 3 or 4 runs the last two; 5 or 6 runs only
		// Tutorial_BattleWeapon02; 7 or higher runs none.
		if(GetSection() <= 2)
		{
			// Started by method name with the battle name as its single argument.
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_BattleWeapon00");
		}
		if(GetSection() <= 4)
		{
			// Reached for any section up to 4, whether or not the first battle ran.
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_BattleWeapon01");
		}
		if(GetSection() <= 6)
		{
			// Last gate; it is reached for any section up to 6.
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_BattleWeapon02");
		}
	}

	//====================================================================================================
	/*!
	 *  @brief  ミッション
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Mission99()
	{
		// Quest 99 uses the same null and CLEAR rule as the other mission steps.
		var questData = NetworkManager.ResponseCache.QUEST.GetDataFromCN(99);
		if (questData == null) {
			// NOOP.
		}
		else if(questData.CLEAR > 0)
		{
			// When quest 99 is cleared the Jihen button is not unlocked by this step.
			yield break;
		}
		// This step marks btn_tokumu, not btn_jihen.
		TutorialHomeIconManager.SetNextPoint("btn_tokumu");
		//「ミッション」ページを解放した.
		yield return StartCoroutine(MissionStartWait(99));

		// 報酬受け取り終了待ち.
		yield return StartCoroutine(PointWait("MISSION_END"));

		// 猫族長ドゥパカーオ会話終了待ち.
		yield return StartCoroutine(PointWait("HOME_TOP"));
		
		//「地変ルーレット」ページを解放した.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, 		false);
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_Shop()
	{
		// Locks the Jihen button for the whole shop step; the unlock at the end runs only once
		// HOME_TOP is reached.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, 		true);
		// Marks Btn_02 as the next home point.
		TutorialHomeIconManager.SetNextPoint("Btn_02");

		// 商人旅団遷移待ち.
		bool bWait = true;
		//強引だが仕方ないのでインベントしたものに限りシーン遷移時強制で無理やり中断式
		SceneChanger.OnChangeInterruptEvent = (string name)=>{
			// For any scene name other than "shop" the handler returns false and leaves bWait set;
			// on "shop" it clears bWait, starts tuto_mission4 and returns true.
			if(!name.Equals("shop"))return false;
			bWait = false;
			MissionStart("tuto_mission4");
			return true;
		};
		// Polls one frame at a time; the loop ends only when the interrupt handler above has seen
		// a change to "shop".
		while(bWait)
		{
			// Yielding null resumes on the next frame.
			yield return null;
		}
		// After the shop, waits for the home top point before unlocking Jihen.
		yield return StartCoroutine(PointWait("HOME_TOP"));
		// Undoes the lock set at the start of this step.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, 		false);

		// 「商人旅団」ページを解放した.
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockJihen()
	{
		// 「地変ルーレット」ページを解放した.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_JIHEN")));
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockGacha()
	{
		// 「たまとも」ページを解放した.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_GACHA")));
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockDeckedit()
	{
		// 「編成」ページを解放した.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_DECKEDIT")));
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockMajin()
	{
		// 「モンスター」ページを解放した.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_MAJIN")));
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockShop()
	{
		// 「商人旅団」ページを解放した.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_SHOP")));
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockMultiplay()
	{
		// 「マルチプレイ」ページを解放した.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_MULTIPLAY")));
	}


	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_UnlockWeapon()
	{
		// 武器が解放可能になりました.
		yield return StartCoroutine(UnlockPopup(Localization.Get("TUTORIAL_UNLOCK_WEAPON")));
	}



	//====================================================================================================
	/*!
	 *  @brief  チュートリアル
	 *  @param  none
	 *  @return none
	 */
	//----------------------------------------------------------------------------------------------------
	private IEnumerator Tutorial_WeaponDeckedit()
	{
		// When the active scene is not "home", changes to it first and waits for HOME_TOP, so the
		// deck-edit button below is on screen.
		if (SceneManager.GetActiveScene().name != "home") {
			// Scene change requested before the HOME_TOP wait that follows.
			Scenes.Change(ESceneID.eHOME, null,false);
			// Reached only in the scene-change branch; from home the step goes straight on.
			yield return StartCoroutine(PointWait("HOME_TOP"));
		}
		// Unlocks deck edit, then marks Btn_05 as the next point.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, 	false);
		// Btn_05 is the home point that leads toward DECKEDIT_TOP.
		TutorialHomeIconManager.SetNextPoint("Btn_05");
		// 編成ページ待ち.
		yield return StartCoroutine(PointWait("DECKEDIT_TOP"));

		// Blanket disable before picking the deck item to enable.
		SetUIButtonEnable(false);

		// Freezes the deck list so the arrowed item does not move.
		this.FindObjectFromName<UIScrollView>("DeckScrollView").enabled = false;

		// Scans the loaded Deckedit_ListItem_TopDeck objects for the one whose Index is 1; break
		// stops at the first match, so only one item gets an arrow.
		foreach(Deckedit_ListItem_TopDeck obj in FindObjectsOfType(typeof(Deckedit_ListItem_TopDeck)))
		{
			if(obj.Index != 1)
			{
				continue;
			}
			// Arrow on the matched deck item, labelled "タップ".
			ArrowCreate(obj.gameObject, Vector3.zero, Vector3.zero, "タップ");
			// Enables only this item's buttons.
			SetUIButtonEnable(obj.gameObject, true);
			// No other deck item is handled once a match is found.
			break;
		}

		// 編成ページで武器タブに触れるまで待つ.
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT"));

		// Disables the deck item again once DECKEDIT_EDIT is reached.
		SetUIButtonEnable(false);

		// オブジェクト選択許可.
		this.FindObjectFromName<UIScrollView>("Scroll View").enabled = false;
		// Turns off the ContainerDeck collider along with the scroll view on the line above.
		this.FindObjectFromName<BoxCollider>("ContainerDeck").enabled = false;

		// Arrow for Btn_wepon is rotated 120 degrees on z; the other arrows here use zero rotation
		// or 180.
		ArrowCreate("Btn_wepon", Vector3.zero, new Vector3(0.0f, 0.0f, 120f), "タップ");
		// Only Btn_wepon is enabled for the tab tap.
		SetUIButtonEnable(true, "Btn_wepon");

		// 編成ページで武器タブに触れるまで待つ.
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_TAP_TAB"));

		// Arrow removed once the tab tap point is reached.
		ArrowRemove();

		// Disabled again before the talk so nothing can be tapped while it plays.
		SetUIButtonEnable(false);

		// 会話.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_05"));

		// Talk removed before the swipe guide is built.
		TalkWindowRemove();

		// Swipe guide created under DragDropRoot; the points added below give its start and end.
		SwipeCreate("DragDropRoot", "スワイプ");

		// Finds the owned item whose unit is weapon data with CN 251. The checks run in order,
		// null unit first and non-weapon second, so WeaponData is read only for weapon units.
		foreach(Deckedit_ListItem_EditOwn obj in FindObjectsOfType(typeof(Deckedit_ListItem_EditOwn)))
		{
			if(obj.UnitData == null)
			{
				continue;
			}
			if(!obj.UnitData.IsWeaponData)
			{
				continue;
			}
			if(obj.UnitData.WeaponData.CN != 251)
			{
				continue;
			}
			// First swipe point: the source item.
			SwipeAddPoint(obj.transform);
			// Makes the source item draggable.
			SetUIButtonEnable(obj.gameObject, true);
			break;
		}

		// First deck slot whose IsSetting is false becomes the drop target; slots already set are
		// skipped.
		foreach(Deckedit_ListItem_EditDeck obj in FindObjectsOfType(typeof(Deckedit_ListItem_EditDeck)))
		{
			if(obj.IsSetting)
			{
				continue;
			}

			// Second swipe point, added after the source so the swipe runs from the item to the
			// slot.
			SwipeAddPoint(obj.transform);
			// Enables only this slot as a drop target.
			SetUIButtonEnable(obj.gameObject, true);

			// Icon icon_05 placed on the target slot with 10.
			SwipeIconCreate("icon_05", obj.gameObject, Vector3.zero, 10);
			// Only the first free slot is used.
			break;
		}

		// 編成ページで武器欄にドロップするまで待つ.
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_DROP"));

		// Clears any arrow along with the swipe icon after the drop.
		ArrowRemove();
		SwipeIconRemove();

		// Disables the dragged item and the slot.
		SetUIButtonEnable(false);

		// 会話.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_06"));

		// Talk removed before the dispose arrow is created.
		TalkWindowRemove();


		// 矢印.
		foreach(Deckedit_ListItem_WeaponDisposeNode obj in FindObjectsOfType(typeof(Deckedit_ListItem_WeaponDisposeNode)))
		{
			// Selects the dispose node at GridX 5 and GridY 2; any node that fails either check is
			// skipped.
			if(obj.GridX != 5)
			{
				continue;
			}
			if(obj.GridY != 2)
			{
				continue;
			}
			// Arrow on the chosen dispose node.
			ArrowCreate(obj.gameObject, Vector3.zero, Vector3.zero, "タップ");
			// ArrowLayer(31) follows the arrow on this node.
			ArrowLayer(31);
			// Only this node is enabled.
			SetUIButtonEnable(obj.gameObject, true);
			// Stops after the first node at (5,2).
			break;
		}

		// 『武器解体用』クリック待ち.
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_WEAPON_DISPOSE_TAP_NODE"));

		// Arrow removed after the node tap.
		ArrowRemove();
		// ArrowLayer(31) is called again right after the removal.
		ArrowLayer(31);

		// Blanket disable before arming Btn_ok.
		SetUIButtonEnable(false);

		// 決定矢印.
		ArrowCreate("Btn_ok", Vector3.zero, Vector3.zero, "タップ");
		// ArrowLayer(31) applied after the Btn_ok arrow is made.
		ArrowLayer(31);
		// Btn_ok is the only button enabled for the confirm tap.
		SetUIButtonEnable(true, "Btn_ok");

		// 決定ボタンクリック待ち.
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_WEAPON_DISPOSE_TAP_OK"));

		// Waits one more frame after the OK point before disabling the buttons again.
		yield return null;

		// Nothing is tappable while the two counters are explained.
		SetUIButtonEnable(false);

		// 編成ページの開催枠数.
		ArrowCreate("PGM_JoinMax", new Vector3(-8,0,0));

		// Talk for the PGM_JoinMax arrow; the next ArrowCreate comes only after it ends.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_07"));

		// 編成ページの消費枠数.
		ArrowCreate("PGM_CostMax", new Vector3(-8, 0, 0));

		// Talk for the PGM_CostMax arrow.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_08"));

		// Talk window removed before Btn_ok is re-armed.
		TalkWindowRemove();

		// Btn_ok is re-enabled so the player can leave the edit page.
		SetUIButtonEnable(true, "Btn_ok");

		// Arrow on Btn_ok; the step ends when DECKEDIT_TOP is reached again.
		ArrowCreate("Btn_ok", Vector3.zero, Vector3.zero, "タップ");
		
		// 決定ボタンクリック待ち.
		yield return StartCoroutine(PointWait("DECKEDIT_TOP"));
	}

	/// <summary>
	/// Guides one weapon develop. The step returns at once when any weapon is owned; otherwise it
	/// locks Jihen, routes the weapon_test scene change to tuto_mission3 and walks the player
	/// through the develop popup.
	/// </summary>
	private IEnumerator Tutorial_WeaponDevelop()
	{
		// Count above 0 means a weapon is already owned, so the step ends before any lock or
		// handler is set.
		if (BRARIVELApp.InventoryData.WeaponList.Count > 0) {
			// 持ってたらスキップ
			yield break;
		}
		// Jihen stays locked until after the two tip images near the end.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, 		true);
		// Marks Btn_01 as the next home point.
		TutorialHomeIconManager.SetNextPoint("Btn_01");
		// 強化ページ遷移待ち.
		SceneChanger.OnChangeInterruptEvent = (string name)=>{
			// Names other than "weapon_test" return false; on weapon_test the handler starts
			// tuto_mission3 and returns true. There is no wait flag here: the flow goes on through
			// WEAPON_TOP.
			if(!name.Equals("weapon_test"))return false;
			MissionStart("tuto_mission3");
			return true;
		};

		// Reached once the weapon screen has opened after the scene change.
		yield return StartCoroutine(PointWait("WEAPON_TOP"));

		// Back key stays off until HOME_TOP at the end, when it is turned back on.
		BackkeyManager.IsEnabled = false;

		// Finds the Weapon_Screen by type alone, with no object name.
		var screen = this.FindObjectFromName<Weapon_Screen>();
		// Opens develop mode by code instead of by a button tap.
		screen.OnClickForDevelop();

		// Blanket disable before the develop node is chosen.
		SetUIButtonEnable(false);

		// 会話.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_02"));

		// Talk window removed before the arrow is placed on the node.
		TalkWindowRemove();

		// Finds the DevelopNode whose conditionData.CN is 510011, arrows it with a 180-degree z
		// rotation and enables it with "button" as the third argument; only the first match is
		// used.
		foreach(DevelopNode obj in FindObjectsOfType(typeof(DevelopNode)))
		{
			if(obj.conditionData.CN != 510011)
			{
				continue;
			}
			ArrowCreate(obj.gameObject, Vector3.zero, new Vector3(0.0f, 0.0f, 180f), "タップ");
			SetUIButtonEnable(obj.gameObject, true, "button");
			break;
		}

		// 武器リストアイテムクリック待ち.
		yield return StartCoroutine(PointWait("WEAPON_DEVELOP_LISTITEM_TAP"));

		// Disables the node after its tap.
		SetUIButtonEnable(false);

		// 決定ボタン矢印.
		ArrowCreate("debtnvelop", Vector3.zero, Vector3.zero, "タップ");

		// Only debtnvelop is enabled for the confirm tap.
		SetUIButtonEnable(true, "debtnvelop");

		// 決定ボタンクリック待ち.
		yield return StartCoroutine(PointWait("POPUP_CREATE"));

		// Blanket disable once the first POPUP_CREATE point is reached.
		SetUIButtonEnable(false);

		// はいボタン矢印.
		ArrowCreate("PGM_yes", Vector3.zero, new Vector3(0.0f, 0.0f, 180f), "タップ");
		// ArrowLayer(31) follows the PGM_yes arrow.
		ArrowLayer(31);
		// PGM_yes is the only enabled button.
		SetUIButtonEnable(true, "PGM_yes");

		// The same point name is awaited a second time; this wait starts only after PGM_yes has
		// been armed.
		yield return StartCoroutine(PointWait("POPUP_CREATE"));

		SetUIButtonEnable(false);

		// Leaves only btn_close enabled, with no arrow.
		SetUIButtonEnable(true, "btn_close");

		// 強化ページで閉じるボタンをタップするまで待つ.
		yield return StartCoroutine(PointWait("WEAPON_DEVELOP_FINISH"));

		// Talk after WEAPON_DEVELOP_FINISH.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_03"));

		TalkWindowRemove();

		// The two tip images run in order after the talk is removed.
		yield return StartCoroutine(TipsImage("tutorial_13_01"));
		
		// Second tip image; Jihen unlocks only after it closes.
		yield return StartCoroutine(TipsImage("tutorial_13_02"));
		
		// Undoes the Jihen lock set at the start.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, 		false);
		
		// Starts tuto_mission9 before waiting for HOME_TOP.
		MissionStart("tuto_mission9");
		// 強化ページで閉じるボタンをタップするまで待つ.
		yield return StartCoroutine(PointWait("HOME_TOP"));

		// Back key restored only when the coroutine reaches its end.
		BackkeyManager.IsEnabled = true;
	}

	/// <summary>
	/// Singleton setup: the first instance becomes SharedInstance and survives scene loads. When
	/// one already exists, this newer instance's GameObject is destroyed and this Awake returns
	/// early, so the existing instance stays registered with its step and point dictionaries.
	/// </summary>
	private void Awake()
	{
		if (SharedInstance != null) {
			Destroy(gameObject);
			return;
		}

		SharedInstance = this;
		DontDestroyOnLoad(gameObject);

		// Both dictionaries are created only by the instance that becomes SharedInstance; the
		// static members check SharedInstance for null before touching it.
		m_stepList = new Dictionary<TutorialDefine, IEnumerator>();
		m_pointList = new Dictionary<string, bool>();
	}

	/// <summary>
	/// Returns false when no instance exists; otherwise returns m_bLimit, which the battle scripts
	/// set for their scripted part.
	/// </summary>
	public static bool IsTapLimit
	{
		get
		{
			if (SharedInstance == null) {
				return false;
			}
			return SharedInstance.m_bLimit;
		}
	}

	/// <summary>
	/// With no instance, reads return false and writes are dropped.
	/// </summary>
	public static bool IsPlaying
	{
		get
		{
			if (SharedInstance == null) {
				return false;
			}
			return SharedInstance.m_bPlaying;
		}

		set
		{
			if (SharedInstance == null) {
				return;
			}
			SharedInstance.m_bPlaying = value;
		}
	}

	/// <summary>
	/// Casts the step enum to its int value and treats a tutorial clear count above 0 as cleared.
	/// </summary>
	public static bool IsClear(TutorialDefine step)
	{
		int cn = (int)step;
		return NetworkManager.ResponseCache.TUTORIAL.GetClearCount(cn) > 0;
	}

	/// <summary>
	/// Same null and CLEAR rule as the mission steps: missing data gives false, CLEAR 0 gives
	/// false, CLEAR 1 gives true.
	/// </summary>
	public static bool IsClearMission(int questCN)
	{
		var questData = NetworkManager.ResponseCache.QUEST.GetDataFromCN(questCN);
		if (questData == null) {
			// NOOP.
		}
		else if(questData.CLEAR > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stored in PlayerPrefs under "tutorial_count"; the getter returns 0 when the key has never
	/// been set.
	/// </summary>
	public static int TutorialCount
	{
		get
		{
			if(PlayerPrefs.HasKey("tutorial_count"))
			{
				return PlayerPrefs.GetInt("tutorial_count");
			}
			return 0;
		}
		set
		{
			PlayerPrefs.SetInt("tutorial_count", value);
		}
	}

	/// <summary>
	/// Writes false under the point name; the indexer adds or overwrites, so repeating a name does
	/// not throw. Calls before Awake has run are dropped.
	/// </summary>
	public static void UpdatePoint(string point)
	{
		if (SharedInstance == null) {
			return;
		}

		SharedInstance.m_pointList[ point ] = false;
	}

	/// <summary>
	/// Starts Tutorial_Main through the string overload, so it is looked up by name on the shared
	/// instance.
	/// </summary>
	public static void TutorialPlay()
	{
		if (SharedInstance == null) {
			return;
		}
		SharedInstance.StartCoroutine("Tutorial_Main");
	}

	/// <summary>
	/// Builds the routine with TutorialPlayEX and stores it in m_stepList under its step, replacing
	/// any earlier entry for that step. It then starts that same IEnumerator object. With no
	/// instance, nothing runs and neither callback is passed on.
	/// </summary>
	public static void TutorialPlay(TutorialDefine step, System.Action didStart = null, System.Action didEnd = null)
	{
		if (SharedInstance == null) {
			return;
		}
		IEnumerator routine = SharedInstance.TutorialPlayEX(step, didStart, didEnd);
		SharedInstance.m_stepList[ step ] = routine;
		SharedInstance.StartCoroutine(routine);
	}
}
