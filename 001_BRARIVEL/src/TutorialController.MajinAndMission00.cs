/*
 * Runs scripted tutorial sequences as Unity coroutines for raising a demon, editing a deck,
 * evolving a demon and playing the first mission. Most steps follow one pattern: disable all
 * buttons with SetUIButtonEnable(false), enable only the target control, point at it with
 * ArrowCreate or a swipe guide, and suspend in PointWait until the named point is reported. After
 * that the arrow is removed and buttons are disabled again. Talk windows and tips panels run
 * between steps by yielding on their coroutines. Targets in scrolling lists are found at run time
 * by scanning FindObjectsOfType results for a matching CN or Index. IsPlaying or m_bPlaying is
 * raised while a sequence holds control and cleared once HOME_TOP is reached.
 */
using UnityEngine;
using System.Collections;
using System;

//-------------------------------------------------------
// <summary>
// チュートリアルでコントロールを任せるクラス
// </summary>
// <remarks>
// 基本的にポイントに来るまで待つ
// 各シーンコントローラから処理をトレースする
// </remarks>
//-------------------------------------------------------
public partial class TutorialController : UIBase
{
	#region ポイント復帰チュートリアルの実装
	private IEnumerator Tutorial_MajinBuildup()
	{
		// 一個もレベルが上がってないことをチェック

		foreach(BRARIVEL.DemonData data in BRARIVELApp.InventoryData.DemonList)
		{
			// Any demon with nonzero Exp ends the coroutine before any lock or hook is set up, so
			// nothing changes on screen. An empty DemonList passes the check and the tutorial
			// runs.
			if(data.Exp != 0)	// レベルが上がっていたらチュートリアル対象外
			{
				yield break;
			}
		}


		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
		TutorialHomeIconManager.SetNextPoint("Btn_06");
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Majin, false);	// ホームの魔神解放
		// The hook ignores every scene name except "majin_top", returning false for them. For that
		// name it raises IsPlaying and starts tuto_mission7 before returning true, so the flag is
		// set at scene change rather than at a later step.
		SceneChanger.OnChangeInterruptEvent = delegate(string name)
		{
			if(name.Equals("majin_top") == false)
			{
				return false;
			}

			IsPlaying = true;

			MissionStart("tuto_mission7");

			return true;
		};

		yield return StartCoroutine(PointWait("MAJIN_BUILDUP_TOP"));


		// 別の魔神の育成を促される
		SetUIButtonEnable(false);

		{
			// Select mode with IsEnabled false keeps the decide button visible but inert while the
			// talk window plays.
			MajinDecideButtonSet comp = this.FindObjectFromName<MajinDecideButtonSet>();
			comp.SetMode(MajinDecideButtonSet.Mode.Select);
			comp.IsEnabled = false;
		}

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_03"));
		TalkWindowRemove();


		// 第６魔神を選択して準拠状態に
		foreach(Majin_ListItem_Majin comp in FindObjectsOfType(typeof(Majin_ListItem_Majin)))
		{
			// Only the first list item whose DemonData.CN is 701 gets the arrow and is enabled. If
			// none matches, no arrow appears, but PointWait below still waits for a tap.
			if(comp.DemonData.CN != 701)
			{
				continue;
			}

			ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");

			// The arrow is created on the controller's own object at zero offset, and a
			// TutorialArrowLink bound to the list item's transform is added to it.
			m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(comp.transform);

			SetUIButtonEnable(comp.gameObject, true);

			break;
		}

		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();
		SetUIButtonEnable(false);


		// 育成状態を開始して、育成素材魔神のどれかを選択状態にさせる
		ArrowCreate("Btn_sentaku", Vector3.zero, new Vector3(0f, 0f, 60f), "タップ");

		{
			MajinDecideButtonSet comp = this.FindObjectFromName<MajinDecideButtonSet>();
			comp.SetMode(MajinDecideButtonSet.Mode.Select);
			comp.IsEnabled = true;
		}

		yield return StartCoroutine(PointWait("MAJIN_BUILDUP_PLAY"));

		ArrowRemove();


		// 素材を選択状態にさせる
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_04"));
		TalkWindowRemove();

		SetUIButtonEnable(false);

		{
			MajinDecideButtonSet comp = this.FindObjectFromName<MajinDecideButtonSet>();
			// Before material selection the button is switched to Enter mode but kept disabled, so
			// the player cannot confirm until the material taps are done.
			comp.SetMode(MajinDecideButtonSet.Mode.Enter);
			comp.IsEnabled = false;
		}


		foreach(Majin_ListItem_Material comp in FindObjectsOfType(typeof(Majin_ListItem_Material)))
		{
			// Materials already marked IsSelect are skipped. If the earlier tap left a material
			// selected, this pass and the two identical ones after it each move on to another
			// unselected material with CN 20301. With three such materials, the first, second and
			// third are pointed at in turn.
			if(comp.IsSelect)
			{
				continue;
			}

			if(comp.MaterialData.CN != 20301)
			{
				continue;
			}

			ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");

			m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(comp.transform);

			SetUIButtonEnable(comp.gameObject, true);

			Majin_ScrollView_Material scrollMatrial = this.FindObjectFromName<Majin_ScrollView_Material>();
			// The material scroll view is asked to frame the chosen item, because the arrow and
			// the enabled button are of no use if the item lies off screen.
			scrollMatrial.FrameInListItem(comp.gameObject);

			break;
		}

		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();
		SetUIButtonEnable(false);


		// 決定して育成するように仕向ける
		ArrowCreate("sprite_virtual", Vector3.zero, new Vector3(0f, 0f, 60f), string.Empty);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_05_01"));
		TalkWindowRemove();


		foreach(Majin_ListItem_Material comp in FindObjectsOfType(typeof(Majin_ListItem_Material)))
		{
			if(comp.IsSelect)
			{
				continue;
			}

			if(comp.MaterialData.CN != 20301)
			{
				continue;
			}

			ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");

			m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(comp.transform);

			SetUIButtonEnable(comp.gameObject, true);

			Majin_ScrollView_Material scrollMatrial = this.FindObjectFromName<Majin_ScrollView_Material>();
			scrollMatrial.FrameInListItem(comp.gameObject);

			break;
		}

		// The same MAJIN_LIST_ITEM_TAP point is reused for every list tap, so each wait only tells
		// that some enabled list item was tapped.
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();
		SetUIButtonEnable(false);


		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_05_02"));
		TalkWindowRemove();


		foreach(Majin_ListItem_Material comp in FindObjectsOfType(typeof(Majin_ListItem_Material)))
		{
			if(comp.IsSelect)
			{
				continue;
			}

			if(comp.MaterialData.CN != 20301)
			{
				continue;
			}

			ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");

			m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(comp.transform);

			SetUIButtonEnable(comp.gameObject, true);

			Majin_ScrollView_Material scrollMatrial = this.FindObjectFromName<Majin_ScrollView_Material>();
			scrollMatrial.FrameInListItem(comp.gameObject);

			break;
		}
		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();
		SetUIButtonEnable(false);


		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_05_03"));
		TalkWindowRemove();

		// 決定ボタンを肝いりで製作する
		ArrowCreate("Btn_Enter", Vector3.zero, new Vector3(0f, 0f, 60f), "タップ");

		{
			// Enter mode is now enabled, and the MAJIN_BUILDUP_PLAY wait below uses the same point
			// as the earlier Select step.
			MajinDecideButtonSet comp = this.FindObjectFromName<MajinDecideButtonSet>();
			comp.SetMode(MajinDecideButtonSet.Mode.Enter);
			comp.IsEnabled = true;
		}

		yield return StartCoroutine(PointWait("MAJIN_BUILDUP_PLAY"));
		ArrowRemove();
		SetUIButtonEnable(false);

		{
			// The button is put back to Select mode and disabled so it cannot fire again while the
			// confirmation popup is up.
			MajinDecideButtonSet comp = this.FindObjectFromName<MajinDecideButtonSet>();
			comp.SetMode(MajinDecideButtonSet.Mode.Select);
			comp.IsEnabled = false;
		}

		ArrowCreate("PGM_yes", Vector3.zero, new Vector3(0f, 0f, -50f), "タップ");
		ArrowLayer(31);
		// Only the button named PGM_yes is enabled, so the popup can be answered just with yes.
		SetUIButtonEnable(true, "PGM_yes");

		yield return StartCoroutine(PointWait("POPUP_TAP"));
		// The two popup points must arrive in this order. The closing talk starts only after
		// POPUP_MAJIN_TAP.
		yield return StartCoroutine(PointWait("POPUP_MAJIN_TAP"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL21_06"));
		TalkWindowRemove();



		// Jihen stays locked from the start of the sequence until here. It is unlocked before
		// tuto_mission8 starts and before waiting for the home screen.
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
		MissionStart("tuto_mission8");
		yield return StartCoroutine(PointWait("HOME_TOP"));

		IsPlaying = false;
	}

	private IEnumerator Tutorial_MajinDeckedit()
	{
		// The deck request with these three CN values is completed before any button lock or home
		// icon change.
		yield return StartCoroutine(ReqDeckEdit(new int[] {701, 901, 802}));

		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
		TutorialHomeIconManager.SetNextPoint("Btn_05");
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, false);	// ホームのデッキ編成解放

		yield return StartCoroutine(PointWait("DECKEDIT_TOP"));

		SetUIButtonEnable(false);

		// Unlike the buildup sequence, IsPlaying is raised here only after DECKEDIT_TOP is
		// reached.
		IsPlaying = true;

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_01"));
		TalkWindowRemove();

		// 一番上のデッキを選択状態にさせる
		this.FindObjectFromName<UIScrollView>("DeckScrollView").enabled = false;

		// Only the deck item with Index 1 gets an arrow, placed 110 units above it. The deck
		// scroll view was disabled just before this so the target stays in place.
		foreach(Deckedit_ListItem_TopDeck comp in FindObjectsOfType(typeof(Deckedit_ListItem_TopDeck)))
		{
			if(comp.Index != 1)
			{
				continue;
			}

			ArrowCreate(comp.gameObject, new Vector3(0f, 110f, 0f), new Vector3(0f, 0f, 90f), "タップ");

			SetUIButtonEnable(comp.gameObject, true);

			break;
		}

		yield return StartCoroutine(PointWait("DECKEDIT_EDIT"));

		SetUIButtonEnable(false);

		this.FindObjectFromName<UIScrollView>("Scroll View").enabled = false;

		// キャラ無しのデッキを選択状態にさせる

		CircleView.IsPause = true;
		// CircleView.IsPause stays true from the line above until it is cleared before returning
		// home. CenterIndex 3 fixes the carousel on one deck during the drag step.
		this.FindObjectFromName<CircleView>("ContainerDeck").CenterIndex = 3;

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_02"));
		TalkWindowRemove();



		// 第１魔神を所望のデッキに捧げる

		SwipeCreate("DragDropRoot", "スワイプ");

		// The swipe source is the first owned item holding demon data with CN 101. Entries with
		// null UnitData or non-demon data are skipped before DemonData is read.
		foreach(Deckedit_ListItem_EditOwn comp in FindObjectsOfType(typeof(Deckedit_ListItem_EditOwn)))
		{
			if(comp.UnitData == null)
			{
				continue;
			}
			
			if(comp.UnitData.IsDemonData == false)
			{
				continue;
			}

			if(comp.UnitData.DemonData.CN != 101)
			{
				continue;
			}
			
			SwipeAddPoint(comp.transform);

			SetUIButtonEnable(comp.gameObject, true);

			break;
		}


		// The swipe target is the deck slot with Index 4 that is not already IsSetting. It is
		// added after the source, so the swipe runs from the owned item to the slot.
		foreach(Deckedit_ListItem_EditDeck comp in FindObjectsOfType(typeof(Deckedit_ListItem_EditDeck)))
		{
			if(comp.IsSetting)
			{
				continue;
			}

			if(comp.Index != 4)
			{
				continue;
			}

			SwipeAddPoint(comp.transform);

			SetUIButtonEnable(comp.gameObject, true);

			SwipeIconCreate("icon_02", comp.gameObject, Vector3.zero, 10);

			break;
		}

		yield return StartCoroutine(PointWait("DECKEDIT_EDIT_DROP"));

		ArrowRemove();

		SwipeIconRemove();
		SetUIButtonEnable(false);

		// The talk window is left open here and through the next four messages, while arrows move
		// between the cost widgets and the slot. It is removed only after TUTORIAL09_07.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_03"));


		// GUIを使ってコストとかの説明
		ArrowCreate("PGM_Join", new Vector3(12f, 0f, 0f), Vector3.zero, string.Empty);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_04"));

		ArrowCreate("PGM_Cost", new Vector3(12f, 0f, 0f), Vector3.zero, string.Empty);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_05"));


		// リーダーの説明
		foreach(Deckedit_ListItem_EditDeck comp in FindObjectsOfType(typeof(Deckedit_ListItem_EditDeck)))
		{
			// The IsSetting filter is dropped here because slot 4 has just been filled. The arrow
			// sits 50 units to the left of the slot.
			if(comp.Index != 4)
			{
				continue;
			}

			ArrowCreate(this.gameObject, new Vector3(-50f, 0f, 0f), Vector3.zero, string.Empty);

			m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(comp.transform);

			break;
		}

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_06"));

		ArrowRemove();

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL09_07"));
		TalkWindowRemove();

		
		// 左のボタンを押して現状確定する
		ArrowCreate("Btn_ok", Vector3.zero, Vector3.zero, "タップ");
		SetUIButtonEnable(true, "Btn_ok");

		// Btn_ok returns to DECKEDIT_TOP, so the same point name used on entry is waited for
		// again.
		yield return StartCoroutine(PointWait("DECKEDIT_TOP"));

		SetUIButtonEnable(false);



		// ゴリ押しでホームに移行する
		ArrowCreate("Btn_home", Vector3.zero, new Vector3(0f, 0f, 180f), "タップ");
		SetUIButtonEnable(true, "Btn_home");

		// The carousel is unpaused, Deckedit is locked again and Jihen is unlocked before waiting
		// for the home screen.
		CircleView.IsPause = false;

		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Deckedit, true);
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
		yield return StartCoroutine(PointWait("HOME_TOP"));

		IsPlaying = false;
	}

	private IEnumerator Tutorial_MajinEvolution()
	{
		// 一体も進化してない場合のみ
		foreach(BRARIVEL.DemonData data in BRARIVELApp.InventoryData.DemonList)
		{
			// A single evolved demon skips the whole sequence. An empty list lets it run.
			if(data.IsEvolution == true)	// 一体でも進化していたらチュートリアル対象外
			{
				yield break;
			}
		}


		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, true);
		TutorialHomeIconManager.SetNextPoint("Btn_06");


		// Unlike the buildup sequence, no scene-change hook is installed, and the code waits for
		// MAJIN_TOP directly.
		yield return StartCoroutine(PointWait("MAJIN_TOP"));

		IsPlaying = true;

		SetUIButtonEnable(false);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_02"));
		TalkWindowRemove();


		//------------
		// ボタンを追う
		ArrowCreate("Btn_rearrange", Vector3.zero, new Vector3(0f, 0f, 120f), "タップ");
		SetUIButtonEnable(true, "Btn_rearrange");

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TOP"));

		//--------------
		// 進化させる魔神を選ばせる(第１魔神を強制)
		SetUIButtonEnable(false);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_03"));
		TalkWindowRemove();

		{
			Majin_ListItem_Majin majinComponet = null;

			foreach(Majin_ListItem_Majin comp in FindObjectsOfType(typeof(Majin_ListItem_Majin)))
			{
				if(comp.DemonData.CN != 101)
				{
					continue;
				}

				// Among items with CN 101 the one with the lowest ID wins. Because of >=, a tie
				// goes to the later item: IDs 12, 5, 5 pick 12, then the first 5, then the second
				// 5.
				if(majinComponet == null || majinComponet.DemonData.ID >= comp.DemonData.ID)
				{
					majinComponet = comp;
				}
			}

			// With no matching item, no arrow or button is set up, but the MAJIN_LIST_ITEM_TAP
			// wait below still runs.
			if(majinComponet != null)
			{
				ArrowCreate(this.gameObject, Vector3.zero, Vector3.zero, "タップ");

				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(majinComponet.transform);

				SetUIButtonEnable(majinComponet.gameObject, true);
			}
		}

		yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

		ArrowRemove();
		SetUIButtonEnable(false);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_01"));

		// Each tips panel stays open for exactly one talk message and is closed before the next
		// panel opens.
		yield return StartCoroutine(TipsOpen("tutorial_22_02"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_02"));
		yield return StartCoroutine(TipsClose());

		yield return StartCoroutine(TipsOpen("tutorial_22_03"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_03"));
		yield return StartCoroutine(TipsClose());

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_04_04"));
		TalkWindowRemove();




		//----------
		// 決定を実行する
		ArrowCreate("Btn_sentaku", Vector3.zero, new Vector3(0f, 0f, 60f), "タップ");

		{
			MajinDecideButtonSet comp = this.FindObjectFromName<MajinDecideButtonSet>();
			comp.SetMode(MajinDecideButtonSet.Mode.Select);
			comp.IsEnabled = true;
		}

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TAP_EXEC"));

		ArrowRemove();

		// Waiting one frame lets the screen reached at MAJIN_EVOLUTION_TAP_EXEC update before its
		// buttons are disabled.
		yield return null;


		//----------
		// 進化素材を選択を促す
		SetUIButtonEnable(false);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_05_01"));

		yield return StartCoroutine(TipsOpen("tutorial_22_04"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_05_02"));
		yield return StartCoroutine(TipsClose());

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_05_03"));
		TalkWindowRemove();


		// ３つ進化系統の一番左のを進化素材とするように促す
		foreach(MajinEvolutionTree_ListItem comp in FindObjectsOfType(typeof(MajinEvolutionTree_ListItem)))
		{
			// Only the tree item whose DemonPartsData.CN is 120001013 is enabled.
			if(comp.DemonPartsData.CN != 120001013)
			{
				continue;
			}

			ArrowCreate(comp.gameObject, Vector3.zero, new Vector3(0f, 0f, -120f), "タップ");

			SetUIButtonEnable(comp.gameObject, true);

			break;
		}

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TAP_TREE_ICON"));

		ArrowRemove();
		SetUIButtonEnable(false);


		// 進化素材にアニメーションをしつこく訴えていく

		foreach(MajinEvolutionTree_ListItem_Material comp in FindObjectsOfType(typeof(MajinEvolutionTree_ListItem_Material)))
		{
			// Only the first material item found gets a label-less arrow, 72 units below it. It is
			// removed after a fixed three-second wait, not after a tap.
			ArrowCreate(comp.gameObject, new Vector3(0f, -72f, 0f), new Vector3(0f, 0f, 0f), string.Empty);

			break;
		}

		yield return new WaitForSeconds(3f);

		ArrowRemove();






		// 第１魔神 and 進化素材を選択させる
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_06"));
		TalkWindowRemove();


		// 進化素材選択
		ArrowCreate("Btn_Sentaku", Vector3.zero, new Vector3(0f, 0f, 60f), "タップ");
		SetUIButtonEnable(true, "Btn_Sentaku");

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TAP_MATERIAL_SELECT"));
		ArrowRemove();
		SetUIButtonEnable(false);

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_60"));
		TalkWindowRemove();

		
		// 第１魔神を選択状態にさせる
		{
			// If GetListItemEvolutionMaterial returns null, this step skips both the arrow and its
			// wait, unlike the other list steps.
			GameObject obj = GetListItemEvolutionMaterial();

			if(obj != null)
			{
				ArrowCreate(this.gameObject, new Vector3(-25f, 0f, 0f), new Vector3(0f, 0f, 90f), "タップ");

				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(obj.transform);

				SetUIButtonEnable(obj.gameObject, true);

				yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

				ArrowRemove();
				SetUIButtonEnable(false);
			}
		}


		// 第１魔神をもう一度選択状態にさせる（Arrow を使って）
		{
			// The lookup is repeated, so the second pick reflects the state left by the first tap:
			// grids with a SelectItem and items marked IsUsed are passed over.
			GameObject obj = GetListItemEvolutionMaterial();

			if(obj != null)
			{
				ArrowCreate(this.gameObject, new Vector3(-25f, 0f, 0f), new Vector3(0f, 0f, 90f), "タップ");

				m_arrow.AddComponent<TutorialArrowLink>().SetLinkTransform(obj.transform);

				SetUIButtonEnable(obj.gameObject, true);

				yield return StartCoroutine(PointWait("MAJIN_LIST_ITEM_TAP"));

				ArrowRemove();
				SetUIButtonEnable(false);
			}
		}

		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_07"));
		TalkWindowRemove();

		ArrowCreate("PGM_select_button", Vector3.zero, new Vector3(0f, 0f, 60f), "タップ");
		SetUIButtonEnable(true, "PGM_select_button");

		yield return StartCoroutine(PointWait("MAJIN_EVOLUTION_TAP"));

		ArrowRemove();
		SetUIButtonEnable(false);


		//----------
		// 進化するようにはやしたてる
		ArrowCreate("PGM_yes", Vector3.zero, Vector3.zero, "タップ");
		SetUIButtonEnable(true, "PGM_yes");

		yield return StartCoroutine(PointWait("POPUP_TAP"));

		// はい を押した後
		yield return StartCoroutine(PointWait("POPUP_MAJIN_TAP"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000012", "TUTORIAL22_08"));
		TalkWindowRemove();


		//-------------
		// ホームに戻る
		TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Jihen, false);
		// Unlike the deck sequence, the scene change to home is made directly instead of asking
		// the player to press a home button.
		Scenes.Change(ESceneID.eHOME);
		yield return StartCoroutine(PointWait("HOME_TOP"));

		IsPlaying = false;
	}


	// 魔神進化素材格子を取得する
	private GameObject GetScrollViewEvolutionMaterial()
	{
		// Returns the last MaterialSelect grid in the FindObjectsOfType array whose SelectItem is
		// null, since the loop never breaks. Returns null when every grid already has a selection
		// or none exist.
		GameObject ret = null;

		foreach(MajinEvolutionTree_ScrollView_MaterialSelect comp in FindObjectsOfType(typeof(MajinEvolutionTree_ScrollView_MaterialSelect)))
		{
			if(comp.SelectItem != null)	// 選択済みの格子は除外
			{
				continue;
			}

			ret = comp.gameObject;
		}

		return ret;
	}

	// 魔神進化素材のListItem を取得する
	private GameObject GetListItemEvolutionMaterial()
	{
		GameObject ret = null;

		// 格子
		GameObject gridRoot = GetScrollViewEvolutionMaterial();

		if(gridRoot == null)
		{
			return ret;
		}

		// 格子の子供(ListItem)
		foreach(MajinEvolutionTree_ListItem_MaterialSelect comp in gridRoot.GetComponentsInChildren<MajinEvolutionTree_ListItem_MaterialSelect>())
		{
			// The first child that is not used and holds demon parts data is returned. A null
			// EvolutionItemData is skipped before IsDemonPartsData is read.
			if(comp.IsUsed == true)
			{
				continue;
			}

			if(comp.EvolutionItemData == null)
			{
				continue;
			}

			if(comp.EvolutionItemData.IsDemonPartsData == false)
			{
				continue;
			}

			ret = comp.gameObject;
			break;
		}

		return ret;
	}
	#endregion

	#region ミッションチュートリアルの実装
	private IEnumerator Tutorial_Mission00()
	{
		// A quest for CN 1 with CLEAR above zero skips the tutorial. If the cache has no such
		// quest, the tutorial runs.
		BRARIVEL.Net.ResQuest.Quest quest = BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.GetDataFromCN(1);
		if(quest != null)
		{
			if(quest.CLEAR > 0)
			{
				yield break;
			}
		}


		// This sequence sets m_bPlaying directly rather than IsPlaying.
		m_bPlaying = true;

		MissionStart(1);

		// スタートまで
		yield return StartCoroutine(PointWait("MISSION_START"));


		//----
		if(GetSection() <= 2)
		{
			// GetSection is read again before each block, so a section that advances during one
			// block changes the next check. For example, section 3 skips this block but runs
			// Mission00_02 and Battle01, section 5 runs only Battle02, and section 7 runs neither
			// battle; the deck request and final waits always run.
			yield return StartCoroutine("Tutorial_Mission00_01");
		}
		
		if(GetSection() <= 3)
		{
			yield return StartCoroutine("Tutorial_Mission00_02");
		}

		if(GetSection() <= 3)
		{
			// The string overload passes "Tutorial_Mission00_Battle01" as the single argument to
			// BattleTutorialStart.
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_Mission00_Battle01");
		}

		
		//----
		// デッキ編成
		yield return StartCoroutine(ReqDeckEdit(new int[]{701, 901}));

		
		//----
		if(GetSection() <= 6)
		{
			yield return StartCoroutine("BattleTutorialStart", "Tutorial_Mission00_Battle02");
		}
		

		//----
		// クエストが終わるまで
		yield return StartCoroutine(PointWait("MISSION_END"));

		yield return StartCoroutine(PointWait("HOME_TOP"));

		m_bPlaying = false;
	}




	// ジオグリフ(アドベンチャー)
	private IEnumerator Tutorial_Mission00_01()
	{
		yield return StartCoroutine(PointWait("ADV_ICON_ACTIVE"));

		// Each message uses the eCall window type. The arrow created before each message points at
		// the icon the message refers to.
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL00_01", Adv2.ETextWindowType.eCall));

		ArrowCreate(FindObjectAdvIcon("adv_target_icon_01"), new Vector3(-28f, -18f, 0f), new Vector3(0f, 0f, 120f), string.Empty);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL00_02", Adv2.ETextWindowType.eCall));

		ArrowCreate(FindObjectAdvIcon("adv_target_icon_03"), new Vector3(-28f, -18f, 0f), new Vector3(0f, 0f, 120f), string.Empty);
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL00_03", Adv2.ETextWindowType.eCall));

		TalkWindowRemove();
		// The talk window and the last arrow are removed together once the third message ends.
		ArrowRemove();
	}

	// インベントリ
	private IEnumerator Tutorial_Mission00_02()
	{
		yield return StartCoroutine(PointWait("ADV_COMMAND_clock"));


		// クロックが０だったらイベントが起こって邪魔される場合がある
		yield return null;


		// The clock button is polled once per frame until it exists. If it never appears, this
		// loop keeps yielding and the sequence never moves on.
		while(true)
		{
			Transform trans = this.FindObjectFromName<Transform>("btn_adv_clock");
			if(trans == null)
			{
				yield return null;
				continue;
			}

			ArrowCreate(trans.gameObject, new Vector3(-58f, 20f, 0f), new Vector3(0f, 0f, 40f), "タップ");

			break;
		}


		yield return StartCoroutine(PointWait("ADV_TAP_CLOCK"));

		ArrowRemove();

		yield return StartCoroutine(PointWait("ADV_DISP_DENSAKU_END"));
		yield return StartCoroutine(TalkWindowUpdateMessageAll("CAST_NAME_00000001", "TUTORIAL53_02", Adv2.ETextWindowType.eCall));
		TalkWindowRemove();

		// "(Clone)" is the suffix Unity adds to instantiated object names, so the arrow looks up
		// the spawned copy.
		ArrowCreate("btn_majin_03(Clone)", new Vector3(20f, -20f, 0f), new Vector3(0f, 0f, -138f), "タップ");

		yield return StartCoroutine(PointWait("ADV_TAP_ICON"));

		ArrowRemove();

	}
	#endregion
}
