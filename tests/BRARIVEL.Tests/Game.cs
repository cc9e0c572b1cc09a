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
	public void Tap(string name) => Assert(Touch.Tap(name), "nothing named " + name + " to tap");
	public void Type(string name, string text) => Assert(Touch.Type(name, text), "no input named " + name);
	public string Show() => Touch.Show();
	public void Wait(double seconds) => Touch.Wait(seconds);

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

	// Sends the requests in one batch as the screens do (APIHelper.ReqCommon); gives whether they succeeded.
	public bool Send(params ReqBase[] requests) => (bool)Do(APIHelper.ReqCommon(requests));

	static IEnumerator Wrap(IEnumerator routine, Action end) { yield return routine; end(); }
	sealed class Runner : MonoBehaviour { }
	static void Assert(bool ok, string what) { if (!ok) throw new Xunit.Sdk.XunitException(what); }

	// The start-up that Title_Screen.GameStart runs, step by step through its own coroutines, then the list batch it sends.
	public Title_Screen Login()
	{
		Title_Screen title = Title_Screen.SharedInstance != null ? Title_Screen.SharedInstance : new GameObject("Title_Screen").AddComponent<Title_Screen>();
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

	// Engine data that is not written, built as the scenes and prefabs would hold it. The network object's connecting icon
	// (NetworkManager.connectingIconPrefab: Center, BottomRight and the tips SceneChanger shows); the object wakes again with it.
	public static void ConnectingIcon()
	{
		GameObject icon = new GameObject("ConnectingIcon");
		icon.SetActive(false);
		foreach (string n in new[] { "Center", "BottomRight" }) Part<Transform>(icon.transform, n);
		Part<UILabel>(icon.transform, "Lab_percent");
		foreach (string n in new[] { "tips/PGM_tips_title", "tips/PGM_tips_body" }) Part<TipsEffect>(icon.transform, n).Label = Part<UILabel>(icon.transform, n).gameObject;
		Set(NetworkManager.SharedInstance, "connectingIconPrefab", icon);
		Call(NetworkManager.SharedInstance, "Awake");
	}

	// The server's popup "Popup/PopupServerResponse": a message and one button.
	public static void ServerPopup()
	{
		if (Resources.Prefabs.ContainsKey("Popup/PopupServerResponse")) return;
		ServerResponsePopup popup = Popup<ServerResponsePopup>("PopupServerResponse", "Lab", "Grid/Btn_00");
		Set(popup, "messageLabel", Part<UILabel>(popup, "Lab"));
		Set(popup, "buttonRoot", Part<UIGrid>(popup, "Grid"));
		Part<SrvRespPopupButton>(popup, "Grid/Btn_00");
	}

	// Waits until the client opens the server's popup, then taps its button as the player would; gives the message shown.
	public string TapServerPopup(Action before = null)
	{
		ServerPopup();
		ServerResponsePopup popup = null;
		Assert(Run(() => (popup = UnityEngine.Object.FindObjectOfType<ServerResponsePopup>()) != null), "no server popup opened");
		before?.Invoke();
		popup.GetComponentInChildren<UIButton>().gameObject.SendMessage("OnClick");
		return Part<UILabel>(popup, "Lab").text;
	}

	// A popup prefab, kept below an inactive object as prefabs are kept out of the scene: its component and the named
	// widgets its Init looks up ("Lab..." a label, else a button).
	public static T Popup<T>(string name, params string[] widgets) where T : Component
	{
		GameObject store = new GameObject("Prefabs");
		store.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(store);
		T popup = Part<T>(store.transform, name);
		foreach (string w in widgets) { if (w.Contains("Lab")) Part<UILabel>(popup, w); else Part<UIButton>(popup, w); }
		Resources.Prefabs["Popup/" + name] = popup.gameObject;
		return popup;
	}

	// A screen object with the named children its code looks up ("path:Type" adds that component; an empty path is the object).
	public static T Ui<T>(params string[] paths) where T : Component
	{
		GameObject root = new GameObject(typeof(T).Name);
		foreach (string[] p in paths.Select(p => p.Split(':')))
		{
			Transform c = Part<Transform>(root.transform, p[0]);
			if (p.Length > 1) c.gameObject.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p[1])).First(x => x != null));
		}
		return root.AddComponent<T>();
	}

	// The component at a path below parent; what is missing is made.
	public static T Part<T>(Component parent, string path) where T : Component
	{
		Transform t = parent.transform;
		foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
		{
			Transform c = t.Find(name);
			if (c == null) { c = new GameObject(name).transform; c.parent = t; }
			t = c;
		}
		return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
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
		MissionManager.Reboot();
		typeof(TutorialHomeUnlockManager).GetField("bLockFlag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		foreach (FieldInfo f in typeof(IABReceiver).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
		Engine.Reset();
		Server.Stop();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
