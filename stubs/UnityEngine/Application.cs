// Stand-in for the Unity engine (UnityEngine): Application, Debug log, Screen, Input, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static LogCallback registered;
		public static void RegisterLogCallback(LogCallback handler) => registered = handler;

		static string root => Path.Combine(Path.GetTempPath(), "unity-standin");
		static string persistent, data;
		static string Dir(ref string field, string sub) { field ??= Path.Combine(root, sub); Directory.CreateDirectory(field); return field; }
		public static string persistentDataPath { get => Dir(ref persistent, "persistent"); set => persistent = value; }
		public static string dataPath { get => data ??= Path.Combine(root, "data"); set => data = value; }

		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static int targetFrameRate = -1;
		public static bool HasProLicense() => false;
		/// <summary>
		/// Quit only sets Engine.QuitRequested here: Step keeps running, and OnApplicationQuit
		/// comes at the end of the next Step, where Unity closes the player.
		/// </summary>
		public static void Quit() => Engine.QuitRequested = true;
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		internal static void Reset() { logMessageReceived = null; registered = null; targetFrameRate = -1; }

		internal static void Log(string message, string stack, LogType type)
		{
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? message : "[" + type + "] " + message + (type == LogType.Exception ? "\n" + stack : ""));
			registered?.Invoke(message, stack, type);
			logMessageReceived?.Invoke(message, stack, type);
		}
	}

	public static partial class Debug
	{
		public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}


	public static partial class Screen
	{
		/// <summary>
		/// Fixed, settable fields here; Unity reports the device's screen in read-only properties.
		/// </summary>
		public static int width = 1136, height = 640;
		public static int sleepTimeout;
	}


	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { Return = 13, Escape = 27, Space = 32, S = 115, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static partial class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// Touches never move this field here, unlike Unity on a phone, where it follows the first
		/// touch.
		/// </summary>
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;
		/// <summary>
		/// Always false here; Unity reports keys, the phone's back button as Escape.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		// As the engine does on a phone, the mouse's button 0 follows the first touch (a touch that begins presses it).
		public static bool GetMouseButton(int button) => button == 0 && touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
		public static bool GetMouseButtonDown(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended;
	}

	public static partial class SystemInfo
	{
		public static string deviceModel => "StandIn Device";
		public static int systemMemorySize => 2048;
		public static int graphicsMemorySize => 512;
	}
}
