// Stand-in for the Unity engine (UnityEngine): Application, Debug log, Screen, Input, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		static LogCallback registered;
		public static void RegisterLogCallback(LogCallback handler) => registered = handler;

		static string root => Path.Combine(Path.GetTempPath(), "unity-standin");
		static string persistent, cache, data, streaming;
		static string Dir(ref string field, string sub) { field ??= Path.Combine(root, sub); Directory.CreateDirectory(field); return field; }
		public static string persistentDataPath { get => Dir(ref persistent, "persistent"); set => persistent = value; }
		public static string temporaryCachePath { get => Dir(ref cache, "cache"); set => cache = value; }
		public static string dataPath { get => data ??= Path.Combine(root, "data"); set => data = value; }
		public static string streamingAssetsPath { get => streaming ??= Path.Combine(dataPath, "StreamingAssets"); set => streaming = value; }

		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string version = "1.0";
		public static string bundleIdentifier = "";
		public static string unityVersion => "5.6.0f3";
		public static SystemLanguage systemLanguage = SystemLanguage.Japanese;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool HasProLicense() => false;
		public static void Quit() => Engine.QuitRequested = true;
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		internal static void Reset() { logMessageReceived = null; registered = null; targetFrameRate = -1; }

		internal static void Log(string message, string stack, LogType type)
		{
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
			registered?.Invoke(message, stack, type);
			logMessageReceived?.Invoke(message, stack, type);
		}
	}

	public static partial class Debug
	{
		public static bool isDebugBuild => true;
		public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
		public static void Log(object message, Object context) => Log(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
		public static void Break() { }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static partial class Screen
	{
		public static int width = 1136, height = 640;
		public static float dpi = 326f;
		public static int sleepTimeout;
		public static bool fullScreen = true;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, S = 115, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }

	public static partial class Input
	{
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static float GetAxis(string axisName) => 0f;
	}

	public static partial class SystemInfo
	{
		public static string deviceModel => "StandIn Device";
		public static string deviceUniqueIdentifier => "00000000000000000000000000000000";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int systemMemorySize => 2048;
		public static int graphicsMemorySize => 512;
	}
}
