// Stand-in for Photon PUN 1.x (rooms, players, custom properties) and ExitGames' Hashtable.
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { TryGetValue(key, out object v); return v; }
			set { base[key] = value; }
		}
	}
}

public class RoomOptions
{
	public bool isVisible = true, isOpen = true;
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public string name { get; }
	public int maxPlayers { get; }
	public bool open { get; set; }
	public int playerCount => players.Count;
	public Hashtable customProperties { get; } = new Hashtable();

	internal RoomInfo(string name, int maxPlayers, bool open)
	{
		this.name = name;
		this.maxPlayers = maxPlayers;
		this.open = open;
	}

	internal static void Merge(Hashtable target, Hashtable props)
	{
		foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(props))
			if (kv.Value == null) target.Remove(kv.Key); else target[kv.Key] = kv.Value;
	}
}

public class Room : RoomInfo
{
	internal readonly bool visible;
	internal readonly string[] propertiesListedInLobby;
	internal int masterClientId, lastActorId;

	internal Room(string name, RoomOptions o) : base(name, o.maxPlayers, o.isOpen)
	{
		visible = o.isVisible;
		propertiesListedInLobby = o.customRoomPropertiesForLobby ?? new string[0];
		if (o.customRoomProperties != null) Merge(customProperties, o.customRoomProperties);
	}

	/// <summary>
	/// expectedValues and webForward are ignored and no callback is sent; in PUN expectedValues
	/// makes the change apply only if the current values match, and
	/// OnPhotonCustomRoomPropertiesChanged follows.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false) => Merge(customProperties, propertiesToSet);

	internal RoomInfo ForLobby()
	{
		RoomInfo r = new RoomInfo(name, maxPlayers, open);
		r.players.AddRange(players);
		foreach (KeyValuePair<object, object> kv in customProperties)
			if (kv.Key is string k && System.Array.IndexOf(propertiesListedInLobby, k) >= 0) r.customProperties[k] = kv.Value;
		return r;
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; } = -1;
	public string name { get; internal set; } = "";
	public bool isLocal => this == PhotonNetwork.player;
	public bool isMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.masterClientId == ID;
	public Hashtable customProperties { get; } = new Hashtable();

	internal PhotonPlayer() { }

	/// <summary>
	/// Neither optional argument is used and OnPhotonPlayerPropertiesChanged is never sent, unlike
	/// PUN.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false) => RoomInfo.Merge(customProperties, propertiesToSet);
}
