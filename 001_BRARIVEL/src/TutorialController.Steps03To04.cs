/*
 * Runs tutorial steps three and four as Unity coroutines on the tutorial controller. Each step
 * locks every home button and then unlocks one at a time to lead the player through a sub-flow:
 * weapon development, placing a weapon in a deck, majin buildup, three scripted battles, and later
 * evolution. Inside a sub-flow the usual cycle is to disable all UI buttons, put an arrow on one
 * target, re-enable only that target, and yield to PointWait until the named point comes. The
 * flows share the arrow in m_arrow, the m_bLimit flag, BattleMain.IsPause and the home screen's
 * interrupt delegate, so the order of these calls matters.
 */
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using Adv2;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class TutorialController : UIBase
{
	private IEnumerator TutorialStep03()
	{
		// Tops item 6291472 up to two and item 6291477 up to one, adding only the shortfall.
		// Holding 0 adds 2, holding 1 adds 1, and holding 3 adds nothing. The buildup flow below
		// looks for an unselected 6291472 twice and a 6291477 once.
		if (GameStateManager.UserData.GetItemNum(6291472) < 2)
		{
			GameStateManager.UserData.AddItem(6291472, 2 - GameStateManager.UserData.GetItemNum(6291472));
		}
		if (GameStateManager.UserData.GetItemNum(6291477) < 1)
		{
			GameStateManager.UserData.AddItem(6291477, 1 - GameStateManager.UserData.GetItemNum(6291477));
		}
		// Locking everything and then unlocking only Tokumu leaves a single usable home button
		// before each feature is opened in turn.
		TutorialHomeUnlockManager.SetButtonLockAll(true);
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Tokumu, false);
		// Changes scene only when home is not already active, then waits for HOME_TOP so the home
		// UI exists before the unlock popup.
		if (SceneManager.GetActiveScene().name != "home")
		{
			Scenes.Change(ESceneID.eHOME);
			yield return StartCoroutine(PointWait("HOME_TOP"));
		}
		yield return StartCoroutine(UnlockPopup("大國屋がアンロックされました"));
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Weapon, false);
		// Each sub-flow is bracketed the same way: unlock its button, mark it with SetNextPoint,
		// run the flow, clear the mark, and lock the button again so the player cannot go back in.
		TutorialHomeIconManager.SetNextPoint("Btn_01");
		yield return StartCoroutine(TutorialWeaponDevelop());
		TutorialHomeIconManager.ClearNextPoint();
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Weapon, true);
		MissionStart("tuto_mission5");
		yield return StartCoroutine(PointWait("HOME_TOP"));
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, false);
		TutorialHomeIconManager.SetNextPoint("Btn_05");
		yield return StartCoroutine(TutorialDeckeditWeapon());
		TutorialHomeIconManager.ClearNextPoint();
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, true);
		// This scene change to home is unconditional, unlike the check at the top, because the
		// deck-edit flow ends inside the deck editor.
		Scenes.Change(ESceneID.eHOME);
		yield return StartCoroutine(PointWait("HOME_TOP"));
		yield return StartCoroutine(UnlockPopup("山王機関魔＠課・強化がアンロックされました"));
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, false);
		TutorialHomeIconManager.SetNextPoint("Btn_06");
		yield return StartCoroutine(TutorialMajinBuildup());
		TutorialHomeIconManager.ClearNextPoint();
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, true);
		MissionStart("tuto_mission8");
		// Jihen is unlocked before the wait on HOME_TOP, so it is already usable when the home
		// screen returns.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
		yield return StartCoroutine(PointWait("HOME_TOP"));
		TutorialHomeIconManager.SetNextPoint("btn_jihen");
		yield return StartCoroutine(PointWait("HOME_JIHEN_LISTITEM_TAP"));
		TutorialHomeIconManager.ClearNextPoint();
		MissionStart("001_003_000");
		// The three names match the three battle coroutines further down and are run strictly one
		// after another.
		yield return StartCoroutine(BattleTutorialStart("TutorialStep03_Battle01"));
		yield return StartCoroutine(BattleTutorialStart("TutorialStep03_Battle02"));
		yield return StartCoroutine(BattleTutorialStart("TutorialStep03_Battle03"));
		yield return StartCoroutine(PointWait("HOME_TOP"));
		// The tutorial count is requested only after every part of the step has finished.
		yield return StartCoroutine(ReqAddTutorialCount());
	}

	private IEnumerator TutorialMajinBuildup()
	{
		// Plain assignment replaces any earlier handler, so only this mission start fires if the
		// home screen raises its interrupt during this flow.
		Home_Screen.DidTutorialInterruptEvent = delegate
		{
			MissionStart("tuto_mission7");
		};
		yield return StartCoroutine(PointWait("MAJIN_BUILDUP_TOP"));
		SetUIButtonEnable(enable: false);
		// The decide buttons go into Select mode but stay disabled while the talk window is shown.
		MajinDecideButtonSet decideButtonSet = FindObjectFromName<MajinDecideButtonSet>();
		decideButtonSet.SetMode(MajinDecideButtonSet.Mode.Select);
		decideButtonSet.IsEnabled = false;
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_03"));
		TalkWindowRemove();
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		ArrowCreate("Btn_sentaku", Vector3.zero, new Vector3(0f, 0f, 60f));
		// The button set is looked up again after each wait instead of reusing the earlier
		// reference, so each change hits whatever instance exists at that moment.
		decideButtonSet = FindObjectFromName<MajinDecideButtonSet>();
		decideButtonSet.SetMode(MajinDecideButtonSet.Mode.Select);
		decideButtonSet.IsEnabled = true;
		yield return StartCoroutine(PointWait("MAJIN_BUILDUP_PLAY"));
		ArrowRemove();
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_04"));
		TalkWindowRemove();
		SetUIButtonEnable(enable: false);
		decideButtonSet = FindObjectFromName<MajinDecideButtonSet>();
		decideButtonSet.SetMode(MajinDecideButtonSet.Mode.Enter);
		decideButtonSet.IsEnabled = false;
		// Finds the first unselected material item with the wanted ID. The arrow is made on the
		// controller's object and made to follow the item through TutorialArrowLink, only that
		// item is enabled, and the scroll view frames it. If nothing matches, no arrow appears and
		// no item is enabled before the wait.
		foreach (Majin_ListItem_Material listItem in Object.FindObjectsOfType(typeof(Majin_ListItem_Material)))
		{
			if (!listItem.IsSelect && listItem.ItemID == 6291472)
			{
				ArrowCreate(base.gameObject);
				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(listItem.transform);
				SetUIButtonEnable(listItem.gameObject);
				Majin_ScrollView_Material scrollView = FindObjectFromName<Majin_ScrollView_Material>();
				scrollView.FrameInListItem(listItem.gameObject);
				break;
			}
		}
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		// This arrow stays on the virtual sprite while the next message plays and is replaced by
		// the next ArrowCreate.
		ArrowCreate("sprite_virtual", Vector3.zero, new Vector3(0f, 0f, 60f), string.Empty);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_05_01"));
		TalkWindowRemove();
		// The !IsSelect test skips items the player has already picked.
		foreach (Majin_ListItem_Material listItem in Object.FindObjectsOfType(typeof(Majin_ListItem_Material)))
		{
			if (!listItem.IsSelect && listItem.ItemID == 6291477)
			{
				ArrowCreate(base.gameObject);
				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(listItem.transform);
				SetUIButtonEnable(listItem.gameObject);
				Majin_ScrollView_Material scrollView = FindObjectFromName<Majin_ScrollView_Material>();
				scrollView.FrameInListItem(listItem.gameObject);
				break;
			}
		}
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_05_02"));
		TalkWindowRemove();
		// Same ID as the first pick. Only the IsSelect filter makes this land on a different copy
		// instead of the one already chosen.
		foreach (Majin_ListItem_Material listItem in Object.FindObjectsOfType(typeof(Majin_ListItem_Material)))
		{
			if (!listItem.IsSelect && listItem.ItemID == 6291472)
			{
				ArrowCreate(base.gameObject);
				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(listItem.transform);
				SetUIButtonEnable(listItem.gameObject);
				Majin_ScrollView_Material scrollView = FindObjectFromName<Majin_ScrollView_Material>();
				scrollView.FrameInListItem(listItem.gameObject);
				break;
			}
		}
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_05_03"));
		TalkWindowRemove();
		// Switches to Enter mode and enables it, so the only action left is to confirm the chosen
		// materials.
		ArrowCreate("Btn_Enter", Vector3.zero, new Vector3(0f, 0f, 60f));
		decideButtonSet = FindObjectFromName<MajinDecideButtonSet>();
		decideButtonSet.SetMode(MajinDecideButtonSet.Mode.Enter);
		decideButtonSet.IsEnabled = true;
		yield return StartCoroutine(PointWait("MAJIN_BUILDUP_PLAY"));
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		// After play the set goes back to disabled Select mode so it cannot be pressed during the
		// confirmation popups.
		decideButtonSet = FindObjectFromName<MajinDecideButtonSet>();
		decideButtonSet.SetMode(MajinDecideButtonSet.Mode.Select);
		decideButtonSet.IsEnabled = false;
		ArrowCreate("btn_yes");
		// The same layer value is used for every popup and battle-overlay arrow in this file.
		ArrowLayer(31);
		SetUIButtonEnable(enable: true, "btn_yes");
		// Waits for the yes tap and then for the next popup before pointing at its close button.
		yield return StartCoroutine(PointWait("POPUP_TAP"));
		yield return StartCoroutine(PointWait("POPUP_CREATE"));
		ArrowCreate("btn_close");
		ArrowLayer(31);
		SetUIButtonEnable(enable: true, "btn_close");
		yield return StartCoroutine(PointWait("POPUP_TAP"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_06"));
		TalkWindowRemove();
	}

	private IEnumerator TutorialWeaponDevelop()
	{
		Home_Screen.DidTutorialInterruptEvent = delegate
		{
			MissionStart("tuto_mission3");
		};
		yield return StartCoroutine(PointWait("WEAPON_TOP"));
		Weapon_Screen weapon_Screen = FindObjectFromName<Weapon_Screen>();
		// Calls the develop handler directly, so the develop view opens without a tap from the
		// player.
		weapon_Screen.OnClickForDevelop();
		SetUIButtonEnable(enable: false);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_02"));
		TalkWindowRemove();
		// Returns null when the named tree or icon is not found; the result goes straight to
		// ArrowCreate and SetUIButtonEnable.
		GameObject go = FindObjectWeapon("listitem_20_wepon_skill_tree1", "haiti__01__wepon_develop_icon");
		ArrowCreate(go);
		SetUIButtonEnable(go);
		yield return StartCoroutine(PointWait("WEAPON_DEVELOP_LISTITEM_TAP"));
		SetUIButtonEnable(enable: false);
		ArrowCreate("debtnvelop");
		SetUIButtonEnable(enable: true, "debtnvelop");
		// POPUP_CREATE is awaited twice: once for the popup after the develop button and once for
		// the popup after yes.
		yield return StartCoroutine(PointWait("POPUP_CREATE"));
		SetUIButtonEnable(enable: false);
		ArrowCreate("btn_yes");
		ArrowLayer(31);
		SetUIButtonEnable(enable: true, "btn_yes");
		yield return StartCoroutine(PointWait("POPUP_CREATE"));
		SetUIButtonEnable(enable: false);
		ArrowCreate("btn_close");
		ArrowLayer(31);
		SetUIButtonEnable(enable: true, "btn_close");
		yield return StartCoroutine(PointWait("WEAPON_DEVELOP_FINISH"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_03"));
		TalkWindowRemove();
		yield return StartCoroutine(TipsImage("tutorial_13_01"));
		yield return StartCoroutine(TipsImage("tutorial_13_02"));
	}

	private IEnumerator TutorialDeckeditWeapon()
	{
		yield return StartCoroutine(PointWait("DECKEDIT_TOP"));
		SetUIButtonEnable(enable: false);
		// Turning off scrolling keeps deck index 0 under the arrow.
		FindObjectFromName<UIScrollView>("DeckScrollView").enabled = false;
		foreach (Deckedit_ListItem_TopDeck deckedit_ListItem_TopDeck in Object.FindObjectsOfType(typeof(Deckedit_ListItem_TopDeck)))
		{
			if (deckedit_ListItem_TopDeck.Index == 0)
			{
				ArrowCreate(deckedit_ListItem_TopDeck.gameObject);
				SetUIButtonEnable(deckedit_ListItem_TopDeck.gameObject);
				break;
			}
		}
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT"));
		SetUIButtonEnable(enable: false);
		FindObjectFromName<UIScrollView>("Scroll View").enabled = false;
		// Pauses the edit view while the weapon tab and the drag guidance run.
		Deckedit_View_EditDeck.SharedInstance.IsPause = true;
		ArrowCreate("Btn_wepon", Vector3.zero, new Vector3(0f, 0f, 120f));
		SetUIButtonEnable(enable: true, "Btn_wepon");
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_TAP_WEAPON_TAB"));
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_05"));
		TalkWindowRemove();
		// One frame passes between removing the talk window and creating the swipe guide.
		yield return null;
		SwipeCreate("DragDropRoot");
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_DROP"));
		ArrowRemove();
		SwipeIconRemove();
		SetUIButtonEnable(enable: false);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_06"));
		TalkWindowRemove();
		foreach (Deckedit_ListItem_WeaponArrange deckedit_ListItem_WeaponArrange in Object.FindObjectsOfType(typeof(Deckedit_ListItem_WeaponArrange)))
		{
			// Targets the arrange slot at grid cell (5, 2) and stops at the first match.
			if (deckedit_ListItem_WeaponArrange.GridX == 5 && deckedit_ListItem_WeaponArrange.GridY == 2)
			{
				ArrowCreate(deckedit_ListItem_WeaponArrange.gameObject);
				ArrowLayer(31);
				SetUIButtonEnable(deckedit_ListItem_WeaponArrange.gameObject);
				break;
			}
		}
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_WEAPON_ARRANGE_TAP"));
		ArrowRemove();
		ArrowLayer(31);
		SetUIButtonEnable(enable: false);
		ArrowCreate("Btn_ok");
		ArrowLayer(31);
		SetUIButtonEnable(enable: true, "Btn_ok");
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_WEAPON_ARRANGE_OK_TAP"));
		// Waits one frame after the OK tap before pointing at the labels.
		yield return null;
		SetUIButtonEnable(enable: false);
		// Each label arrow stays up during its message; the second ArrowCreate replaces the first.
		ArrowCreate("Lab_kumi", Vector3.zero, Vector3.zero, string.Empty);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_07"));
		ArrowCreate("Lab_cost", Vector3.zero, Vector3.zero, string.Empty);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL13_08"));
		TalkWindowRemove();
		SetUIButtonEnable(enable: true, "Btn_ok");
		ArrowCreate("Btn_ok");
		// The final OK tap ends the flow with all buttons disabled again.
		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_TAP_OK"));
		SetUIButtonEnable(enable: false);
	}

	/// <summary>
	/// Each battle sets m_bLimit for its length and clears it at the end. Every battle message is
	/// wrapped in BattleMain.IsPause true and false so the battle holds still while it is read.
	/// </summary>
	private IEnumerator TutorialStep03_Battle01()
	{
		m_bLimit = true;
		yield return StartCoroutine(BattleStartWait());
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_01"));
		BattleMain.IsPause = false;
		// The first two summon arguments (4, 3) equal the start cell of the next BattleMove. That
		// move ends at (4, 2), where the later move to (6, 2) starts.
		yield return StartCoroutine(BattleSummon(4, 3, 8, "tutorial_black_113", "tutorial_black_114"));
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_02"));
		BattleMain.IsPause = false;
		yield return StartCoroutine(BattleMove(4, 3, 4, 2, "tutorial_black_115", "icon_06"));
		yield return StartCoroutine(PointWait("BATTLE_SUMMON"));
		NodeLimitCreate();
		NodeLimitAdd(-1, -1);
		BattleUIManager battleUIManager = FindObjectFromName<BattleUIManager>("BattleUIManager");
		// Polls once a frame until the round display closes, and only then lifts m_bLimit for the
		// confirmation part.
		while (battleUIManager.IsOpenRoundDisp())
		{
			yield return null;
		}
		m_bLimit = false;
		SetUIButtonEnable(enable: false);
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_03"));
		SetUIButtonEnable(enable: true, "Btn_ok");
		ArrowCreate("Btn_ok");
		ArrowLayer(31);
		ShowMaskImage("tutorial_black_116");
		yield return StartCoroutine(PointWait("BATTLE_CONF_BUTTON_TAP"));
		HideMaskImage();
		ArrowRemove();
		SetUIButtonEnable(enable: false);
		SetUIButtonEnable(enable: true, "btn_right");
		ArrowCreate("btn_right");
		// The node limit is removed before m_bLimit is set again for the next scripted move.
		NodeLimitRemove();
		m_bLimit = true;
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_04"));
		BattleMain.IsPause = false;
		yield return StartCoroutine(BattleMove(4, 2, 6, 2, "tutorial_black_117", "icon_06"));
		yield return StartCoroutine(PointWait("BATTLE_RESULT"));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_00"));
		// The tips panel opens between result messages and closes before the battle is unpaused.
		yield return StartCoroutine(TipsOpen("tutorial_16_01"));
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_01"));
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_02"));
		yield return StartCoroutine(TipsClose());
		BattleMain.IsPause = false;
		m_bLimit = false;
	}

	private IEnumerator TutorialStep03_Battle02()
	{
		m_bLimit = true;
		yield return StartCoroutine(BattleStartWait());
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL14_01"));
		BattleMain.IsPause = false;
		// Summons at (4, 2), matching the start of the move to (3, 2) below.
		yield return StartCoroutine(BattleSummon(4, 2, 7, "tutorial_black_110", "tutorial_black_02"));
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		yield return StartCoroutine(BattleMove(4, 2, 3, 2, "tutorial_black_03", "icon_01"));
		yield return StartCoroutine(PointWait("BATTLE_RESULT"));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL14_02"));
		BattleMain.IsPause = false;
		m_bLimit = false;
	}

	private IEnumerator TutorialStep03_Battle03()
	{
		m_bLimit = true;
		yield return StartCoroutine(BattleStartWait());
		BattleMain.IsPause = true;
		// The last battle gives only an opening message and then releases its limit.
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL19_01"));
		BattleMain.IsPause = false;
		m_bLimit = false;
	}

	/// <summary>
	/// Scans the Transforms returned by FindObjectsOfType, which by default skips inactive objects,
	/// for one named tree. It then searches that object and all its descendants, inactive ones
	/// included, for the name set. Returns the first match, trying roots with the same name in
	/// order, or null if there is none.
	/// </summary>
	private GameObject FindObjectWeapon(string tree, string set)
	{
		foreach (Transform root in Object.FindObjectsOfType(typeof(Transform)))
		{
			if (root.name != tree)
			{
				continue;
			}
			Transform[] componentsInChildren = root.GetComponentsInChildren<Transform>(includeInactive: true);
			foreach (Transform child in componentsInChildren)
			{
				if (child.name == set)
				{
					return child.gameObject;
				}
			}
		}
		return null;
	}

	private IEnumerator TutorialStep04()
	{
		TutorialHomeUnlockManager.SetButtonLockAll(true);
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Tokumu, false);
		// Uses the same home setup as step three, so step four can start from any scene.
		if (SceneManager.GetActiveScene().name != "home")
		{
			Scenes.Change(ESceneID.eHOME);
			yield return StartCoroutine(PointWait("HOME_TOP"));
		}
		yield return StartCoroutine(UnlockPopup("山王機関魔＠課・進化がアンロックされました"));
		// Majin is the only feature unlocked for the evolution flow and is locked again once that
		// flow returns, before the count request.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, false);
		TutorialHomeIconManager.SetNextPoint("Btn_06");
		yield return StartCoroutine(TutorialMajinEvolution());
		TutorialHomeIconManager.ClearNextPoint();
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, true);
		yield return StartCoroutine(ReqAddTutorialCount());
	}
}
