// Stand-in for the game's server: the weapon workshop, step-up gacha, item sale and fortune-telling handlers, answering from the users' state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
	void Trade(Dictionary<string, Action<Ctx>> h)
	{
		h["inventory/DevelopWeapon"] = c =>
		{
			int cn = I(c["WEAPON_CN"]), adv = I(c["ADV_WEAPON_CN"]);
			var r = Mst("WEAPON", adv) == null ? throw new Refuse("CN", "No such weapon.") : Find(Master["WEAPON"]["RECIPE"], "ADV_WEAPON_CN", adv);
			if (I(r?["WEAPON_CN"]) != cn) throw new Refuse("RECIPE", "This weapon is not developed from that one.");
			if (cn != 0 && !Developed(c.U, cn)) throw new Refuse("DEVELOP", "Develop the weapon before it first.");
			if (Developed(c.U, adv)) throw new Refuse("DEVELOP", "This weapon is already developed.");
			foreach (var m in A(r?["NEED"])) Take(c.U, I(m["ITEM_CN"]), I(m["ITEM_COUNT"]));
			var e = Find(c.U["LIBRARY"]["WEAPON"], "CN", adv);
			if (e == null) Arr(c.U["LIBRARY"].AsObject(), "WEAPON").Add(e = new JsonObject { ["CN"] = adv, ["COUNT"] = 0 });
			e["DEVELOPED"] = 1;
			c.Out["INVENTORY"] = Inv(c.U, "ITEM");
			c.Out["LIBRARY"] = C(c.U["LIBRARY"]);
		};
		h["inventory/CreateWeapon"] = c =>
		{
			var get = NewGet();
			foreach (var e in A(c["WEAPON"]))
			{
				int cn = I(e["CN"]), n = I(e["COUNT"]);
				if (n < 1 || !Developed(c.U, cn)) throw new Refuse("DEVELOP", "This weapon is not developed.");
				foreach (var p in A(Row("PRICE", "LIST", I(Mst("WEAPON", cn)["PRICE_CN"]))?["ITEM"])) Take(c.U, I(p["CN"]), I(p["COUNT"]) * n);
				Grant(c.U, new JsonObject { ["WEAPON"] = new JsonArray(new JsonObject { ["CN"] = cn, ["COUNT"] = n }) }, get);
			}
			if (A(c.U["WEAPON"]).Count() > I(c.U["LIMIT"]["WEAPON"])) throw new Refuse("LIMIT", "You cannot hold more weapons.");
			Answer(c, get);
			c.Out["LIBRARY"] = C(c.U["LIBRARY"]);
		};
		h["inventory/RepairWeapon"] = c =>
		{
			foreach (var e in A(c["REPAIR"]))
			{
				var w = Own(c.U, "WEAPON", L(e["WEAPON_ID"]));
				if (!Repairing(w)) throw new Refuse("REPAIR", "This weapon is not under repair.");
				Pay(c.U, I(Mst("WEAPON", I(w["CN"]))["REPAIR_PRICE_CN"]), 1, I(e["ITEM_CN"]));
				w.Remove("REPAIR");
			}
			c.Out["INVENTORY"] = Inv(c.U, "ITEM", "WEAPON");
		};
		h["inventory/CustodyWeapon"] = c =>
		{
			foreach (var e in A(c["WEAPON"])) Own(c.U, "WEAPON", L(e["ID"]))["CUSTODY"] = I(e["CUSTODY"]) == 1 ? 1 : 0;
			c.Out["INVENTORY"] = Inv(c.U, "WEAPON");
		};
		h["inventory/VendInventory"] = c =>
		{
			var get = NewGet();
			foreach (var e in A(c["ITEM"]))
			{
				int cn = I(e["CN"]), n = I(e["COUNT"]);
				var it = Find(c.U["ITEM"], "CN", cn);
				if (n < 1 || I(it?["COUNT"]) < n) throw new Refuse("ITEM", "Not enough items.");
				Add(it, "COUNT", -n);
				Grant(c.U, Row("VEND", "LIST", I(Mst("ITEM", cn)?["VEND"])) ?? throw new Refuse("VEND", "This cannot be sold."), get, n);
			}
			foreach (var kind in new[] { "JUNK", "MATERIAL" })
				foreach (var e in A(c[kind]))
				{
					var x = Own(c.U, kind, L(e["ID"]));
					c.U[kind].AsArray().Remove(x);
					Grant(c.U, Row("VEND", "LIST", I(Mst(kind, I(x["CN"]))?["VEND"])) ?? throw new Refuse("VEND", "This cannot be sold."), get);
				}
			Answer(c, get);
		};
		h["gacha/StepLot"] = c =>
		{
			int cn = I(c["GACHASTEP_CN"]);
			if (!EventHas("GACHASTEP", cn)) throw new Refuse("CLOSED", "This gacha is closed.");
			var done = Arr(c.U, "STEP");
			var step = A(Master["GACHA"]["STEPUP"]).Where(s => I(s["CN"]) == cn).FirstOrDefault(s => !done.Any(p => I(p) == I(s["Progress"]))) ?? throw new Refuse("STEP", "Every step was drawn.");
			Pay(c.U, I(step["PRICE"]["FIRST"]), 1, I(c["USE_ITEM_CN"]));
			done.Add(I(step["Progress"]));
			Answer(c, Grant(c.U, new JsonObject { ["DEMON"] = new JsonArray(new JsonObject { ["CN"] = I(step["MajinID"]), ["COUNT"] = 1 }) }));
			c.Out["StepLot"] = Steps(c.U);
			c.Out["LIBRARY"] = C(c.U["LIBRARY"]);
		};
		h["benediction/Buy"] = c =>
		{
			var b = Row("BENEDICTION", "LIST", I(c["BENEDICTION_CN"])) ?? throw new Refuse("CN", "No such blessing.");
			var price = A(Row("PRICE", "LIST", I(b["PRICE"]))?["JUNK"]).FirstOrDefault() ?? throw new Refuse("PRICE", "This blessing cannot be bought.");
			var use = A(c["USE"]?["JUNK"]).Select(j => Own(c.U, "JUNK", L(j["ID"]))).Distinct().ToList();
			if (use.Count != Math.Max(1, I(price["COUNT"])) || use.Any(j => I(j["CN"]) != I(price["CN"]))) throw new Refuse("JUNK", "This blessing needs another charm.");
			foreach (var j in use) c.U["JUNK"].AsArray().Remove(j);
			c.U["USER"]["BENEDICTION"] = new JsonObject { ["CN"] = I(b["CN"]), ["REMAIN"] = I(b["REMAIN"]) };
			c.Out["USER"] = UserRes(c.U);
			c.Out["INVENTORY"] = Inv(c.U, "JUNK");
		};
	}

	static bool Developed(JsonObject u, int cn) { return I(Find(u["LIBRARY"]["WEAPON"], "CN", cn)?["DEVELOPED"]) >= 1; }
	bool Repairing(JsonNode w) { return P(w["REPAIR"]) > Now; }
	static JsonObject Steps(JsonObject u) { return new JsonObject { ["PROGRESS"] = C(u["STEP"] ?? new JsonArray()) }; }

	bool EventHas(string kind, int cn)
	{
		var ev = State["event"]["DATA"]["EVENT"];
		return A(ev["LIST"]).Any(e => Find(e[kind], "CN", cn) != null && A(ev["ONCE"]).Any(o => I(o["CN"]) == I(e["EVENT_CN"]) && P(o["OPEN"]) <= Now && Now <= P(o["CLOSE"])));
	}
}
