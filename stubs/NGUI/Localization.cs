// Stand-in for the NGUI UI library: the language table (Localization).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	public class KeyList : List<string>
	{
		public static implicit operator string[](KeyList l) { return l.ToArray(); }
	}

	static readonly Dictionary<string, string> mTable = new Dictionary<string, string>();
	static readonly List<string> mKeys = new List<string>();

	public static void Load(TextAsset asset)
	{
		mTable.Clear();
		mKeys.Clear();
		if (asset == null) return;
		string[] lines = asset.text.Replace("\r\n", "\n").Split('\n');
		for (int i = 1; i < lines.Length; i++)
		{
			int c = lines[i].IndexOf(',');
			if (c <= 0) continue;
			string key = lines[i].Substring(0, c).Trim();
			if (!mTable.ContainsKey(key)) mKeys.Add(key);
			// The value is the whole rest of the line, with no CSV quoting and no choice of
			// language column, unlike NGUI.
			mTable[key] = lines[i].Substring(c + 1).Replace("\\n", "\n");
		}
	}

	public static string Get(string key)
	{
		string v;
		return key != null && mTable.TryGetValue(key, out v) ? v : key;
	}

	public static KeyList GetAll(string prefix)
	{
		KeyList l = new KeyList();
		foreach (string k in mKeys) if (k.StartsWith(prefix)) l.Add(k);
		return l;
	}
}
