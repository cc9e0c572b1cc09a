// Stand-in for the game's server: one handler per API path, each answering from the state and applying the change it asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
	static readonly string[] Kinds = { "ITEM", "MATERIAL", "DEMON", "DEMON_PARTS", "WEAPON", "JUNK" };
	static readonly string[] Inventory = { "ITEM", "DEMON", "DEMON_PARTS", "WEAPON", "MATERIAL", "JUNK", "LIMIT" };
	Random rng;

	Dictionary<string, Action<Ctx>> Build()
	{
		rng = new Random(I(State["seed"]));
		return new Dictionary<string, Action<Ctx>>
		{
			["server/GetPath"] = c => c.Out["PATH"] = new JsonObject { ["API"] = Url, ["ASSET"] = BaseUrl + "/asset/", ["PHOTON"] = new JsonObject { ["ID"] = "", ["VER"] = "1.11" } },
			["url/List"] = c => c.Out["URL"] = new JsonObject { ["LIST"] = Subst(State["urls"]) },
			["server/Status"] = c => { },
			["user/CheckAccount"] = c =>
			{
				var u = User(I(c["USER_ID"]));
				c.Out["USER"] = u != null && S(u["GUID"]) == S(c["GUID"]) ? UserRes(u) : new JsonObject { ["ID"] = 0, ["STATUS"] = new JsonObject { ["ACCOUNT"] = 2 } };
			},
			["user/Create"] = c => c.Out["USER"] = UserRes(ByGuid(S(c["GUID"])) ?? Create(S(c["GUID"]))),
			["user/Login"] = Login,
			["user/Transfer"] = c =>
			{
				var u = All().FirstOrDefault(v => S(c["TRS_ID"]) != null && S(v["USER"]["TRS_CODE"]) == S(c["TRS_ID"])) ?? throw new Refuse("TRS", "Unknown transfer code.");
				u["GUID"] = S(c["GUID"]) ?? throw new Refuse("GUID", "No device id.");
				foreach (var v in All().Where(v => v != u && S(v["GUID"]) == S(u["GUID"])).ToList()) { v.Remove("GUID"); Drop(Id(v)); }
				Drop(Id(u));
				c.Out["USER"] = UserRes(u);
			},
			["user/Status"] = c => { c.Out["USER"] = UserRes(c.U); c.Out["FRIEND"] = new JsonObject { ["RECIEVE"] = Friends(c.U, 0, 0)["RECIEVE"].DeepClone() }; },
			["user/NameUpdate"] = c => { c.U["USER"]["NAME"] = Word(c["HANDLE_NAME"], false); c.Out["USER"] = UserRes(c.U); },
			["user/OneWordUpdate"] = c => { c.U["USER"]["STATUS"]["ONE_WORD"] = Word(c["ONE_WORD"], true); c.Out["USER"] = UserRes(c.U); },
			["user/RecoveryAp"] = RecoveryAp,
			["master/List"] = c =>
			{
				var data = new JsonObject();
				foreach (var kv in c["MASTER"] as JsonObject ?? new JsonObject())
					if (Master[kv.Key] != null && S(Master[kv.Key]["VER"]) != S(kv.Value)) data[kv.Key] = C(Master[kv.Key]);
				c.Out["MASTER"] = new JsonObject { ["DATA"] = data };
			},
			["deck/List"] = c => c.Out["DECK"] = C(c.U["DECK"]),
			["deck/Formation"] = Formation,
			["library/List"] = c => c.Out["LIBRARY"] = C(c.U["LIBRARY"]),
			["inventory/ListItem"] = c => c.Out["INVENTORY"] = Inv(c.U, "ITEM", "LIMIT"),
			["inventory/ListDemon"] = c => c.Out["INVENTORY"] = Inv(c.U, "DEMON", "DEMON_PARTS"),
			["inventory/ListWeapon"] = c => c.Out["INVENTORY"] = Inv(c.U, "WEAPON"),
			["inventory/ListMaterial"] = c => c.Out["INVENTORY"] = Inv(c.U, "MATERIAL"),
			["inventory/ListJunk"] = c => c.Out["INVENTORY"] = Inv(c.U, "JUNK"),
			["inventory/VendDemon"] = c => Vend(c, "DEMON", "DEMON_PARTS"),
			["inventory/VendWeapon"] = c => Vend(c, "WEAPON"),
			["quest/List"] = Quest,
			["quest/QuestStart"] = QuestStart,
			["quest/QuestGiveUp"] = c => { Suspend(c); c.U["QUEST"].AsObject().Remove("SUSPEND"); Quest(c); },
			["quest/SectionStart"] = c => { Add(Section(c), "CHAL", 1); Suspend(c)["SECTION_NO"] = I(c["SECTION_NO"]); Quest(c); },
			["quest/SectionFinish"] = c => { Add(Section(c), "CLEAR", 1); Quest(c); },
			["quest/BattleStart"] = c =>
			{
				var b = Battle(c, out var p);
				if (Find(c.U["DECK"]["LIST"], "NO", I(c["DECK_NO"])) == null) throw new Refuse("DECK", "No such deck.");
				Add(p, "CHAL", 1);
				Suspend(c)["SECTION_NO"] = I(c["SECTION_NO"]);
				Suspend(c)["BATTLE_NO"] = I(c["BATTLE_NO"]);
				c.Out["BATTLE"] = C(b);
				Quest(c);
			},
			["quest/BattleFinish"] = BattleFinish,
			["quest/BattleGiveUp"] = c => { Battle(c, out _); Quest(c); },
			["quest/BattleContinue"] = c =>
			{
				Battle(c, out _);
				if (Count(c.U, I(c["CONTINUE_ITEM_CN"])) < 1) throw new Refuse("8f070803", "No continue item.");
				Take(c.U, I(c["CONTINUE_ITEM_CN"]), 1);
				c.Out["INVENTORY"] = Inv(c.U, "ITEM");
			},
			["quest/QuestFinish"] = c =>
			{
				int cn = I(Suspend(c)["QUEST_CN"]);
				var q = Row("QUEST", "LIST", cn);
				FinishQuest(c, cn, q);
				Quest(c);
			},
			["tutorial/List"] = c => c.Out["TUTORIAL"] = new JsonObject { ["LIST"] = C(c.U["TUTORIAL"]) },
			["tutorial/Regist"] = c =>
			{
				var t = Find(c.U["TUTORIAL"], "CN", I(c["CN"]));
				if (t == null) Arr(c.U, "TUTORIAL").Add(t = new JsonObject { ["CN"] = I(c["CN"]) });
				Add(t, "CLEAR_COUNT", 1);
				c.Out["TUTORIAL"] = new JsonObject { ["LIST"] = C(c.U["TUTORIAL"]) };
			},
			["notice/List"] = c => c.Out["NOTICE"] = Subst(State["notice"]),
			["event/List"] = c => c.Out["ACTV"] = Subst(State["event"]),
			["achieve/List"] = c => c.Out["ACHIEVE"] = Achieve(c.U),
			["achieve/CollectReward"] = c =>
			{
				var get = NewGet();
				var a = c.U["ACHIEVE"];
				var m = Master["ACHIEVE"];
				foreach (var (list, rows) in new[] { (a["LIST"], m["LIST"]), (a["QUEST"]["STORY"], m["QUEST"]["STORY"]), (a["QUEST"]["CHAPTER"], m["QUEST"]["CHAPTER"]) })
					foreach (var e in A(list).Where(Collectable))
					{
						Grant(c.U, Find(rows, "CN", I(e["CN"]))?["REWARD"], get);
						e["REWARD_DATE"] = T(Now);
					}
				c.Out["ACHIEVE"] = Achieve(c.U);
				Answer(c, get);
			},
			["loginbonus/Collect"] = LoginCollect,
			["shop/List"] = c => c.Out["SHOP"] = Shop(c.U),
			["shop/Buy"] = c =>
			{
				var get = NewGet();
				foreach (var e in A(c["LIST"]))
				{
					var r = Row("SHOP", "LIST", I(e["COM_CN"])) ?? throw new Refuse("CN", "No such goods.");
					int n = Math.Max(1, I(e["COUNT"]));
					string cn = I(r["CN"]).ToString();
					var s = c.U["SHOP"][cn] ?? (c.U["SHOP"][cn] = new JsonObject());
					if (P(r["OPEN_DATE"]) > Now || P(r["CLOSE_DATE"]) < Now) throw new Refuse("CLOSED", "Not on sale.");
					if (I(r["STOCK_MAX"]) > 0 && I(s["BOUGHT"]) + n > I(r["STOCK_MAX"])) throw new Refuse("STOCK", "Sold out.");
					Pay(c.U, I(r["PRICE_CN"]), n, I(e["USE_ITEM_CN"]));
					Grant(c.U, r["CONTAINER"], get, n);
					Add(s, "BOUGHT", n);
					s["LAST"] = T(Now);
				}
				Answer(c, get);
				c.Out["SHOP"] = Shop(c.U);
			},
			["gacha/Status"] = c => { c.Out["GACHA"] = new JsonObject(); c.Out["StepLot"] = Steps(c.U); },
			["gacha/Lot"] = c =>
			{
				var g = Row("GACHA", "BASIC", I(c["GACHA_CN"])) ?? throw new Refuse("CN", "No such gacha.");
				if ((I(g["TYPE"]) == 2 || I(g["TYPE"]) == 3) && !EventHas("GACHA", I(g["CN"]))) throw new Refuse("CLOSED", "This gacha is closed.");
				int n = I(c["GACHA_COUNT"]) == 10 ? 10 : 1;
				var pool = A(g["POOL"]).ToList();
				Pay(c.U, I(g["PRICE"][n == 10 ? "PRICE_10" : "PRICE_1"]), 1, I(c["USE_ITEM_CN"]));
				var get = NewGet();
				for (int i = 0; i < n && pool.Count > 0; i++) Grant(c.U, new JsonObject { ["DEMON"] = new JsonArray(new JsonObject { ["CN"] = I(pool[rng.Next(pool.Count)]), ["COUNT"] = 1 }) }, get);
				Answer(c, get);
				c.Out["LIBRARY"] = C(c.U["LIBRARY"]);
			},
			["letter/List"] = c => c.Out["LETTER"] = Letters(c.U, I(c["OFFSET"]), I(c["LIMIT"])),
			["letter/Open"] = c => { foreach (var l in I(c["LETTER_ID"]) == 0 ? A(c.U["LETTER"]) : new[] { Own(c.U, "LETTER", I(c["LETTER_ID"])) }) l["OPENED"] = 1; c.Out["LETTER"] = Letters(c.U, 0, 0); },
			["letter/Delete"] = c => { c.U["LETTER"].AsArray().Remove(Own(c.U, "LETTER", I(c["LETTER_ID"]))); c.Out["LETTER"] = Letters(c.U, 0, 0); },
			["letter/Send"] = c =>
			{
				var v = User(I(c["USER_ID"])) ?? throw new Refuse("USER", "No such user.");
				var send = new JsonObject { ["DATE"] = T(Now), ["USER_ID"] = Id(c.U), ["USER_NAME"] = S(c.U["USER"]["NAME"]) ?? "" };
				Arr(v, "LETTER").Insert(0, new JsonObject { ["ID"] = NewId(), ["TITLE"] = S(c["TITLE"]) ?? "", ["MESSAGE"] = S(c["TEXT"]) ?? "", ["OPENED"] = 0, ["SEND"] = send });
			},
			["present/List"] = c => c.Out["PRESENT"] = Presents(c.U, I(c["OFFSET"]), I(c["LIMIT"])),
			["present/Open"] = c => OpenPresents(c, new[] { Own(c.U, "PRESENT", I(c["PRESENT_ID"])) }),
			["present/OpenMulti"] = c =>
			{
				var excl = A(c["EXCL"]).Select(I).ToHashSet();
				var list = A(c.U["PRESENT"]).Where(p => !excl.Contains(I(p["ID"])));
				OpenPresents(c, (I(c["LIMIT"]) > 0 ? list.Take(I(c["LIMIT"])) : list).Cast<JsonObject>().ToArray());
			},
			["friend/List"] = c => c.Out["FRIEND"] = Friends(c.U, I(c["OFFSET"]), I(c["LIMIT"])),
			["friend/Candidate"] = c => Candidates(c, All().Where(v => v != c.U && Rel(c.U, Id(v)) == 0).Take(I(c["LIMIT"]) > 0 ? I(c["LIMIT"]) : 10)),
			["friend/SearchCode"] = c => Candidates(c, new[] { All().FirstOrDefault(v => v != c.U && S(v["USER"]["INV_CODE"]) == S(c["CODE"])) ?? throw new Refuse("CODE", "No user has this code.") }),
			["friend/Request"] = c => FriendChange(c, (u, v) =>
			{
				if (u == v || Rel(u, Id(v)) != 0) throw new Refuse("FRIEND", "A request cannot be sent to this user.");
				Arr(u, "SENT").Add(Id(v));
				Arr(v, "RECV").Add(Id(u));
			}),
			["friend/HandShake"] = c => FriendChange(c, (u, v) =>
			{
				if (Rel(u, Id(v)) != 3) throw new Refuse("FRIEND", "This user sent no request.");
				Unlink(u, v);
				Arr(u, "FRIEND").Add(Id(v));
				Arr(v, "FRIEND").Add(Id(u));
			}),
			["friend/Refuse"] = c => FriendChange(c, Unlink),
			["friend/ShowDeck"] = c => c.Out["FRIEND_DECK"] = new JsonObject { ["LIST"] = J(A(c["LIST"]).Where(e => e != null).Select(ShowDeck)) },
			["friend/ShowHistory"] = c => c.Out["FRIEND_WAR_RECORD"] = new JsonObject
			{
				["LIST"] = J(A(c["LIST"]).Select(e => new JsonObject { ["USER_ID"] = I(e["USER_ID"]), ["WAR_RECORD"] = C((User(I(e["USER_ID"])) ?? throw new Refuse("USER", "No such user."))["USER"]["WAR_RECORD"]) }))
			},
			["purchase/Master"] = c => c.Out["PURCHASE"] = Subst(State["purchase"]),
			["purchase/Commit"] = c =>
			{
				var p = Find(State["purchase"]["LIST"], "CN", I(c["PURCHASE_CN"])) ?? throw new Refuse("CN", "No such product.");
				string receipt = S(c["PURCHASE_RECEIPT"]) ?? "";
				if (A(c.U["RECEIPTS"]).Any(r => S(r) == receipt)) throw new Refuse("DONE", "Already committed.", 0) { Status = 2 };
				if (!PaidReceipts.Contains(receipt)) throw new Refuse("PAY", "This purchase is not paid.");
				Arr(c.U, "RECEIPTS").Add(receipt);
				var box = new JsonObject { ["ITEM"] = C(p["ITEM"]), ["MATERIAL"] = C(p["MATERIAL"]) };
				Arr(c.U, "HISTORY").Insert(0, new JsonObject { ["DATE"] = T(Now), ["CONTAINER"] = C(box) });
				Answer(c, Grant(c.U, box));
			},
			["purchase/History"] = c => c.Out["PURCHASE"] = new JsonObject { ["HISTORY"] = Page(c.U["HISTORY"], I(c["OFFSET"]), I(c["LIMIT"])) },
			["campaign/SerialcodeInput"] = c =>
			{
				string key = S(c["CID"]) + ":" + S(c["SERIAL"]);
				var box = State["serials"][key] ?? throw new Refuse("SERIAL", "This serial code is not valid.");
				if (A(c.U["SERIALS"]).Any(k => S(k) == key)) throw new Refuse("USED", "This serial code was already used.");
				Arr(c.U, "SERIALS").Add(key);
				AddPresent(c.U, "Serial code", box);
				c.Out["PRESENT"] = Presents(c.U, 0, 0);
				c.Out["POPUP"] = Popup("Serial code", "The reward was sent to the present box.", "", 0);
			},
			["terminology/Read"] = c =>
			{
				var u = c.U ?? throw new Refuse("USER", "No such user.", 5);
				foreach (var e in A(c["READ"]))
				{
					if (Row("TERMINOLOGY", "LIST", I(e["CN"])) == null) throw new Refuse("CN", "No such term.");
					if (Find(u["LIBRARY"]["TERMINOLOGY"], "CN", I(e["CN"])) == null) Arr(u["LIBRARY"].AsObject(), "TERMINOLOGY").Add(new JsonObject { ["CN"] = I(e["CN"]), ["READ"] = T(Now) });
				}
				c.Out["TERMINOLOGY"] = new JsonObject { ["LIST"] = J(A(u["LIBRARY"]["TERMINOLOGY"]).Select(t => new JsonObject { ["CN"] = I(t["CN"]), ["READ"] = 1 })) };
				c.Out["LIBRARY"] = C(u["LIBRARY"]);
			},
		};
	}

	static JsonArray J(IEnumerable<JsonNode> list) { return new JsonArray(list.ToArray()); }
	static int Id(JsonObject u) { return I(u["USER"]["ID"]); }
	static void Add(JsonNode o, string k, int n) { o[k] = I(o[k]) + n; }
	IEnumerable<JsonObject> All() { return Users.Select(p => p.Value.AsObject()); }
	JsonObject ByGuid(string guid) { return All().FirstOrDefault(u => guid != null && S(u["GUID"]) == guid); }
	void Drop(int user) { foreach (var k in Sessions.Where(p => I(p.Value["USER"]) == user).Select(p => p.Key).ToList()) Sessions.Remove(k); }
	JsonNode Subst(JsonNode n) { return JsonNode.Parse(n.ToJsonString().Replace("{base}", BaseUrl)); }
	void Quest(Ctx c) { c.Out["QUEST"] = C(c.U["QUEST"]); }

	static void Merge(JsonObject t, JsonObject tpl)
	{
		foreach (var kv in tpl)
			if (t[kv.Key] == null) t[kv.Key] = C(kv.Value);
			else if (t[kv.Key] is JsonObject o && kv.Value is JsonObject p) Merge(o, p);
	}

	JsonObject Create(string guid)
	{
		if (string.IsNullOrEmpty(guid)) throw new Refuse("GUID", "No device id.", 5);
		int id = NewId();
		var u = new JsonObject { ["GUID"] = guid, ["USER"] = new JsonObject { ["ID"] = id, ["INV_CODE"] = "F" + (id * 7919 % 1000000).ToString("D6"), ["TRS_CODE"] = Sha1(guid).Substring(0, 10) } };
		Users[id.ToString()] = u;
		InitUser(u);
		foreach (var from in A(State["requests"]).Select(I).Where(n => User(n) != null)) { Arr(u, "RECV").Add(from); Arr(User(from), "SENT").Add(id); }  // friend requests waiting for a new account
		return u;
	}

	void InitUser(JsonObject u)
	{
		bool fresh = u["DEMON"] == null;
		Merge(u, State["newUser"].AsObject());
		if (!fresh) return;
		u["USER"]["STATUS"]["LAST_LOGIN"] = T(Now);
		u["USER"]["STATUS"]["AP"]["RECV_LAST"] = T(Now);
		if (!A(u["TUTORIAL"]).Any(t => I(t["CN"]) == 2)) Grant(u, State["tutorialStart"]);  // the tutorial's units (the opening mission's deck, the tutorial draws' 101 and 802) while it is to come
		var start = C(State["start"]).AsObject();
		if (!A(u["TUTORIAL"]).Any(t => I(t["CN"]) == 16)) start.Remove("WEAPON");  // a weapon once the tutorial's workshop step (16), where a player develops the first, is behind
		var got = Grant(u, start);
		Grant(u, u["START"]);  // a seed user's own grant beside the start's (902's Pixie outside its deck, a second Gacha Ticket)
		u.Remove("START");
		var deck = A(u["DECK"]["LIST"]).FirstOrDefault() as JsonObject;
		foreach (var d in A(u["DEMON"]).Take(deck == null ? 0 : 1)) Arr(deck, "DEMON").Add(new JsonObject { ["ID"] = I(d["ID"]), ["DISP"] = 1 });
		foreach (var w in A(got["WEAPON"]).Take(deck == null ? 0 : 1)) Arr(deck, "WEAPON").Add(new JsonObject { ["ID"] = I(w["ID"]), ["DISP"] = 1 });  // the start's, not one the seed's user holds
	}

	void Login(Ctx c)
	{
		var u = ByGuid(S(c["GUID"]));
		if (u == null || c.Ses["USER_ID"] != null && I(c.Ses["USER_ID"]) != Id(u)) throw new Refuse("USER", "This account is not known.", 5);
		var lk = u["USER"]["ACCOUNT_LOCK"];
		if (lk != null && (I(lk["TYPE"]) == 1 || I(lk["TYPE"]) == 2 && P(lk["EXPIRE"]) > Now)) throw new Refuse("LOCK", "This account is locked.", 5);
		Drop(Id(u));
		int id = NewId();
		Sessions[id.ToString()] = new JsonObject { ["ID"] = id, ["USER"] = Id(u), ["CNT"] = L(c.Ses["SES_CNT"]) };
		c.NewSession = id;
		u["USER"]["STATUS"]["LAST_LOGIN"] = T(Now);
		c.Out["USER"] = UserRes(u);
	}

	JsonObject UserRes(JsonObject u)
	{
		Ap(u);
		u["USER"]["STATUS"]["LAST_ACCESS"] = T(Now);
		return C(u["USER"]).AsObject();
	}

	void Ap(JsonObject u)
	{
		var ap = u["USER"]["STATUS"]["AP"];
		int now = I(ap["NOW"]), max = I(ap["MAX"]);
		long itv = Math.Max(1000, L(ap["RECV_ITV"]));
		var last = P(ap["RECV_LAST"]);
		if (now < max)
		{
			long k = (long)((Now - last).TotalMilliseconds / itv);
			now = (int)Math.Min(max, now + k);
			last = last.AddMilliseconds(k * itv);
		}
		if (now >= max) last = Now;
		ap["NOW"] = now;
		ap["RECV_VAL"] = 1;
		ap["RECV_LAST"] = T(last);
		ap["RECV_NEXT"] = T(last.AddMilliseconds(itv));
		ap["RECV_MAX"] = T(last.AddMilliseconds(itv * Math.Max(0, max - now)));
	}

	JsonObject AddExp(JsonObject u, int exp)
	{
		var st = u["USER"]["STATUS"];
		Add(st, "RANK_EXP", exp);
		for (JsonObject r; (r = Row("USER", "RANK", I(st["RANK"]) + 1, "RANK")) != null && I(st["RANK_EXP"]) >= I(r["EXP"]);)
		{
			Ap(u);
			st["RANK"] = I(r["RANK"]);
			st["AP"]["MAX"] = I(r["AP"]["MAX"]);
			st["AP"]["NOW"] = Math.Max(I(st["AP"]["NOW"]), I(r["AP"]["MAX"]));
			u["USER"]["BATTLE"]["LIFE"] = I(r["BATTLE"]["LIFE"]);
			u["LIMIT"]["DEMON"] = I(r["DEMON"]["LIMIT"]);
			u["LIMIT"]["WEAPON"] = I(r["WEAPON"]["LIMIT"]);
			u["DECK"]["CAPACITY"] = I(r["DECK"]["CAPACITY"]);
		}
		return new JsonObject { ["EXP"] = exp, ["POWER"] = 10000, ["BEFORE"] = exp };
	}

	static JsonObject NewGet()
	{
		var g = new JsonObject { ["EXP"] = new JsonObject { ["RANK"] = 0, ["TACTICS"] = 0 } };
		foreach (var k in new[] { "ITEM", "DEMON", "PARTS", "WEAPON", "MATERIAL", "JUNK", "PRESENT" }) g[k] = new JsonArray();
		return g;
	}

	JsonObject Grant(JsonObject u, JsonNode box, JsonObject get = null, int times = 1)
	{
		get = get ?? NewGet();
		foreach (var k in box == null ? new string[0] : Kinds)
			foreach (var e in A(box[k]))
			{
				int cn = I(e["CN"]), n = I(e["COUNT"]) * times;
				var m = Mst(k, cn) ?? throw new Refuse("CN", "No master data for " + k + " " + cn + ".");
				var g = Arr(get, k == "DEMON_PARTS" ? "PARTS" : k);
				if (k == "ITEM")
				{
					var it = Find(u["ITEM"], "CN", cn);
					if (it == null) Arr(u, "ITEM").Add(it = new JsonObject { ["CN"] = cn, ["COUNT"] = 0 });
					Add(it, "COUNT", n);
					g.Add(new JsonObject { ["CN"] = cn, ["COUNT"] = n });
					continue;
				}
				for (int i = 0; i < n; i++)
				{
					int id = NewId();
					var x = new JsonObject { ["ID"] = id, ["CN"] = cn };
					if (k == "DEMON")
					{
						x["LEVEL"] = new JsonObject { ["EXP"] = 0, ["LEVEL"] = 1, ["CAP"] = I(m["LEVEL"]?["CAP_DEF"]), ["CAP_BREAK"] = 0 };
						x["MASS"] = J(A(m["MASS"]).Select(p => new JsonObject { ["CATEGORY"] = I(Mst("DEMON_PARTS", I(p["PARTS_CN"]))?["CATEGORY"]), ["PARTS_CN"] = I(p["PARTS_CN"]) }));
					}
					if (k == "DEMON" || k == "WEAPON") { x["EQUIP_JUNK"] = 0; x["CUSTODY"] = 0; }
					x["GET"] = T(Now);
					Arr(u, k).Add(x);
					g.Add(new JsonObject { ["ID"] = id, ["CN"] = cn, ["COUNT"] = 1, ["NEW"] = Library(u, k, cn) ? 1 : 0 });
				}
			}
		return get;
	}

	JsonObject Mst(string kind, int cn)
	{
		return kind == "DEMON_PARTS" ? Row("DEMON", "PARTS", cn) : Row(kind, "LIST", cn);
	}

	bool Library(JsonObject u, string kind, int cn)
	{
		if (kind != "DEMON" && kind != "WEAPON") return false;
		var e = Find(u["LIBRARY"][kind], "CN", cn);
		if (e != null) Add(e, "COUNT", 1);
		else Arr(u["LIBRARY"].AsObject(), kind).Add(new JsonObject { ["CN"] = cn, ["FIRST"] = T(Now), ["COUNT"] = 1 });
		return e == null;
	}

	int Count(JsonObject u, int cn)
	{
		int n = 0;
		for (int i = 0; cn != 0 && i < 10; i++, cn = I(Mst("ITEM", cn)?["ALIAS_CN"])) n += I(Find(u["ITEM"], "CN", cn)?["COUNT"]);
		return n;
	}

	void Take(JsonObject u, int cn, int n)
	{
		if (Count(u, cn) < n) throw new Refuse("ITEM", "Not enough items.");
		for (int i = 0; n > 0 && i < 10; i++, cn = I(Mst("ITEM", cn)?["ALIAS_CN"]))
		{
			var it = Find(u["ITEM"], "CN", cn);
			int k = Math.Min(n, I(it?["COUNT"]));
			if (k > 0) Add(it, "COUNT", -k);
			n -= k;
		}
	}

	void Pay(JsonObject u, int price, int times, int use = 0)
	{
		var items = A(Row("PRICE", "LIST", price)?["ITEM"]).OrderByDescending(e => I(e["PRIORITY"])).ToList();
		if (items.Count == 0) return;
		var pick = items.FirstOrDefault(e => (use == 0 || I(e["CN"]) == use) && Count(u, I(e["CN"])) >= I(e["COUNT"]) * times) ?? throw new Refuse("ITEM", "Not enough items to pay.");
		Take(u, I(pick["CN"]), I(pick["COUNT"]) * times);
	}

	JsonObject Own(JsonObject u, string kind, long id)
	{
		return Find(u[kind], "ID", id) ?? throw new Refuse("ID", "No such " + kind + " " + id + ".");
	}

	JsonObject Inv(JsonObject u, params string[] kinds)
	{
		var o = new JsonObject();
		foreach (var k in kinds)
		{
			var s = k == "LIMIT" ? C(u[k]) : new JsonObject { ["LIST"] = C(u[k]) };
			if (k == "DEMON" || k == "WEAPON") s["LIMIT"] = I(u["LIMIT"][k]);
			o[k] = s;
		}
		return o;
	}

	void FinishQuest(Ctx c, int cn, JsonObject q)
	{
		Add(Progress(c.U, cn), "CLEAR", 1);
		c.U["QUEST"].AsObject().Remove("SUSPEND");
		var get = Grant(c.U, q["REWARD"]);
		AddExp(c.U, I(q["RANK_EXP"]));
		get["EXP"]["RANK"] = I(q["RANK_EXP"]);
		c.Out["USER"] = UserRes(c.U);
		Answer(c, get);
	}

	void Answer(Ctx c, JsonObject get)
	{
		c.Out["GET"] = get;
		c.Out["INVENTORY"] = Inv(c.U, Inventory);
	}

	void Vend(Ctx c, params string[] kinds)
	{
		var get = NewGet();
		foreach (var kind in kinds)
			foreach (var e in A(c[kind]))
			{
				var x = Own(c.U, kind, L(e["ID"]));
				if (Busy(c.U, kind, x)) throw new Refuse("DECK", "This one is in a deck or locked.");
				if (I(x["CUSTODY"]) == 1 || Repairing(x)) throw new Refuse("LOCK", "This one is locked or under repair.");
				c.U[kind].AsArray().Remove(x);
				Grant(c.U, Row("VEND", "LIST", I(Mst(kind, I(x["CN"]))?["VEND"])), get);
			}
		Answer(c, get);
	}

	void RecoveryAp(Ctx c)
	{
		var acts = A(Master["ACTION"]["LIST"]).Where(a => S(a["API"]) == "user/RecoveryAp").ToList();
		var items = A(c["ITEM_LIST"]).ToList();
		var junk = A(c["JUNK_LIST"]).ToList();
		if (items.Count + junk.Count == 0) throw new Refuse("ITEM", "Nothing was used.");
		foreach (var cn in items)
			Take(c.U, I(cn), I(acts.SelectMany(a => A(a["ITEM"])).FirstOrDefault(e => I(e["CN"]) == I(cn))?["COUNT"] ?? throw new Refuse("ITEM", "This item does not restore AP.")));
		foreach (var id in junk)
		{
			var j = Own(c.U, "JUNK", L(id));
			if (!acts.SelectMany(a => A(a["JUNK"])).Any(e => I(e["CN"]) == I(j["CN"]))) throw new Refuse("ITEM", "This item does not restore AP.");
			c.U["JUNK"].AsArray().Remove(j);
		}
		Ap(c.U);
		var ap = c.U["USER"]["STATUS"]["AP"];
		ap["NOW"] = Math.Max(I(ap["NOW"]), I(ap["MAX"]));
		c.Out["USER"] = UserRes(c.U);
		c.Out["INVENTORY"] = Inv(c.U, "ITEM", "JUNK");
	}

	string Word(JsonNode n, bool empty)
	{
		string s = S(n) ?? "";
		if (!empty && s.Trim() == "") throw new Refuse("WORD", "Please enter a name.");
		if (A(Master["NGWORD"]?["LIST"]).Any(w => S(w["WORD"]) is string x && x != "" && s.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0)) throw new Refuse("NGWORD", "This text has a word that is not allowed.");
		return s;
	}

	void Formation(Ctx c)
	{
		var u = c.U;
		var decks = u["DECK"]["LIST"].AsArray();
		foreach (var d in A(c["LIST"]))
		{
			var old = Find(decks, "NO", I(d["NO"])) ?? throw new Refuse("DECK", "No such deck.");
			decks[decks.IndexOf(old)] = new JsonObject
			{
				["NO"] = I(d["NO"]), ["NAME"] = S(d["NAME"]) ?? S(old["NAME"]),
				["DEMON"] = J(A(d["DEMON"]).Select(m => new JsonObject { ["ID"] = I(Own(u, "DEMON", L(m["ID"]))["ID"]), ["DISP"] = I(m["DISP"]) })),
				["WEAPON"] = J(A(d["WEAPON"]).Select(m => new JsonObject { ["ID"] = I(Own(u, "WEAPON", L(m["ID"]))["ID"]), ["POSITION_X"] = I(m["POSITION_X"]), ["POSITION_Y"] = I(m["POSITION_Y"]), ["DISP"] = I(m["DISP"]), ["CUSTODY"] = I(m["CUSTODY"]) })),
				["TREND"] = C(d["TREND"] ?? old["TREND"])
			};
			u["DECK"]["LAST_DECK_NO"] = I(d["NO"]);
		}
		foreach (var (list, kind, key) in new[] { (c["EQUIP_DEMON"], "DEMON", "DEMON_ID"), (c["EQUIP_WEAPON"], "WEAPON", "WEAPON_ID") })
			foreach (var e in A(list))
			{
				if (L(e["JUNK_ID"]) != 0) Own(u, "JUNK", L(e["JUNK_ID"]));
				Own(u, kind, L(e[key]))["EQUIP_JUNK"] = I(e["JUNK_ID"]);
			}
		c.Out["DECK"] = C(u["DECK"]);
		c.Out["INVENTORY"] = Inv(u, "DEMON", "WEAPON");
	}

	JsonObject Suspend(Ctx c)
	{
		var s = c.U["QUEST"]["SUSPEND"] as JsonObject;
		if (s == null || c["QUEST_CN"] != null && I(s["QUEST_CN"]) != I(c["QUEST_CN"])) throw new Refuse("QUEST", "This quest is not in progress.");
		return s;
	}

	JsonObject Progress(JsonObject u, int cn)
	{
		var p = Find(u["QUEST"]["LIST"], "CN", cn);
		if (p != null) return p;
		var q = Row("QUEST", "LIST", cn) ?? throw new Refuse("QUEST", "No such quest.");
		var sec = A(q["SECTION"]).Select(s => new JsonObject { ["NO"] = I(s["NO"]), ["CHAL"] = 0, ["CLEAR"] = 0, ["RANK"] = 0, ["BATTLE"] = J(A(s["BATTLE"]).Select(b => new JsonObject { ["CHAL"] = 0, ["CLEAR"] = 0 })) });
		Arr(u["QUEST"].AsObject(), "LIST").Add(p = new JsonObject { ["CN"] = cn, ["CLEAR"] = 0, ["SECTION"] = J(sec), ["ACHIEVE"] = new JsonArray() });
		return p;
	}

	JsonObject Section(Ctx c)
	{
		return Find(Progress(c.U, I(Suspend(c)["QUEST_CN"]))["SECTION"], "NO", I(c["SECTION_NO"])) ?? throw new Refuse("QUEST", "No such section.");
	}

	JsonObject Battle(Ctx c, out JsonObject progress)
	{
		var sec = Find(Row("QUEST", "LIST", I(Suspend(c)["QUEST_CN"]))["SECTION"], "NO", I(c["SECTION_NO"])) ?? throw new Refuse("QUEST", "No such section.");
		var list = A(sec["BATTLE"]).ToList();
		int i = list.FindIndex(b => I(b["NO"]) == I(c["BATTLE_NO"]));
		if (i < 0) throw new Refuse("QUEST", "No such battle.");
		progress = A(Section(c)["BATTLE"]).ElementAt(i).AsObject();
		return Row("BATTLE", "LIST", I(list[i]["CN"])) ?? throw new Refuse("BATTLE", "No battle data.");
	}

	void QuestStart(Ctx c)
	{
		int cn = I(c["QUEST_CN"]);
		var q = Row("QUEST", "LIST", cn) ?? throw new Refuse("QUEST", "No such quest.");
		if (A(Row("UNLOCK", "LIST", I(q["UNLOCK_CN"]))?["QUEST"]).Any(t => I(Find(c.U["QUEST"]["LIST"], "CN", I(t["CN"]))?["CLEAR"]) < 1)) throw new Refuse("LOCKED", "This quest is locked.");
		Ap(c.U);
		var ap = c.U["USER"]["STATUS"]["AP"];
		if (I(ap["NOW"]) < I(q["AP"])) throw new Refuse("AP", "Not enough AP.");
		Add(ap, "NOW", -I(q["AP"]));
		Pay(c.U, I(q["PRICE_CN"]), 1);
		Progress(c.U, cn);
		var e = new JsonObject { ["QUEST_CN"] = cn, ["SECTION_NO"] = 1, ["BATTLE_DROP"] = new JsonObject { ["DEMON"] = new JsonArray(), ["WEAPON"] = new JsonArray() } };
		foreach (var k in new[] { "BENEDICTION", "BATTLE_CLEARED", "LOCATION_CLEARED", "GET_CONTAINER" }) e[k] = new JsonArray();
		c.U["QUEST"]["SUSPEND"] = e;
		c.Out["USER"] = UserRes(c.U);
		Quest(c);
	}

	void BattleFinish(Ctx c)
	{
		var b = Battle(c, out var p);
		Add(p, "CLEAR", 1);
		Arr(Suspend(c), "BATTLE_CLEARED").Add(I(c["BATTLE_NO"]));
		var get = NewGet();
		foreach (var k in new[] { "DEMON", "WEAPON" })
			foreach (var no in A(c["DROP"]?[k]))
				Grant(c.U, Find(b["DROP"]?[k], "NO", I(no))?["CONTAINER"], get);
		var exp = AddExp(c.U, I(b["RANK_EXP"]));
		get["EXP"]["RANK"] = I(b["RANK_EXP"]);
		JsonObject Bonus(bool full)
		{
			var o = new JsonObject();
			foreach (var k in new[] { "ITEM", "DEMON", "PARTS", "WEAPON", "JUNK", "MATERIAL" })
				o[k == "WEAPON" ? "WEAPONS" : k] = J(A(full ? get[k] : null).Select(e => new JsonObject { ["CN"] = I(e["CN"]), ["COUNT"] = I(e["COUNT"]), ["BONUS"] = new JsonObject { ["POWER"] = 0, ["BEFORE"] = I(e["COUNT"]) } }));
			return o;
		}
		c.Out["USER"] = UserRes(c.U);
		Answer(c, get);
		c.Out["BONUS"] = new JsonObject { ["DROP"] = Bonus(true), ["REWARD"] = Bonus(false), ["EXP"] = new JsonObject { ["RANK"] = exp, ["TACTICS"] = new JsonObject { ["EXP"] = 0 } } };
		Quest(c);
	}

	static bool Collectable(JsonNode e) { return S(e["CLEAR_DATE"]) != "" && S(e["REWARD_DATE"]) == ""; }

	JsonObject Achieve(JsonObject u)
	{
		var a = C(u["ACHIEVE"]).AsObject();
		a["NC"] = new[] { a["LIST"], a["QUEST"]["STORY"], a["QUEST"]["CHAPTER"] }.SelectMany(A).Count(Collectable);
		return a;
	}

	// Each achievement of the list moves on with the requests that do what its type counts (the data's "achieveCount":
	// type → API paths, as the quests' clears); one that reaches its goal is cleared, its reward left to
	// achieve/CollectReward. The answer carries the list, so the next home visit shows the medal.
	void CountAchieve(Ctx c, string api)
	{
		var kinds = (State["achieveCount"] as JsonObject ?? new JsonObject()).Where(p => A(p.Value).Any(x => S(x) == api)).Select(p => p.Key).ToList();
		if (c.U == null || kinds.Count == 0) return;
		foreach (var r in A(Master["ACHIEVE"]["LIST"]).Where(r => kinds.Contains(I(r["TYPE"]).ToString())))
		{
			var e = Find(c.U["ACHIEVE"]["LIST"], "CN", I(r["CN"]));
			if (e == null) Arr(c.U["ACHIEVE"].AsObject(), "LIST").Add(e = new JsonObject { ["CN"] = I(r["CN"]), ["PROGRESS"] = 0, ["CLEAR_DATE"] = "", ["REWARD_DATE"] = "" });
			if ((S(e["CLEAR_DATE"]) ?? "") != "") continue;
			Add(e, "PROGRESS", 1);
			if (I(e["PROGRESS"]) >= I(r["GOAL_COUNT"])) e["CLEAR_DATE"] = T(Now);
		}
		c.Out["ACHIEVE"] = Achieve(c.U);
	}

	void LoginCollect(Ctx c)
	{
		var lb = c.U["LOGIN"];
		var get = NewGet();
		var days = A(State["loginbonus"]["NORMAL"]).ToList();
		lb["COLLECT"] = 0;
		if (!(S(lb["LAST_DATE"]) ?? "").StartsWith(Now.ToString("yyyy/MM/dd")) && days.Count > 0)
		{
			Add(lb, "COUNT", 1);
			if (I(lb["COUNT"]) > days.Count) { lb["COUNT"] = 1; Add(lb, "COMPLETE_COUNT", 1); }
			lb["COLLECT"] = 1;
			lb["LAST_DATE"] = T(Now);
			var box = days[I(lb["COUNT"]) - 1]["CONTAINER"];
			AddPresent(c.U, "Login bonus", box);
			var g = new JsonObject();
			foreach (var k in Kinds) g[k == "DEMON_PARTS" ? "PARTS" : k] = C(box[k]);
			get["PRESENT"].AsArray().Add(g);
		}
		var now = Now;
		var month = new DateTimeOffset(now.Year, now.Month, 1, 0, 0, 0, now.Offset);
		lb["NEXT_DATE"] = T(new DateTimeOffset(now.Date.AddDays(1), now.Offset));
		var m = Subst(State["loginbonus"]).AsObject();
		m["MONTH"] = now.Month;
		m["OPEN_DATA"] = T(month);
		m["CLOSE_DATA"] = T(month.AddMonths(1).AddSeconds(-1));
		c.Out["LOGINBONUS"] = new JsonObject { ["STATUS"] = C(lb), ["MONTHLY"] = m };
		c.Out["GET"] = get;
		c.Out["PRESENT"] = Presents(c.U, 0, 0);
	}

	void AddPresent(JsonObject u, string title, JsonNode box)
	{
		var cont = new JsonObject();
		foreach (var k in Kinds) cont[k] = C(box[k] ?? new JsonArray());
		Arr(u, "PRESENT").Insert(0, new JsonObject { ["ID"] = NewId(), ["ICON"] = 0, ["TITLE"] = title, ["MESSAGE"] = title, ["PRESENT_DATE"] = T(Now), ["CONTAINER"] = cont });
	}

	void OpenPresents(Ctx c, JsonObject[] list)
	{
		var get = NewGet();
		foreach (var p in list.Where(p => new[] { "DEMON", "WEAPON" }.All(k => A(c.U[k]).Count() + A(p["CONTAINER"][k]).Sum(e => I(e["COUNT"])) <= I(c.U["LIMIT"][k]))))
		{
			c.U["PRESENT"].AsArray().Remove(p);
			Grant(c.U, p["CONTAINER"], get);
		}
		Answer(c, get);
		c.Out["PRESENT"] = Presents(c.U, 0, 0);
		c.Out["LIBRARY"] = C(c.U["LIBRARY"]);
	}

	static JsonArray Page(JsonNode list, int offset, int limit)
	{
		var l = A(list).Skip(Math.Max(0, offset));
		return J((limit > 0 ? l.Take(limit) : l).Select(C));
	}

	JsonObject Presents(JsonObject u, int offset, int limit)
	{
		return new JsonObject { ["LIMIT"] = I(State["presentLimit"]), ["COUNT"] = A(u["PRESENT"]).Count(), ["LIST"] = Page(u["PRESENT"], offset, limit) };
	}

	JsonObject Letters(JsonObject u, int offset, int limit)
	{
		return new JsonObject { ["LIMIT"] = I(State["letterLimit"]), ["COUNT"] = A(u["LETTER"]).Count(), ["LIST"] = Page(u["LETTER"], offset, limit), ["NR"] = A(u["LETTER"]).Count(l => I(l["OPENED"]) == 0) };
	}

	JsonObject Shop(JsonObject u)
	{
		return new JsonObject
		{
			["LIST"] = J(A(Master["SHOP"]["LIST"]).Select(r =>
			{
				var s = u["SHOP"][I(r["CN"]).ToString()];
				return new JsonObject { ["CN"] = I(r["CN"]), ["STOCK"] = I(r["STOCK_MAX"]) - I(s?["BOUGHT"]), ["PURCHASE_LAST"] = S(s?["LAST"]) ?? "", ["SUPPLEMENT_LAST"] = "" };
			}))
		};
	}

	static bool Has(JsonObject u, string k, int id) { return A(u[k]).Any(x => I(x) == id); }
	static int Rel(JsonObject u, int id) { return Has(u, "FRIEND", id) ? 1 : Has(u, "SENT", id) ? 2 : Has(u, "RECV", id) ? 3 : 0; }

	static void Unlink(JsonObject u, JsonObject v)
	{
		foreach (var (a, b) in new[] { (u, v), (v, u) })
			foreach (var k in new[] { "FRIEND", "SENT", "RECV" })
				foreach (var x in A(a[k]).Where(x => I(x) == Id(b)).ToList()) a[k].AsArray().Remove(x);
	}

	static JsonObject Friend(JsonObject u, JsonObject v)
	{
		var s = v["USER"];
		return new JsonObject
		{
			["ID"] = Id(v), ["NAME"] = S(s["NAME"]) ?? "", ["RANK"] = I(s["STATUS"]["RANK"]), ["TAC_RANK"] = I(s["STATUS"]["TACTICS_RANK"]), ["CORRELATION"] = Rel(u, Id(v)), ["INV_CODE"] = S(s["INV_CODE"]) ?? "",
			["STATUS"] = new JsonObject { ["ONE_WORD"] = S(s["STATUS"]["ONE_WORD"]) ?? "", ["LAST_LOGIN"] = S(s["STATUS"]["LAST_LOGIN"]) ?? "" }
		};
	}

	void Candidates(Ctx c, IEnumerable<JsonObject> list) { c.Out["FRIEND"] = new JsonObject { ["CANDIDATE"] = J(list.Select(v => Friend(c.U, v))) }; }

	JsonObject Friends(JsonObject u, int offset, int limit)
	{
		JsonArray List(string k) { return J(A(u[k]).Select(x => User(I(x))).Where(v => v != null).Select(v => Friend(u, v))); }
		int lim = I(Row("USER", "RANK", I(u["USER"]["STATUS"]["RANK"]), "RANK")?["FRIEND"]?["LIMIT"]);
		return new JsonObject
		{
			["LIMIT"] = lim, ["LIST"] = Page(List("FRIEND"), offset, limit),
			["RECIEVE"] = new JsonObject { ["COUNT"] = A(u["RECV"]).Count(), ["LIST"] = List("RECV") },
			["REQUEST"] = new JsonObject { ["LIMIT"] = lim, ["COUNT"] = A(u["SENT"]).Count(), ["LIST"] = List("SENT") }
		};
	}

	void FriendChange(Ctx c, Action<JsonObject, JsonObject> change)
	{
		foreach (var t in A(c["TARGET"])) change(c.U, User(I(t)) ?? throw new Refuse("USER", "No such user."));
		c.Out["FRIEND"] = Friends(c.U, 0, 0);
	}

	JsonObject ShowDeck(JsonNode e)
	{
		var v = User(I(e["USER_ID"])) ?? throw new Refuse("USER", "No such user.");
		JsonObject Unit(JsonNode m, string kind, params string[] keys)
		{
			var x = C(Own(v, kind, L(m["ID"]))).AsObject();
			x.Remove("CUSTODY");
			x.Remove("GET");
			foreach (var k in keys) x[k] = I(m[k]);
			return x;
		}
		var decks = A(e["DECK"]).Select(d => I(d["NO"])).DefaultIfEmpty(I(v["DECK"]["LAST_DECK_NO"])).Select(no => Find(v["DECK"]["LIST"], "NO", no)).Where(d => d != null).Select(d => new JsonObject
		{
			["NO"] = I(d["NO"]), ["NAME"] = S(d["NAME"]) ?? "",
			["DEMON"] = J(A(d["DEMON"]).Select(m => Unit(m, "DEMON", "DISP"))),
			["WEAPON"] = J(A(d["WEAPON"]).Select(m => Unit(m, "WEAPON", "POSITION_X", "POSITION_Y", "DISP")))
		});
		return new JsonObject { ["USER_ID"] = Id(v), ["DECK"] = J(decks) };
	}
}
