// The start: plays the engine's part. It builds each scene's root objects from a table (scenes and prefabs are
// engine data that is not written; "A+B" is one object carrying both components, their references to each other set
// as the inspector would), creates the persistent _System managers that BootStrap would load, boots Boot_Scene and
// runs the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
	static readonly string[] SystemManagers = { "BRARIVEL.Net.Master.MasterDataManager", "AssetBundleManager", "PopupManager", "Sound_Manager+Sound_Music+Sound_Music_Manager+Sound_Se+Sound_Vo", "LockInputManager", "TutorialController", "PurchaseSelector+PurchaseManager", "URLSchemeListener" };

	public static readonly Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]>
	{
		["boot"] = new[] { "Boot_Scene" },
		["logo"] = new[] { "Logo_Screen" },
		["title"] = new[] { "Title_Scene", "BRARIVELApp+BRARIVEL.Net.BRARIVELNetwork" },
		["home"] = new[] { "Home_Scene", "MissionManager" },
		["areamap"] = new[] { "AreaMapManager", "MissionManager" },
		["battle_2D"] = new[] { "Battle_Scene\n.Battle_Screen_Prefab = @Battle/Battle_Screen_Prefab\n.Battle_ChargeAttack_Bg_Prefab = @Battle/Battle_ChargeAttack_Bg_Prefab" },
		["stage"] = new[] { "Adv2.AdvMain+Adv2.AdvLocManager", "MissionManager" },
		["coop_lobby"] = new[] { "CoopPlayManager" },
		["majin_top"] = new[] { "MajinTop_Scene" },
		["majin_rearrange"] = new[] { "MajinRearrangeManager" },
		["majin_reinforcement"] = new[] { "MajinReinforcementManager" },
		["majin_composition"] = new[] { "MajinCompositionManager" },
		["majin_sell"] = new[] { "MajinSell_Scene" },
		["majin_dictionaly"] = new[] { "MajinDictionaly_Scene" },
		["majin_mylist"] = new[] { "MajinMyList_Scene" },
		["majin_exchange"] = new[] { "MajinExchange_Scene" },
		["weapon_test"] = new[] { "Weapon_Scene" },
		["formation_test"] = new string[0],
		["shop"] = new[] { "Screen_Shop" },
		["gacha"] = new[] { "Gacha_Scene" },
		["multiplay"] = new[] { "Scene_Multiplay" },
		["mail"] = new[] { "Screen_Mail" },
		["areamap_move"] = new[] { "AreaMap_MoveManager" },
		["deckedit"] = new[] { "Deckedit_Scene" },
		["dummy_battle"] = new[] { "DummyBattle" },
		["reboot"] = new[] { "RebootController" },
		["majin_buildup"] = new[] { "MajinBuildup_Scene" },
		["majin_evolution"] = new[] { "MajinEvolution_Scene" },
		["majin_limitbreak"] = new[] { "MajinLimitbreak_Scene" },
		["sortie"] = new[] { "Sortie_Screen" },
		["friend"] = new[] { "Friend_Scene" },
		["warpgate"] = new[] { "Warp_Scene", "MissionManager" },
		["mission_movie"] = new[] { "MissionMovie_Scene", "MissionManager" },
		["special_mission_map"] = new[] { "SpecialMission.Map.MainViewController" },
		["credit"] = new[] { "Credit_Scene" },
	};

	static Type Find(string name)
	{
		Type t = typeof(Boot_Scene).Assembly.GetType(name);
		if (t == null) Debug.LogError("The class named " + name + " could not be found.");
		return t;
	}

	static GameObject Create(string spec, Transform parent)
	{
		List<Component> parts = new List<Component>();
		GameObject go = null;
		string[] lines = spec.Split('\n');
		foreach (string name in lines[0].Split('+'))
		{
			Type t = Find(name);
			if (t == null) continue;
			if (go == null) { go = new GameObject(t.Name); go.transform.parent = parent; }
			parts.Add(go.AddComponent(t));
		}
		foreach (Component c in parts)
			foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
				if (f.GetValue(c) == null && parts.Find(f.FieldType.IsInstanceOfType) is Component other) f.SetValue(c, other);
		for (int i = 1; i < lines.Length && go != null; i++)
		{
			string line = lines[i].Trim();
			int eq = line.IndexOf('=');
			try { Prefab.SetField(go, line.Substring(1, eq - 1).Trim(), line.Substring(eq + 1).Trim(), go); }
			catch (Exception e) { Debug.LogError("scene table, " + go.name + ": " + line + ": " + e.Message); }
		}
		return go;
	}

	public static void BuildScene(string scene)
	{
		if (!SceneTable.TryGetValue(scene, out string[] roots)) { Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings."); return; }
		Console.WriteLine("[scene] " + scene);
		foreach (string spec in roots) Create(spec, null);
	}

	public static void Boot(string server, string data, string scene = "boot")
	{
		Engine.Reset();
		Engine.Configure(data);
		if (server != null) BRARIVEL.Net.NetworkManager.CurrentServerURL = server;
		Engine.SceneBuilder = BuildScene;
		GameObject system = new GameObject("_System");
		UnityEngine.Object.DontDestroyOnLoad(system);
		foreach (string spec in SystemManagers) Create(spec, system.transform);
		if (scene != null) BuildScene(scene);
	}

	public static int Main(string[] args)
	{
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
		Touch.Frame = () =>
		{
			Engine.Step();
			int wait = (int)(++frame * 1000 / 30 - clock.ElapsedMilliseconds);
			if (wait > 0) System.Threading.Thread.Sleep(wait);
		};
		var commands = new System.Collections.Concurrent.BlockingCollection<string>();
		new System.Threading.Thread(() => { for (string l; (l = Console.In.ReadLine()) != null;) commands.Add(l); }) { IsBackground = true }.Start();
		while (frame < seconds * 30 && !Engine.QuitRequested)
		{
			if (commands.TryTake(out string line) && Touch.Run(line) is string said) Console.Write(said.EndsWith("\n") ? said : said + "\n");
			else Touch.Frame();
		}
		return 0;
	}
}
