// Stand-in for Photon PUN 1.x (PhotonView, RPCs): an RPC runs the [PunRPC] methods of the view's GameObject in this process.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others }

public struct PhotonMessageInfo
{
	public readonly PhotonView photonView;
	internal PhotonMessageInfo(PhotonView view) { photonView = view; }
}

public class PhotonStream
{
	readonly Queue<object> data = new Queue<object>();
	public bool isWriting { get; }
	public PhotonStream() { }
	internal PhotonStream(object[] received) { foreach (object o in received) data.Enqueue(o); }
	public void SendNext(object obj) => data.Enqueue(obj);
	public object ReceiveNext() => data.Dequeue();
}

public class PhotonView : Photon.MonoBehaviour
{
	public int ownerId;
	public PhotonPlayer owner => PhotonNetwork.room?.players.Find(p => p.ID == ownerId);
	/// <summary>
	/// Only an exact owner ID counts here; in PUN a view whose owner is not in the room, such as a
	/// scene object with owner 0, also counts as the master client's.
	/// </summary>
	public bool isMine => ownerId == PhotonNetwork.player.ID;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom)
		{
			UnityEngine.Debug.LogWarning("RPC " + methodName + " not sent: the client is not in a room.");
			return;
		}
		PhotonRemoteClient.Deliver(methodName, parameters);
		if (target == PhotonTargets.Others) return;
		Run(methodName, parameters);
	}

	internal void Run(string methodName, object[] parameters)
	{
		object[] args = parameters ?? new object[] { null };
		bool found = false;
		foreach (UnityEngine.MonoBehaviour b in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Fits(m.GetParameters(), args, out object[] call))
				{
					found = true;
					m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, call, null);
					break;
				}
		if (!found) UnityEngine.Debug.LogError("PhotonView of " + name + " has no method \"" + methodName + "\" marked with [PunRPC] that takes these parameters.");
	}

	bool Fits(ParameterInfo[] p, object[] args, out object[] call)
	{
		call = args;
		if (p.Length == args.Length + 1 && p[args.Length].ParameterType == typeof(PhotonMessageInfo))
		{
			call = new object[p.Length];
			args.CopyTo(call, 0);
			call[args.Length] = new PhotonMessageInfo(this);
		}
		else if (p.Length != args.Length) return false;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == null ? p[i].ParameterType.IsValueType : !p[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}
}
