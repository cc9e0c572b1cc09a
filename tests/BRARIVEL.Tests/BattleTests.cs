using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BRARIVEL.Net;
using UnityEngine;
using Xunit;
using SM = SpecialMission.Map;
using static Game;

[Collection("Engine")]
public class BattleTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

	// Login as Title_Screen's start-up, to its bundle file list and the boot bundle System/AttackManager (the attack ranges
	// the pieces name), before which the start-up lists the demons and weapons.
	static Game Boot(System.Action<GameServer> data = null)
	{
		Game game = new Game();
		game.Server.State["newUser"]["TUTORIAL"] = JsonNode.Parse("[{\"CN\":2,\"CLEAR_COUNT\":1}]");  // past the opening mission: the start's Imp, not the tutorial's units
		data?.Invoke(game.Server);
		Title_Screen title = game.Login();
		Assert.True(game.Step(title, "DownloadAssetBundleFileList"));
		Assert.True(game.Step(title, "AssetManagerBoot", "System/AttackManager"));
		Assert.True(game.Send(new ReqInventoryListDemon(), new ReqInventoryListWeapon()));
		return game;
	}

	// The quest and section started as MissionManager does, the battle chosen as ScriptBattle does.
	static void StartSection(Game game, int quest, int battle)
	{
		GameStateManager.Mission = new MissionInfo();
		GameStateManager.Mission.SetFrom(quest);
		Assert.True(game.Send(new ReqQuestQuestStart { QUEST_CN = quest }));
		Assert.True((bool)game.Do(MissionManager.NetSectionStart()));
		GameStateManager.Mission.State = MissionInfo.EState.eStarted;
		GameStateManager.BattleSetUp = battle;
	}

	// The quest and section are started as MissionManager does, the battle chosen as ScriptBattle does, then the scene
	// changes; Battle_Screen_Prefab opens with its win conditions.
	static BattleMain EnterBattle(Game game, int quest, int battle)
	{
		StartSection(game, quest, battle);
		Scenes.Change(ESceneID.eBATTLE);
		Assert.True(game.Run(() => BattleMain.GetInst() != null && !SceneChanger.Instance.IsExec));
		return BattleMain.GetInst();
	}

	// The quest and section started as MissionManager does and the story's battle command (ScriptBattle) taken to the deck's
	// sortie, whose button and confirmation open the battle.
	static BattleMain Sortie(Game game, int quest, int battle)
	{
		StartSection(game, quest, battle);
		Deckedit_Scene.GoSortie();
		Assert.True(game.Run(() => Settled("deckedit")));
		game.Wait(1);
		game.Tap("Btn_sortile");
		game.Tap("btn_yes");
		Assert.True(game.Run(() => BattleMain.GetInst() != null && !SceneChanger.Instance.IsExec));
		return BattleMain.GetInst();
	}

	// Closes the win conditions and waits for the summon phase, with the enemy's majin on the grid.
	static BattleMajin Summoned(Game game, BattleMain main)
	{
		game.Tap("Btn_popup_ok");
		Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
		return ((LinkedList<BattleMajin>)Get(main, "m_enemyMajins")).Single();
	}

	// Quest 1's battle (battle 1: hold out 2 rounds) opened by the sortie and fought by taps: the win conditions closed, the summon ended with the
	// OK button and its confirmation, the player's turn ended on its notice; the enemy moves in its half. At round 2 the
	// battle is won: quest/BattleFinish and quest/SectionFinish are sent, the result shows, and its taps (gauge, drops, out)
	// leave the battle.
	[Fact]
	public void J12_BattleIsFoughtByTapsToItsWinAndTheFinishIsSent()
	{
		using (Game game = Boot())
		{
			BattleMain main = Sortie(game, 1, 1);
			Assert.Equal(new[] { "quest/QuestStart", "quest/SectionStart", "quest/BattleStart" }, game.Server.Requests.Skip(game.Server.Requests.Count - 3));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"][0]["SECTION"][0]["BATTLE"][0]["CHAL"]);
			Assert.True(game.Run(() => main.m_uiMng.m_objPopup.gameObject.activeInHierarchy));
			Assert.Contains("Lab_text \"【勝利条件】", game.Show());
			BattleMajin enemy = Summoned(game, main);
			Assert.Equal(new SNodePos(2, 1), enemy.NodePos);

			game.Tap("Btn_ok");
			Assert.Contains("Lab_text \"End your summons?\"", game.Show());
			game.Tap("Btn_yes");
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eResult && Object.FindObjectOfType<BattleResultUIManager>() != null));
			Assert.True(enemy.NodePos.column > 2);
			Assert.Equal(2, main.Round);
			Assert.Contains("Btn_result [button]", game.Show());
			Assert.Equal(new[] { "quest/BattleFinish", "quest/SectionFinish" }, game.Server.Requests.Skip(game.Server.Requests.Count - 2));

			Assert.True(game.Run(() => main == null || !Touch.Tap("Btn_result", 1) && false));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"][0]["SECTION"][0]["BATTLE"][0]["CLEAR"]);
			Assert.Equal(20, NetworkManager.ResponseCache.USER.STATUS.RANK_EXP);
			Assert.False(GameStateManager.Mission.IsSectionStarted);
		}
	}

	// Waits for the 3D cut-in of a summon or an attack; a press on the screen skips it (the demon's model is art that the
	// bundles don't hold, so it would wait for that tap).
	static void SkipCutIn(Game game, BattleMain main)
	{
		Assert.True(game.Run(() => (bool)Get(main, "m_isStaging")));
		game.Wait(1);
		game.Press();
	}

	static bool PlayerMoves(BattleMain main) => main.m_mainStep == Battle.EMainStep.eBattle && (int)Get(main, "m_subStep") == 11 && ((BattleController)Get(main, "m_curCtrl")).m_controlType == EControlType.eManual;

	// Quest 2's battle 2 (won by defeating the enemy; its demon weakened to 10 HP) from the sortie, fought by drags on the
	// board: a finger held on an empty node of the player's half and drawn to the next opens the summon list, whose summon
	// button calls the deck's Imp there; the enemy walks up to (4,1); a drag takes the Imp round to (3,1), which has the
	// enemy in its range: it attacks and defeats it. The win sends quest/BattleFinish, the result shows, and its taps leave
	// the battle with the battle cleared on the server.
	[Fact]
	public void J12_BattleIsWonByDragsThatSummonMoveAndAttack()
	{
		using (Game game = Boot(server => { server.Master["QUEST"]["LIST"][1].AsObject().Remove("UNLOCK_CN"); server.Master["BATTLE"]["LIST"][1]["DEMON"][0]["HP"] = 10; }))
		{
			BattleMain main = Sortie(game, 2, 2);
			game.Tap("Btn_popup_ok");
			game.Tap("Btn_tutorial_ok");
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
			BattleMajin enemy = ((LinkedList<BattleMajin>)Get(main, "m_enemyMajins")).Single();

			game.Drag("Node_21", "Node_20");
			Assert.Contains("Lab_name \"Imp\"", game.Show());
			game.Tap("btn_recall");
			SkipCutIn(game, main);
			LinkedList<BattleMajin> mine = (LinkedList<BattleMajin>)Get(main, "m_playerMajins");
			Assert.True(game.Run(() => mine.Count == 1));
			BattleMajin imp = mine.Single();
			Assert.Equal(new SNodePos(4, 2), imp.NodePos);
			Assert.Same(imp, main.m_gridMng.GetGridNode(4, 2).Majin);

			Assert.True(game.Run(() => PlayerMoves(main)));
			Assert.Equal(new SNodePos(4, 1), enemy.NodePos);
			Assert.Null(Touch.Run("drag Node_20 Node_19 Node_11"));
			Assert.Equal(new SNodePos(3, 1), imp.NodePos);
			SkipCutIn(game, main);
			Assert.True(game.Run(() => enemy.HP == 0));
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eResult && Object.FindObjectOfType<BattleResultUIManager>() != null));
			Assert.Contains("Btn_result [button]", game.Show());
			Assert.Equal(new[] { "quest/BattleFinish", "quest/SectionFinish" }, game.Server.Requests.Skip(game.Server.Requests.Count - 2));

			Assert.True(game.Run(() => main == null || !Touch.Tap("Btn_result", 1) && false));
			Assert.True(game.Run(() => Settled("stage")));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 2)["SECTION"][0]["BATTLE"][1]["CLEAR"]);
		}
	}

	// Continue after a loss: battle 2 with a strong enemy (ATK 999). The Imp is summoned by a drag at (4,0), beside the
	// row the enemy walks along; the enemy stops at (4,1), strikes it down and the player has no demon left: the loss shows
	// the continue popup (the first continue's tutorial already taken), whose yes spends the continue item
	// (quest/BattleContinue) and revives the Imp; the battle goes on with the next round's summon phase.
	[Fact]
	public void J12_LossIsContinuedByTheContinuePopup()
	{
		using (Game game = Boot(server => { server.Master["QUEST"]["LIST"][1].AsObject().Remove("UNLOCK_CN"); server.Master["BATTLE"]["LIST"][1]["DEMON"][0]["ATK"] = 999; }))
		{
			Assert.True(game.Send(new ReqTutorialRegist { CN = (int)BRARIVEL.TutorialDefine.FirstBattleContinue }));
			BattleMain main = Sortie(game, 2, 2);
			game.Tap("Btn_popup_ok");
			game.Tap("Btn_tutorial_ok");
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
			game.Drag("Node_05", "Node_04");
			game.Tap("btn_recall");
			SkipCutIn(game, main);
			LinkedList<BattleMajin> mine = (LinkedList<BattleMajin>)Get(main, "m_playerMajins");
			Assert.True(game.Run(() => mine.Count == 1));
			BattleMajin imp = mine.Single();
			Assert.True(game.Run(() => { if ((bool)Get(main, "m_isStaging")) Touch.Press(); return imp.HP == 0; }));
			Assert.Equal(new SNodePos(4, 1), ((LinkedList<BattleMajin>)Get(main, "m_enemyMajins")).Single().NodePos);
			Assert.True(game.Run(() => main.m_uiMng.m_continueYNPopup.gameObject.activeInHierarchy));
			Assert.Equal(Battle.EMainStep.eResult, main.m_mainStep);
			Assert.Contains("Btn_continue_yes [button]", game.Show());
			int items = (int)game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 10001)["COUNT"];

			game.Tap("Btn_continue_yes");
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
			Assert.Equal("quest/BattleContinue", game.Server.Requests.Last());
			Assert.Equal(items - 1, (int)game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 10001)["COUNT"]);
			Assert.Equal(2, main.Round);
			game.Drag("Node_06", "Node_05");
			Assert.Contains("btn_recall [button]", game.Show());
		}
	}

	// Giving up from the pause menu: its retire button and the confirmation send quest/BattleGiveUp and go home.
	[Fact]
	public void J12_PauseMenuGivesUpTheBattle()
	{
		using (Game game = Boot())
		{
			BattleMain main = EnterBattle(game, 1, 1);
			Summoned(game, main);
			game.Tap("Btn_menu");
			Assert.True(main.m_uiMng.m_uiPause.IsPause());
			game.Tap("btn_ok");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Settled("home")));
			Assert.Contains("quest/BattleGiveUp", game.Server.Requests);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	// The pieces of the battle's own majin prefab (BattleMain.m_majinPrefab) with the enemy's and the player's first demon.
	static BattleMajin Piece(BattleMain main, Battle.ESummonerType side, Majin data)
	{
		BattleMajin m = Object.Instantiate(main.m_majinPrefab).GetComponent<BattleMajin>();
		Battle.MajinData btl = new Battle.MajinData { BaseData = data };
		btl.InitParam();
		m.SetMajinData(side, btl);
		return m;
	}

	static BattleMajin Player(BattleMain main) => Piece(main, Battle.ESummonerType.ePlayer, Majin.GetMajinDataByDemonData(BRARIVELApp.InventoryData.DemonList[0]));

	// A chase hit as the battle step eChase registers it (BattleMain.BattlePhase): the attacker's hit roll against the
	// target's avoid, its power, the target's armor (CalcDamage), GameDefine's element bonus of the wood attacker against
	// the target's element, and the charge rate on a critical hit.
	[Theory]
	[InlineData("EARTH", GameDefine.EHitState.eNormalHit, 20)]
	[InlineData("METAL", GameDefine.EHitState.eNormalHit, 13)]
	[InlineData("FIRE", GameDefine.EHitState.eNormalHit, 17)]
	[InlineData("EARTH", GameDefine.EHitState.eCriticalHit, 30)]
	public void J12_ChaseHitTakesArmorAndTheElementBonus(string element, GameDefine.EHitState state, int damage)
	{
		using (Game game = Boot(server => server.Master["BATTLE"]["LIST"][0]["DEMON"][0]["ELEMENTAL"] = new JsonObject { [element] = 1 }))
		{
			BattleMain main = EnterBattle(game, 1, 1);
			BattleMajin enemy = Summoned(game, main), player = Player(main);

			Assert.True(player.IsHitAttack(enemy.GetAvoid()));
			enemy.SetChaseDamage(player.GetPower(enemy, state), player, state);
			Assert.Equal(damage, ((List<int>)Get(enemy, "m_chaseDamageList")).Single());
		}
	}

	// The chase marker the forecast shows on a target (ChaseTargetEnable) is taken off again when it is turned off.
	[Fact]
	public void J12_ChaseMarkerIsShownAndTakenOff()
	{
		using (Game game = Boot())
		{
			BattleMajin enemy = Summoned(game, EnterBattle(game, 1, 1));
			enemy.ChaseTargetEnable(true, 1);
			Assert.NotNull(enemy.m_objChaseTarget);
			enemy.ChaseTargetEnable(false);
			Assert.Null(enemy.m_objChaseTarget);
		}
	}

	// The summon skill of the table (Data/Skill/SkillList: 2 "Attack up", +20 % for 3 turns) as BattleMain fires it and
	// updates the buffs; the turn-end count takes it off again. Sleep takes avoid to 1 and stops moving.
	[Fact]
	public void J12_SummonSkillBuffsAttackForItsTurnsAndSleepStopsTheTarget()
	{
		using (Game game = Boot(server => server.Master["BATTLE"]["LIST"][0]["DEMON"][0]["SKILL"] = new JsonArray(new JsonObject { ["CN"] = 2 })))
		{
			BattleMain main = EnterBattle(game, 1, 1);
			BattleMajin enemy = Summoned(game, main), player = Player(main);

			Assert.Equal(30, enemy.GetPower(player));
			enemy.SkillEffect(SkillBase.eTrigger.eSummon);
			main.UpdateAllMajinsBuff();
			Assert.Equal(36, enemy.GetPower(player));
			main.UpdateAllMajinBuffCount();
			main.UpdateAllMajinBuffCount();
			Assert.Equal(36, enemy.GetPower(player));
			main.UpdateAllMajinBuffCount();
			Assert.Equal(30, enemy.GetPower(player));

			Assert.Equal(15, enemy.GetAvoid());
			enemy.AddBuffData(new BuffData { m_buffKind = BuffData.eBuffKind.eCC, m_ccKind = BuffData.eCCKind.eSleep });
			Assert.Equal(1, enemy.GetAvoid());
			Assert.False(enemy.IsAction(BuffData.eCCCheckActionList.eMove));
		}
	}

	// A speed, immunity or aim debuff (Skill_BinshoDown, MenekiDown, MeichuDown: -POW1 %) lowers that stat, as attack and
	// defence debuffs do.
	[Fact]
	public void J12_DebuffLowersSpeedImmunityAndAim()
	{
		using (Game game = Boot())
		{
			BattleMajin enemy = Summoned(game, EnterBattle(game, 1, 1));
			enemy.AddBuffData(new BuffData { m_buffKind = BuffData.eBuffKind.eDebuff, m_buffStatus = new BuffStatus { m_fSpeedBonus = -0.2f, m_fImmunityBonus = -0.2f, m_fAimBonus = -0.2f } });
			Assert.Equal(12, enemy.GetAvoid());
			Assert.Equal(0.8f, enemy.BuffStatus.m_fImmunityBonus, 3);
			Assert.Equal(0.8f, enemy.BuffStatus.m_fAimBonus, 3);
		}
	}

	static BuffData Ailment(BuffData.eCCKind kind) => new BuffData { m_id = 10, m_buffKind = BuffData.eBuffKind.eCC, m_ccKind = kind };

	// A new ailment that overrides two held ones (petrify over seal and poison) takes the place of both and keeps the buff.
	[Fact]
	public void J12_NewAilmentReplacesEveryAilmentItOverrides()
	{
		using (Game game = Boot())
		{
			BattleMajin enemy = Summoned(game, EnterBattle(game, 1, 1));
			BuffData buff = new BuffData { m_buffKind = BuffData.eBuffKind.eBuff }, petrified = Ailment(BuffData.eCCKind.ePetrified);
			enemy.AddBuffData(Ailment(BuffData.eCCKind.eSeal));
			enemy.AddBuffData(Ailment(BuffData.eCCKind.ePoison));
			enemy.AddBuffData(buff);
			enemy.AddNextBuffData(petrified);
			enemy.UpdateNextBuffData();
			Assert.Equal(new[] { buff, petrified }, enemy.GetBuffDataList());
		}
	}

	// The ailment-cancel item of a damaged piece takes off every ailment, held or coming, side by side too, and keeps the buff.
	[Fact]
	public void J12_AilmentCancelItemTakesOffEveryAilment()
	{
		using (Game game = Boot())
		{
			BattleMajin enemy = Summoned(game, EnterBattle(game, 1, 1));
			BuffData buff = new BuffData { m_buffKind = BuffData.eBuffKind.eBuff };
			enemy.AddBuffData(Ailment(BuffData.eCCKind.eSeal));
			enemy.AddBuffData(Ailment(BuffData.eCCKind.ePoison));
			enemy.AddBuffData(buff);
			enemy.AddNextBuffData(Ailment(BuffData.eCCKind.eSleep));
			enemy.AddNextBuffData(Ailment(BuffData.eCCKind.eFear));
			enemy.ItemEffect = GameDefine.EItemEffectType.eCCCancel;
			enemy.m_prfItemSkillIcon = null;  // the stand-in's icon prefab has no BattleItemSkillIcon
			enemy.DamagedHadItemEffect();
			Assert.Equal(new[] { buff }, enemy.GetBuffDataList());
			Assert.Empty(enemy.GetNextAddBuffDataList());
		}
	}

	// An aim-up skill row (Skill_MeichuUp: +POW1 % for POW2 turns) raises aim until its turns run out.
	[Fact]
	public void J12_AimUpSkillRaisesAimForItsTurns()
	{
		using (Game game = Boot())
		{
			BattleMain main = EnterBattle(game, 1, 1);
			BattleMajin enemy = Summoned(game, main);
			SkillBase skill = new Skill_MeichuUp();
			skill.InitData(new SkillPack { kind = "MeichuUp", trigger = "eSummon", target = "eMine", area = "eNone", power = new[] { 20, 3, 0, 0, 0 }, efftype = "eSmall" });
			skill.SkillEffect(enemy);
			main.UpdateAllMajinsBuff();
			Assert.Equal(1.2f, enemy.BuffStatus.m_fAimBonus, 3);
			main.UpdateAllMajinBuffCount();
			main.UpdateAllMajinBuffCount();
			Assert.Equal(1.2f, enemy.BuffStatus.m_fAimBonus, 3);
			main.UpdateAllMajinBuffCount();
			Assert.Equal(1f, enemy.BuffStatus.m_fAimBonus, 3);
		}
	}

	// Turn order: each side acts fastest first (AddMajinListFastOrder) and the side speed that decides who opens a half
	// is the sum of its living majins' speeds (CalcSpeedMajins).
	[Fact]
	public void J12_TurnOrderPutsTheFasterFirstAndCountsOnlyTheLiving()
	{
		using (Game game = Boot())
		{
			BattleMain main = EnterBattle(game, 1, 1);
			BattleMajin enemy = Summoned(game, main), player = Player(main);
			LinkedList<BattleMajin> order = new LinkedList<BattleMajin>();
			Call(main, "AddMajinListFastOrder", order, player);
			Call(main, "AddMajinListFastOrder", order, enemy);
			Assert.Equal(new[] { enemy, player }, order);
			Assert.Equal(15 + player.MajinData.Speed, main.CalcSpeedMajins(order));
			enemy.HP = 0;
			Assert.Equal(player.MajinData.Speed, main.CalcSpeedMajins(order));
		}
	}

	// Without the continue item the server refuses quest/BattleContinue and the error step runs instead. Giving up sends
	// quest/BattleGiveUp and still ends the battle.
	[Fact]
	public void J12_ContinueFailsWithoutTheItemAndGiveUpEndsTheBattle()
	{
		using (Game game = Boot())
		{
			BattleMain main = EnterBattle(game, 1, 1);
			string done = null;
			game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 10001)["COUNT"] = 0;
			main.StartCoroutine((IEnumerator)Call(main, "OnContinue", (System.Action)(() => done = "continued"), (System.Action)(() => done = "refused")));
			Assert.Equal("No continue item.", game.TapServerPopup());
			Assert.True(game.Run(() => done != null));
			Assert.Equal("refused", done);

			game.Do(main.OnGameOver(null));
			Assert.Equal("quest/BattleGiveUp", game.Server.Requests.Last());
			Assert.True((bool)Get(main, "m_NetBattleFinished"));
		}
	}

	static IEnumerator Wait(Coroutine c) { yield return c; }

	// Runs one state of the special map's state machine on the map controller until it ends (or stops where it needs a prefab).
	static void State(Game game, SM.MainViewController map, string state) => game.Do(Wait(map.StartCoroutine((IEnumerator)Call(map, state))));

	// Waits for the special mission map with its HUD (View_HUD).
	static SM.MainViewController Map(Game game)
	{
		SM.MainViewController map = null;
		Assert.True(game.Run(() => (map = Object.FindObjectOfType<SM.MainViewController>()) != null && !SceneChanger.Instance.IsExec && Get(map, "hudVC") != null));
		return map;
	}

	// Starts quest 401 as Home does and opens its map, whose own states have run to the choice of a spot (where they wait).
	static SM.MainViewController StartMission(Game game)
	{
		MissionInfo mission = new MissionInfo();
		mission.SetFrom(401);
		Assert.True((bool)game.Do(APIHelper.ReqIndepQuestStart(401)));
		SM.Manager.GoSpecialMission(mission);
		SM.MainViewController map = Map(game);
		Assert.True(game.Run(() => game.Show().Contains("Lab_txt_center \"Choose a spot.\"")));
		return map;
	}

	// The map's route search over quest 401's map (start 1 to goal 4: 1-2-4 is 2 long, 1-3-4 is 4): the shortest way, around
	// an ignored spot or a hidden road, and none when every way is blocked.
	[Theory]
	[InlineData(new int[0], false, true, new[] { 1, 2, 4 })]
	[InlineData(new[] { 2 }, false, true, new[] { 1, 3, 4 })]
	[InlineData(new int[0], true, true, new[] { 1, 3, 4 })]
	[InlineData(new int[0], true, false, new[] { 1, 2, 4 })]
	[InlineData(new[] { 2, 3 }, false, true, new int[0])]
	public void J14_RouteSearchTakesTheShortestOpenWay(int[] ignore, bool hideRoad, bool checkVisible, int[] route)
	{
		GameStateManager.IsSpecialMission = true;
		CoopMapData map = new CoopMapData();
		map.Init(LitJson.JsonMapper.ToObject<BRARIVEL.Net.Master.MstQuest.Map>(new GameServer().Master["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 401)["MAP"].ToJsonString()));
		GameStateManager.IsSpecialMission = false;
		if (hideRoad) map.GetRoadWithSpotId(1, 2).SetVisible(false);
		Assert.Equal(route, map.SearchRoute(1, 4, ignore.ToList(), checkVisible));
	}

	// A zero-length road on the shortest way (walked at no cost on a special mission's map): the walk takes it and ends.
	[Fact]
	public void J14_RouteSearchTakesAZeroLengthRoad()
	{
		GameStateManager.IsSpecialMission = true;
		try
		{
			CoopMapData map = new CoopMapData();
			map.Init(LitJson.JsonMapper.ToObject<BRARIVEL.Net.Master.MstQuest.Map>(new GameServer().Master["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 401)["MAP"].ToJsonString()));
			map.GetRoadWithSpotId(1, 2).Road.LENGTH = 0;
			var search = System.Threading.Tasks.Task.Run(() => map.SearchRoute(1, 4));
			Assert.True(search.Wait(5000));
			Assert.Equal(new[] { 1, 2, 4 }, search.Result);
		}
		finally
		{
			GameStateManager.IsSpecialMission = false;
		}
	}

	// Error paths: a location that is not on the quest's map is refused and the map stays at LocationStart; a failed quest
	// is given up (indep/QuestGiveUp) with its loss's animation.
	[Fact]
	public void J14_FailedMissionIsGivenUpAndARefusedLocationStaysWhereItIs()
	{
		using (Game game = Boot())
		{
			SM.MainViewController map = StartMission(game);
			SM.Manager.CurrentSpotId = 9;
			SM.Manager.MapState = SM.eMapState.LocationStart;
			map.StartCoroutine((IEnumerator)Call(map, "State_LocationStart"));
			Assert.Equal("No such location.", game.TapServerPopup());
			Assert.True(game.Run(() => !NetworkManager.IsExec));
			Assert.Equal(SM.eMapState.LocationStart, SM.Manager.MapState);

			SM.Manager.QuestResult = SM.eQuestResult.Failed;
			int failures = BRARIVELApp.LocalEventData.FailureCount;
			var faults = new List<string>();
			Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) faults.Add(message); };
			State(game, map, "State_QuestFinish");
			Assert.Empty(faults);
			Assert.Equal("indep/QuestGiveUp", game.Server.Requests.Last());
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
			Assert.Equal(failures + 1, BRARIVELApp.LocalEventData.FailureCount);
			Assert.Equal(SM.eMapState.QuestResult, SM.Manager.MapState);
		}
	}

	// The event windows of ResActv, read from event/List at the server's time (Wednesday 2016/04/06 12:00): an event is open
	// when one of its once, daily or weekly entries (on its weekday) holds the time, and its quest also needs its own window.
	[Theory]
	[InlineData("ONCE", 0, "2016/04/01 00:00:00", "2016/04/30 23:59:59", true)]
	[InlineData("ONCE", 0, "2016/05/01 00:00:00", "2016/05/31 23:59:59", false)]
	[InlineData("DAILY", 0, "2016/04/06 10:00:00", "2016/04/06 13:00:00", true)]
	[InlineData("WEEKLY", 3, "2016/04/01 00:00:00", "2016/04/30 23:59:59", true)]
	[InlineData("WEEKLY", 7, "2016/04/01 00:00:00", "2016/04/30 23:59:59", false)]
	public void J14_EventIsOpenInsideItsScheduleWindow(string kind, int weekday, string open, string close, bool isOpen)
	{
		using (Game game = new Game())
		{
			game.Server.Clock = () => new System.DateTimeOffset(2016, 4, 6, 12, 0, 0, System.TimeSpan.FromHours(9));
			JsonNode events = game.Server.State["event"]["DATA"]["EVENT"];
			foreach (string k in new[] { "ONCE", "DAILY", "WEEKLY" }) events[k] = new JsonArray();
			events[kind].AsArray().Add(new JsonObject { ["NO"] = 1, ["CN"] = 1, ["WEEKDAY"] = weekday, ["OPEN"] = open, ["CLOSE"] = close });
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqEventList>()));
			ResActv actv = NetworkManager.ResponseCache.ACTV;
			Assert.Equal(isOpen, actv.IsOpen(1));
			Assert.Equal(isOpen, actv.IsOpenQuest(401));
			events["LIST"][0]["QUEST"].AsArray().Single(q => (int)q["CN"] == 401)["CLOSE_DATE"] = "2016/04/06 11:59:59";
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqEventList>()));
			Assert.False(NetworkManager.ResponseCache.ACTV.IsOpenQuest(401));
		}
	}

	// The event drop-bonus mark (CommonIcon's PGM_event, the demon details' event button) shows for a demon an open event's
	// DROP_BONUS names, with its bonus, and goes once the server's time is past the event's window.
	[Fact]
	public void J15_DropBonusShowsForTheEventsDemonWhileTheEventIsOpen()
	{
		using (Game game = Boot())
		{
			ResActv actv = NetworkManager.ResponseCache.ACTV;
			Assert.True(actv.IsOpenDropBonus(1001));
			Assert.False(actv.IsOpenDropBonus(1002));
			Assert.Equal(50, actv.GetDropBonusData(1001).Single().DROP_ADD);

			game.Server.Clock = () => new System.DateTimeOffset(2100, 1, 1, 0, 0, 0, System.TimeSpan.FromHours(9));
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqEventList>()));
			Assert.False(NetworkManager.ResponseCache.ACTV.IsOpenDropBonus(1001));
			Assert.Empty(NetworkManager.ResponseCache.ACTV.GetDropBonusData(1001));
		}
	}
}
