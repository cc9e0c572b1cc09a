// Stand-in for the native side of the device plugins: UnitySendMessage answers (delivered to the named GameObject on the next frame) and the record of plugin calls (PluginCalls.Calls).
using System.Collections.Generic;
using UnityEngine;

sealed class NativeMessages : MonoBehaviour
{
	static NativeMessages instance;
	static readonly Queue<(string target, string method, string message)> queue = new Queue<(string, string, string)>();

	internal static void Send(string target, string method, string message)
	{
		if (instance == null)
		{
			GameObject g = new GameObject("NativeMessages");
			DontDestroyOnLoad(g);
			instance = g.AddComponent<NativeMessages>();
		}
		queue.Enqueue((target, method, message));
	}

	void Update()
	{
		for (int n = queue.Count; n > 0; n--)
		{
			(string target, string method, string message) = queue.Dequeue();
			GameObject g = GameObject.Find(target);
			if (g == null) Debug.LogError("SendMessage: object " + target + " not found!");
			else g.SendMessage(method, message);
		}
	}
}

public static class PluginCalls
{
	public static readonly List<string> Calls = new List<string>();
	internal static void Record(string call, params object[] args) => Calls.Add(call + "(" + string.Join(", ", args) + ")");
}
