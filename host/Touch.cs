// Stand-in for the touch screen and the display: typed commands between frames.
//   tap NAME [TEXT] waits up to 10 s for an active object of that name that takes touches (an enabled collider, as
//                   NGUI needs; with TEXT, one that holds a label of that text: one card of a list, else the one whose
//                   nearest ancestor holds it: a button of that card; NAME * for any name, as a unit's item named by
//                   its id; none when the nearest doesn't take touches) and sends it the touch as NGUI does:
//                   OnPress(true), OnPress(false), OnClick
//   type NAME TEXT  gives the UIInput of that name the text and submits it
//   show            prints the active screens and popups: each label's text, each button's name and state
//   wait S          lets S seconds of frames pass
//   wait TEXT       lets frames pass until `show` holds TEXT (a name, a label's "text"; \n for the next line, as
//                   `Btn_ok [button]\nTutorialArrow(Clone)`, an arrow on the button; up to 30 s)
//   drag FROM [TO ...]  a finger on a board that reads raw touches (Input.touches, as InputManager polls them): down on
//                   the object FROM (its screen point through the camera of the board's InputManager), held 1 s, moved
//                   to each TO in turn over half a second each (through the objects between), lifted; without TO it lifts
//                   where it went down; an NGUI drag-and-drop item (a deck's unit) is dragged as NGUI sends it and let go
//                   over the last TO (the newest of that name that takes touches); FROM or TO as NAME@TEXT names the
//                   one of several as tap NAME TEXT does
//   talk TEXT       reads on until `show` holds TEXT (up to 60 s): each frame a tap on the talk or tips window that is up
//                   (Btn_talk, Anchors_left, TutorialTipsImage(Clone), Btn_select_01, Btn_tutorial_ok), or a press
//                   through a battle's cut-in
//   press [NAME]    a raw touch (down, then up) on the object NAME, or on the middle of the screen: skips a battle's cut-in
//   link URL        the phone's system opening a link into the app (demonsgate://...): the URL stored under the pref
//                   URLScheme, then the app sent to the background and back (OnApplicationPause true, then false)
//   other ID NAME [ROOM]  another player's client on the Photon server (another device): the server's user ID named NAME.
//                   It joins the room on screen (waiting up to 10 s for one): a co-op board gets its user object with
//                   its player data, it takes the slot the board gives it and gets ready; a PvP room gets its lobby
//                   object. With ROOM it makes the co-op room of that id instead (the master data's first co-op quest),
//                   which the player can join; when the player does, it enters the board as its master and gives the
//                   player the next slot. Typed again once the PvP battle is open, that client enters the battle
//                   (its user object, ready at the turn's start)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Touch
{
	// Runs one frame; the host paces it at 30 a second, the tests step at once.
	public static Action Frame = () => { Engine.Step(); System.Threading.Thread.Sleep(1); };

	public static string Run(string line)
	{
		string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return null;
		switch (w[0])
		{
			case "tap": return Tap(w.Length > 1 ? w[1] : "", 10, w.Length > 2 ? w[2] : null) ? null : "nothing to tap: " + line;
			case "type": return Type(w.Length > 1 ? w[1] : "", w.Length > 2 ? w[2] : "") ? null : "no input: " + line;
			case "show": return Show();
			case "drag": return w.Length > 1 && Drag(w[1], w.Length > 2 ? w[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0]) ? null : "nothing to drag: " + line;
			case "talk": return Talk(() => Shows(line)) ? null : "nothing came: " + line;
			case "press": return Press(w.Length > 1 ? w[1] : null) ? null : "nothing to press: " + line;
			case "link":
				if (w.Length < 2) return "no link: " + line;
				Link(w[1]);
				return null;
			case "other":
				string[] o = (w.Length > 2 ? w[2] : "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
				return int.TryParse(w.Length > 1 ? w[1] : "", out int id) && o.Length > 0 && Other(id, o[0], o.Length > 1 ? o[1] : null) != null ? null : "no room for: " + line;
			case "wait":
				if (double.TryParse(w.Length > 1 ? w[1] : "1", NumberStyles.Float, CultureInfo.InvariantCulture, out double s)) Wait(s);
				else if (Until(() => Shows(line) ? line : null, 30) == null) return "nothing came: " + line;
				return null;
		}
		return "unknown command: " + line;
	}

	public static bool Tap(string name, double seconds = 10, string text = null)
	{
		GameObject target = Until(() => Find<Collider>(name, c => c.enabled, text).FirstOrDefault()?.gameObject, seconds);
		if (target == null) return false;
		UICamera.currentTouch = new UICamera.MouseOrTouch { pressed = target, current = target };
		UICamera.hoveredObject = target;
		UICamera.onPress?.Invoke(target, true);
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		UICamera.onPress?.Invoke(target, false);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		UICamera.onClick?.Invoke(target);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UICamera.currentTouch = null;
		Frame();
		return true;
	}

	public static bool Type(string name, string text, double seconds = 10)
	{
		UIInput input = Until(() => Find<UIInput>(name, i => true).FirstOrDefault(), seconds);
		if (input == null) return false;
		input.value = text;
		EventDelegate.Execute(input.onSubmit);
		Frame();
		return true;
	}

	public static bool Drag(string from, params string[] to)
	{
		Collider item = Until(() => Find<Collider>(from, x => x.enabled).FirstOrDefault(), 10);
		if (item != null && item.GetComponent<UIDragDropItem>() != null)
		{
			GameObject surface = Until(() => Find<Transform>(to.LastOrDefault() ?? from, t => t.GetComponent<Collider>()?.enabled ?? true).FirstOrDefault()?.gameObject, 10);
			if (surface != null) Drop(item.gameObject, surface);
			return surface != null;
		}
		Vector3?[] points = to.Prepend(from).Select(n => At(n)).ToArray();
		if (points.Contains(null)) return false;
		Vector3 p = points[0].Value;
		Finger(TouchPhase.Began, p);
		for (int f = 0; f < 30; f++) Finger(TouchPhase.Stationary, p);
		foreach (Vector3? q in points.Skip(1))
		{
			for (int f = 1; f <= 15; f++) Finger(TouchPhase.Moved, Vector3.Lerp(p, q.Value, f / 15f));
			p = q.Value;
		}
		Finger(TouchPhase.Ended, p);
		Input.touches = new UnityEngine.Touch[0];
		Frame();
		Frame();
		return true;
	}

	// NGUI's drag: press, drag start and a move on the item, then the release over the surface.
	public static void Drop(GameObject item, GameObject surface)
	{
		item.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		item.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		item.SendMessage("OnDrag", new Vector2(0, 10), SendMessageOptions.DontRequireReceiver);
		UICamera.hoveredObject = surface;
		item.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		item.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		UICamera.hoveredObject = null;
		Frame();
	}

	// The screen point of the active object of that name that takes touches, through the board's camera.
	static Vector3? At(string name, double seconds = 10)
	{
		Collider c = Until(() => Find<Collider>(name, x => x.enabled).FirstOrDefault(), seconds);
		return c == null ? null : Board()?.WorldToScreenPoint(c.transform.position);
	}

	// Whether the screen shows the command's TEXT (after its word), its lines as `show` prints them without their indent.
	static bool Shows(string line) =>
		string.Join("\n", Show().Split('\n').Select(l => l.Trim())).Contains(line.Trim().Split(' ', 2).Last().Replace("\\n", "\n"));

	public static bool Talk(Func<bool> until, double seconds = 60)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!until())
		{
			if (DateTime.UtcNow > end) return false;
			BattleMain main = BattleMain.GetInst();
			if (main != null && (bool)typeof(BattleMain).GetField("m_isStaging", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(main)) Press();
			else if (!new[] { "Btn_talk", "Anchors_left", "TutorialTipsImage(Clone)", "Btn_select_01", "Btn_tutorial_ok" }.Any(n => Tap(n, 0))) Frame();
		}
		return true;
	}

	public static bool Press(string name = null)
	{
		Vector3? p = name == null ? new Vector3(Screen.width / 2, Screen.height / 2) : At(name);
		if (p == null) return false;
		Finger(TouchPhase.Began, p.Value);
		Finger(TouchPhase.Ended, p.Value);
		Input.touches = new UnityEngine.Touch[0];
		Frame();
		Frame();
		return true;
	}

	// A link opened into the app: the phone's system stores it under URLScheme and resumes the app.
	public static void Link(string url)
	{
		PlayerPrefs.SetString("URLScheme", url);
		PlayerPrefs.Save();
		Engine.Pause(true);
		Frame();
		Engine.Pause(false);
		Frame();
	}

	// Another player's client, as its device plays it: its Photon name is the user's name with PhotonLobby's suffix, its
	// player data as the client's lobby sets it (rank 3, deck 1, tactics rank 1, no PvP record). Null where it can't join.
	public static PhotonRemoteClient Other(int userId, string name, string roomId = null)
	{
		PhotonRemoteClient other = PhotonRemoteClient.InRoom(name + "隊");
		if (other != null && GameStateManager.IsPvP && BattleMain.GetInst() != null)
		{
			EnterBattle(other);
			return other;
		}
		other = new PhotonRemoteClient(name + "隊");
		if (roomId == null && Until(() => PhotonNetwork.room, 10) == null) return null;
		bool coop = roomId != null || (PhotonNetwork.room?.customProperties[GameDefine.PhotonCustomPropertiesKey.Type] as string) == "Coop";
		other.player.SetCustomProperties(coop
			? new ExitGames.Client.Photon.Hashtable { [GameDefine.PhotonCustomPropertiesKey.Rank] = "3", [GameDefine.PhotonCustomPropertiesKey.UserId] = userId, [GameDefine.PhotonCustomPropertiesKey.DeckID] = 1, [GameDefine.PhotonCustomPropertiesKey.TacticsRank] = "1" }
			: new ExitGames.Client.Photon.Hashtable { [GameDefine.PhotonCustomPropertiesKey.Rank] = "3", [GameDefine.PhotonCustomPropertiesKey.HP] = "3", [GameDefine.PhotonCustomPropertiesKey.UserId] = userId.ToString(), [GameDefine.PhotonCustomPropertiesKey.DeckID] = "1", [GameDefine.PhotonCustomPropertiesKey.PvPDeckName] = "Deck 1", [GameDefine.PhotonCustomPropertiesKey.PvPRecorde] = "0勝0敗" });
		if (roomId != null) return CoopRoom(other, userId, int.TryParse(roomId, out int room) ? room : 0) ? other : null;
		if (!other.JoinRoom(PhotonNetwork.room.name)) return null;
		if (!coop)
		{
			other.Instantiate("CoopPlay/PhotonPvPLobby");
			return other;
		}
		PhotonView view = other.Instantiate("CoopPlay/PhotonUser").GetComponent<PhotonView>();
		NW_BattleController battle = view.GetComponent<NW_BattleController>();
		battle.m_playerName = battle.m_codeName = name;  // as its board's first tips set them (CoopPlayManager.Navigation)
		if (Until(() => PhotonDataBase.GetPlayerIdArr().Contains(other.player.ID) ? view : null, 10) == null)
		{
			other.LeaveRoom();
			return null;
		}
		int slot = Array.IndexOf(PhotonDataBase.GetPlayerIdArr(), other.player.ID);
		other.Serialize(view.GetComponent<PhotonSerializeView>(), slot, true, false, false, false);  // its slot, ready, not in battle, not master, no piece moved
		other.RPC(view, "SetCoopReady", slot, true);
		Frame();
		return other;
	}

	// The rival's client entering the PvP battle as its device does: its user object, ready at the turn's start.
	public static PhotonView EnterBattle(PhotonRemoteClient rival)
	{
		PhotonView view = rival.Instantiate("CoopPlay/PhotonPvPUser").GetComponent<PhotonView>();
		rival.RPC(view, "PlayerReady", (int)PhotonUserData.eReadyStep.eTurnStart);
		return view;
	}

	// The co-op room as Screen_MultiplayCoop.CreateRoom makes it on the other device (the operation it would make on the
	// game's server is not made: the room names tactics 0); the player who joins finds its user object on the board.
	static bool CoopRoom(PhotonRemoteClient other, int userId, int roomId)
	{
		BRARIVEL.Net.Master.MstQuest.List quest = BRARIVEL.Net.Master.MasterDataManager.Master.QUEST.LIST.FirstOrDefault(q => q.TYPE == 601);
		if (roomId <= 0 || quest == null) return false;
		ExitGames.Client.Photon.Hashtable p = new ExitGames.Client.Photon.Hashtable
		{
			[GameDefine.PhotonCustomPropertiesKey.HostName] = other.player.name, [GameDefine.PhotonCustomPropertiesKey.HostRank] = "3",
			[GameDefine.PhotonCustomPropertiesKey.HostId] = userId, [GameDefine.PhotonCustomPropertiesKey.RoomId] = roomId.ToString("D6"),
			[GameDefine.PhotonCustomPropertiesKey.QuestCN] = quest.CN.ToString(), [GameDefine.PhotonCustomPropertiesKey.Type] = "Coop",
			[GameDefine.PhotonCustomPropertiesKey.TacticsId] = "0", [GameDefine.PhotonCustomPropertiesKey.Secret] = "Normal",
		};
		other.playerConnected = player =>
		{
			PhotonView view = other.Instantiate("CoopPlay/PhotonUser").GetComponent<PhotonView>();
			other.Serialize(view.GetComponent<PhotonSerializeView>(), 0, false, false, true, false);  // PLAYER0, not ready, not in battle, master, no piece moved
			other.RPC(view, "SetPlayerIds", new[] { other.player.ID, player.ID, -1, -1 });
		};
		return other.CreateRoom("CoopRoom_" + roomId.ToString("D6"), new RoomOptions { maxPlayers = 4, customRoomProperties = p, customRoomPropertiesForLobby = p.Keys.Cast<string>().ToArray() });
	}

	// The camera that the board's InputManager casts its touches through.
	static Camera Board() => UnityEngine.Object.FindObjectsOfType<InputManager>().Select(i => i.m_mainCamera).FirstOrDefault(c => c != null) ?? UICamera.mainCamera;

	static void Finger(TouchPhase phase, Vector3 at)
	{
		Input.touches = new[] { new UnityEngine.Touch { phase = phase, position = at } };
		Frame();
	}

	public static void Wait(double seconds)
	{
		for (int f = 0; f < seconds * 30; f++) Frame();
	}

	// The active objects that carry a label or a button, as a tree under their roots.
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
			Print(root.transform, 0, s);
		return s.ToString();
	}

	static bool Print(Transform t, int depth, StringBuilder s)
	{
		if (!t.gameObject.activeInHierarchy) return false;
		StringBuilder own = new StringBuilder();
		UILabel label = t.GetComponent<UILabel>();
		UIButton button = t.GetComponent<UIButton>();
		Collider collider = t.GetComponent<Collider>();
		if (label != null && label.enabled) own.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		if (button != null) own.Append(button.isEnabled ? " [button]" : " [button, disabled]");
		else if (collider != null) own.Append(collider.enabled ? " [touch]" : " [touch, disabled]");
		StringBuilder below = new StringBuilder();
		bool any = false;
		foreach (Transform c in t) any |= Print(c, depth + 1, below);
		if (own.Length == 0 && !any) return false;
		s.Append(new string(' ', depth * 2)).Append(t.name).Append(own).Append('\n').Append(below);
		return true;
	}

	// The newest active objects of that name with a component of T that passes the check (a popup opens on top); with TEXT
	// (or NAME@TEXT) only those nearest a label of that text: one that holds it, else one whose list item (the nearest
	// ancestor that holds it) does; when those don't pass the check, none.
	static IEnumerable<T> Find<T>(string name, Func<T, bool> ok, string text = null) where T : Component
	{
		string[] n = name.Split('@', 2);
		text ??= n.ElementAtOrDefault(1);
		HashSet<Transform> near = text == null ? null : UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.text == text).SelectMany(l => Up(l.transform)).ToHashSet();
		T[] named = UnityEngine.Object.FindObjectsOfType<T>().Where(c => (c.name == n[0] || n[0] == "*") && (near == null || Up(c.transform).Any(near.Contains))).Reverse().ToArray();
		int Distance(T c) => near == null ? 0 : Up(c.transform).TakeWhile(t => !near.Contains(t)).Count();
		int nearest = named.Select(Distance).DefaultIfEmpty().Min();
		return named.Where(c => Distance(c) == nearest && ok(c));
	}

	// The object and its ancestors, upwards.
	static IEnumerable<Transform> Up(Transform t)
	{
		for (; t != null; t = t.parent) yield return t;
	}

	static T Until<T>(Func<T> get, double seconds) where T : class
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		for (T v = get(); ; v = get())
		{
			if (v != null) return v;
			if (DateTime.UtcNow > end) return null;
			Frame();
		}
	}
}
