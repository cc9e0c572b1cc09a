using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TutorialTests
{
	static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	static JsonArray Rows(IEnumerable<int> cns, string count) =>
		new JsonArray(cns.Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, [count] = 1 }).ToArray());

	// The start by the title's start button and the download it asks for, for an account that has cleared the tutorial
	// steps (tutorial/List) and the tutorial missions (quest/List) named; the title then plays the main tutorial.
	static Game Tutorial(params int[] cleared)
	{
		Game game = new Game();
		game.Server.State["newUser"]["TUTORIAL"] = Rows(cleared, "CLEAR_COUNT");
		game.Server.State["newUser"]["QUEST"]["LIST"] = Rows(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 39, 40, 41, 98, 99 }, "CLEAR");
		game.Tap("btn_start");
		Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
		game.Tap("btn_yes");
		return game;
	}

	static int Cleared(Game game, int cn) => (int)(game.User["TUTORIAL"].AsArray().SingleOrDefault(t => (int)t["CN"] == cn)?["CLEAR_COUNT"] ?? 0);

	// A new user's start: the title's start button and its download lead into the opening mission (quest 1), whose stage
	// the tutorial leads by its own talk and pointers: the story's first talk, the tutorial's call about the marks, the
	// guide's talk that starts the clock, the clock's search that finds the enemy, the enemy's icon, and its battle, where
	// the tutorial talks, shows its tips and points at the board for the first summon (a drag on the board).
	[Fact]
	public void J40_NewUserIsLedThroughTheOpeningMissionsStageIntoItsBattle()
	{
		using (Game game = new Game())
		{
			game.Tap("btn_start");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "stage" && game.Show().Contains("Lab_talk1 \"Welcome.\"")));
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"These marks show where to look.\"")));
			Assert.True(TutorialController.IsTutorial);
			game.Wait(1);
			for (int i = 0; i < 3; i++) game.Tap("Anchors_left");
			game.Tap("AdvIcon(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk2 \"Use the clock.\"")));
			game.Wait(2);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("btn_adv_clock [button]\n") && game.Show().Contains("TutorialArrow(Clone)")));
			game.Tap("btn_adv_clock");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"The clock found an enemy. Tap it.\"")));
			game.Wait(1);
			game.Tap("Anchors_left");
			Assert.True(game.Run(() => game.Show().Contains("btn_majin_03(Clone) [button]\n        Lab_rank \"\"\n        TutorialArrow(Clone)")));
			game.Tap("btn_majin_03(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"There it is!\"")));
			game.Wait(2);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")));
			Assert.Equal(new[] { "quest/QuestStart", "quest/SectionStart", "quest/BattleStart" }, game.Server.Requests.Where(r => r.StartsWith("quest/") && r != "quest/List"));
			game.Wait(1);
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"Summon a unit to fight with you.\"")));
			Assert.Contains("Btn_ok [button, disabled]", game.Show());
			game.Tap("Btn_talk");
			game.Tap("TutorialTipsImage(Clone)");
			game.Wait(1);
			game.Tap("TutorialTipsImage(Clone)");
			Assert.True(game.Run(() => Object.FindObjectOfType<TutorialMaskImage>() != null && !BattleMain.IsPause));
			Assert.Contains("operate_root\n          TutorialArrow(Clone)\n            Label \"タップ\"", game.Show());
			Assert.Empty(game.User["TUTORIAL"].AsArray());
		}
	}

	// A player past the opening mission (its step and quest 1 cleared) starts from the title: at home the incidents'
	// unlock popup, then the home step's talk leads to the incidents button, its list and the start of the incident it
	// lists; each step is registered (tutorial/Regist) as it ends.
	[Fact]
	public void J40_AfterTheOpeningMissionTheHomeStepLeadsToTheIncidents()
	{
		using (Game game = new Game())
		{
			game.Server.State["newUser"]["TUTORIAL"] = Rows(new[] { 2 }, "CLEAR_COUNT");
			game.Server.State["newUser"]["QUEST"]["LIST"] = Rows(new[] { 1 }, "CLEAR");
			game.Tap("btn_start");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("Lab_popup \"Incidents are now open.\"")));
			game.Tap("btn_close");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"This is home.\"")));
			Assert.Equal(1, Cleared(game, 3));
			game.Wait(1);
			for (int i = 0; i < 3; i++) game.Tap("Anchors_left");
			Assert.True(game.Run(() => game.Show().Contains("btn_jihen [button]\n              TutorialArrow(Clone)\n                Label \"タップ\"")));
			game.Tap("btn_jihen");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"Choose the incident.\"")));
			game.Wait(1);
			game.Tap("Anchors_left");
			game.Tap("listitem_03_jihen");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Wait(1);
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "areamap"));
			Assert.Equal(1, Cleared(game, 4));
			Assert.Equal(2, game.Server.Requests.Count(r => r == "tutorial/Regist"));
			Assert.True(TutorialController.IsTutorial);
		}
	}

	// The main tutorial as the title starts it: every cleared step and tutorial mission is skipped while the home buttons
	// are opened in their order; the first step not cleared (UnlockWeapon) shows its unlock popup at home, and its tap
	// registers it (tutorial/Regist), then the main tutorial itself; at its end every home button is open.
	[Fact]
	public void J40_MainTutorialFromTheTitleSkipsClearedStepsPlaysTheNextAndOpensTheHome()
	{
		using (Game game = Tutorial(2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16))
		{
			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("PopupOK")));
			Assert.True(TutorialController.IsTutorial);
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Weapon));
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Shop));
			Assert.False(TutorialDictionaryUnlockManager.IsUnlock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList));

			game.Tap("btn_close");
			Assert.True(game.Run(() => !TutorialController.IsTutorial && TutorialController.IsClear(BRARIVEL.TutorialDefine.Main)));
			Assert.Equal(1, Cleared(game, 15));
			Assert.Equal(1, Cleared(game, 1));
			Assert.True(TutorialController.IsClear(BRARIVEL.TutorialDefine.UnlockWeapon));
			Assert.All((TutorialHomeUnlockManager.HomeButton[])System.Enum.GetValues(typeof(TutorialHomeUnlockManager.HomeButton)), b => Assert.True(TutorialHomeUnlockManager.IsUnlock(b)));
			Assert.True(TutorialDictionaryUnlockManager.IsUnlock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList));
		}
	}

	// A "first time" step plays only while tutorial/List has it not cleared: then its popup is tapped, it is registered and
	// calls its end; once cleared it starts nothing and sends nothing.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void J40_StepPlaysOnlyUntilItIsRegistered(bool cleared)
	{
		using (Game game = Tutorial(Enumerable.Range(1, 40).Where(cn => cn != 5 || cleared).ToArray()))
		{
			Assert.True(game.Run(() => Scene == "home" && !TutorialController.IsTutorial));
			int sent = game.Server.Requests.Count;
			bool started = false, ended = false;
			TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.UnlockGacha, () => started = true, () => ended = true);
			if (!cleared)
			{
				Assert.True(game.Run(() => game.Show().Contains("PopupOK")));
				game.Tap("btn_close");
			}
			Assert.Equal(!cleared, game.Run(() => ended, 1));
			Assert.Equal(!cleared, started);
			Assert.Equal(cleared ? new string[0] : new[] { "tutorial/Regist" }, game.Server.Requests.Skip(sent));
			Assert.Equal(1, Cleared(game, 5));
		}
	}
}
