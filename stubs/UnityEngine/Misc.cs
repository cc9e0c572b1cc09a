// Stand-in for the Unity engine (UnityEngine): audio, animation, particles, GUI, attributes, device bridges, social, asset bundles; they hold values.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		public float length;
	}

	public partial class AudioSource : Behaviour
	{
		float start;
		bool playing;
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1f;
		public bool isPlaying => playing && clip != null && (loop || Time.time - start < clip.length);
		public void Play() { playing = true; start = Time.time; }
		public void Play(ulong delay) => PlayDelayed(delay / 44100f);
		public void PlayDelayed(float delay) { playing = true; start = Time.time + delay; }
		public void Pause() => playing = false;
		/// <summary>
		/// UnPause only sets the flag and leaves start alone, so time spent paused still counts
		/// toward the clip length in isPlaying. In Unity a paused source keeps its playback
		/// position. For example, a 3 s clip played at 0, paused at 1 s and unpaused at 6 s reads
		/// as not playing here.
		/// </summary>
		public void UnPause() => playing = true;
		public void Stop() => playing = false;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum AnimationCullingType { AlwaysAnimate }
	
	// A clip holds its name, length and keys: animation events (a method of the animated object's behaviours called at
	// a time) and keys of its curves on the active flag of objects below the animated one (actives: path, time, value).
	public partial class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];
		internal (string path, float time, bool on)[] actives = new (string, float, bool)[0];
	}

	public partial class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float time;
		public int intParameter;
		public float floatParameter;
	}

	[Serializable]
	public partial class AnimationState
	{
		internal float start, at, sampled = -1f;
		internal bool playing;
		public AnimationClip clip;
		public string name;
		public bool enabled { get => playing; set { if (value == playing) return; if (value) start = Time.time; else at = time; playing = value; } }
		public float speed = 1f;
		public float length => clip != null ? clip.length : 0f;
		public float time { get => playing ? at + (Time.time - start) * speed : at; set { at = value; start = Time.time; sampled = Math.Min(sampled, value); } }
		internal bool Running => playing && (clip?.wrapMode == WrapMode.Loop || (speed < 0 ? time > 0 : time < length));
	}

	// Plays its clips on the player loop's time: Engine.Step samples the playing ones after the coroutines (as the engine
	// does before LateUpdate), running the keys the playhead passed; a clip that is not looped stops at its end. Play
	// starts a clip from its time (Stop rewinds it, as the engine does).
	public partial class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> running = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;
		public AnimationClip clip { get => defaultClip; set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		// The clips a layout gives (the engine's serialized m_Animations); the first is the default clip.
		public AnimationClip[] m_Animations { get => states.ConvertAll(s => s.clip).ToArray(); set { foreach (AnimationClip c in value) AddClip(c, c.name); if (defaultClip == null && value.Length > 0) defaultClip = value[0]; } }
		public AnimationState this[string name] => states.Find(s => s.name == name);
		public bool isPlaying => states.Exists(s => s.Running);
		public bool IsPlaying(string name) => this[name]?.Running ?? false;
		public void AddClip(AnimationClip c, string newName) { states.RemoveAll(s => s.name == newName); states.Add(new AnimationState { clip = c, name = newName }); }
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public bool Play() => defaultClip != null && Play(defaultClip.name);
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s || o.playing && !o.Running) Rewind(o);
			if (!s.playing) { s.sampled = s.at > 0 ? s.at : -1f; s.enabled = true; }
			if (!running.Contains(this)) running.Add(this);
			return true;
		}
		/// <summary>
		/// CrossFade starts the named clip at once through Play and ignores fadeLength, whereas
		/// Unity blends from the playing clips over that many seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void Stop() { foreach (AnimationState s in states) Rewind(s); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) Rewind(s); }
		static void Rewind(AnimationState s) { s.playing = false; s.at = 0; s.sampled = -1f; }
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

		internal static void SampleAll()
		{
			running.RemoveAll(a => IsNull(a) || !a.states.Exists(s => s.playing));
			foreach (Animation a in running.ToArray()) if (!IsNull(a) && a.enabled && a.gameObject.activeInHierarchy) a.Sample();
		}

		// Runs the keys between the last sampled time and the state's time now; a clip that is not looped stops at its end.
		public void Sample()
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing || s.clip == null) continue;
				float t = s.time, end = Math.Max(s.length, 0f);
				bool loop = s.clip.wrapMode == WrapMode.Loop && end > 0;
				float now = loop ? t % end : Math.Min(Math.Max(t, 0f), end);
				if (loop && now < s.sampled) { Keys(s.clip, s.sampled, end); s.sampled = -1f; }
				if (now > s.sampled) Keys(s.clip, s.sampled, now);
				s.sampled = now;
				if (!loop && (s.speed >= 0 ? t >= end : t <= 0)) Rewind(s);
			}
		}

		void Keys(AnimationClip c, float from, float to)
		{
			foreach ((string path, float time, bool on) k in c.actives)
				if (k.time > from && k.time <= to && transform.Find(k.path) is Transform t) t.gameObject.SetActive(k.on);
			foreach (AnimationEvent e in c.events)
				if (e.time > from && e.time <= to && gameObject.activeInHierarchy)
					foreach (Component b in gameObject.comps.ToArray())
					{
						System.Reflection.MethodInfo m = b is MonoBehaviour ? b.GetType().GetMethod(e.functionName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) : null;
						if (m == null) continue;
						Type p = m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
						object arg = p == null ? null : p == typeof(AnimationEvent) ? e : p == typeof(string) ? e.stringParameter : p == typeof(int) ? e.intParameter : p == typeof(float) ? (object)e.floatParameter : null;
						try { m.Invoke(b, System.Reflection.BindingFlags.DoNotWrapExceptions, null, p == null ? null : new[] { arg }, null); }
						catch (Exception x) { Debug.LogException(x, b); }
					}
		}
	}

	public partial class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public partial struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public partial class ParticleSystem : Component
	{
		float start;
		bool playing;
		public float duration = 5f;
		public bool loop = true;
		public float startSize = 1f, startSpeed = 5f;
		public bool isPlaying => playing && (loop || Time.time - start < duration);
		public bool isStopped => !playing || (!loop && Time.time - start >= duration);
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) { p.playing = true; p.start = Time.time; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = false; }
		public void Clear(bool withChildren = true) { }
		/// <summary>
		/// Simulate leaves the system untouched here, so isPlaying keeps its value; Unity
		/// fast-forwards the system by t seconds and then pauses it.
		/// </summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public partial class GUIStyleState { public Color textColor; }
	public partial class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}
	public partial class GUISkin : Object
	{
		readonly System.Collections.Generic.Dictionary<string, GUIStyle> styles = new System.Collections.Generic.Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string styleName) => styles.TryGetValue(styleName, out GUIStyle s) ? s : styles[styleName] = new GUIStyle();
	}
	public static partial class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin = new GUISkin();
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		/// <summary>
		/// Button never reports a click here, and the GUI calls draw nothing. TextField,
		/// HorizontalSlider and SelectionGrid hand back the value they were given, as if the user
		/// never changed it.
		/// </summary>
		public static bool Button(Rect position, string text) => false;
		public static string TextField(Rect position, string text) => text;
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => selected;
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
		public static void DragWindow() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static void EndScrollView() { }
	}

	public partial class AndroidJavaException : Exception { }
	public partial class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		/// <summary>
		/// Every call here does nothing and returns the type's default, while Unity invokes the
		/// Java method on Android; for example, Call&lt;int&gt; always gives 0.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) => default;
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default;
		public T GetStatic<T>(string fieldName) => default;
		public void Dispose() { }
	}
	public partial class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public partial class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }

	public static partial class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
	public partial class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser => this;
		public bool authenticated => false;
		public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
		public void ShowAchievementsUI() { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public partial class UnityEvent
	{
		UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
	}
}

namespace UnityEngine.UI
{
	public partial class Graphic : Behaviour { public Color color = Color.white; }
	public partial class Image : Graphic { }
	public partial class Text : Graphic { public string text = ""; }
	public partial class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}

namespace UnityEngine.Profiling
{
	public static partial class Profiler { public static uint usedHeapSize => (uint)GC.GetTotalMemory(false); }
}

namespace UnityEngine.iOS
{
	public partial class RemoteNotification { }
}
