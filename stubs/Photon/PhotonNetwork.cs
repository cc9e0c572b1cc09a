// Stand-in for Photon PUN 1.x (PhotonNetwork): an in-process loopback server; answers and On… callbacks reach the behaviours a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PeerState { PeerCreated, ConnectingToMasterserver, JoinedLobby, Joining, Joined, Leaving, Disconnecting }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }
public enum DisconnectCause { }
public class ServerSettings { public string AppID; }
public class TypedLobby { }

public static class PhotonNetwork
{
	public static readonly ServerSettings PhotonServerSettings = new ServerSettings();
	public static bool isMessageQueueRunning = true;
	public static PhotonPlayer player { get; } = new PhotonPlayer();
	public static PeerState connectionStateDetailed { get; private set; }
	public static Room room { get; private set; }

	static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	static readonly List<Action> queue = new List<Action>();
	static Handler handler;

	sealed class Handler : UnityEngine.MonoBehaviour
	{
		void Update()
		{
			for (int n = queue.Count; n > 0 && isMessageQueueRunning; n--)
			{
				Action a = queue[0];
				queue.RemoveAt(0);
				a();
			}
		}
	}

	public static ConnectionState connectionState
	{
		get
		{
			switch (connectionStateDetailed)
			{
				case PeerState.PeerCreated: return ConnectionState.Disconnected;
				case PeerState.ConnectingToMasterserver: return ConnectionState.Connecting;
				case PeerState.Disconnecting: return ConnectionState.Disconnecting;
				default: return ConnectionState.Connected;
			}
		}
	}
	public static bool connected => connectionState == ConnectionState.Connected;
	public static bool connectedAndReady => connectionStateDetailed == PeerState.JoinedLobby || connectionStateDetailed == PeerState.Joined;
	public static bool inRoom => connectionStateDetailed == PeerState.Joined;
	public static bool isMasterClient => room != null && room.masterClientId == player.ID;
	public static string playerName { get => player.name; set => player.name = value; }
	public static PhotonPlayer[] playerList => room != null ? room.players.ToArray() : new[] { player };
	public static PhotonPlayer[] otherPlayers => room != null ? room.players.FindAll(p => p != player).ToArray() : new PhotonPlayer[0];

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionStateDetailed != PeerState.PeerCreated)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + connectionStateDetailed);
			return false;
		}
		connectionStateDetailed = PeerState.ConnectingToMasterserver;
		Later(JoinLobby);
		return true;
	}

	static void JoinLobby()
	{
		connectionStateDetailed = PeerState.JoinedLobby;
		// PUN also sends OnConnectedToPhoton before these lobby callbacks; this stub never sends
		// it.
		Send("OnJoinedLobby");
		Send("OnReceivedRoomListUpdate");
	}

	public static void Disconnect()
	{
		if (connectionStateDetailed == PeerState.PeerCreated) return;
		connectionStateDetailed = PeerState.Disconnecting;
		Later(() =>
		{
			if (room != null) LeaveCurrentRoom();
			connectionStateDetailed = PeerState.PeerCreated;
			Send("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>
	/// In PUN a null roomName makes the server pick a name; here the dictionary lookup on null
	/// throws ArgumentNullException inside the queued step.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!ReadyOnMaster("CreateRoom")) return false;
		Later(() =>
		{
			if (rooms.ContainsKey(roomName))
			{
				connectionStateDetailed = PeerState.JoinedLobby;
				// PUN passes an object[] with an error code and message to
				// OnPhotonCreateRoomFailed and OnPhotonJoinRoomFailed; here they get no argument.
				Send("OnPhotonCreateRoomFailed");
				return;
			}
			Enter(rooms[roomName] = new Room(roomName, roomOptions ?? new RoomOptions()));
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!ReadyOnMaster("JoinRoom")) return false;
		Later(() =>
		{
			if (!rooms.TryGetValue(roomName, out Room r) || !r.open || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers))
			{
				connectionStateDetailed = PeerState.JoinedLobby;
				Send("OnPhotonJoinRoomFailed");
				return;
			}
			Enter(r);
			Send("OnJoinedRoom");
			foreach (PhotonRemoteClient c in PhotonRemoteClient.clients)
				if (c.room == r && c.playerConnected != null) { PhotonRemoteClient other = c; Later(() => other.playerConnected(player)); }
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room.");
			return false;
		}
		connectionStateDetailed = PeerState.Leaving;
		Later(() =>
		{
			LeaveCurrentRoom();
			connectionStateDetailed = PeerState.ConnectingToMasterserver;
			Later(JoinLobby);
		});
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		List<RoomInfo> l = new List<RoomInfo>();
		if (connectionStateDetailed == PeerState.JoinedLobby)
			foreach (Room r in rooms.Values) if (r.visible) l.Add(r.ForLobby());
		return l.ToArray();
	}

	public static bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!isMasterClient)
		{
			Debug.LogError("CloseConnection: Only the masterclient can kick another player.");
			return false;
		}
		if (kickPlayer == null)
		{
			Debug.LogError("CloseConnection: No such player connected!");
			return false;
		}
		// Here only kicking this client itself has an effect; in PUN the server makes the kicked
		// player's own client disconnect.
		if (kickPlayer == player) Disconnect();
		return true;
	}

	/// <summary>
	/// The group argument is unused and no other client is told of the object; PUN sends an
	/// instantiate event to the room and uses group as the interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = inRoom ? Resources.Load(prefabName, typeof(GameObject)) as GameObject : null;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + (inRoom ? ". Verify the Prefab is in a Resources folder." : ". Client should be in a room."));
			return null;
		}
		foreach (PhotonView v in prefab.GetComponentsInChildren<PhotonView>(true)) v.ownerId = player.ID;
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(go.GetComponent<PhotonView>()), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	internal static Room FindRoom(string roomName) => rooms.TryGetValue(roomName, out Room r) ? r : null;
	internal static void Forget(Room r) => rooms.Remove(r.name);
	internal static void Open(Room r) => rooms[r.name] = r;

	internal static void Notify(string method, PhotonPlayer other) => Later(() => Send(method, other));

	static bool ReadyOnMaster(string op)
	{
		if (connectionStateDetailed != PeerState.JoinedLobby)
		{
			Debug.LogError(op + " failed. Client is not on the master server or not yet ready to call operations. Current state: " + connectionStateDetailed);
			return false;
		}
		connectionStateDetailed = PeerState.Joining;
		return true;
	}

	static void Enter(Room r)
	{
		player.ID = ++r.lastActorId;
		r.players.Add(player);
		if (r.masterClientId == 0) r.masterClientId = player.ID;
		room = r;
		connectionStateDetailed = PeerState.Joined;
	}

	static void LeaveCurrentRoom()
	{
		room.players.Remove(player);
		if (room.masterClientId == player.ID && room.players.Count > 0) room.masterClientId = room.players[0].ID;
		if (room.players.Count == 0) rooms.Remove(room.name);
		room = null;
		player.ID = -1;
		Send("OnLeftRoom");
	}

	static void Later(Action a)
	{
		if (handler == null)
		{
			GameObject g = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(g);
			handler = g.AddComponent<Handler>();
		}
		queue.Add(a);
	}

	static void Send(string method, object value = null)
	{
		HashSet<GameObject> sent = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
			if (sent.Add(b.gameObject)) b.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
