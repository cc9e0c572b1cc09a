using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using static Game;

[Collection("Engine")]
public class TutorialTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

	// Login as Title_Screen's start-up, to its bundle file list. Stands for the engine data of _System: the connecting icon
	// and the boot bundle System/AttackManager with one attack range, which the parts name.
	static Game Boot(System.Action<GameServer> data = null)
	{
		Game game = new Game();
		ConnectingIcon();
		TextAsset range = (TextAsset)typeof(TextAsset).GetConstructor(Any, new[] { typeof(byte[]) }).Invoke(new object[] { System.Text.Encoding.UTF8.GetBytes("攻撃マス,0,-1\r\n攻撃マス,0,-2\r\n") });
		range.name = "atk_front";
		GameObject store = new GameObject("Prefabs"), attacks = new GameObject("AttackManager");
		store.SetActive(false);
		attacks.transform.parent = store.transform;
		attacks.AddComponent<TextAssets>().AssetList = new[] { range };
		attacks.AddComponent<AttackManager>();
		BRARIVELApp.SharedInstance.InstantiateSingleton(attacks);
		foreach (JsonNode row in game.Server.Master["DEMON"]["PARTS"].AsArray().Concat(game.Server.Master["WEAPON"]["LIST"].AsArray())) row["ATK_RANGE_PATH"] = "atk_front";
		data?.Invoke(game.Server);
		Assert.True(game.Step(game.Login(), "DownloadAssetBundleFileList"));
		return game;
	}

	static JsonArray Rows(IEnumerable<int> cns, string count) =>
		new JsonArray(cns.Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, [count] = 1 }).ToArray());

	// The new account has cleared the tutorial steps (tutorial/List) and the tutorial missions (quest/List) named, and stands
	// for the engine data the unlock popups need: the sound manager's players and the prefab "Popup/PopupOK".
	static Game Tutorial(params int[] cleared)
	{
		Game game = Boot(server =>
		{
			server.State["newUser"]["TUTORIAL"] = Rows(cleared, "CLEAR_COUNT");
			server.State["newUser"]["QUEST"]["LIST"] = Rows(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 39, 40, 41, 98, 99 }, "CLEAR");
		});
		Sound_Manager sound = Object.FindObjectOfType<Sound_Manager>();
		sound.m_sMusic = sound.gameObject.AddComponent<Sound_Music_Manager>();
		sound.m_sSe = sound.gameObject.AddComponent<Sound_Se>();
		sound.m_sVo = sound.gameObject.AddComponent<Sound_Vo>();
		Game.Popup<PopupOK>("PopupOK", "Lab_popup", "btn_close");
		return game;
	}

	static PopupOK Popup(Game game)
	{
		PopupOK popup = null;
		Assert.True(game.Run(() => (popup = Object.FindObjectOfType<PopupOK>()) != null));
		return popup;
	}

	static void Tap(PopupOK popup) => popup.GetScript<UIButton>("btn_close").gameObject.SendMessage("OnClick");

	static int Cleared(Game game, int cn) => (int)(game.User["TUTORIAL"].AsArray().SingleOrDefault(t => (int)t["CN"] == cn)?["CLEAR_COUNT"] ?? 0);

	// The main tutorial as Title_Screen starts it: every cleared step and tutorial mission is skipped while the home buttons
	// are opened in their order; the first step not cleared (UnlockWeapon) plays its unlock popup and is registered
	// (tutorial/Regist), then the main tutorial itself; at its end every home button is open.
	[Fact]
	public void J40_MainTutorialSkipsClearedStepsPlaysTheNextAndOpensTheHome()
	{
		using (Game game = Tutorial(2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16))
		{
			TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.Main);
			Assert.True(game.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "home"));
			TutorialController.UpdatePoint("HOME_TOP");
			PopupOK popup = Popup(game);
			Assert.True(TutorialController.IsTutorial);
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Weapon));
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Shop));
			Assert.False(TutorialDictionaryUnlockManager.IsUnlock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList));

			Tap(popup);
			Assert.True(game.Run(() => !TutorialController.IsTutorial && TutorialController.IsClear(BRARIVEL.TutorialDefine.Main)));
			Assert.Equal(1, Cleared(game, 15));
			Assert.Equal(1, Cleared(game, 1));
			Assert.True(TutorialController.IsClear(BRARIVEL.TutorialDefine.UnlockWeapon));
			Assert.All((TutorialHomeUnlockManager.HomeButton[])System.Enum.GetValues(typeof(TutorialHomeUnlockManager.HomeButton)), b => Assert.True(TutorialHomeUnlockManager.IsUnlock(b)));
			Assert.True(TutorialDictionaryUnlockManager.IsUnlock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList));
		}
	}

	// A "first time" step plays only while tutorial/List has it not cleared: then it runs, is registered and calls its end;
	// once cleared it starts nothing and sends nothing.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void J40_StepPlaysOnlyUntilItIsRegistered(bool cleared)
	{
		using (Game game = Tutorial(cleared ? new[] { 5 } : new int[0]))
		{
			int sent = game.Server.Requests.Count;
			bool started = false, ended = false;
			TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.UnlockGacha, () => started = true, () => ended = true);
			if (!cleared) Tap(Popup(game));
			Assert.Equal(!cleared, game.Run(() => ended, 1));
			Assert.Equal(!cleared, started);
			Assert.Equal(cleared ? new string[0] : new[] { "tutorial/Regist" }, game.Server.Requests.Skip(sent));
			Assert.Equal(1, Cleared(game, 5));
		}
	}
}
