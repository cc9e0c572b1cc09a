/*
 * Scripted tutorial sequences, each written as a coroutine that runs its steps in a fixed order.
 * The steps are built from a few shared helpers. TalkWindowUpdateMessageAll is awaited to show a
 * message chosen by text keys, and TalkWindowRemove closes it. ArrowCreate and ArrowRemove place
 * and clear a pointer. SetUIButtonEnable limits which buttons take taps, and PointWait suspends
 * the routine on a named point. The longer routines set a busy flag (IsPlaying, m_bPlaying or
 * bPlaying) at their start and clear it at their end. GetGachaDataFromType is the one plain
 * helper, and only Tutorial_Gacha uses it.
 */
using UnityEngine;
using System.Collections;
using Adv2;
using System.Collections.Generic;

public partial class TutorialController : UIBase
{
		/// <summary>
		/// Guides the player through creating a co-op room: difficulty, station, mission, the
		/// planning buttons, the create popup, support selection, and then an explained tour of the
		/// map screen. IsPlaying stays true from the first step to the last, so it is only cleared
		/// if the coroutine runs to its end.
		/// </summary>
		IEnumerator Tutorial_CoopCreate()
		{
				IsPlaying = true;
			// Calling this with false alone turns off every button. Only the button re-enabled by
			// name afterwards can be tapped, which keeps the player on the guided path.
			SetUIButtonEnable(false);
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			ArrowCreate("Btn_01", Vector3.zero, Vector3.zero, "タップ");
			// Only Btn_01 is tappable here, and the routine stays suspended until the
			// difficulty-tap point is reported.
			SetUIButtonEnable(true, "Btn_01");	
			yield return StartCoroutine(PointWait("COOP_CREATE_ROOM_TAP_DIFFICULTY"));		
			ArrowRemove();
				// A second wait with no arrow shown, so the talk below begins only once the
				// station top point is reported.
				yield return StartCoroutine(PointWait("COOP_STATION_TOP"));	
			SetUIButtonEnable(false);
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_02", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
				
				// Scans every live station list item and takes the first whose Location.CN is 51.
				// If none matches, no arrow is made and no item is enabled, yet the wait below
				// still runs.
				foreach (var wk in FindObjectsOfType(typeof(ListItem_MultiplayCoopStation)))
				{					
						if(((ListItem_MultiplayCoopStation)wk).Location.CN != 51)continue;
						// The arrow is parented to this controller at offset (40,-40,0) and turned
						// -90 degrees about Z. The TutorialArrowLink added next is handed the
						// item's transform, tying the arrow to that list item.
						ArrowCreate(gameObject, new Vector3(40,-40,0), new Vector3(0,0,-90), "タップ");
						m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(((ListItem_MultiplayCoopStation)wk).transform);
						// Re-enables only this one station item's GameObject, so no other station
						// can be picked.
						SetUIButtonEnable(((ListItem_MultiplayCoopStation)wk).gameObject, true);
						break;
				}
				yield return StartCoroutine(PointWait("COOP_CREATE_ROOM_TAP_STATION"));	
				ArrowRemove();
				SetUIButtonEnable(false);
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_03", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				
				// The same lookup as the station step, this time for the first mission item whose
				// QuestCN is 30000100. The item is enabled by object and also by its GameObject
				// name.
				foreach (var wk in FindObjectsOfType(typeof(ListItem_MultiplayCoopMission)))
				{					
						if(((ListItem_MultiplayCoopMission)wk).QuestCN != 30000100)continue;
						ArrowCreate(gameObject, new Vector3(120,0,0), new Vector3(0,0,-90), "タップ");
						m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(((ListItem_MultiplayCoopMission)wk).transform);
						SetUIButtonEnable(((ListItem_MultiplayCoopMission)wk).gameObject, true, ((ListItem_MultiplayCoopMission)wk).gameObject.name);
						break;
				}
			yield return StartCoroutine(PointWait("COOP_CREATE_ROOM_TAP_MISSION"));	
			ArrowRemove();
			SetUIButtonEnable(false);
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_04", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			// The demonstration steps show arrows with an empty label while every button is still
			// disabled since the mission step, so they run on fixed waits of 2 seconds rather than
			// on taps.
			ArrowCreate("btn_planning_02", new Vector3(0,40,0), Vector3.zero, "");
			yield return new WaitForSeconds(2);
			ArrowRemove();
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_05", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			ArrowCreate("btn_planning_01", new Vector3(0,40,0), Vector3.zero, "");
			yield return new WaitForSeconds(2);
			ArrowRemove();
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_06", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			ArrowCreate("btn_planning_03", new Vector3(0,40,0), Vector3.zero, "");
			yield return new WaitForSeconds(1);
			// A second arrow is created one second after the first, and a single ArrowRemove
			// follows. Each demonstration step lasts 2 seconds in total.
			ArrowCreate("btn_planning_04", new Vector3(0,40,0), Vector3.zero, "");
			yield return new WaitForSeconds(1);
			ArrowRemove();
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_07", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_08", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			// The first planning button the player may actually tap; the routine resumes on the
			// popup-create point.
			ArrowCreate("btn_planning_02", new Vector3(0,40,0), Vector3.zero, "タップ");
			SetUIButtonEnable(true, "btn_planning_02");
			yield return StartCoroutine(PointWait("POPUP_CREATE"));	
			SetUIButtonEnable(false);
			// Btn_01 is enabled on the popup that opened. After it, the routine waits for two
			// points in order: support select, then a popup tap.
			ArrowCreate("Btn_01", Vector3.zero, Vector3.zero, "タップ");
			SetUIButtonEnable(true, "Btn_01");	
			yield return StartCoroutine(PointWait("COOP_CREATE_ROOM_VIEW_SUPPORT_SELECT"));		
			yield return StartCoroutine(PointWait("POPUP_TAP"));	
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_09", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			// Buttons stay enabled until the indicator popup update point arrives, and are only
			// then disabled again.
			yield return StartCoroutine(PointWait("UPDATE_VIEW_Multiplay_Popup_Indicator"));
			SetUIButtonEnable(false);
			yield return StartCoroutine(PointWait("COOP_VIEW_COOP_MAP"));
			yield return StartCoroutine(PointWait("POPUP_TAP_OK_NAME"));
			// These three buttons are disabled through their BoxColliders during the explanation
			// and turned back on by name at the end. Any button added to this list needs a
			// matching re-enable below.
			this.FindObjectFromName<BoxCollider>("btn_back").enabled = false;
			this.FindObjectFromName<BoxCollider>("btn_reward").enabled = false;
			this.FindObjectFromName<BoxCollider>("btn_ok_player_0").enabled = false;
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_10", Adv2.ETextWindowType.eTalk));
			// Arrows pointing at the player-0 OK button (offset 90 on X) and then at the attack
			// button are shown while the talk lines play. One ArrowRemove follows the last of
			// them.
			ArrowCreate("btn_ok_player_0", new Vector3(90,0,0), Vector3.zero, string.Empty);
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_11", Adv2.ETextWindowType.eTalk));
			ArrowCreate("btn_attack", Vector3.zero, Vector3.zero, string.Empty);
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_12", Adv2.ETextWindowType.eTalk));
			ArrowRemove();
			// Tip images alternate with talk lines. A single TipsClose is called only after the
			// third tip.
			yield return StartCoroutine(TipsOpen("tutorial_33_01"));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_13", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsOpen("tutorial_33_02"));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_14", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsOpen("tutorial_33_03"));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_15", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsClose());
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL50_16", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
			this.FindObjectFromName<BoxCollider>("btn_back").enabled = true;
			this.FindObjectFromName<BoxCollider>("btn_reward").enabled = true;
			this.FindObjectFromName<BoxCollider>("btn_ok_player_0").enabled = true;
			IsPlaying = false;
		}
		
		/// <summary>
		/// A single talk line followed by closing the window; several routines below follow this
		/// same pattern with other text keys.
		/// </summary>
		IEnumerator Tutorial_FirstPlayerInfo()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL29_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstPlayerMedal()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL54_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		/// <summary>
		/// Shows only a tips image and has no talk window to close.
		/// </summary>
		IEnumerator Tutorial_FirstStepUpGacha()
		{
				yield return StartCoroutine(TipsImage("tutorial_23_01"));
		}
		
		IEnumerator Tutorial_FirstCoop()
		{
				// Two tips images are shown one after the other, each awaited in full.
				yield return StartCoroutine(TipsImage("tutorial_21_01"));
				yield return StartCoroutine(TipsImage("tutorial_21_02"));
		}
		
		IEnumerator Tutorial_FirstSephirah()
		{
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL30_01", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstNews()
		{
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL31_01", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		
		/// <summary>
		/// Waits for the multiplay top point, then opens a name-input popup prefilled with the
		/// current user name.
		/// </summary>
		IEnumerator Tutorial_FirstMultiplay()
		{
				yield return StartCoroutine(PointWait("MULTIPLAY_TOP"));
				// Both popup callbacks, confirm (which receives the entered text) and cancel,
				// clear bWait. The loop below polls once per frame, so either choice ends the
				// routine. The entered text is not used here.
				bool bWait = true;
				PopupManager.Create<PopupInputUserName>("PopupInputUserName")
						.Init(BRARIVELApp.UserData.Name, (text)=>{ bWait = false; }, ()=>{ bWait = false; } );
				while(bWait) yield return null;
		}
		
		IEnumerator Tutorial_FirstFreeMissionSelect()
		{
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL26_01", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstFreeMissionPlay()
		{
				// m_bPlaying marks this routine busy from the clock command point until both
				// call-type messages are done.
				m_bPlaying = true;
				yield return StartCoroutine(PointWait("ADV_COMMAND_clock"));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL27_01", Adv2.ETextWindowType.eCall));
				TalkWindowRemove();

				// When an object named ExitEffect exists, the arrow is placed over it. Its world
				// position is turned into viewport coordinates by the Local3D camera and back into
				// world space by the BackGround camera. For example, viewport (0.5,0.5) maps to
				// the centre of both views.
				var wk = this.FindObjectFromName<Adv2.AdvEvent>("ExitEffect");
				if(wk != null)
				{
						var cam3D = NGUITools.FindCameraForLayer((int)Layers.LayerName.Local3D);
						var cam2D = NGUITools.FindCameraForLayer((int)Layers.LayerName.BackGround);
						var vp = cam3D.WorldToViewportPoint(wk.transform.position);
						var wp = cam2D.ViewportToWorldPoint(vp);
						ArrowCreate(gameObject, Vector3.zero, Vector3.zero, string.Empty);
						// The point is converted into the arrow's own local space and used as its
						// local position with Z forced to 0. ArrowLayer then moves the arrow onto
						// the BackGround layer so that camera renders it.
						var lp = m_arrow.transform.InverseTransformPoint(wp);
						m_arrow.transform.localPosition = new Vector3(lp.x, lp.y, 0);
						ArrowLayer((int)Layers.LayerName.BackGround);
				}
				
				// The 2-second wait and the ArrowRemove run even when ExitEffect was not found and
				// no arrow was made.
				yield return new WaitForSeconds(2);
				ArrowRemove();
				
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL27_02", Adv2.ETextWindowType.eCall));
				TalkWindowRemove();
				
				m_bPlaying = false;
		}
		
		IEnumerator Tutorial_FirstShopBuy()
		{
			// TalkWindowManager.Remove is called directly before the first tip, closing any talk
			// window already open.
			TalkWindowManager.Remove();
			// Tip images and talk lines alternate. Each tip is closed before the next talk line,
			// except that the last TipsClose comes right before the window removal.
			yield return StartCoroutine(TipsOpen("tutorial_31_01"));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL45_01", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsClose());
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL45_02", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsOpen("tutorial_31_02"));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL45_03", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsClose());
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL45_04", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsOpen("tutorial_31_03"));
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL45_05", Adv2.ETextWindowType.eTalk));
			yield return StartCoroutine(TipsClose());
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstShopSell()
		{
			TalkWindowManager.Remove();
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL46_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstShopFortunetelling()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL47_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		/// <summary>
		/// Waits each frame until bPlaying is false, then claims it. This makes this routine and
		/// Tutorial_FirstDeckeditJunk run one after the other instead of overlapping.
		/// </summary>
		IEnumerator Tutorial_FirstDeckeditWeapon()
		{
				while(bPlaying) yield return null;
				bPlaying = true;
				yield return StartCoroutine(TipsOpen("tutorial_30_01"));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL44_01", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsOpen("tutorial_30_02"));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL44_02", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsClose());
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL44_03", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				bPlaying = false;
		}
		
		IEnumerator Tutorial_FirstDeckeditJunk()
		{
				while(bPlaying) yield return null;
				bPlaying = true;
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL48_01_00", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsOpen("tutorial_32_01"));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL48_01_01", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL48_01_02", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsOpen("tutorial_32_02"));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL48_01_03", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsClose());
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL48_01_04", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL48_01_05", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				bPlaying = false;
		}
		
		IEnumerator Tutorial_FirstMajinSell()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL40_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstMajinLimitbreak()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL41_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstWeaponBuy()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL42_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstWeaponSell()
		{
			yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL43_01", Adv2.ETextWindowType.eTalk));
			TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstWeaponRepair()
		{
				// A talk line opens the tip and another is shown over it, then the tip closes
				// before the talk window does.
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL55_01", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsOpen("tutorial_29_01"));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL55_02", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TipsClose());
				TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstFriend()
		{
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL52_01", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstCoopJoin()
		{
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL51_01", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstPvP()
		{
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL49_01", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		
		IEnumerator Tutorial_FirstAgeMoon()
		{
				// Two talk lines are shown back to back before the window is removed.
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL56_01", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL56_02", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
		}
		

		
		IEnumerator Tutorial_FirstBattleContinue()
		{
				// Finishes at once with no steps, so starting it has no visible effect.
				yield break;
		}

		/// <summary>
		/// Before anything is shown, Jihen is locked, the next home point is set to Btn_03, and
		/// Gacha is unlocked.
		/// </summary>
		IEnumerator Tutorial_Gacha()
		{
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
				TutorialHomeIconManager.SetNextPoint("Btn_03");
				
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false);
				// The scene-change interrupt handler returns false for any scene except "gacha".
				// For "gacha" it first starts mission tuto_mission2 and then returns true.
				SceneChanger.OnChangeInterruptEvent = (name)=>
						{
								if((name.Equals("gacha") == false)) return false;
								MissionStart("tuto_mission2");
								return true;
		};
				yield return StartCoroutine(PointWait("GACHA_TOP"));
				// m_bPlaying is set only after the gacha top point arrives, so it is not set while
				// this routine waits for the player to reach that screen.
				m_bPlaying = true;
				SetUIButtonEnable(false);
				// The PGM_circle_root collider is turned off along with every button during the
				// explanation.
				this.FindObjectFromName<BoxCollider>("PGM_circle_root").enabled = false;
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_02", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				// Each showcase step centres the carousel on the gacha of one type through
				// CenterIndex, then points an arrow at its tab. If no entry has that type, the
				// arrow is skipped but the 2-second wait still runs.
				var data = GetGachaDataFromType((int)GachaData.GACHA_TYPE.eStep);
				if(data != null)
				{
						Gacha_Screen_Top.SharedInstance.CenterIndex = data.Index;
						ArrowCreate(data.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
				}
				yield return new WaitForSeconds(2);
				ArrowRemove();
				
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_03", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				data = GetGachaDataFromType((int)GachaData.GACHA_TYPE.eMythology);
				if(data != null)
				{
						Gacha_Screen_Top.SharedInstance.CenterIndex = data.Index;
						ArrowCreate(data.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
				}
				yield return new WaitForSeconds(2);
				ArrowRemove();
				
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_04", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				data = GetGachaDataFromType((int)GachaData.GACHA_TYPE.eMajin);
				if(data != null)
				{
						Gacha_Screen_Top.SharedInstance.CenterIndex = data.Index;
						ArrowCreate(data.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
				}
				yield return new WaitForSeconds(2);
				ArrowRemove();
				
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_05", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				// Matches buttons by comparing TypeName with the localized GACHA_TYPE_NAME_003
				// text. There is no break, so ArrowCreate is called for every matching button.
				foreach (Gacha_ListItem_TopButton wk in FindObjectsOfType(typeof(Gacha_ListItem_TopButton)))
				{					
						if(wk.TypeName != Localization.Get("GACHA_TYPE_NAME_003")) continue;
						ArrowCreate(wk.gameObject, Vector3.zero, Vector3.zero, string.Empty);
				}
				yield return new WaitForSeconds(2);
				ArrowRemove();
				
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_06", Adv2.ETextWindowType.eTalk));
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_07", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				// An arrow at offset (-15,56,0), turned 24 degrees about Z, marks the single-draw
				// button, which alone is enabled. The routine resumes at the next gacha top point.
				ArrowCreate("PGM_gacha_lotx01", new Vector3(-15,56,0), new Vector3(0,0,24), "タップ");
				SetUIButtonEnable(true, "PGM_gacha_lotx01");
				yield return StartCoroutine(PointWait("GACHA_TOP"));
				SetUIButtonEnable(false);
				// The circle collider is disabled again before this talk line, along with every
				// button.
				this.FindObjectFromName<BoxCollider>("PGM_circle_root").enabled = false;
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_08", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				// Recentres on the step gacha without an arrow before the second guided draw.
				data = GetGachaDataFromType((int)GachaData.GACHA_TYPE.eStep);
				if(data != null)
				{
						Gacha_Screen_Top.SharedInstance.CenterIndex = data.Index;
				}
				ArrowCreate("PGM_gacha_lotx01", new Vector3(-15,56,0), new Vector3(0,0,24), "タップ");
				SetUIButtonEnable(true, "PGM_gacha_lotx01");
				yield return StartCoroutine(PointWait("GACHA_TOP"));
				SetUIButtonEnable(false);
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_09", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				// Reverses the opening locks: Gacha is locked and Jihen unlocked. The routine then
				// changes to the home scene and clears m_bPlaying only once the home top point is
				// reported.
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, true);
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
				Scenes.Change(ESceneID.eHOME, null);
				yield return StartCoroutine(PointWait("HOME_TOP"));
				m_bPlaying = false;
		}
		
		/// <summary>
		/// Linear search of the shared gacha list that returns the first entry whose Type equals
		/// the argument. For example, with types [2,5,5] a search for 5 returns the second entry.
		/// It returns null when nothing matches or the list is empty.
		/// </summary>
		GachaData GetGachaDataFromType(int type)
		{
				foreach (GachaData wk in Gacha_Screen_Top.SharedInstance.GachaDataList) 
				{
						if(type != wk.Type)  continue;
						return wk;
				}
				return null;
		}
		


		/// <summary>
		/// Points the home icon at btn_jihen and unlocks it, then explains the button with every
		/// button disabled before letting the player tap it.
		/// </summary>
		IEnumerator Tutorial_Home()
		{
				TutorialHomeIconManager.SetNextPoint("btn_jihen");
				TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);

				SetUIButtonEnable(false);
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL05_01", Adv2.ETextWindowType.eTalk));
				// This arrow has an empty label and sits at offset (66.5,20,0) during the talk. It
				// is removed before the player is asked to tap, and a labelled arrow at another
				// offset replaces it.
				ArrowCreate("btn_jihen", new Vector3(66.5f,20,0), Vector3.zero, "");
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL05_02", Adv2.ETextWindowType.eTalk));
				ArrowRemove();
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL05_03", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				ArrowCreate("btn_jihen", new Vector3(-18,0,0), Vector3.zero, "タップ");
				SetUIButtonEnable(true, "btn_jihen");
				yield return StartCoroutine(PointWait("HOME_JIHEN_TAP"));
				ArrowRemove();
				SetUIButtonEnable(false);
				yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL05_04", Adv2.ETextWindowType.eTalk));
				TalkWindowRemove();
				SetUIButtonEnable(false);
				// The list item arrow is offset -268 on X and turned 90 degrees; only that item is
				// enabled, and the routine waits for the popup-create point.
				ArrowCreate("listitem_03_jihen", new Vector3(-268,0,0), new Vector3(0,0,90), "タップ");
				SetUIButtonEnable(true, "listitem_03_jihen");
				yield return StartCoroutine(PointWait("POPUP_CREATE"));	
				SetUIButtonEnable(false);
				// The yes-button arrow is turned 180 degrees and moved to the BackGround layer,
				// then only btn_yes is enabled. The routine ends when the list-item-tap point
				// arrives.
				ArrowCreate("btn_yes", Vector3.zero, new Vector3(0,0,180), "タップ");
				ArrowLayer((int)Layers.LayerName.BackGround);
				SetUIButtonEnable(true, "btn_yes");
				yield return StartCoroutine(PointWait("HOME_JIHEN_LISTITEM_TAP"));	
		}
}
