// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		internal sealed class Store { public Dictionary<string, int> Ints { get; set; } = new(); public Dictionary<string, float> Floats { get; set; } = new(); public Dictionary<string, string> Strings { get; set; } = new(); }
		static Store store;
		static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Store S => store ??= File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
		/// <summary>
		/// Drops the cached values without saving, so anything set since the last Save is lost and
		/// the next access rereads the file; Unity's PlayerPrefs has no such member.
		/// </summary>
		internal static void Reset() => store = null;

		public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(S));
		public static bool HasKey(string key) => S.Ints.ContainsKey(key) || S.Floats.ContainsKey(key) || S.Strings.ContainsKey(key);
		public static void DeleteKey(string key) { S.Ints.Remove(key); S.Floats.Remove(key); S.Strings.Remove(key); }
		public static void SetInt(string key, int value) { DeleteKey(key); S.Ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); S.Floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); S.Strings[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => S.Floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.Strings.TryGetValue(key, out string v) ? v : defaultValue;
	}
}
