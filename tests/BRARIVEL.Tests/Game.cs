using System;
using System.IO;
using UnityEngine;

// Boots the program as host/ does (the _System managers, then a scene), against the stand-in game server on a free
// loopback port, and steps the engine until a condition holds.
public sealed class Game : IDisposable
{
	public readonly GameServer Server = new GameServer();
	public readonly string Data = Path.Combine(Path.GetTempPath(), "brarivel-test-" + Guid.NewGuid().ToString("N"));

	public Game(string scene = null)
	{
		Server.Start();
		Program.Boot(Server.Url, Data, scene);
	}

	public bool Run(Func<bool> until, double seconds = 20)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!until())
		{
			if (DateTime.UtcNow > end) return false;
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return true;
	}

	public void Dispose()
	{
		Engine.Reset();
		Server.Stop();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
