using System;
using System.Collections;
using System.IO;
using System.Reflection;
using BRARIVEL.Net;
using UnityEngine;

// Boots the program as host/ does (the _System managers, then a scene), against the stand-in game server on a free
// loopback port, and steps the engine until a condition holds.
public sealed class Game : IDisposable
{
	public readonly GameServer Server = new GameServer();
	public readonly string Data = Path.Combine(Path.GetTempPath(), "brarivel-test-" + Guid.NewGuid().ToString("N"));

	public Game(string scene = "title")
	{
		Server.Start();
		Program.Boot(Server.Url, Data, scene);
	}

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

	// Runs a coroutine of the program's own on a runner object until it ends; gives its last yielded value.
	public object Do(IEnumerator routine, double seconds = 20)
	{
		bool done = false;
		new GameObject("TestRunner").AddComponent<Runner>().StartCoroutine(Wrap(routine, () => done = true));
		Assert(Run(() => done, seconds), "the coroutine did not end");
		return routine.Current;
	}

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
		Assert((bool)Do(APIHelper.ReqCommon(new ReqBase[] { new ReqDeckList(), new ReqLibraryList(), new ReqInventoryListItem(), new ReqInventoryListDemon(),
			new ReqInventoryListWeapon(), new ReqInventoryListMaterial(), new ReqInventoryListJunk(), new ReqQuestList(), new ReqTutorialList(),
			new ReqNoticeList(), new ReqEventList(), new ReqAchieveList(), new ReqLoginbonusCollect() })), "the list requests failed");
		return title;
	}

	public bool Step(object target, string method, params object[] args) =>
		(bool)Do((IEnumerator)target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType().BaseType == typeof(ReqBase) ? typeof(ReqBase) : a.GetType()), null).Invoke(target, args));

	public void Dispose()
	{
		Engine.Reset();
		Server.Stop();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
