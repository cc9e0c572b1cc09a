/*
 * Coroutines that script guided steps: each waits on a named point through PointWait, plays
 * talk-window messages and tip images, and points an arrow at one target while SetUIButtonEnable
 * shuts off other input. TutorialMajinEvolution walks from the list screen through the tree, the
 * choice of three material entries found by GetEvolutionMaterialListItem, and the confirm and
 * close popups. Most event coroutines read a PlayerPrefs flag through GetTutorialFlag, exit at
 * once if it is set, and write it with SetTutorialFlag only after their last step, so an
 * interrupted run repeats next time. The battle coroutines set m_bLimit around a guided summon,
 * pause BattleMain while messages play, and use a mask, a node limit and the arrow to confine the
 * summon to one grid cell. ArrowCreate stores its arrow in m_arrow, so each arrow is removed
 * before the next is made.
 */
using System.Collections;
using UnityEngine;

public partial class TutorialController : UIBase 
{
	#region Coroutine

	//-- 厄災器化
	private IEnumerator TutorialMajinEvolution()
	{
		//-- 召喚チュートリアルウィンドウ開く
		yield return StartCoroutine(PointWait("MAJIN_TOP"));

		// Called with only false before each message so taps cannot reach the screen while the
		// talk window plays; the overloads with a name or object later turn back on just the
		// arrow's target.
		SetUIButtonEnable(false);

		//-- アマテラスチュートリアルメッセージ再生【ここから先は厄災器解放隊の作業に移ります。】
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_02", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		// The third vector is the arrow's rotation in degrees about Z, different for each target
		// (120 here, 60 and -120 further down).
		ArrowCreate("Btn_rearrange", Vector3.zero, new Vector3(0.0f, 0.0f, 120.0f), "タップ");
		// With only this button enabled, the following PointWait can only be satisfied by tapping
		// it.
		SetUIButtonEnable(true, "Btn_rearrange");

		//-- 厄災器一覧チュートリアルウィンドウ開く
		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TOP"));

		SetUIButtonEnable(false);

		//-- アマテラスチュートリアルメッセージ再生【厄災器の厄災器化を行いましょう】
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_03", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		//-- 厄災器のリストのタップ
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		//-- 厄災器一覧チュートリアルウィンドウ再生解除
		ArrowRemove();

		SetUIButtonEnable(false);

		//-- 厄災器解説チュートリアルメッセージ再生【○○】
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_01", Adv2.ETextWindowType.eTalk));

		//-- "陣天広庭"チュートリアルタイプ01
		yield return StartCoroutine(TipsOpen("tutorial_22_02"));
		// The message plays with the tip still open, and TipsClose runs only after the whole
		// message has finished.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_02", Adv2.ETextWindowType.eTalk));
		yield return StartCoroutine(TipsClose());

		//-- "ミタマ"チュートリアルタイプ03
		yield return StartCoroutine(TipsOpen("tutorial_22_03"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_03", Adv2.ETextWindowType.eTalk));
		yield return StartCoroutine(TipsClose());

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_04", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		//-- 厄災器化
		ArrowCreate("Btn_sentaku", Vector3.zero, new Vector3(0.0f, 0.0f, 60.0f), "タップ");

		// The decide button set is found by type and switched to Select mode; its IsEnabled flag
		// is set directly instead of through SetUIButtonEnable.
		MajinDecideButtonSet decideButton = FindObjectFromName<MajinDecideButtonSet>();
		decideButton.SetMode(MajinDecideButtonSet.Mode.Select);
		decideButton.IsEnabled = true;		// 選択するボタンだけ有効にする

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TAP"));
		ArrowRemove();
		// One frame passes between removing the arrow and turning input off again.
		yield return null;

		SetUIButtonEnable(false);

		//-- アマテラスチュートリアルメッセージ再生【まず○○○をタップしましょう】
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_05_01", Adv2.ETextWindowType.eTalk));

		//-- 天網・スキルツリー選択タイプ04
		yield return StartCoroutine(TipsOpen("tutorial_22_04"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_05_02", Adv2.ETextWindowType.eTalk));
		yield return StartCoroutine(TipsClose());

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_05_03", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		//-- "陣天広庭"をタップ
		MajinEvol_TreeItem[] treeItems = FindObjectsOfType(typeof(MajinEvol_TreeItem)) as MajinEvol_TreeItem[];
		foreach( MajinEvol_TreeItem item in treeItems) 
		{
			if( item.name != "listitem_majin_skill_tree2" )
				continue;

			ArrowCreate(item.gameObject, Vector3.zero, new Vector3(0.0f, 0.0f, -120.0f), "タップ");
			SetUIButtonEnable(item.gameObject, true);

			break;
		}

		yield return StartCoroutine(PointWait("MAJIN_TREE_ICON_TAP"));

		ArrowRemove();

		SetUIButtonEnable(false);

		// An unlabelled arrow marks the material item for a fixed 3 seconds without needing a tap,
		// then is removed before the message.
		ArrowCreate("MajinEvolutionTree_ListItem_Material(Clone)", Vector3.zero, new Vector3(0.0f, 0.0f, 0.0f), "");
		yield return new WaitForSeconds(3.0f);
		ArrowRemove();
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_06", Adv2.ETextWindowType.eTalk));

		ArrowCreate("Btn_Sentaku", Vector3.zero, new Vector3(0.0f, 0.0f, 60.0f), "タップ");
		SetUIButtonEnable(true, "Btn_Sentaku");

		//-- 厄災器選択タップ
		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_MATERIAL_SELECT_TAP"));
		ArrowRemove();

		SetUIButtonEnable(false);

		//-- 厄災器アイテム使用の説明メッセージ
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_60", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		//-- 用意した餌1個目のリストのタップ
		{
			// Each of the three blocks asks GetEvolutionMaterialListItem again; it skips entries
			// whose IsUsed is true, so once a tapped entry reports IsUsed the next call returns
			// another one. If it returns null, no arrow is made and no button enabled, but
			// PointWait still waits.
			GameObject goItem = GetEvolutionMaterialListItem();
			if(goItem != null) {
				ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");
				// m_arrow is the arrow ArrowCreate just made on this object; TutorialArrowLink
				// ties it to the list item's transform instead of a named target.
				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(goItem.transform);
				
				SetUIButtonEnable(goItem.gameObject, true);
			}
		}

		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();

		SetUIButtonEnable(false);

		//-- 用意した餌2個目のリストのタップ
		{
			GameObject goItem = GetEvolutionMaterialListItem();
			if(goItem != null) {
				ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");
				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(goItem.transform);
				
				SetUIButtonEnable(goItem.gameObject, true);
			}
		}

		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();

		SetUIButtonEnable(false);

		//-- 用意した餌3個目のリストのタップ
		{
			GameObject goItem = GetEvolutionMaterialListItem();
			if(goItem != null) {
				ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");
				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(goItem.transform);
				
				SetUIButtonEnable(goItem.gameObject, true);
			}
		}

		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();

		SetUIButtonEnable(false);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_07", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		ArrowCreate("PGM_select_button", Vector3.zero, new Vector3(0.0f, 0.0f, 60.0f), "タップ");
		SetUIButtonEnable(true, "PGM_select_button");

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TAP"));

		ArrowRemove();

		SetUIButtonEnable(false);

		//-- 進化画面の確認ダイアログ表示
		ArrowCreate("btn_yes", Vector3.zero, Vector3.zero, "タップ");
		SetUIButtonEnable(true, "btn_yes");
		// After the confirm tap, the second wait holds until the next popup is created, so
		// ArrowCreate and SetUIButtonEnable look for btn_close only once that popup exists.
		yield return StartCoroutine(PointWait("POPUP_TAP"));

		//-- 進化画面の完了ダイアログ表示待ち
		yield return StartCoroutine(PointWait("POPUP_CREATE"));

		//-- 進化画面の閉じるボタン
		ArrowCreate("btn_close", Vector3.zero, Vector3.zero, "タップ");
		// Layer 31 is the same layer whose camera TutorialEventFreeMission uses as its 2D camera.
		ArrowLayer(31);
		SetUIButtonEnable(true, "btn_close");

		yield return StartCoroutine(PointWait("POPUP_TAP"));

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_08", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();
	}

	// ショップチュートリアル
	private IEnumerator TutorialShop()
	{
		// bWait is captured by the lambda; assigning with = replaces whatever delegate
		// DidTutorialInterruptEvent held before.
		bool bWait = true;
		Home_Screen.DidTutorialInterruptEvent = ()=> {
			bWait = false;
			//== 攻略誘導：★ ミッションに登録 ==
			MissionStart("tuto_mission4");
		};

		// Polls once per frame; the coroutine ends only when the callback runs, and never if it is
		// not invoked.
		while( bWait )
			yield return null;
	}

	// ステージ04 バトル01
	private IEnumerator TutorialStep04_Battle01()
	{
		// The battle stays paused across the message and all three tip images, and resumes only
		// after the last one closes.
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL_19_01", false));
		yield return StartCoroutine(TipsImage("tutorial_19_01"));
		yield return StartCoroutine(TipsImage("tutorial_19_02"));
		yield return StartCoroutine(TipsImage("tutorial_19_03"));
		BattleMain.IsPause = false;
	}

	//--------------------------------------------------------- Method

	private GameObject GetEvolutionMaterialListItem()
	{
		// Returns the first entry, in hierarchy order, that is not used, has item data and whose
		// data has IsParts true; null when no entry qualifies.
		GameObject goItem = null;

		GameObject goScroll = GetEvolutionMaterialScrollView();

		// GetComponentsInChildren without an includeInactive argument leaves out inactive
		// children, so hidden entries are never picked.
		MajinEvolutionTree_ListItem_MaterialSelect[] items = goScroll.GetComponentsInChildren<MajinEvolutionTree_ListItem_MaterialSelect>();
		foreach(MajinEvolutionTree_ListItem_MaterialSelect item in items) {
			if(item.IsUsed == true) {
				continue;
			}

			if(item.EvolutionItemData == null) {
				continue;
			}

			if(item.EvolutionItemData.IsParts == false) {
				continue;
			}

			goItem = item.gameObject;
			break;
		}

		return goItem;
	}

	private GameObject GetEvolutionMaterialScrollView()
	{
		GameObject goScroll = null;

		// Keeps a scroll view whose SelectItem is null; the loop has no break, so with several
		// such views the last one found wins, and null is returned when there are none.
		MajinEvolutionTree_ScrollView_MaterialSelect[] materialScrollView = (MajinEvolutionTree_ScrollView_MaterialSelect[])GameObject.FindObjectsOfType(typeof(MajinEvolutionTree_ScrollView_MaterialSelect));
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect material in materialScrollView)
		{
			if(material.SelectItem != null)
				continue;
			goScroll = material.gameObject;
		}

		return goScroll;
	}

	//-- チュートリアル判定
	public bool GetTutorialFlag(string key)
	{
		// An absent key reads as false; any stored nonzero int reads as true, not only 1.
		if(PlayerPrefs.HasKey(key))
		{
			return (PlayerPrefs.GetInt(key) != 0);
		}
		return false;
	}
	
	//-- チュートリアル判定
	public void SetTutorialFlag(string key, bool flag)
	{
		// true is stored as 1 and false as 0, matching the nonzero test in GetTutorialFlag.
		PlayerPrefs.SetInt(key, flag?1:0);
	}

	//-- ガチャステップアップ
	private IEnumerator TutorialEventStepupGacha()
	{
		// Once the flag is set, yield break ends the coroutine before any wait, so the explanation
		// is never shown twice.
		if (GetTutorialFlag("TutorialEventStepupGacha")) yield break;
		
		//-- ガチャチュートリアルウィンドウ開く
		yield return StartCoroutine(PointWait("GACHA_TOP"));
		
		//-- ガチャステップアップ説明
		yield return StartCoroutine(TipsImage("tutorial_23_01"));
		
		// Written only after the tip image finishes; if the coroutine is stopped earlier the flag
		// stays unset and the whole step runs again.
		SetTutorialFlag("TutorialEventStepupGacha", true);
	}

	//-- 援軍
	private IEnumerator TutorialEventCoop()
	{
		//-- 援軍説明
		yield return StartCoroutine(PointWait("COOP_TOP"));
		yield return StartCoroutine(TipsImage("tutorial_21_01"));
		yield return StartCoroutine(TipsImage("tutorial_21_02"));

		// This coroutine writes its flag but has no early exit on it at the start.
		SetTutorialFlag("TutorialEventCoop", true);
	}

	//-- 特務
	private IEnumerator TutorialEventTokumu()
	{
		if (GetTutorialFlag("TutorialEventTokumu")) yield break;

		//-- 特務説明
		yield return StartCoroutine(PointWait("HOME_TOKUMU_TAP"));

		// The talk window is removed before the flag is written, so the message has been fully
		// shown whenever the flag is set.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL26_01", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();

		SetTutorialFlag("TutorialEventTokumu", true);
	}

	//-- プレイヤー情報
	private IEnumerator TutorialEventPlayerInfo()
	{
		if (GetTutorialFlag("TutorialEventPlayerInfo")) yield break;
		
		yield return StartCoroutine(PointWait("HOME_PLAYER_INFO_TAP"));
		
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL29_01", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();
		
		SetTutorialFlag("TutorialEventPlayerInfo", true);
	}
	
	//-- セフィラ
	private IEnumerator TutorialEventSephirah()
	{
		if (GetTutorialFlag("TutorialEventSephirah")) yield break;
		
		yield return StartCoroutine(PointWait("HOME_SEPHIRAH_TAP"));
		
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL30_01", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();
		
		SetTutorialFlag("TutorialEventSephirah", true);
	}
	
	//-- ニュースシステム
	private IEnumerator TutorialEventNews()
	{
		if (GetTutorialFlag("TutorialEventNews")) yield break;
		
		yield return StartCoroutine(PointWait("HOME_NEWS_TAP"));
		
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL31_01", Adv2.ETextWindowType.eTalk));
		TalkWindowRemove();
		
		SetTutorialFlag("TutorialEventNews", true);
	}
	
	//-- お散歩
	private IEnumerator TutorialEventFreeMission()
	{
		if (GetTutorialFlag("TutorialEventFreeMission")) yield break;
		
		//-- お散歩からミッション挑戦 まで待機
		yield return StartCoroutine(PointWait("FREE_MISSION_START"));
		// Both points must occur in this order; the second wait starts only after the first has
		// completed.
		yield return StartCoroutine(PointWait("ADV_COMMAND_clock"));

		// This message uses the eCall window type instead of eTalk, and the window stays open
		// while the arrow is placed.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL27_01", Adv2.ETextWindowType.eCall));

		// When the ExitEffect object exists, its world position is taken through the layer 8
		// camera's viewport and out through the layer 31 camera, so a point at the centre of the
		// 3D view, viewport (0.5, 0.5), lands at the centre of the 2D view.
		Adv2.AdvEvent advEvent = FindObjectFromName<Adv2.AdvEvent>("ExitEffect");
		if (advEvent != null) {
			Camera cam3D = NGUITools.FindCameraForLayer(8);
			Camera cam2D = NGUITools.FindCameraForLayer(31);
			Vector3 vp = cam3D.WorldToViewportPoint(advEvent.transform.position);
			Vector3 wp = cam2D.ViewportToWorldPoint(vp);

			ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero,"");

			// The converted point is expressed in the arrow's local space and z is dropped,
			// keeping the arrow at the depth of its own plane.
			Vector3 lp = m_arrow.transform.InverseTransformPoint(wp);
			m_arrow.transform.localPosition = new Vector3(lp.x, lp.y, 0.0f);
			ArrowLayer(31);
		}

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL27_02", Adv2.ETextWindowType.eCall));

		TalkWindowRemove();
		// ArrowRemove runs whether or not an arrow was created above.
		ArrowRemove();

		SetTutorialFlag("TutorialEventFreeMission", true);
	}

	//-- 探索
	private IEnumerator TutorialEventMultiplay()
	{
		if (GetTutorialFlag("TutorialEventMultiplay")) yield break;
		
		//-- 探索からマルチプレイ へ移動するのを待機
		yield return StartCoroutine(PointWait("MULTIPLAY_TOP"));
		
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL33_01", Adv2.ETextWindowType.eTalk));
		
		//-- プレイヤー名登録
		if (!GetTutorialFlag("TutorialEventPlayerName"))
		{
			// The name entry runs only if its own flag is unset, so a player who already entered a
			// name goes straight to the next message.
			yield return StartCoroutine(TutorialEventPlayerName());
		}
		
		//-- ピックアップイベントの説明
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL33_04", Adv2.ETextWindowType.eTalk));

		SetTutorialFlag("TutorialEventMultiplay", true);
	}
	
	//-- プレイヤー名登録
	private IEnumerator TutorialEventPlayerName()
	{
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL33_02", Adv2.ETextWindowType.eTalk));


		bool bWait = true;
		// The popup starts with the current user name; both callbacks only clear bWait, and the
		// entered text is not used here.
		PopupInput popup = PopupManager.Create<PopupInput>("PopupInput");
		popup.Init(BRARIVELApp.UserData.Name, 
		           text =>
		           {
			bWait = false;
		}
		,()=>
		           {
			bWait = false;
		});

		// Waits one frame at a time until either popup callback runs.
		while(bWait)
			yield return null;
		
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL33_03", Adv2.ETextWindowType.eTalk));

		// Set after the closing message whichever callback ended the popup.
		SetTutorialFlag("TutorialEventPlayerName", true);
	}

	//== チュートリアルステージ ぷち様ドロップ ==

	private IEnumerator Tutorial_BattleElements()
	{
                // m_bLimit stays true from here until the end of the guided sequence.
                m_bLimit = true;

                // BattleStartWait is started by name here, a form Unity lets StopCoroutine halt by
                // the same string.
                yield return StartCoroutine("BattleStartWait");

		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));

		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL36_01", false));    // アマテラス「神器使用のチュートリアル画面」

		// Three tips are opened in a row with a single TipsClose at the end, before the last
		// message.
		yield return StartCoroutine(TipsOpen("tutorial_25_01"));    // 神器アイコン指差し

		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL36_02", false));    // アマテラス「要素解説」

		yield return StartCoroutine(TipsOpen("tutorial_25_02"));    // 対応要素色一覧

		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL36_03", false));    // アマテラス「要素解説2」

		yield return StartCoroutine(TipsOpen("tutorial_25_03"));    // ぷち様解説

		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL36_04", false));    // アマテラス「要素解説3」

		yield return StartCoroutine(TipsClose());
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL36_05", false));    // アマテラス「要素が一致ー判定敗北」
		BattleMain.IsPause = false;

		m_bLimit = false;
	}
	
	private IEnumerator Tutorial_BattleWeapon00()
	{
		m_bLimit = true;

		yield return StartCoroutine(BattleStartWait());

		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));

		// A weapon is placed at node (5, 2) before the battle pauses for the two messages.
		BattleMain.PlayerWeaponSummon(510011, new SNodePos(5, 2));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL15_01", false));    // アマテラス「落ちてやられる直前」
		
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL15_02", false));    // アマテラス「とっさの神器召喚」
		BattleMain.IsPause = false;
		
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		
		// Mask, node limit and arrow all target cell (4, 2), so the summon can only start there;
		// the arrow goes on layer 31 above the mask.
		ShowMaskImage("tutorial_black_01");
		NodeLimitCreate(null);
		NodeLimitAdd(4, 2);
		ArrowCreate("operate_root", GetBattleGridPotion(4, 2), Vector3.zero, "タップ");
		ArrowLayer(31);
		
		yield return StartCoroutine(PointWait("BATTLE_SUMMON_START"));
		
		HideMaskImage();
		
		// Once the summon starts, the mask, node limit and arrow are cleared and btn_close_recall
		// is disabled.
		SetUIButtonEnable(false, "btn_close_recall");
		NodeLimitRemove();
		ArrowRemove();

		yield return StartCoroutine(PointWait("BATTLE_SUMMON_END"));

		// SummonStepEnd is called only after the summon-end point, then m_bLimit is released for
		// the free part of the battle.
		BattleMain.SummonStepEnd();

		m_bLimit = false;

		// バトルの攻撃終了
		yield return StartCoroutine(PointWait("BATTLE_RESULT"));
		// Paused at the result point so the closing dialogue and tip play before play continues.
		BattleMain.IsPause = true;

		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_00", false));    // 白ずきん「どうやら、勝てたみたいだね。うん。」
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_01", false));    // 白ずきん「この情報は──」
		
		yield return StartCoroutine(TipsOpen("tutorial_26_01"));    // 情報チップ解説
		
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_02", false));    // 白ずきん「さて、それじゃ──」
		
		yield return StartCoroutine(TipsClose());
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_03", false));    // ぷち様「お腹が減ったゾ(・ω・｀三´・ω・)」
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_04", false));    // 白ずきん「ぷち様」
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL15_05_05", false));    // 白ずきん「それじゃ、私が戻ってから──」
		BattleMain.IsPause = false;
	}
	
	private IEnumerator Tutorial_BattleWeapon01()
	{
		m_bLimit = true;
		
		yield return StartCoroutine(BattleStartWait());
		
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		
		// Four weapons are placed on nodes (4, 0) to (4, 3) before the pause.
		BattleMain.PlayerWeaponSummon(550011, new SNodePos(4, 0));
		BattleMain.PlayerWeaponSummon(550011, new SNodePos(4, 1));
		BattleMain.PlayerWeaponSummon(550011, new SNodePos(4, 2));
		BattleMain.PlayerWeaponSummon(550011, new SNodePos(4, 3));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL37_01", false));    // アマテラス「進軍を指示」		
		BattleMain.IsPause = false;
		
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		
		// Same guided-summon pattern as Tutorial_BattleWeapon00, with the mask, node limit and
		// arrow on cell (5, 4).
		ShowMaskImage("tutorial_black_124");
		NodeLimitCreate(null);
		NodeLimitAdd(5, 4);
		ArrowCreate("operate_root", GetBattleGridPotion(5, 4), Vector3.zero, "タップ");
		ArrowLayer(31);
		
		yield return StartCoroutine(PointWait("BATTLE_SUMMON_START"));
		
		HideMaskImage();
		
		SetUIButtonEnable(false, "btn_close_recall");
		NodeLimitRemove();
		ArrowRemove();
		
		yield return StartCoroutine(PointWait("BATTLE_SUMMON_END"));
		
		BattleMain.SummonStepEnd();
		
		m_bLimit = false;
		
		// プレイヤーターン行動前
		yield return StartCoroutine(PointWait("BATTLE_PLAYER_TURN_MOVE"));
		// Paused just before the player's turn moves so the message is read before any action.
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL37_02", false));    // 白ずきん「では、攻撃する味方を選択」
		BattleMain.IsPause = false;
		
		// バトルの攻撃終了
		yield return StartCoroutine(PointWait("BATTLE_RESULT"));
		BattleMain.IsPause = true;
		
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL37_03", false));    // 白ずきん「そして、攻撃した後──」
		
		yield return StartCoroutine(TipsOpen("tutorial_27_01"));
		
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL37_04", false));
		
		yield return StartCoroutine(TipsClose());
		
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL37_05", false));    // 白ずきん「国がなくなったんだ。あとで──」
		BattleMain.IsPause = false;
	}
	
	private IEnumerator Tutorial_BattleWeapon02()
	{
		m_bLimit = true;
		
		yield return StartCoroutine(BattleStartWait());
		
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		
		BattleMain.PlayerWeaponSummon(540011, new SNodePos(4, 2));
		BattleMain.IsPause = true;
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000004", "TUTORIAL38_01", false));    // アマテラス「敵軍が近づいてきた──」
		BattleMain.IsPause = false;
		
		yield return StartCoroutine(PointWait("BATTLE_STEP_SUB_eTouchSummon"));
		
		// Same guided-summon pattern, confined to cell (6, 2).
		ShowMaskImage("tutorial_black_125");
		NodeLimitCreate(null);
		NodeLimitAdd(6, 2);
		ArrowCreate("operate_root", GetBattleGridPotion(6, 2), Vector3.zero, "タップ");
		ArrowLayer(31);
		
		yield return StartCoroutine(PointWait("BATTLE_SUMMON_START"));
		
		HideMaskImage();
		
		SetUIButtonEnable(false, "btn_close_recall");
		NodeLimitRemove();
		ArrowRemove();
		
		yield return StartCoroutine(PointWait("BATTLE_SUMMON_END"));
		
		BattleMain.SummonStepEnd();
		
		m_bLimit = false;
		
		// バトルの攻撃終了
		yield return StartCoroutine(PointWait("BATTLE_RESULT"));
		BattleMain.IsPause = true;

		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL38_02", false));
		
		// Two tips open in turn with one TipsClose after the last message, then the battle is
		// unpaused.
		yield return StartCoroutine(TipsOpen("tutorial_28_01"));
		
		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL38_05", false));
		
		yield return StartCoroutine(TipsOpen("tutorial_28_02"));

		yield return StartCoroutine(BattleTalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL38_06", false));
		yield return StartCoroutine(TipsClose());
		BattleMain.IsPause = false;
	}
	#endregion
}
