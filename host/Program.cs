// The start: plays the engine's part. It builds each scene's root objects from a table (scenes and prefabs are
// engine data that is not written; "A+B" is one object carrying both components, their references to each other set
// as the inspector would), creates the persistent _System managers that BootStrap would load, boots Boot_Scene and
// runs the player loop. URLSchemeListener is a root of the home scene, not a _System manager: it keeps itself across
// scenes, drops a second copy, and reads the tutorial list that only the login loads.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the _System managers and scene roots from string specs; Boot registers BuildScene as
/// Engine.SceneBuilder.
/// </summary>
public static class Program
{
	static readonly string[] SystemManagers = { "BRARIVEL.Net.Master.MasterDataManager", "AssetBundleManager", "PopupManager", "Sound_Manager+Sound_Music+Sound_Music_Manager+Sound_Se+Sound_Vo", "LockInputManager", "TutorialController\n.Objects = @Tutorial/TutorialArrow, @Tutorial/TutorialSwipe, @Tutorial/TutorialSwipeIcon, @Tutorial/TutorialTipsImage, @Tutorial/TutorialMaskImage", "TalkWindowManager\n.TalkWindowPrefab = @Common/TalkWindow", "PurchaseSelector+PurchaseManager", "ResourcesManager", "@System/UICamera" };

	/// <summary>
	/// Scene name to its root specs, in the same format as SystemManagers; an empty array, as for
	/// formation_test, builds a scene with no roots.
	/// </summary>
	public static readonly Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]>
	{
		["boot"] = new[] { "Boot_Scene" },
		["logo"] = new[] { "Logo_Screen" },
		["title"] = new[] { "Title_Scene\n.Objects = @Title/Title_Screen\n.BGM_Title = @Sound/BGM_Title", "BRARIVELApp+BRARIVEL.Net.BRARIVELNetwork\n.connectingIconPrefab = @System/ConnectingIcon", "MissionManager" },
		["home"] = new[] { "Home_Scene\n.Objects = @Home/Home_Screen", "MissionManager", "URLSchemeListener" },
		["areamap"] = new[] { "@AreaMap/AreaMap_Scene", "MissionManager" },
		["battle_2D"] = new[] { "Battle_Scene\n.Battle_Screen_Prefab = @Battle/Battle_Screen_Prefab\n.Battle_ChargeAttack_Bg_Prefab = @Battle/Battle_ChargeAttack_Bg_Prefab" },
		["stage"] = new[] { "@Adv2/Stage_Scene", "MissionManager" },
		["coop_lobby"] = new[] { "@CoopPlay/CoopPlayManager" },
		["majin_top"] = new[] { "MajinTop_Scene\n.Objects = @Majin/MajinTop_Screen_Top" },
		["majin_rearrange"] = new[] { "MajinRearrangeManager" },
		["majin_reinforcement"] = new[] { "MajinReinforcementManager" },
		["majin_composition"] = new[] { "MajinCompositionManager" },
		["majin_sell"] = new[] { "MajinSell_Scene\n.Objects = @Majin/MajinSell_Screen_Top" },
		["majin_dictionaly"] = new[] { "MajinDictionaly_Scene\n.Objects = @Majin/MajinDictionaly_Screen_Top" },
		["majin_mylist"] = new[] { "MajinMyList_Scene\n.Objects = @Majin/MajinMyList_Screen_Top" },
		["majin_exchange"] = new[] { "MajinExchange_Scene\n.Objects = @Majin/MajinExchange_Screen_Top" },
		["weapon_test"] = new[] { "Weapon_Scene\n.Objects = @Weapon/Weapon_Screen", "MissionManager" },
		["formation_test"] = new string[0],
		["shop"] = new[] { "Screen_Shop\n.Objects = @Shop/View_ShopTop, @Shop/View_Shop, @Majin/MajinSell_Confirmation_Popup" },
		["gacha"] = new[] { "Gacha_Scene\n.Objects = @Gacha/Gacha_Screen_Top, @Gacha/Gacha_Screen_Event, @Gacha/Gacha_Screen_Stepup, @Gacha/Gacha_Screen_ResultList" },
		["multiplay"] = new[] { "Scene_Multiplay\n.Objects = @Multiplay/Screen_MultiplayTop, @Multiplay/Screen_MultiplayCoop, @Multiplay/Screen_MultiplayPvP" },
		["mail"] = new[] { "@Mail/Screen_Mail" },
		["areamap_move"] = new[] { "@AreaMap/AreaMap_Move_Scene" },
		["deckedit"] = new[] { "Deckedit_Scene+UIDragDropRoot\n.Objects = @Deckedit/Deckedit_Screen_Top, @Deckedit/Deckedit_Screen_Edit\n.BookRoot = @Deckedit/Deckedit_Book\n.BookAnimation = @Deckedit/Deckedit_Book" },
		["dummy_battle"] = new[] { "DummyBattle" },
		["reboot"] = new[] { "RebootController" },
		["majin_buildup"] = new[] { "MajinBuildup_Scene\n.Objects = @Majin/MajinBuildup_Screen_Top", "MissionManager" },
		["majin_evolution"] = new[] { "MajinEvolution_Scene\n.Objects = @Majin/MajinEvolution_Screen_Top" },
		["majin_limitbreak"] = new[] { "MajinLimitbreak_Scene\n.Objects = @Majin/MajinLimitbreak_Screen_Top" },
		["sortie"] = new[] { "Sortie_Screen" },
		["friend"] = new[] { "Friend_Scene\n.Objects = @Friend/Friend_Screen_Top" },
		["warpgate"] = new[] { "@AreaMap/Warp_Scene", "MissionManager" },
		["mission_movie"] = new[] { "@Movie/MissionMovie_Scene", "MissionManager" },
		["special_mission_map"] = new[] { "SpecialMission.Map.MainViewController\n.Objects = @SpecialMission/View_CoopMapBase, @SpecialMission/View_HUD, @SpecialMission/View_Stick, @SpecialMission/2D_anime_special_mission_start, @SpecialMission/2D_anime_special_mission_win, @SpecialMission/2D_anime_special_mission_lose, @SpecialMission/anime_lastboss" },
		["credit"] = new[] { "Credit_Scene\n.Objects = @Setup/Setup_Credit" },
	};

	/// <summary>
	/// Names must be full names with namespace, as "BRARIVEL.Net.Master.MasterDataManager"; the
	/// assembly of Boot_Scene is searched first, then that of UIPanel, and callers skip a null
	/// result.
	/// </summary>
	static Type Find(string name)
	{
		Type t = typeof(Boot_Scene).Assembly.GetType(name) ?? typeof(UIPanel).Assembly.GetType(name);
		if (t == null) Debug.LogError("The class named " + name + " could not be found.");
		return t;
	}

	/// <summary>
	/// Returns null when no name resolves and no layout loads; the object otherwise ends up active.
	/// </summary>
	static GameObject Create(string spec, Transform parent)
	{
		// Only components added here are listed, so a loaded "@path" layout gets no reference
		// wiring.
		List<Component> parts = new List<Component>();
		GameObject go = null;
		string[] lines = spec.Split('\n');
		// "@path": a scene object with its children, kept as a layout file (Resources/path.prefab)
		if (lines[0].StartsWith("@") && Resources.Load(lines[0].Substring(1)) is GameObject held) { go = UnityEngine.Object.Instantiate(held); go.name = held.name; go.transform.parent = parent; }
		else foreach (string name in lines[0].Split('+'))
		{
			// An unresolved name is skipped and the rest still share one object, named after the
			// first name that resolves.
			Type t = Find(name);
			if (t == null) continue;
			// The object stays inactive until every part is added and every field set, so the
			// components' Awake and OnEnable see a finished object.
			if (go == null) { go = new GameObject(t.Name); go.SetActive(false); go.transform.parent = parent; }
			parts.Add(go.AddComponent(t));
		}
		// Every public instance field still null gets the first listed part its type accepts: in
		// "A+B", a null field of A typed as B receives the B component; value-type fields are
		// never null and are left alone.
		foreach (Component c in parts)
			foreach (System.Reflection.FieldInfo f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
				if (f.GetValue(c) == null && parts.Find(f.FieldType.IsInstanceOfType) is Component other) f.SetValue(c, other);
		// Nothing is assigned when no object was built.
		for (int i = 1; i < lines.Length && go != null; i++)
		{
			string line = lines[i].Trim();
			// For ".Objects = @Title/Title_Screen", the leading dot is dropped, giving field
			// "Objects" and value "@Title/Title_Screen".
			int eq = line.IndexOf('=');
			// A line with no '=' makes eq -1 and Substring throw; that error, like any from
			// SetField, is logged with the object's name, and the remaining lines are still
			// applied.
			try { Prefab.SetField(go, line.Substring(1, eq - 1).Trim(), line.Substring(eq + 1).Trim(), go); }
			catch (Exception e) { Debug.LogError("scene table, " + go.name + ": " + line + ": " + e.Message); }
		}
		// Activation comes last, after wiring and field assignments.
		go?.SetActive(true);
		return go;
	}

	/// <summary>
	/// Each root is created at the top level with no parent, unlike the managers, and in table
	/// order.
	/// </summary>
	public static void BuildScene(string scene)
	{
		// An unknown name logs the build-settings message and builds nothing.
		if (!SceneTable.TryGetValue(scene, out string[] roots)) { Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings."); return; }
		Console.WriteLine("[scene] " + scene);
		foreach (string spec in roots) Create(spec, null);
	}

	/// <summary>
	/// The engine is reset and configured before anything is created, and the managers are built
	/// before the first scene, so scene roots find them on start; a null scene builds only the
	/// managers.
	/// </summary>
	public static void Boot(string server, string data, string scene = "boot")
	{
		Engine.Reset();
		Engine.Configure(data);
		if (server != null) BRARIVEL.Net.NetworkManager.CurrentServerURL = server;
		Engine.SceneBuilder = BuildScene;
		GameObject system = new GameObject("_System");
		// Kept across scene changes, so the managers under it outlive each scene's roots.
		UnityEngine.Object.DontDestroyOnLoad(system);
		foreach (string spec in SystemManagers) Create(spec, system.transform);
		if (scene != null) BuildScene(scene);
	}

	/// <summary>
	/// Arguments are read as flag and value pairs: unknown flags are ignored, a flag with no value
	/// after it is dropped, and a bad --seconds number throws.
	/// </summary>
	public static int Main(string[] args)
	{
		// Defaults: no server override, and data in a "brarivel" folder under the temp path.
		string server = null, data = Path.Combine(Path.GetTempPath(), "brarivel");
		double seconds = 60;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--seconds") seconds = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
		}
		Boot(server, data);
		var clock = System.Diagnostics.Stopwatch.StartNew();
		long frame = 0;
		// Touch commands step frames through this too, so every frame is paced against the
		// stopwatch at 30 a second.
		Touch.Frame = () =>
		{
			Engine.Step();
			// Frame 30 is due at 30 * 1000 / 30 = 1000 ms; finishing it at 900 ms sleeps 100,
			// while a late frame gets a zero or negative wait and does not sleep.
			int wait = (int)(++frame * 1000 / 30 - clock.ElapsedMilliseconds);
			if (wait > 0) System.Threading.Thread.Sleep(wait);
		};
		var commands = new System.Collections.Concurrent.BlockingCollection<string>();
		// Console lines are queued from a background thread, so the engine is stepped only on this
		// thread and the reader does not keep the process alive.
		new System.Threading.Thread(() => { for (string l; (l = Console.In.ReadLine()) != null;) commands.Add(l); }) { IsBackground = true }.Start();
		// 60 seconds gives 1800 frames; frames stepped inside commands count toward it.
		while (frame < seconds * 30 && !Engine.QuitRequested)
		{
			// When a command answers, its text is printed ending in exactly one newline; when no
			// line waits, or the command answers null, one frame is stepped instead.
			if (commands.TryTake(out string line) && Touch.Run(line) is string said) Console.Write(said.EndsWith("\n") ? said : said + "\n");
			else Touch.Frame();
		}
		// Returns 0 even when commands reported failures.
		return 0;
	}
}
