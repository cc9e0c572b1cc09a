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
		public void Stop() => playing = false;
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum AnimationCullingType { AlwaysAnimate }
	
	public partial class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public partial class AnimationEvent
	{
		public string stringParameter;
		public float time;
		public int intParameter;
	}

	[Serializable]
	public partial class AnimationState
	{
		internal float start;
		internal bool playing;
		public AnimationClip clip;
		public string name;
		public bool enabled { get => playing; set { if (value && !playing) start = Time.time; playing = value; } }
		public float speed = 1f;
		public float length => clip != null ? clip.length : 0f;
		public float time { get => playing ? (Time.time - start) * speed : 0f; set => start = Time.time - value / (speed == 0 ? 1 : speed); }
		internal bool Running => playing && (clip?.wrapMode == WrapMode.Loop || time < length);
	}

	public partial class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;
		public AnimationClip clip { get => defaultClip; set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public AnimationState this[string name] => states.Find(s => s.name == name);
		// The clips a layout names (the serialized clip list), as blank clips of those names.
		internal string[] m_Animations { get => states.ConvertAll(s => s.name).ToArray(); set { foreach (string n in value) AddClip(new AnimationClip { name = n }, n); } }
		public bool isPlaying => states.Exists(s => s.Running);
		public bool IsPlaying(string name) => this[name]?.Running ?? false;
		public void AddClip(AnimationClip c, string newName) { states.RemoveAll(s => s.name == newName); states.Add(new AnimationState { clip = c, name = newName }); }
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public bool Play() => defaultClip != null && Play(defaultClip.name);
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) o.playing = false;
			s.enabled = true;
			s.time = 0;
			return true;
		}
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void Stop() { foreach (AnimationState s in states) s.playing = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.playing = false; }
		public void Sample() { }
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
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
