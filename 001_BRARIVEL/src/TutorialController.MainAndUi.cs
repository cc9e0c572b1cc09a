/*
 * Drives the first-run tutorial as a chain of Unity coroutines and supplies the UI helpers its
 * steps use. Tutorial_Main walks a fixed order of steps and missions, skipping each one already
 * cleared, and between them unlocks home, dictionary and monster-screen buttons. Each step runs
 * through TutorialPlayEX, which starts the coroutine named "Tutorial_" plus the step name and then
 * registers the step with the server. Missions run through MissionTutorialStartEX, which repeats
 * until the quest's CLEAR value is above zero. PointWait sets a flag in m_pointList and waits
 * until it is false again, and the arrow, swipe, tips and mask helpers each keep one live instance
 * in a field.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using BRARIVEL;
using BRARIVEL.Net;

public partial class TutorialController : UIBase
{
	/// <summary>
	/// Runs one step from start to end. The step's coroutine is found by name, so step Home starts
	/// "Tutorial_Home", and a TutorialDefine member needs a method with the matching name. The
	/// order is: play the step, register it with the server, send the end event, call didEnd, then
	/// null the m_stepList entry.
	/// </summary>
	IEnumerator TutorialPlayEX(BRARIVEL.TutorialDefine step, Action didStart = null, Action didEnd = null)
	{
		// The clear check comes before didStart, so start callbacks such as the UnlockJihen button
		// disable never run for a step that is already cleared.
		if (IsClear(step))
			yield break;
		if (didStart != null)
		{
			didStart();
		}
		yield return StartCoroutine("Tutorial_" + step.ToString());
		// The step's enum value is sent as the CN, and the step carries on past this point
		// whatever the request result.
		yield return StartCoroutine(ReqTutorialRegist((int)step));
		BRARIVELApp.BillingTrackingManager.SendTutorialEnd(step.ToString());
		if (didEnd != null)
		{
			didEnd();
		}
		// The indexer adds the key if it is missing. A null entry makes TutorialStop return
		// without doing anything for this step.
		SharedInstance.m_stepList[step] = null;
	}

	/// <summary>
	/// Plays a step's coroutine without the clear check, server registration or tracking, so a
	/// cleared step can be replayed. Does nothing when there is no SharedInstance.
	/// </summary>
	public static void TestTutorialPlay(BRARIVEL.TutorialDefine step, Action didEnd = null)
	{
		if (SharedInstance == null)
		{
			return;
		}
		SharedInstance.StartCoroutine(SharedInstance.TestTutorialPlayEX(step, didEnd));
	}

	IEnumerator TestTutorialPlayEX(BRARIVEL.TutorialDefine step, Action didEnd = null)
	{
		yield return StartCoroutine("Tutorial_" + step.ToString());
		if (didEnd != null)
		{
			didEnd();
		}
	}

	/// <summary>
	/// Locks every home, monster and dictionary button and sets IsTutorial first. Each block then
	/// checks the clear state, so a resumed session jumps to the first uncleared item while still
	/// reapplying the unlocks placed between earlier blocks. For example, if everything through
	/// Gacha is cleared, the run reaches UnlockDeckedit with Jihen and Tokumu already unlocked
	/// again.
	/// </summary>
	IEnumerator Tutorial_Main()
	{
		TutorialHomeUnlockManager.SetButtonLockAll(true);
		TutorialMajinUnlockManager.SetButtonLockAll(true);
		TutorialDictionaryUnlockManager.SetButtonLockAll(true);
		IsTutorial = true;
		if (!IsClear(BRARIVEL.TutorialDefine.Mission00))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_000);
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.Mission00));
		}


		// ホームへ
		if (SceneManager.GetActiveScene().name != "home")
		{
			// The scene changes only when the active scene is not "home". Waiting on the HOME_TOP
			// point keeps later steps from starting until that point's flag is cleared.
			Scenes.Change(ESceneID.eHOME);
			yield return StartCoroutine(PointWait("HOME_TOP"));
		}
#region UnlockJihen
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockJihen))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.tutorial_menu);
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockJihen, () =>
			{
				// Runs just before UnlockJihen plays and disables every button in the scene that
				// has a tween target.
				SetUIButtonEnable(false);
			}));
		}
#endregion

#region Home
		if (!IsClear(BRARIVEL.TutorialDefine.Home))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.Home));
		}
		// This unlock sits outside the if, so it is applied on every run, whether Home was just
		// played or was cleared earlier.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
#endregion

#region Mission01
		// IsClearMission takes a quest CN. Mission 2 has no extra script and highlights btn_jihen
		// only while it is pending.
		if (!IsClearMission(2)) // チュートリアル ミッション
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_001);
			yield return StartCoroutine(MissionTutorialStartEX(2, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
#endregion

#region ガチャ
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockGacha))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockGacha));
		}
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Tokumu, false);
		if (!IsClear(BRARIVEL.TutorialDefine.Gacha))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.tutorial_gacha);
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.Gacha));
		}
#endregion
#region Deckedit
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockDeckedit))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockDeckedit));
		}
		if (!IsClear(BRARIVEL.TutorialDefine.MajinDeckedit))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.tutorial_unit_edit);
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.MajinDeckedit));
		}
#endregion

#region Mission2
		if (!IsClearMission(3))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_002);
			// Quest CN 3 runs the "Tutorial_Mission02" coroutine beside the mission. Each failed
			// attempt at CN 3 also relocks the Deckedit button inside MissionTutorialStartEX.
			yield return StartCoroutine(MissionTutorialStartEX(3, "Tutorial_Mission02", () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
#endregion

#region 魔神
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockMajin))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockMajin));
		}
		// These unlocks are applied on every run once this point is reached, whether or not
		// UnlockMajin played in this session.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false);
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, false);
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Mail, false);
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Dictionary, false);
		TutorialDictionaryUnlockManager.SetButtonLock(TutorialDictionaryUnlockManager.DictionaryButton.MajinList, false);
		TutorialDictionaryUnlockManager.SetButtonLock(TutorialDictionaryUnlockManager.DictionaryButton.MajinDictionary, false);
		TutorialMajinUnlockManager.SetButtonLock(TutorialMajinUnlockManager.MajinButton.Buildup, false);
		if (!IsClear(BRARIVEL.TutorialDefine.MajinBuildup))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.tutorial_reinforcement);
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.MajinBuildup));
		}
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, false);
#endregion

#region Mission3
		if (!IsClearMission(4))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_003);
			yield return StartCoroutine(MissionTutorialStartEX(4, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
#endregion

#region 魔神
		// Evolution opens before the evolution step plays, while Limitbreak and Sell open only
		// after it returns.
		TutorialMajinUnlockManager.SetButtonLock(TutorialMajinUnlockManager.MajinButton.Evolution, false);
		if (!IsClear(BRARIVEL.TutorialDefine.MajinEvolution))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.tutorial_evolution);
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.MajinEvolution));
		}
		TutorialMajinUnlockManager.SetButtonLock(TutorialMajinUnlockManager.MajinButton.Limitbreak, false);
		TutorialMajinUnlockManager.SetButtonLock(TutorialMajinUnlockManager.MajinButton.Sell, false);
#endregion

#region 高難易度(35,36,37)
		if (!IsClearMission(5))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_004);
			yield return StartCoroutine(MissionTutorialStartEX(5, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(6))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_005);
			yield return StartCoroutine(MissionTutorialStartEX(6, "Tutorial_Mission05", () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(7))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_006);
			yield return StartCoroutine(MissionTutorialStartEX(7, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(39))
		{
			// Missions 39, 40 and 41 set three pointers: the tokumu button, the tokumu entry for
			// that CN and the "Btn_huda_kuro" card. All three are cleared afterwards, and no story
			// tracking event is sent for these.
			yield return StartCoroutine(MissionTutorialStartEX(39, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_tokumu");
				TutorialHomeTokumuIconManager.SetNextPoint(39);
				TutorialHomeHudaIconManager.SetNextPoint("Btn_huda_kuro");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
				TutorialHomeTokumuIconManager.ClearNextPoint();
				TutorialHomeHudaIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(99))
		{
			// While mission 99 is pending, the Jihen button is locked and the tokumu route to spot
			// t_spot_08 is highlighted. didEnd unlocks Jihen again. Mission 98 follows the same
			// pattern with t_spot_01.
			yield return StartCoroutine(MissionTutorialStartEX(99, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_tokumu");
				TutorialHomeSpotIconManager.SetNextPoint("t_spot_08");
				TutorialHomeTokumuIconManager.SetNextPoint(99);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
				TutorialHomeSpotIconManager.ClearNextPoint();
				TutorialHomeTokumuIconManager.ClearNextPoint();
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
			}));
		}
#endregion

#region Multiplay
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockMultiplay))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockMultiplay));
		}
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Multiplay, false);
#endregion

#region Mission7
		if (!IsClearMission(8))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_007);
			yield return StartCoroutine(MissionTutorialStartEX(8, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(9))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_008);
			yield return StartCoroutine(MissionTutorialStartEX(9, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(10))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_009);
			yield return StartCoroutine(MissionTutorialStartEX(10, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(40))
		{
			yield return StartCoroutine(MissionTutorialStartEX(40, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_tokumu");
				TutorialHomeTokumuIconManager.SetNextPoint(40);
				TutorialHomeHudaIconManager.SetNextPoint("Btn_huda_kuro");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
				TutorialHomeTokumuIconManager.ClearNextPoint();
				TutorialHomeHudaIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(11))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_010);
			yield return StartCoroutine(MissionTutorialStartEX(11, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
#endregion

#region 店
		// The Shop button opens before UnlockShop plays. The Weapon block below uses the same
		// order.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Shop, false);
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockShop))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockShop));
		}
		if (!IsClear(BRARIVEL.TutorialDefine.Shop))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.Shop));
		}
#endregion

#region Mission9
		if (!IsClearMission(12))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_011);
			yield return StartCoroutine(MissionTutorialStartEX(12, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(13))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_012);
			yield return StartCoroutine(MissionTutorialStartEX(13, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(14))
		{
			PartyTrackManager.SendCustomEvent(TrackingKind.story_013);
			yield return StartCoroutine(MissionTutorialStartEX(14, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(41))
		{
			yield return StartCoroutine(MissionTutorialStartEX(41, null, () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_tokumu");
				TutorialHomeTokumuIconManager.SetNextPoint(41);
				TutorialHomeHudaIconManager.SetNextPoint("Btn_huda_kuro");
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
				TutorialHomeTokumuIconManager.ClearNextPoint();
				TutorialHomeHudaIconManager.ClearNextPoint();
			}));
		}
		if (!IsClearMission(98))
		{
			yield return StartCoroutine(MissionTutorialStartEX(98, "Tutorial_Mission98", () =>
			{
				TutorialHomeIconManager.SetNextPoint("btn_tokumu");
				TutorialHomeSpotIconManager.SetNextPoint("t_spot_01");
				TutorialHomeTokumuIconManager.SetNextPoint(98);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
			}, () =>
			{
				TutorialHomeIconManager.ClearNextPoint();
				TutorialHomeSpotIconManager.ClearNextPoint();
				TutorialHomeTokumuIconManager.ClearNextPoint();
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
			}));
		}
#endregion

#region 武器
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Weapon, false);
		if (!IsClear(BRARIVEL.TutorialDefine.UnlockWeapon))
		{
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.UnlockWeapon));
		}
		if (!IsClear(BRARIVEL.TutorialDefine.WeaponDevelop))
		{
			// Jihen, Gacha, Majin and Shop are locked only for the length of WeaponDevelop.
			// Because didStart runs after the clear check, a cleared step leaves them as they were
			// set above.
			yield return StartCoroutine(TutorialPlayEX(BRARIVEL.TutorialDefine.WeaponDevelop, () =>
			{
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, true);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, true);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Shop, true);
			}, () =>
			{
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, false);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Shop, false);
			}));
		}
		TutorialDictionaryUnlockManager.SetButtonLock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList, false);
		TutorialDictionaryUnlockManager.SetButtonLock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponDictionary, false);
#endregion


		// 導線なくしておく
		TutorialHomeIconManager.ClearNextPoint();
		TutorialHomeSpotIconManager.ClearNextPoint();
		TutorialHomeHudaIconManager.ClearNextPoint();
		TutorialHomeTokumuIconManager.ClearNextPoint();
		// Only home buttons are bulk-unlocked here. Dictionary and monster-screen buttons stay as
		// the individual calls above left them.
		IsTutorial = false;
		TutorialHomeUnlockManager.SetButtonLockAll(false);
		BRARIVELApp.BillingTrackingManager.SendTutorialAllEnd();
	}

	/// <summary>
	/// Aborts a running step by stopping both the wrapper stored in m_stepList and the coroutine
	/// started under the name "Tutorial_" plus the step, then removing the talk window, arrow and
	/// tips. Returns early if there is no instance, no entry, or a null entry, which is the state a
	/// finished step leaves.
	/// </summary>
	public static void TutorialStop(BRARIVEL.TutorialDefine step)
	{
		if (SharedInstance == null)
		{
			return;
		}
		if (!SharedInstance.m_stepList.ContainsKey(step))
		{
			return;
		}
		if (SharedInstance.m_stepList[step] == null)
		{
			return;
		}
		var target = SharedInstance.m_stepList[step];
		SharedInstance.StopCoroutine(target);
		SharedInstance.m_stepList[step] = null;
		SharedInstance.StopCoroutine("Tutorial_" + step.ToString());
		SharedInstance.TalkWindowRemove();
		SharedInstance.ArrowRemove();

		if (SharedInstance.m_tips != null)
		{
			Destroy(SharedInstance.m_tips.gameObject);
		}
	}

	/// <summary>
	/// Skips only when the cached quest exists and CLEAR &gt; 0, so a quest missing from the cache
	/// still runs. Each pass waits for the mission to start, sets m_bPlaying, starts the optional
	/// named script, waits for HOME_TOP, stops the script and rereads the cache. For example, a
	/// lost attempt at CN 6 loops back and waits for the next start with "Tutorial_Mission05"
	/// again.
	/// </summary>
	IEnumerator MissionTutorialStartEX(int questCN, string name = null, Action didStart = null, Action didEnd = null)
	{
		var quest = NetworkManager.ResponseCache.QUEST.GetDataFromCN(questCN);
		if (quest == null)
		{
		}
		else if (quest.CLEAR > 0)
		{
			yield break;
		}
		if (didStart != null)
		{
			didStart();
		}

		while (true)
		{
			yield return StartCoroutine(MissionStartWait(questCN));
			m_bPlaying = true;
			if (name != null)
			{
				// Started without yield so it runs beside the HOME_TOP wait. It is stopped by
				// name, together with BattleTutorialStop, once that wait ends.
				StartCoroutine(name);
			}
			yield return StartCoroutine(PointWait("HOME_TOP"));
			if (name != null)
			{
				StopCoroutine(name);
				BattleTutorialStop();
			}

			m_bPlaying = false;
			// Read again on each pass. A null result keeps the loop going just like an uncleared
			// quest.
			quest = NetworkManager.ResponseCache.QUEST.GetDataFromCN(questCN);
			if (quest == null)
			{
			}
			else if (quest.CLEAR > 0)
			{
				break;
			}
			// After a failed attempt at quest 3, the deck-edit button is locked again before the
			// next try.
			if (questCN == 3)
			{
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, true);
			}
		}

		if (didEnd != null)
		{
			didEnd();
		}
	}

	void TalkWindowRemove()
	{
		TalkWindowManager.Remove();
	}

	/// <summary>
	/// The wait flag is set after the message is shown, and the coroutine yields each frame until
	/// the flag returns to false.
	/// </summary>
	IEnumerator TalkWindowUpdateMessage(string name, string text)
	{
		TalkWindowManager.UpdateMessage(name, text);
		TalkWindowManager.IsMessageWait = true;
		while (TalkWindowManager.IsMessageWait)
		{
			yield return null;
		}
	}
	/// <summary>
	/// When Localization returns no entries for key, the key itself is shown as text with
	/// "NAME_"+key as speaker. Otherwise each entry k is shown in turn with speaker "NAME_"+k. With
	/// three entries and the window closed after the second, the third is skipped and the loop
	/// ends.
	/// </summary>
	IEnumerator TalkWindowUpdateMessageAll(string name, string key, Adv2.ETextWindowType type = Adv2.ETextWindowType.eTalk)
	{
		List<string> list = Localization.GetAll(key);
		if (list.Count <= 0)
		{
			TalkWindowManager.UpdateMessage(Localization.Get("NAME_" + key), key, type);
			TalkWindowManager.IsMessageWait = true;
			while (TalkWindowManager.IsMessageWait)
			{
				yield return null;
			}
			yield break;
		}
		else
		{
			// The back key is disabled only on the multi-entry path and enabled again after the
			// loop, including after the early break.
			BackkeyManager.IsEnabled = false;
			foreach (string k in list)
			{
				TalkWindowManager.UpdateMessage(Localization.Get("NAME_" + k), Localization.Get(k), type);
				// During a fade, the entry waits for the fade to end plus one second before the
				// message wait is armed.
				if (MonoSingleton<FadeManager>.instance.IsFade())
				{
					while (MonoSingleton<FadeManager>.instance.IsFade())
						yield return null;
					yield return new WaitForSeconds(1.0f);
				}

				TalkWindowManager.IsMessageWait = true;
				while (TalkWindowManager.IsMessageWait)
				{
					yield return null;
				}
				if (!TalkWindowManager.IsTalkWindow)
				{
					break;
				}
			}
			BackkeyManager.IsEnabled = true;
		}
	}

	/// <summary>
	/// Plays a sound, then passes every entry to the battle UI in one pass without waiting between
	/// them. It then yields until the battle talk window is no longer displayed.
	/// </summary>
	IEnumerator BattleTalkWindowUpdateMessageAll(string name, string key, bool bEnemy = false)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCALL_OFF);
		BattleUIManager ui_manager = FindObjectFromName<BattleUIManager>("BattleUIManager");
		var list = Localization.GetAll(key);
		if (list.Count <= 0)
		{
			ui_manager.UpdateTalkMessage(Localization.Get("NAME_" + key), key, bEnemy);
		}
		else
		{
			foreach (string k in list)
			{
				ui_manager.UpdateTalkMessage(Localization.Get("NAME_" + k), Localization.Get(k), bEnemy);
			}
		}
		while (ui_manager.IsDispTalkWindow())
		{
			yield return null;
		}
	}


	/// <summary>
	/// Keeps one arrow in m_arrow and destroys the previous one first. pos and rot go to the child
	/// "Arrow" and label to the child "Label".
	/// </summary>
	void ArrowCreate(GameObject root, Vector3 pos = default(Vector3), Vector3 rot = default(Vector3), string label = "タップ")
	{
		if (m_arrow != null)
			Destroy(m_arrow);
		m_arrow = InstantiatePrefab(root, "TutorialArrow");
		var arrow = m_arrow.AddComponent<UIBase>();
		arrow.GetScript<UIBase>("Arrow").transform.localPosition = pos;
		arrow.GetScript<UIBase>("Arrow").transform.localRotation = Quaternion.Euler(rot);
		arrow.GetScript<UILabel>("Label").text = label;

		// Raises every widget's depth by 200, including inactive ones; for example, depth 5
		// becomes 205, which places the arrow above the target's widgets.
		foreach (var widget in m_arrow.GetComponentsInChildren<UIWidget>(true))
		{
			widget.depth += 200;

		}
	}

	/// <summary>
	/// Does nothing if no Transform has that name. In that case the previous arrow stays, because
	/// the destroy happens only in the other overload.
	/// </summary>
	void ArrowCreate(string name, Vector3 pos = default(Vector3), Vector3 rot = default(Vector3), string label = "タップ")
	{
		var obj = FindObjectFromName<Transform>(name);
		if (obj == null)
		{
			return;
		}

		ArrowCreate(obj.gameObject, pos, rot, label);
	}

	void ArrowRemove()
	{
		if (m_arrow != null)
			Destroy(m_arrow);
	}

	/// <summary>
	/// Sets the layer on every transform in the arrow, including inactive ones, so the whole arrow
	/// moves to the given layer.
	/// </summary>
	void ArrowLayer(int layer)
	{
		if (m_arrow == null)
			return;

		Transform[] trs = m_arrow.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in trs)
		{
			tr.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Shares m_arrow with the arrow helpers, so a swipe replaces any arrow and ArrowRemove
	/// destroys either. Unlike ArrowCreate by name, the old object is destroyed before the lookup,
	/// so a failed lookup leaves nothing shown.
	/// </summary>
	void SwipeCreate(string name, string label = "スワイプ")
	{
		if (m_arrow != null)
			Destroy(m_arrow);

		var obj = FindObjectFromName<Transform>(name);
		if (obj == null)
		{
			return;
		}
		m_arrow = InstantiatePrefab(obj.gameObject, "TutorialSwipe");
		var uibase = m_arrow.AddComponent<UIBase>();
		uibase.GetScript<UILabel>("Label").text = label;
		m_swipe = m_arrow.AddComponent<TutorialSwipe>();
	}

	/// <summary>
	/// Works through m_swipe, so SwipeCreate must have succeeded first.
	/// </summary>
	void SwipeAddPoint(object point)
	{
		m_swipe.AddPoint(point);
	}

	void SwipeRemove()
	{
		ArrowRemove();
	}

	/// <summary>
	/// Shows a one-shot tips panel kept apart from m_tips. It animates in, waits until IsTapWait is
	/// cleared by a tap, animates out and is destroyed. Each animation is awaited through a bWait
	/// flag that its completion callback clears.
	/// </summary>
	IEnumerator TipsImage(string file)
	{
		var man = InstantiatePrefab(gameObject, "TutorialTipsImage").GetComponent<TutorialTipsImage>();
		man.UpdateImage(file);
		man.IsTapWait = true;
		{
			bool bWait = true;
			man.AnimeIn(() => { bWait = false; });
			while (bWait)
			{
				yield return null;
			}
		}
		while (man.IsTapWait)
		{
			yield return null;
		}
		{
			bool bWait = true;
			man.AnimeOut(() => { bWait = false; });
			while (bWait)
			{
				yield return null;
			}
		}
		Destroy(man.gameObject);
	}

	/// <summary>
	/// Keeps a persistent panel in m_tips. If one is already open, only its image is swapped, with
	/// no animation.
	/// </summary>
	IEnumerator TipsOpen(string file)
	{
		if (m_tips != null)
		{
			m_tips.UpdateImage(file);
			yield break;
		}

		m_tips = InstantiatePrefab(gameObject, "TutorialTipsImage").GetComponent<TutorialTipsImage>();
		m_tips.UpdateImage(file);
		bool bWait = true;
		m_tips.AnimeIn(() => { bWait = false; });
		while (bWait)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Requires m_tips to be set. The field is nulled after the destroy so the next TipsOpen
	/// creates a fresh panel.
	/// </summary>
	IEnumerator TipsClose()
	{
		bool bWait = true;
		m_tips.AnimeOut(() => { bWait = false; });
		while (bWait)
		{
			yield return null;
		}
		Destroy(m_tips.gameObject);
		m_tips = null;
	}

	/// <summary>
	/// The mask panel is created on first use and reused after that, with only its image changing.
	/// </summary>
	void ShowMaskImage(string name)
	{
		if(m_maskImage == null)
			m_maskImage = InstantiatePrefab(gameObject, "TutorialMaskImage").GetComponent<TutorialMaskImage>();

		m_maskImage.UpdateImage(name);
	}

	void HideMaskImage()
	{
		if (m_maskImage == null)
			return;
		Destroy(m_maskImage.gameObject);
	}

	/// <summary>
	/// Only increments TutorialCount locally and finishes in the same frame.
	/// </summary>
	IEnumerator ReqAddTutorialCount()
	{
		TutorialCount++;
		yield break;
	}

	/// <summary>
	/// Subscribes to the finish event before connecting, waits while NetworkManager.IsExec is true,
	/// then yields the error flag as its last value.
	/// </summary>
	IEnumerator ReqTutorialRegist(int cn)
	{
		bool isError = false;
		var api = new ReqTutorialRegist();
		api.CN = cn;
		api.OnFinishEvent += (bool isErr) =>
		{
			isError = isErr;
		};
		NetworkManager.ConnectBy(api);
		while (NetworkManager.IsExec)
		{
			yield return null;
		}

		yield return isError;
	}

	/// <summary>
	/// Sets the point's flag to true, adding the key if it is missing, and yields each frame until
	/// the flag is false. Two waits on the same point are both released when it is cleared.
	/// </summary>
	IEnumerator PointWait(string point)
	{
		m_pointList[point] = true;
		while (m_pointList[point])
		{
			yield return null;
		}
	}

	/// <summary>
	/// After the BATTLE_START point, disables the button named "Btn_menu" and then waits until the
	/// round display closes.
	/// </summary>
	IEnumerator BattleStartWait()
	{
		yield return StartCoroutine(PointWait("BATTLE_START"));
		var ui_manager = FindObjectFromName<BattleUIManager>("BattleUIManager");
		SetUIButtonEnable(false, "Btn_menu");
		while (ui_manager.IsOpenRoundDisp())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Searches under root, including inactive children, and skips the debug menu clone and buttons
	/// with no tween target. A null name changes every remaining button; otherwise only buttons
	/// whose GameObject name matches exactly are changed.
	/// </summary>
	void SetUIButtonEnable(GameObject root, bool flag = true, string name = null)
	{
		foreach (var comp in root.GetComponentsInChildren<UIButton>(true))
		{
			if (comp.gameObject.name.Equals("Debug_Menu(Clone)"))
				continue;
			if (comp.tweenTarget == null)
				continue;
			if (name == null)
			{
				comp.isEnabled = flag;
			}
			else if (name == comp.gameObject.name)
			{
				comp.isEnabled = flag;
			}
			else
			{
				continue;
			}
		}
	}
	/// <summary>
	/// Scene-wide version of the same filter. FindObjectsOfType returns only active objects, and
	/// the skipped name here is the debug list item clone.
	/// </summary>
	void SetUIButtonEnable(bool enable, string name = null)
	{
		foreach (UIButton ubtn in FindObjectsOfType(typeof(UIButton)))
		{
			if (ubtn.gameObject.name.Equals("Debug_ListItem(Clone)"))
				continue;
			if (ubtn.tweenTarget == null)
				continue;
			if (name == null)
			{
				ubtn.isEnabled = enable;
			}
			else if (name == ubtn.gameObject.name)
			{
				ubtn.isEnabled = enable;
			}
			else
			{
				continue;
			}
		}
	}
	/// <summary>
	/// Returns the first active T whose object name matches, or the first one found when name is
	/// null. Returns null when nothing matches.
	/// </summary>
	T FindObjectFromName<T>(string name = null) where T : Component
	{
		T spr;
		UnityEngine.Object[] objs = FindObjectsOfType(typeof(T));

		for (int i = 0; i < objs.Length; ++i)
		{
			spr = (T)objs[i];
			if (name == null)
			{
			}
			else
			{
				if (name != spr.name)
					continue;
			}
			return spr;
		}

		return null;
	}

	/// <summary>
	/// Searches root's children, including inactive ones, for an exact name match.
	/// </summary>
	T FindObjectFromName<T>(GameObject root, string name) where T : Component
	{
		var components = root.GetComponentsInChildren<T>(true);

		foreach (T component in components)
		{
			if (name == component.name)
			{
				return component;
			}
		}
		return null;
	}


	/// <summary>
	/// Matches shop list items by CN against itemID. Returns null if none is active.
	/// </summary>
	GameObject FindListItemShopBuy(int itemID)
	{
		foreach (ListItem_ShopItem list in FindObjectsOfType(typeof(ListItem_ShopItem)))
		{
			if (itemID != list.CN)
				continue;

			return list.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Matches summon list items through MajinData.BaseData.TempDemonData.CN.
	/// </summary>
	GameObject FindListItemBattleSummon(int cn)
	{
		foreach (BattleUISummonListItem list in FindObjectsOfType(typeof(BattleUISummonListItem)))
		{
			if (list.MajinData.BaseData.TempDemonData.CN != cn)
				continue;

			return list.gameObject;
		}
		return null;
	}
}
