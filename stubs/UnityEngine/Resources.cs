// Stand-in for the Unity engine (UnityEngine): Resources folder loading, TextAsset, async operations, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public int priority;
		public bool allowSceneActivation = true;
	}

	public partial class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public partial class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes => data;
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public static partial class Resources
	{
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			string n = Path.GetFileName(path);
			if (systemTypeInstance == typeof(Sprite)) return new Sprite { name = n };
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance) && systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(2, 2) { name = n };
			string file = FindFile(path);
			if (file == null) return null;
			if (Array.IndexOf(imageExt, Path.GetExtension(file).ToLowerInvariant()) >= 0)
				return systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(2, 2) { name = n } : null;
			return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(file)) { name = n } : null;
		}
		static string FindFile(string path)
		{
			string dir = Root;
			string[] parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length && dir != null; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string[] found = i < parts.Length - 1 ? Directory.GetDirectories(dir) : Directory.GetFiles(dir);
				dir = Array.Find(found, f => string.Equals(i < parts.Length - 1 ? Path.GetFileName(f) : Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase));
			}
			return parts.Length > 0 ? dir : null;
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f };
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> l = new List<T>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir))
					if (Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)) is T t) l.Add(t);
			return l.ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
		public static void UnloadAsset(Object assetToUnload) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public partial struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded => true;
		public bool IsValid() => name != null;
		public GameObject[] GetRootGameObjects() => Engine.objects.FindAll(g => !g.destroyed && g.transform.parentT == null).ToArray();
	}

	public static partial class SceneManager
	{
		internal static Scene active = new Scene { name = "" };
		public static Scene GetActiveScene() => active;
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			if (sceneBuildIndex >= 0 && sceneBuildIndex < Engine.Scenes.Count) return LoadSceneAsync(Engine.Scenes[sceneBuildIndex]);
			Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
			return null;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Engine.Scenes.Contains(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			Engine.pendingScene = sceneName;
			return Engine.pendingOp = new AsyncOperation { progress = 0.9f };
		}
	}
}
