using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BRARIVEL.Net;
using UnityEngine;
using UnityEngine.SceneManagement;

// Boots the program as host/ does (the _System managers, then a scene), against the stand-in game server on a free
// loopback port, and steps the engine until a condition holds. Dispose leaves the static state as a fresh start has it.
public sealed class Game : IDisposable
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	public readonly GameServer Server = new GameServer();
	public readonly string Data = Path.Combine(Path.GetTempPath(), "brarivel-test-" + Guid.NewGuid().ToString("N"));

	public Game(string scene = "title")
	{
		Server.Start();
		Program.Boot(Server.Url, Data, scene);
	}

	// The logged-in user as the server holds it.
	public JsonObject User => Server.Users[BRARIVELNetwork.UserAccount.UserID.ToString()].AsObject();

	public bool Run(Func<bool> until, double seconds = 20)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!until())
		{
			if (DateTime.UtcNow > end) return false;
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	// The touch screen and the display, as the host's typed commands (host/Touch.cs).
	public void Tap(string name, string text = null) => Assert(Touch.Tap(name, 10, text), "nothing named " + name + " to tap");
	public void Type(string name, string text) => Assert(Touch.Type(name, text), "no input named " + name);
	public string Show() => Touch.Show();
	public void Wait(double seconds) => Touch.Wait(seconds);
	public void Drag(string from, params string[] to) => Assert(Touch.Drag(from, to), "nothing named " + from + " or " + string.Join(", ", to) + " to drag");
	public void Press(string name = null) => Assert(Touch.Press(name), "nothing named " + name + " to press");

	// Starts a coroutine of the program's own on a runner object; gives whether it has ended.
	public Func<bool> Start(IEnumerator routine)
	{
		bool done = false;
		new GameObject("TestRunner").AddComponent<Runner>().StartCoroutine(Wrap(routine, () => done = true));
		return () => done;
	}

	// Runs a coroutine of the program's own until it ends; gives its last yielded value.
	public object Do(IEnumerator routine, double seconds = 20)
	{
		Assert(Run(Start(routine), seconds), "the coroutine did not end");
		return routine.Current;
	}

	// The quests that lead to the seed's incident 11 (the tutorial's missions 1-10), cleared, as an account past them holds them.
	public static JsonArray IncidentsCleared() => new JsonArray(Enumerable.Range(1, 10).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR"] = 1 }).ToArray());

	// Sends the requests in one batch as the screens do (APIHelper.ReqCommon); gives whether they succeeded.
	public bool Send(params ReqBase[] requests) => (bool)Do(APIHelper.ReqCommon(requests));

	static IEnumerator Wrap(IEnumerator routine, Action end) { yield return routine; end(); }
	sealed class Runner : MonoBehaviour { }
	static void Assert(bool ok, string what) { if (!ok) throw new Xunit.Sdk.XunitException(what); }

	// The start-up that Title_Screen.GameStart runs, step by step through its own coroutines, then the list batch it sends.
	public Title_Screen Login()
	{
		Title_Screen title = null;
		Assert(Run(() => (title = Title_Screen.SharedInstance) != null), "no title screen");
		ReqServerGetPath path = new ReqServerGetPath { PLATFORM = NetSysDefine.PlatformID };
		ReqUrlList urls = new ReqUrlList { PLATFORM = NetSysDefine.PlatformID };
		Assert(Step(title, "ReqCommon", path) && Step(title, "ReqCommon", urls), "server/GetPath or url/List failed");
		foreach (string step in new[] { "ServerStatus", "UserCreate", "GameLogin", "DownloadMasterData" }) Assert(Step(title, step), step + " failed");
		Assert(Send(new ReqDeckList(), new ReqLibraryList(), new ReqInventoryListItem(), new ReqInventoryListDemon(), new ReqInventoryListWeapon(), new ReqInventoryListMaterial(),
			new ReqInventoryListJunk(), new ReqQuestList(), new ReqTutorialList(), new ReqNoticeList(), new ReqEventList(), new ReqAchieveList(), new ReqLoginbonusCollect()), "the list requests failed");
		return title;
	}

	public bool Step(object target, string method, params object[] args) =>
		(bool)Do((IEnumerator)target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType().BaseType == typeof(ReqBase) ? typeof(ReqBase) : a.GetType()), null).Invoke(target, args));

	public static bool Settled(string scene) => SceneManager.GetActiveScene().name == scene && !SceneChanger.Instance.IsExec;

	// Waits until the client opens the server's popup, then taps its button as the player would; gives the message shown.
	public string TapServerPopup()
	{
		ServerResponsePopup popup = null;
		Assert(Run(() => (popup = UnityEngine.Object.FindObjectOfType<ServerResponsePopup>()) != null), "no server popup opened");
		string message = popup.transform.Find("Lab_popup").GetComponent<UILabel>().text;
		Tap("Btn_00");
		return message;
	}

	// A private method or member of the program's, as a handler or a serialized field is reached.
	public static object Call(object target, string method, params object[] args) => target.GetType().GetMethod(method, Any).Invoke(target, args);
	public static object Get(object target, string name) => Member(target, name) is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)Member(target, name)).GetValue(target);
	public static void Set(object target, string name, object value) { if (Member(target, name) is FieldInfo f) f.SetValue(target, value); else ((PropertyInfo)Member(target, name)).SetValue(target, value); }

	static MemberInfo Member(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
			if (t.GetMember(name, Any | BindingFlags.DeclaredOnly).FirstOrDefault(x => x is FieldInfo || x is PropertyInfo) is MemberInfo m) return m;
		throw new MissingMemberException(name);
	}

	public void Dispose()
	{
		GameStateManager.IsCoopPlay = GameStateManager.IsPvP = GameStateManager.IsKairoku = GameStateManager.IsSpecialMission = false;
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.Disconnect();
		Run(() => PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated, 5);
		PhotonNetwork.player.customProperties.Clear();
		GameStateManager.TacticsId = GameStateManager.CoopRoomIdFromURLScheme = 0;
		GameStateManager.MadeCoopRoomId.Clear(); GameStateManager.ReceivedCampaignIds.Clear();
		MissionManager.Reboot();
		TutorialController.IsTutorial = TutorialController.IsTutorialFinish = false;
		TutorialHomeIconManager.ClearNextPoint(); TutorialHomeSpotIconManager.ClearNextPoint(); TutorialHomeHudaIconManager.ClearNextPoint(); TutorialHomeTokumuIconManager.ClearNextPoint();
		typeof(TutorialHomeUnlockManager).GetField("bLockFlag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		foreach (FieldInfo f in typeof(IABReceiver).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
		Engine.Reset();
		Server.Stop();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
