// Stand-in for Photon PUN 1.x: another player's client on the loopback server, driven from outside the program (a test
// or the host's `other` command plays the other side of a room with it). It joins the program's room as a second player
// or makes a room of its own that the program may join (it is told when the program does), makes its networked objects
// there as the program sees them (owned by it), calls RPCs on them and keeps every RPC the program sends to the others.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public sealed class PhotonRemoteClient : IDisposable
{
	internal static readonly List<PhotonRemoteClient> clients = new List<PhotonRemoteClient>();
	public readonly PhotonPlayer player = new PhotonPlayer();
	public readonly List<KeyValuePair<string, object[]>> received = new List<KeyValuePair<string, object[]>>();
	public Room room { get; private set; }

	// OnPhotonPlayerConnected on this client's side: the program joined its room.
	public Action<PhotonPlayer> playerConnected;

	public PhotonRemoteClient(string name) { player.name = name; }

	// Makes a room and enters it as its master client.
	public bool CreateRoom(string roomName, RoomOptions options)
	{
		if (PhotonNetwork.FindRoom(roomName) != null) return false;
		PhotonNetwork.Open(new Room(roomName, options));
		return JoinRoom(roomName);
	}

	public bool JoinRoom(string roomName)
	{
		Room r = PhotonNetwork.FindRoom(roomName);
		if (r == null || !r.open || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers)) return false;
		player.ID = ++r.lastActorId;
		r.players.Add(player);
		if (r.masterClientId == 0) r.masterClientId = player.ID;
		room = r;
		clients.Add(this);
		if (PhotonNetwork.room == r) PhotonNetwork.Notify("OnPhotonPlayerConnected", player);
		return true;
	}

	public void LeaveRoom()
	{
		if (room == null) return;
		room.players.Remove(player);
		if (room.masterClientId == player.ID && room.players.Count > 0) room.masterClientId = room.players[0].ID;
		clients.Remove(this);
		if (PhotonNetwork.room == room) PhotonNetwork.Notify("OnPhotonPlayerDisconnected", player);
		if (room.players.Count == 0) PhotonNetwork.Forget(room);
		room = null;
	}

	// The client of that player name in the program's room, if one is there.
	public static PhotonRemoteClient InRoom(string name) => clients.Find(c => c.room == PhotonNetwork.room && c.player.name == name);

	public void Dispose() => LeaveRoom();

	// The program's copy of this client's networked object (PhotonNetwork.Instantiate on the other side).
	public GameObject Instantiate(string prefabName)
	{
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null) return null;
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) v.ownerId = player.ID;
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(go.GetComponent<PhotonView>()), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	// An RPC this client sends: it runs the [PunRPC] method on the program's copy of the view.
	public void RPC(PhotonView view, string methodName, params object[] parameters) => view.Run(methodName, parameters);

	// This client's state of an observed behaviour of its view, as the copy receives it (OnPhotonSerializeView, reading).
	public void Serialize(Component observed, params object[] values)
	{
		PhotonView view = observed.GetComponent<PhotonView>();
		observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(observed, new object[] { new PhotonStream(values), new PhotonMessageInfo(view) });
	}

	public object[] Last(string methodName)
	{
		for (int i = received.Count - 1; i >= 0; i--) if (received[i].Key == methodName) return received[i].Value;
		return null;
	}

	internal static void Deliver(string methodName, object[] parameters)
	{
		foreach (PhotonRemoteClient c in clients) if (c.room == PhotonNetwork.room) c.received.Add(new KeyValuePair<string, object[]>(methodName, parameters));
	}
}
