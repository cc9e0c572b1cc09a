// Stand-in for the Unity engine (UnityEngine): the player loop the host and the tests drive, message dispatch, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static Action<string> SceneBuilder;
		public static readonly List<string> Scenes = new List<string>();
		public static bool QuitRequested;
		public static readonly List<string> OpenedURLs = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static string pendingScene;
		internal static AsyncOperation pendingOp;
		internal static bool inEndOfFrame;
		static bool quitSent;
		static float fixedTime;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		public static void Configure(string dataDir)
		{
			Application.persistentDataPath = Path.Combine(dataDir, "persistent");
			Application.dataPath = Path.Combine(dataDir, "data");
			// The device's zone: the program reads the server's zone-less times as its local time, the server's +09:00.
			Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
			TimeZoneInfo.ClearCachedData();
		}

		public static void Step()
		{
			Time.frameCount++;
			if (Time.frameCount > 1)
			{
				Time.unscaled += Time.unscaledDeltaTime;
				Time.scaled += Time.deltaTime;
			}
			for (int i = 0; i < startQueue.Count; i++)
			{
				MonoBehaviour m = startQueue[i];
				m.startQueued = false;
				if (m.destroyed || m.started || !m.isActiveAndEnabled || Dying(m)) continue;
				m.started = true;
				if (Invoke(m, "Start", null, out _) is IEnumerator e) m.StartCoroutine(e);
			}
			startQueue.Clear();
			MonoBehaviour[] all = behaviours.ToArray();
			while (fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				// FixedUpdate sees the frame's Time.time and deltaTime here, where Unity gives
				// fixedTime and fixedDeltaTime inside FixedUpdate.
				Message(all, "FixedUpdate");
			}
			Message(all, "Update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (Object.IsNull(i.owner)) { invokes.Remove(i); continue; }
				if (i.at > Time.time) continue;
				invokes.Remove(i);
				Invoke(i.owner, i.method, null, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			RunCoroutines(false);
			Animation.SampleAll();
			Message(all, "LateUpdate");
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].at <= Time.time) { Object o = destroyQueue[i].obj; destroyQueue.RemoveAt(i--); DestroyNow(o); }
			if (pendingScene != null) LoadPending();
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				Message(behaviours.ToArray(), "OnApplicationQuit");
				PlayerPrefs.Save();
			}
		}

		// A component that a Destroy of this frame takes (itself or an object above it) is not started, as in the engine.
		static bool Dying(MonoBehaviour m)
		{
			foreach (var d in destroyQueue)
				if (d.at <= Time.time && (ReferenceEquals(d.obj, m) || d.obj is GameObject g && m.transform.IsChildOf(g.transform))) return true;
			return false;
		}

		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); startQueue.Clear();
			pendingScene = null; pendingOp = null; SceneManager.active = new Scene { name = "" };
			QuitRequested = quitSent = false; OpenedURLs.Clear(); fixedTime = 0;
			// Random restarts from seed 0 at each reset, so runs repeat, where Unity seeds it
			// differently at each start.
			Time.Reset(); Random.InitState(0); PlayerPrefs.Reset(); Application.Reset(); Prefab.Reset();
		}

		// The app sent to the background (true) and back (false), as a phone does when a link opens it: each behaviour hears it.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.started && !m.destroyed && m.isActiveAndEnabled) Invoke(m, "OnApplicationPause", paused, out _);
		}

		static void Message(MonoBehaviour[] all, string name)
		{
			foreach (MonoBehaviour m in all)
				if (m.started && !m.destroyed && m.isActiveAndEnabled) { MethodInfo mi = Find(m.GetType(), name, false); if (mi != null) Call(m, mi, null); }
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && Object.IsNull(c.owner)) c.done = true;
				if (!c.done && c.Ready(endOfFrame)) c.Run();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void LoadPending()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOp;
			pendingScene = null; pendingOp = null;
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parentT == null && !g.dontDestroy) DestroyNow(g);
			destroyQueue.RemoveAll(d => Object.IsNull(d.obj));
			SceneManager.active = new Scene { name = name, buildIndex = Scenes.IndexOf(name) };
			SceneBuilder?.Invoke(name);
			if (op != null) { op.progress = 1f; op.isDone = true; }
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.activeInHierarchy) Send(g, "OnLevelWasLoaded", SceneManager.active.buildIndex);
		}

		internal static void Activate(MonoBehaviour m)
		{
			if (!m.awoken)
			{
				m.awoken = true;
				Invoke(m, "Awake", null, out _);
				if (m.destroyed || !m.gameObject.activeInHierarchy) return;
			}
			if (m.enabledFlag && !m.enableCalled)
			{
				m.enableCalled = true;
				Invoke(m, "OnEnable", null, out _);
				if (!m.started && !m.startQueued) { m.startQueued = true; startQueue.Add(m); }
			}
		}

		internal static void Deactivate(MonoBehaviour m)
		{
			if (!m.enableCalled) return;
			m.enableCalled = false;
			Invoke(m, "OnDisable", null, out _);
		}

		internal static void ChangeActive(GameObject g, bool active)
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			Gather(g, l);
			foreach (MonoBehaviour m in l)
			{
				if (m.destroyed || m.gameObject.activeInHierarchy != active) continue;
				if (active) Activate(m);
				else { foreach (Coroutine c in coroutines) if (c.owner == m) c.done = true; Deactivate(m); }
			}
		}
		static void Gather(GameObject g, List<MonoBehaviour> l)
		{
			foreach (Component c in g.comps) if (c is MonoBehaviour m) l.Add(m);
			foreach (Transform t in g.transform.children) if (t.gameObject.activeSelfFlag) Gather(t.gameObject, l);
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g)
			{
				foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour m) Finish(m);
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component c in g.comps) c.destroyed = true;
				g.destroyed = true;
				g.transform.parentT?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour m) Finish(m);
				c.destroyed = true;
				c.gameObject.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void Finish(MonoBehaviour m)
		{
			Deactivate(m);
			if (m.awoken) Invoke(m, "OnDestroy", null, out _);
			m.destroyed = true;
			behaviours.Remove(m);
			invokes.RemoveAll(i => i.owner == m);
		}

		internal static bool Send(GameObject g, string name, object value)
		{
			bool any = false;
			if (g.destroyed || !g.activeInHierarchy) return false;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour m && !m.destroyed)
				{
					object r = Invoke(m, name, value, out bool found);
					any |= found;
					if (r is IEnumerator e) m.StartCoroutine(e);
				}
			return any;
		}

		internal static object Invoke(object target, string name, object value, out bool found)
		{
			MethodInfo mi = Find(target.GetType(), name, value != null);
			found = mi != null;
			if (mi == null) return null;
			return Call(target, mi, mi.GetParameters().Length == 1 ? new[] { value } : null);
		}

		static object Call(object target, MethodInfo mi, object[] args)
		{
			try { return mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e, target as Object); return null; }
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo r)) return r;
			for (Type t = type; t != null && r == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n == 0 || (n == 1 && withArg)) { r = mi; if (n == (withArg ? 1 : 0)) break; }
				}
			return methods[(type, name, withArg)] = r;
		}
	}

	public static partial class Time
	{
		public static float deltaTime => unscaledDeltaTime * timeScale;
		/// <summary>
		/// Each frame lasts exactly 1/30 s here, unlike Unity's measured frame time: the first Step
		/// leaves Time.time at 0 and each later one adds 1/30 times timeScale, so after 4 Steps at
		/// scale 1 time is 0.1.
		/// </summary>
		public static float unscaledDeltaTime => 1f / 30f;
		internal static double scaled, unscaled;
		public static float time => (float)scaled;
				/// <summary>
				/// Counts the same fixed 1/30 s frames, ignoring timeScale, and not the wall clock
				/// that Unity reads.
				/// </summary>
				public static float realtimeSinceStartup => (float)unscaled;
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		/// <summary>
		/// Fixed here, where Unity lets code set it; against 1/30 s frames FixedUpdate runs once in
		/// the second Step (0.02 within 0.0333) and twice in the third (0.04 and 0.06 within
		/// 0.0667).
		/// </summary>
		internal const float fixedDeltaTime = 0.02f;
		internal static void Reset() { scaled = unscaled = 0; frameCount = 0; timeScale = 1f; }
	}

	public class YieldInstruction { }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public abstract partial class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
	public sealed partial class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}
	public sealed partial class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int frame;
		float until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; this.routine = routine; this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (wait is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= frame;
			if (endOfFrame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= until && Time.frameCount > frame;
				case Coroutine c: return c.done;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation a: return a.isDone && Time.frameCount > frame;
				default: return Time.frameCount > frame;
			}
		}

		internal void Run()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, owner); done = true; return; }
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) { done = true; Resume(); return; }
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator e2 && !(cur is CustomYieldInstruction)) { stack.Push(e2); continue; }
				wait = cur;
				frame = Time.frameCount;
				if (cur is WaitForSeconds ws) until = Time.time + ws.seconds;
				else if (cur is WaitForEndOfFrame && Engine.inEndOfFrame) frame++;
				if (cur is CustomYieldInstruction y && !y.keepWaiting) continue;
				return;
			}
		}

		// The engine goes on with a coroutine that waits on this one in the frame this one ends.
		void Resume()
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.wait == this && !c.done && !Object.IsNull(c.owner)) c.Run();
		}
	}
}
