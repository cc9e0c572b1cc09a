/*
 * Drives the scripted tutorial as a chain of Unity coroutines, each a fixed script of dialogue
 * lines, pointer arrows, tip images and waits on named points. Every `yield return
 * StartCoroutine(...)` blocks until the nested routine finishes, so each script runs strictly in
 * order, and `TutorialEventDropItem` is the only routine started alongside another. Home steps
 * lock every home button except the one being taught, move to the "home" scene when needed, run a
 * sub-tutorial such as gacha or deck editing, and then launch battle scripts by name. Battle
 * scripts set `m_bLimit` for their whole run and set `BattleMain.IsPause` around every talk window
 * or tip so the battle holds still while text is shown. The private helpers find scene objects by
 * name, sprite, type or index for the arrows to point at.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TutorialController : UIBase
{
    private bool bPlaying;
    /// <summary>
    /// Static reference to a tutorial controller, reachable from other classes without a lookup.
    /// </summary>
    public static TutorialController SharedInstance;
    public static bool IsTutorialFinish;
    public static bool IsTutorial;
    /// <summary>
    /// Handles to the on-screen guidance pieces (swipe icon, arrow, swipe, mask, tips) that the
    /// Arrow, Swipe and Tips helpers create and remove.
    /// </summary>
    private TutorialSwipeIcon m_swipeIcon;
    private bool m_bPlaying;
    private bool m_bLimit;
    private GameObject m_arrow;
    private TutorialSwipe m_swipe;
    private TutorialMaskImage m_maskImage;
    private Dictionary<string, bool> m_pointList;
    private TutorialTipsImage m_tips;
    /// <summary>
    /// Maps each tutorial define to a step enumerator; an enumerator built by an iterator method
    /// such as the steps below can be walked only once, so replaying a step needs a fresh entry.
    /// </summary>
    private Dictionary<BRARIVEL.TutorialDefine, IEnumerator> m_stepList;
    private bool m_bNodeLimit;
    /// <summary>
    /// Node positions and a callback tied to `m_bNodeLimit`; the scripts in this file do not read
    /// or write them.
    /// </summary>
    private List<SNodePos> m_sNodeLimit;
    private System.Action m_didNodeLimit;

    /// <summary>
    /// Opening script: waits through the story events, points at two story icons while the guide
    /// speaks, then teaches the clock button and the icon tap before the first mission ends.
    /// </summary>
    private IEnumerator TutorialStep00()
    {
        MissionStart("000_000_000");
        // The same point name is waited on twice, so two separate end events must pass; dropping
        // one wait would start the dialogue one event early.
        yield return StartCoroutine(this.PointWait("ADV_COMMAND_ev_end"));
        yield return StartCoroutine(this.PointWait("ADV_COMMAND_ev_end"));
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL00_01", Adv2.ETextWindowType.eCall));
        // Each arrow targets the story icon whose "eff" sprite has the given name, so the arrow
        // follows the icon the line talks about; the next ArrowCreate call moves it to the second
        // icon.
        this.ArrowCreate(this.FindObjectAdvIcon("adv_target_icon_01"), new Vector3(-28f, -18f, 0f), new Vector3(0f, 0f, 120f), string.Empty);
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL00_02", Adv2.ETextWindowType.eCall));
        this.ArrowCreate(this.FindObjectAdvIcon("adv_target_icon_03"), new Vector3(-28f, -18f, 0f), new Vector3(0f, 0f, 120f), string.Empty);
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL00_03", Adv2.ETextWindowType.eCall));
        this.TalkWindowRemove();
        this.ArrowRemove();
        yield return StartCoroutine(this.PointWait("ADV_COMMAND_clock"));
        // Lets one frame pass before polling so the clock button created by the clock command has
        // a chance to appear.
        yield return null;
        // Polls once per frame until an object named "btn_adv_clock" exists, then places the arrow
        // exactly once. There is no timeout, so if the button never appears this step stays in the
        // loop.
        while (true)
        {
            Transform transform = this.FindObjectFromName<Transform>("btn_adv_clock");
            if (transform == null)
            {
                yield return null;
                continue;
            }
            this.ArrowCreate(transform.gameObject, new Vector3(-58f, 20f, 0f), new Vector3(0f, 0f, 40f), "タップ");
            break;
        }
        yield return StartCoroutine(PointWait("ADV_TAP_CLOCK"));
        this.ArrowRemove();
        yield return StartCoroutine(PointWait("ADV_DISP_DENSAKU_END"));
        // The "(Clone)" suffix is the name Unity gives to instantiated prefab copies, so this
        // arrow targets a spawned instance rather than a prefab asset.
        this.ArrowCreate("btn_majin_02(Clone)", new Vector3(20f, -20f, 0f), new Vector3(0f, 0f, -138f), "タップ");
        yield return StartCoroutine(this.PointWait("ADV_TAP_ICON"));
        this.ArrowRemove();
        // The tutorial count request is sent after the mission ends but before the home screen is
        // awaited; Step01 and Step02 send it only after "HOME_TOP".
        yield return StartCoroutine(PointWait("MISSION_END"));
        yield return StartCoroutine(ReqAddTutorialCount());
        yield return StartCoroutine(PointWait("HOME_TOP"));
    }

    /// <summary>
    /// First scripted battle. Each talk or tip is wrapped in IsPause true/false so the battle stops
    /// while text shows, and `m_bLimit` stays true from the first line to the last.
    /// </summary>
    private IEnumerator TutorialStep00_Battle01()
    {
        this.m_bLimit = true;
        yield return StartCoroutine(this.BattleStartWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_01", false));
        BattleMain.IsPause = false;
        // Summons and waits for the player's move turn before the first explanation, so the tips
        // describe a board that already holds the summoned units.
        yield return StartCoroutine(BattleSummon(4, 2, 7, "tutorial_black_01", "tutorial_black_02"));
        yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_01", false));
        // Three tips open one after another with a talk line between each, and a single TipsClose
        // below ends the series.
        yield return StartCoroutine(this.TipsOpen("tutorial_03_07"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_02", false));
        yield return StartCoroutine(this.TipsOpen("tutorial_03_08"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_03", false));
        yield return StartCoroutine(this.TipsOpen("tutorial_03_09"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_04", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_02_05", false));
        BattleMain.IsPause = false;
        // The coordinate pairs chain from call to call (4,2 → 3,2 → 5,2 → 7,2): each call's first
        // pair equals the previous call's second pair, so editing one target means editing the
        // next call's source.
        yield return StartCoroutine(this.BattleMove(4, 2, 3, 2, "tutorial_black_03", "icon_01"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        // Waits for any battle popup after the move turn before pausing, so the talk window does
        // not open on top of it.
        yield return StartCoroutine(this.BattlePopupWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL03_03", false));
        yield return StartCoroutine(this.TipsImage("tutorial_03_01"));
        BattleMain.IsPause = false;
        yield return StartCoroutine(this.BattleMove(3, 2, 5, 2, "tutorial_black_101", "icon_01"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        yield return StartCoroutine(this.BattlePopupWait());
        yield return StartCoroutine(this.BattleMove(5, 2, 7, 2, "tutorial_black_102", "icon_01"));
        // Reset only when the script runs to the end; if the coroutine is stopped earlier, the
        // flag stays true.
        this.m_bLimit = false;
    }

    /// <summary>
    /// Second scripted battle, built on the same pause-around-text pattern, with a summon-touch
    /// step in the middle.
    /// </summary>
    private IEnumerator TutorialStep00_Battle02()
    {
        this.m_bLimit = true;
        yield return StartCoroutine(this.BattleStartWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL04_01", false));
        BattleMain.IsPause = false;
        yield return StartCoroutine(BattleSummon(5, 2, 9, "tutorial_black_04", "tutorial_black_05"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_02_01", false));
        yield return StartCoroutine(this.TipsOpen("tutorial_04_011"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_02_02", false));
        yield return StartCoroutine(this.TipsClose());
        BattleMain.IsPause = false;
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_03", false));
        BattleMain.IsPause = false;
        // Source and target pairs are identical (5,2 → 5,2) and no icon name is passed, unlike the
        // moves in the first battle.
        yield return StartCoroutine(this.BattleMove(5, 2, 5, 2, "tutorial_black_04", null));
        // Holds the script until the battle reports the touch-summon sub step, so the next
        // explanation lines up with that action.
        yield return StartCoroutine(this.PointWait("BATTLE_STEP_SUB_eTouchSummon"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_04", false));
        BattleMain.IsPause = false;
        // Same summon arguments as the first battle's opening summon.
        yield return StartCoroutine(this.BattleSummon(4, 2, 7, "tutorial_black_01", "tutorial_black_02"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        BattleMain.IsPause = true;
        // Each tip here is opened for one talk line and closed right after, so at most one tip is
        // shown at a time.
        yield return StartCoroutine(this.TipsOpen("tutorial_04_012"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_05_01", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.TipsOpen("tutorial_04_013"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_05_02", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_06", false));
        BattleMain.IsPause = false;
        yield return StartCoroutine(this.BattleMove(5, 2, 5, 2, "tutorial_black_04", null));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_07", false));
        yield return StartCoroutine(this.TipsOpen("tutorial_04_014"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_08", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.TipsOpen("tutorial_04_015"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_09", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.TipsOpen("tutorial_04_016"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_10", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL04_11", false));
        BattleMain.IsPause = false;
        this.m_bLimit = false;
    }

    /// <summary>
    /// Finds a story icon by the sprite of its "eff" child. It scans every loaded Transform
    /// (Unity's FindObjectsOfType returns active objects only), keeps only the two accepted object
    /// names, and returns the first whose child sprite name matches, or null when none does. The
    /// cost grows with the number of objects in the scene.
    /// </summary>
    private GameObject FindObjectAdvIcon(string spriteName)
    {
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            // Filters by exact object name before the more costly child lookup.
            if (transform.name != "adv_target_icon02" && transform.name != "adv_target_icon03_important") continue;
            UISprite component = this.FindObjectFromName<UISprite>(transform.gameObject, "eff");
            if (component == null) continue;
            if (component.spriteName != spriteName) continue;
            return transform.gameObject;
        }
        return null;
    }


    /// <summary>
    /// Home step that teaches the list behind the "btn_jihen" button: locks all home buttons,
    /// unlocks that one, and walks the player through the list item and the confirmation button
    /// into a battle.
    /// </summary>
    private IEnumerator TutorialStep01()
    {
        TutorialHomeUnlockManager.SetButtonLockAll(true);
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
        // Only changes scene and waits for "HOME_TOP" when not already on "home"; if home is
        // already showing, that point has already passed and waiting for it could stall.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "home")
        {
            Scenes.Change(ESceneID.eHOME, null, false);
            yield return StartCoroutine(PointWait("HOME_TOP"));
        }
        // Each prompt below first disables the UI buttons, then re-enables only the control the
        // arrow points at, which keeps taps on the intended target.
        this.SetUIButtonEnable(false, null);
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL28_01", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        this.ArrowCreate("btn_jihen", new Vector3(-18f, 0f, 0f), new Vector3(0f, 0f, 0f), "タップ");
        this.SetUIButtonEnable(true, "btn_jihen");
        TutorialHomeIconManager.SetNextPoint("btn_jihen");
        yield return StartCoroutine(this.PointWait("HOME_JIHEN_TAP"));
        this.ArrowRemove();
        this.SetUIButtonEnable(false, null);
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL05_01", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        this.SetUIButtonEnable(false, null);
        this.ArrowCreate("listitem_03_jihen", new Vector3(-268f, 0f, 0f), new Vector3(0f, 0f, 90f), "タップ");
        this.SetUIButtonEnable(true, "listitem_03_jihen");
        yield return StartCoroutine(this.PointWait("POPUP_CREATE"));
        this.SetUIButtonEnable(false, null);
        this.ArrowCreate("btn_yes", Vector3.zero, Vector3.zero, "タップ");
        // Set right after "POPUP_CREATE", once the confirmation popup exists.
        this.ArrowLayer(31);
        this.SetUIButtonEnable(true, "btn_yes");
        yield return StartCoroutine(this.PointWait("HOME_JIHEN_LISTITEM_TAP"));
        // The mission starts before the battle launches, and the battle is named by string; the
        // name matches the coroutine declared below and must be kept in step with it when
        // renaming.
        MissionStart("001_001_000");
        yield return StartCoroutine(this.BattleTutorialStart("TutorialStep01_Battle01"));
        yield return StartCoroutine(this.PointWait("HOME_TOP"));
        yield return StartCoroutine(ReqAddTutorialCount());
    }

    /// <summary>
    /// Short battle script: one paused talk line right after the battle starts.
    /// </summary>
    private IEnumerator TutorialStep01_Battle01()
    {
        this.m_bLimit = true;
        yield return StartCoroutine(this.BattleStartWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL32_01", false));
        BattleMain.IsPause = false;
        this.m_bLimit = false;
    }

    /// <summary>
    /// Battle script with two tip images and a second BattleStartWait, so it spans two battle
    /// starts.
    /// </summary>
    private IEnumerator TutorialStep01_Battle02()
    {
        this.m_bLimit = true;
        yield return StartCoroutine(this.BattleStartWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL07_01", false));
        BattleMain.IsPause = false;
        yield return StartCoroutine(BattleSummon(4, 2, 7, "tutorial_black_01", "tutorial_black_02"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.TipsImage("tutorial_07_01"));
        yield return StartCoroutine(this.TipsImage("tutorial_07_02"));
        BattleMain.IsPause = false;
        yield return StartCoroutine(this.BattleMove(4, 2, 2, 2, "tutorial_black_10", null));
        // Waits for a second battle start after the move, so the final line appears in the next
        // battle.
        yield return StartCoroutine(this.BattleStartWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL07_03", false));
        BattleMain.IsPause = false;
        this.m_bLimit = false;
    }

    /// <summary>
    /// Unlocks home features one at a time. Each sub-tutorial unlocks its button and sets the next
    /// point, and after it ends the marker is cleared and the button locked again before returning
    /// home. The list button stays unlocked for the two back-to-back battles.
    /// </summary>
    private IEnumerator TutorialStep02()
    {
        TutorialHomeUnlockManager.SetButtonLockAll(true);
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Tokumu, false);
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "home")
        {
            Scenes.Change(ESceneID.eHOME, null, false);
            yield return StartCoroutine(PointWait("HOME_TOP"));
        }
        // Shows an unlock popup and waits for it before the gacha button is unlocked.
        yield return StartCoroutine(this.UnlockPopup("召＠室がアンロックされました"));
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false);
        TutorialHomeIconManager.SetNextPoint("Btn_03");
        // TutorialGacha re-applies the same unlock and next point itself, so it does not depend on
        // these two lines.
        yield return StartCoroutine(this.TutorialGacha());
        TutorialHomeIconManager.ClearNextPoint();
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, true);
        // Returns to home after each sub-tutorial and waits for "HOME_TOP" before the next unlock
        // popup.
        Scenes.Change(ESceneID.eHOME, null, false);
        yield return StartCoroutine(this.PointWait("HOME_TOP"));
        yield return StartCoroutine(this.UnlockPopup("編成がアンロックされました"));
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, false);
        TutorialHomeIconManager.SetNextPoint("Btn_05");
        yield return StartCoroutine(this.TutorialDeckedit());
        TutorialHomeIconManager.ClearNextPoint();
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, true);
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
        Scenes.Change(ESceneID.eHOME, null, false);
        yield return StartCoroutine(PointWait("HOME_TOP"));
        TutorialHomeIconManager.SetNextPoint("btn_jihen");
        yield return StartCoroutine(this.PointWait("HOME_JIHEN_LISTITEM_TAP"));
        TutorialHomeIconManager.ClearNextPoint();
        MissionStart("001_002_000");
        // The two battles run one after the other; the second starts only after the first
        // coroutine completes.
        yield return StartCoroutine(this.BattleTutorialStart("TutorialStep02_Battle01"));
        yield return StartCoroutine(this.BattleTutorialStart("TutorialStep02_Battle02"));
        yield return StartCoroutine(this.PointWait("HOME_TOP"));
        yield return StartCoroutine(ReqAddTutorialCount());
    }

    /// <summary>
    /// Gacha walkthrough: shows four gacha types in turn, then guides two draws on the button named
    /// "PGM_gacha_lotx01".
    /// </summary>
    private IEnumerator TutorialGacha()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "home")
        {
            Scenes.Change(ESceneID.eHOME, null, false);
            yield return StartCoroutine(this.PointWait("HOME_TOP"));
        }
        TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false);
        TutorialHomeIconManager.SetNextPoint("Btn_03");
        // Assigning with `=` replaces any handler already stored in this static field; the mission
        // starts only when Home_Screen invokes it.
        Home_Screen.DidTutorialInterruptEvent = () =>
        {
            MissionStart("tuto_mission2");
        };
        yield return StartCoroutine(PointWait("GACHA_TOP"));
        this.SetUIButtonEnable(false, null);
        // Turns off the collider of "PGM_circle_root" while the guide talks; it is turned off
        // again after the first draw returns to the gacha top.
        this.FindObjectFromName<BoxCollider>("PGM_circle_root").enabled = false;
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_02", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        // Showcase for type 1, repeated below for types 2, 4 and 5: centre the list on that type's
        // entry and point at its tab for two seconds. With no entry of a type, the centring and
        // arrow are skipped, but the talk line and the two-second wait still run.
        GachaData gachaData = GetGachaDataFromType(1);
        if (gachaData != null)
        {
            Gacha_Screen_Top.SharedInstance.CenterIndex = gachaData.Index;
            this.ArrowCreate(gachaData.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
        }
        // WaitForSeconds counts scaled game time, so a changed Time.timeScale changes how long
        // each arrow stays.
        yield return new WaitForSeconds(2f);
        this.ArrowRemove();
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_03", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        gachaData = GetGachaDataFromType(2);
        if (gachaData != null)
        {
            Gacha_Screen_Top.SharedInstance.CenterIndex = gachaData.Index;
            this.ArrowCreate(gachaData.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
        }
        yield return new WaitForSeconds(2f);
        this.ArrowRemove();
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_90", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        gachaData = GetGachaDataFromType(4);
        if (gachaData != null)
        {
            Gacha_Screen_Top.SharedInstance.CenterIndex = gachaData.Index;
            this.ArrowCreate(gachaData.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
        }
        yield return new WaitForSeconds(2f);
        this.ArrowRemove();
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_04", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        gachaData = GetGachaDataFromType(5);
        if (gachaData != null)
        {
            Gacha_Screen_Top.SharedInstance.CenterIndex = gachaData.Index;
            this.ArrowCreate(gachaData.TabObject.gameObject, Vector3.zero, Vector3.zero, string.Empty);
        }
        yield return new WaitForSeconds(2f);
        this.ArrowRemove();
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_05", Adv2.ETextWindowType.eTalk));
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_06", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        this.ArrowCreate("PGM_gacha_lotx01", new Vector3(-15f, 56f, 0f), new Vector3(0f, 0f, 24f), "タップ");
        this.SetUIButtonEnable(true, "PGM_gacha_lotx01");
        // Waiting for "GACHA_TOP" again means waiting until the draw flow returns to the gacha top
        // screen.
        yield return StartCoroutine(this.PointWait("GACHA_TOP"));
        this.SetUIButtonEnable(false, null);
        this.FindObjectFromName<BoxCollider>("PGM_circle_root").enabled = false;
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_07", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        // Before the second draw the list is re-centred on type 1, but no arrow is placed on its
        // tab this time.
        gachaData = GetGachaDataFromType(1);
        if (gachaData != null)
        {
            Gacha_Screen_Top.SharedInstance.CenterIndex = gachaData.Index;
        }
        this.ArrowCreate("PGM_gacha_lotx01", new Vector3(-15f, 56f, 0f), new Vector3(0f, 0f, 24f), "タップ");
        this.SetUIButtonEnable(true, "PGM_gacha_lotx01");
        yield return StartCoroutine(this.PointWait("GACHA_TOP"));
        this.SetUIButtonEnable(false, null);
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL08_08", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
    }

    /// <summary>
    /// Deck-edit walkthrough: open the first deck, drag an unplaced unit into it, then confirm with
    /// "Btn_ok".
    /// </summary>
    private IEnumerator TutorialDeckedit()
    {
        yield return StartCoroutine(PointWait("DECKEDIT_TOP"));
        this.SetUIButtonEnable(false, null);
        // Disables the deck scroll view so the list cannot be scrolled while the first deck is
        // highlighted.
        this.FindObjectFromName<UIScrollView>("DeckScrollView").enabled = false;
        UnityEngine.Object[] objects = UnityEngine.Object.FindObjectsOfType(typeof(Deckedit_ListItem_TopDeck));
        // Picks the deck item whose Index is 0. If none exists, no arrow is placed and nothing is
        // enabled, but the wait below still runs.
        foreach (Deckedit_ListItem_TopDeck item in objects)
        {
            if (item.Index != 0) continue;
            this.ArrowCreate(item.gameObject, Vector3.zero, Vector3.zero, "タップ");
            this.SetUIButtonEnable(item.gameObject, true, null);
            break;
        }
        yield return StartCoroutine(this.PointWait("DECKEDIT_EDIT"));
        this.SetUIButtonEnable(false, null);
        this.FindObjectFromName<UIScrollView>("Scroll View").enabled = false;
        // Holds the edit view while the guide talks.
        Deckedit_View_EditDeck.SharedInstance.IsPause = true;
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_02", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
        SwipeCreate("DragDropRoot", "スワイプ");
        // Picks the unit item with the smallest Index among those whose IsSetting is false. On
        // equal Index the later item wins, because only a strictly smaller current Index skips.
        // Example: items Index 3 (set), 5, 2, 2 give the second Index-2 item. This needs at least
        // one unset item; otherwise target is still null when it is dereferenced below.
        Deckedit_ListItem_EditDeck target = null;
        var tmp = UnityEngine.Object.FindObjectsOfType(typeof(Deckedit_ListItem_EditDeck));
        foreach (Deckedit_ListItem_EditDeck item in tmp)
        {
            if (item.IsSetting) continue;
            if (target != null)
            {
                if (target.Index < item.Index) continue;
            }
            target = item;
        }
        this.SwipeAddPoint(target.transform);
        this.SetUIButtonEnable(target.gameObject, true, null);
        this.SwipeIconCreate("icon_02", target.gameObject, Vector3.zero, 10);
        // Waits for the drop before removing the swipe icon and moving the arrow to the confirm
        // button.
        yield return StartCoroutine(this.PointWait("DECKEDIT_EDIT_DROP"));
        this.SwipeIconRemove();
        this.SetUIButtonEnable(false, null);
        this.ArrowCreate("Btn_ok", Vector3.zero, Vector3.zero, "タップ");
        this.SetUIButtonEnable(true, "Btn_ok");
        yield return StartCoroutine(this.PointWait("DECKEDIT_TOP"));
        this.SetUIButtonEnable(false, null);
        yield return StartCoroutine(this.TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_03", Adv2.ETextWindowType.eTalk));
        this.TalkWindowRemove();
    }

    /// <summary>
    /// Battle with a summon, two moves chaining 4,2 → 3,2 → 2,2, and a closing line after the
    /// result screen point.
    /// </summary>
    private IEnumerator TutorialStep02_Battle01()
    {
        this.m_bLimit = true;
        yield return StartCoroutine(this.BattleStartWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_01", false));
        BattleMain.IsPause = false;
        yield return StartCoroutine(BattleSummon(4, 2, 1, "tutorial_black_103", "tutorial_black_104"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        yield return StartCoroutine(this.BattlePopupWait());
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.TipsOpen("tutorial_10_02"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_02", false));
        yield return StartCoroutine(this.TipsClose());
        BattleMain.IsPause = false;
        yield return StartCoroutine(this.BattleMove(4, 2, 3, 2, "tutorial_black_105", "icon_03"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));
        yield return StartCoroutine(this.BattlePopupWait());
        yield return StartCoroutine(this.BattleMove(3, 2, 2, 2, "tutorial_black_106", "icon_03"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_03", false));
        BattleMain.IsPause = false;
        // The final line waits for "BATTLE_RESULT", so it appears on the result stage, not during
        // play.
        yield return StartCoroutine(this.PointWait("BATTLE_RESULT"));
        BattleMain.IsPause = true;
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL10_04", false));
        BattleMain.IsPause = false;
        this.m_bLimit = false;
    }

    /// <summary>
    /// Battle that summons an extra unit at node (5,3) straight away and starts a side routine for
    /// the first item drop.
    /// </summary>
    private IEnumerator TutorialStep02_Battle02()
    {
        this.m_bLimit = true;
        yield return StartCoroutine(this.BattleStartWait());

        // The summon goes straight through BattleMain before the first pause, so the unit is
        // already on the board when the tips show.
        BattleMain.PlayerMajinSummon(
            8388611,
            new SNodePos(5, 3));

        // Started without yield, so the drop-item routine runs alongside this script and can fire
        // at any later point. Both routines set BattleMain.IsPause, so the flag holds whichever
        // value was written last. Like any coroutine on this behaviour, it stops if the object is
        // disabled or destroyed.
        StartCoroutine(TutorialEventDropItem());

        BattleMain.IsPause = true;

        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_01", false));
        yield return StartCoroutine(this.TipsImage("tutorial_11_01"));
        yield return StartCoroutine(this.TipsImage("tutorial_11_02"));

        BattleMain.IsPause = false;

        yield return StartCoroutine(this.BattleSummon(4, 2, 7, "tutorial_black_01", "tutorial_black_02"));
        yield return StartCoroutine(this.PointWait("BATTLE_PLAYER_TURN_MOVE"));

        BattleMain.IsPause = true;
        yield return StartCoroutine(this.TipsOpen("tutorial_11_011"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_02_00", false));
        yield return StartCoroutine(this.TipsClose());
        yield return StartCoroutine(this.TipsOpen("tutorial_11_012"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_02_01", false));
        yield return StartCoroutine(this.TipsClose());

        BattleMain.IsPause = false;

        // The source pair (5,3) is the node the unit was summoned to above.
        yield return StartCoroutine(this.BattleMove(5, 3, 4, 3, "tutorial_black_06", "icon_04"));
        
        BattleMain.IsPause = true;

        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_03", false));

        BattleMain.IsPause = false;

        yield return StartCoroutine(this.BattleMove(4, 2, 2, 2, "tutorial_black_118", "icon_01"));
        this.m_bLimit = false;
    }

    /// <summary>
    /// Waits for the first item drop, pauses the battle, waits three seconds, then explains drops
    /// with one tip before unpausing.
    /// </summary>
    private IEnumerator TutorialEventDropItem()
    {
        yield return StartCoroutine(this.PointWait("BATTLE_DROP_ITEM"));

        BattleMain.IsPause = true;

        yield return new WaitForSeconds(3f);

        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_04_01", false));
        yield return StartCoroutine(this.TipsOpen("tutorial_20_01"));
        yield return StartCoroutine(this.BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL11_04_02", false));
        yield return StartCoroutine(this.TipsClose());

        BattleMain.IsPause = false;
    }

    /// <summary>
    /// Linear search of the deck builder's list for the first entry whose BookId matches. A miss
    /// also returns 0, so it cannot be told apart from a match at index 0. Example: BookIds [12, 7,
    /// 7], query 7 gives 1; query 99 gives 0.
    /// </summary>
    private int GetMajinIndexOwn(int BookID)
    {
        for (int i = 0; i < GameStateManager.UserData.m_deckBuilder.majinList.Count; i++)
        {
            Majin majin = GameStateManager.UserData.m_deckBuilder.majinList[i];
            if (majin.BookId != BookID) continue;
            return i;
        }
        return 0;
    }

    /// <summary>
    /// Centres the gacha list on the first entry whose Type equals the argument; with no match,
    /// CenterIndex keeps its current value.
    /// </summary>
    private void SelectGacha(int type)
    {
        foreach(GachaData gachaData in Gacha_Screen_Top.SharedInstance.GachaDataList)
        {
            if (type != gachaData.Type) continue;
            Gacha_Screen_Top.SharedInstance.CenterIndex = gachaData.Index;
            break;
        }
    }
}
