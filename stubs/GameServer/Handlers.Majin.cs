// Stand-in for the game's server: the demon buildup, limit break, part evolution and lock handlers, answering from the users' state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
	static readonly string[] Elements = { "", "WOOD", "FIRE", "EARTH", "METAL", "WATER" };

	void Majin(Dictionary<string, Action<Ctx>> h)
	{
		h["inventory/ForgeDemon"] = c =>
		{
			var d = Own(c.U, "DEMON", L(c["DEMON_ID"]));
			var lv = d["LEVEL"];
			var r = Row("RARITY", "LIST", I(Mst("DEMON", I(d["CN"]))["RARITY"]))["DEMON"];
			var levels = A(r["LEVEL"]).Where(l => I(l["LEVEL"]) <= I(lv["CAP"])).ToList();
			if (I(lv["LEVEL"]) >= I(lv["CAP"])) throw new Refuse("LEVEL", "This demon is at its level limit.");
			int exp = 0, n = 0;
			foreach (var id in A(c["MATERIAL_LIST"]))
			{
				var x = Own(c.U, "MATERIAL", L(id));
				var m = Mst("MATERIAL", I(x["CN"]));
				int e = I(m?["ELEMENTAL"]);
				bool same = e > 0 && e < Elements.Length && A(d["MASS"]).Any(p => I(Mst("DEMON_PARTS", I(p["PARTS_CN"]))?["ELEMENTAL"]?[Elements[e]]) > 0);
				exp += I(m?["EXP"]) * (same ? 2 : 1);
				n++;
				c.U["MATERIAL"].AsArray().Remove(x);
			}
			if (n == 0) throw new Refuse("MATERIAL", "No material was chosen.");
			Take(c.U, 30004, I(r["FORGE"]["LEV_GRAD"]) * I(lv["LEVEL"]) + I(r["FORGE"]["MAT_GRAD"]) * n);
			lv["EXP"] = Math.Min(I(levels.Last()["EXP"]), I(lv["EXP"]) + exp);
			lv["LEVEL"] = I(levels.Last(l => I(l["EXP"]) <= I(lv["EXP"]))["LEVEL"]);
			c.Out["INVENTORY"] = Inv(c.U, "ITEM", "DEMON", "MATERIAL");
		};
		h["inventory/ArouseDemon"] = c =>
		{
			foreach (var a in A(c["AROUSE"]))
			{
				var d = Own(c.U, "DEMON", L(a["DEMON_ID"]));
				var s = Own(c.U, "DEMON", L(a["STUFF_DEMON_ID"]));
				var m = Mst("DEMON", I(d["CN"]));
				if (d == s || I(s["CN"]) != I(d["CN"]) || Busy(c.U, "DEMON", s)) throw new Refuse("STUFF", "The material must be a free demon of the same kind.");
				if (I(d["LEVEL"]["CAP_BREAK"]) >= I(m["AROUSE_COUNT"])) throw new Refuse("AROUSE", "This demon cannot break its limit again.");
				Pay(c.U, I(m["AROUSE_PRICE"]), 1, I(a["ITEM_CN"]));
				c.U["DEMON"].AsArray().Remove(s);
				Add(d["LEVEL"], "CAP_BREAK", 1);
				Add(d["LEVEL"], "CAP", I(m["AROUSE_LEVEL"]));
			}
			c.Out["INVENTORY"] = Inv(c.U, "ITEM", "DEMON");
		};
		h["inventory/EvolveDemonParts"] = c =>
		{
			var d = Own(c.U, "DEMON", L(c["DEMON_ID"]));
			int adv = I(c["ADV_PARTS_CN"]);
			var slot = A(d["MASS"]).FirstOrDefault(p => I(p["CATEGORY"]) == I(c["CATEGORY"])) ?? throw new Refuse("PARTS", "The demon has no part in this slot.");
			var recipe = Find(Mst("DEMON_PARTS", I(slot["PARTS_CN"]))?["RECIPE"], "ADV_PARTS_CN", adv) ?? throw new Refuse("RECIPE", "This part does not evolve into that one.");
			var demons = A(c["DEMON_LIST"]).Select(id => Own(c.U, "DEMON", L(id))).ToList();
			var parts = A(c["PARTS_LIST"]).Select(id => Own(c.U, "DEMON_PARTS", L(id))).ToList();
			if (demons.Any(x => x == d || Busy(c.U, "DEMON", x))) throw new Refuse("STUFF", "A material demon is in use.");
			var owned = demons.Select(x => A(x["MASS"]).Select(p => I(p["PARTS_CN"]))).Concat(parts.Select(p => new[] { I(p["CN"]) })).ToList();
			foreach (var need in A(recipe["NEED"]))
			{
				var t = Mst("DEMON_PARTS", I(need["PARTS_CN"]));
				if (owned.Count(o => o.Any(cn => new[] { "FAMILY", "RARITY", "CATEGORY" }.All(k => I(Mst("DEMON_PARTS", cn)?[k]) == I(t?[k])))) < I(need["PARTS_COUNT"])) throw new Refuse("STUFF", "Not enough materials.");
			}
			Pay(c.U, I(Mst("DEMON_PARTS", adv)["EVOLVE_PRICE"]), 1);
			foreach (var x in demons) c.U["DEMON"].AsArray().Remove(x);
			foreach (var x in parts) c.U["DEMON_PARTS"].AsArray().Remove(x);
			slot["PARTS_CN"] = adv;
			var lib = Arr(c.U["LIBRARY"].AsObject(), "DEMON_PARTS_EVOLUTION");
			if (Find(lib, "DEMON_PARTS_CN", adv) == null) lib.Add(new JsonObject { ["DEMON_CN"] = I(d["CN"]), ["DEMON_PARTS_CN"] = adv });
			c.Out["INVENTORY"] = Inv(c.U, "ITEM", "DEMON", "DEMON_PARTS");
			c.Out["LIBRARY"] = C(c.U["LIBRARY"]);
		};
		h["inventory/CustodyDemon"] = c =>
		{
			foreach (var e in A(c["DEMON"])) Own(c.U, "DEMON", L(e["ID"]))["CUSTODY"] = I(e["CUSTODY"]) == 1 ? 1 : 0;
			c.Out["INVENTORY"] = Inv(c.U, "DEMON");
		};
	}

	static bool Busy(JsonObject u, string kind, JsonNode x)
	{
		return I(x["CUSTODY"]) != 0 || A(u["DECK"]["LIST"]).Any(d => Find(d[kind], "ID", L(x["ID"])) != null);
	}
}
