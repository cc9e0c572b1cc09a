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
	}

	public partial class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public partial class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes => data;
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public static partial class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			string n = Path.GetFileName(path);
			// Sprites and textures come back as fresh placeholders named after the path whether or
			// not a file exists; Unity returns null for a missing asset.
			if (systemTypeInstance == typeof(Sprite)) return new Sprite { name = n };
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance) && systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(2, 2) { name = n };
			string[] files = FindFiles(path);
			string file = Array.Find(files, f => f.EndsWith(".prefab") != systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) ?? (files.Length > 0 ? files[0] : null);
			if (file == null) return null;
			return Prefab.Asset(Path.GetFullPath(file), file, () => File.ReadAllBytes(file), systemTypeInstance, null);
		}
		static string[] FindFiles(string path)
		{
			string dir = Root;
			string[] parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return new string[0];
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Array.Find(Directory.GetDirectories(dir), f => string.Equals(Path.GetFileName(f), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
			if (dir == null || !Directory.Exists(dir)) return new string[0];
			return Array.FindAll(Directory.GetFiles(dir), f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Loads synchronously and is done on return; Unity loads across frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path), isDone = true, progress = 1f };
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}
}

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static partial class SceneManager
	{
		internal static Scene active = new Scene { name = "" };
		public static Scene GetActiveScene() => active;
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (Engine.Scenes.Count > 0 && !Engine.Scenes.Contains(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			Engine.pendingScene = sceneName;
			return Engine.pendingOp = new AsyncOperation { progress = 0.9f };
		}
	}
}
