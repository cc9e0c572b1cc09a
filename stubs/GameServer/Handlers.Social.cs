// Stand-in for the game's server: the co-op ("tactics") and PvP handlers, answering from the users' state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
	void Social(Dictionary<string, Action<Ctx>> h)
	{
		h["tactics/CreateRoom"] = c =>
		{
			var q = Row("QUEST", "LIST", I(c["QUEST_CN"]));
			if (q == null || I(q["TYPE"]) != 601) throw new Refuse("QUEST", "No such co-op quest.");
			var t = new JsonObject { ["ID"] = NewId(), ["ROOM_ID"] = I(c["ROOM_ID"]), ["CN"] = I(q["CN"]), ["STATUS"] = 0, ["CREATE_DATE"] = T(Now), ["HOST"] = Id(c.U), ["MEMBER"] = new JsonArray(Id(c.U)), ["CLEARED"] = new JsonArray(), ["BATTLE"] = new JsonObject(), ["GET"] = new JsonObject(), ["RESULT"] = new JsonArray() };
			Arr(c.U, "TACTICS").Add(t);
			c.Out["TACTICS"] = Tac(t);
		};
		h["tactics/RecruitSend"] = c =>
		{
			var t = Tactics(c, 0, true);
			foreach (var r in A(c["RECRUIT"]))
			{
				var v = User(I(r["ID"]));
				if (v == null || v == c.U) throw new Refuse("USER", "This user cannot be invited.");
				Arr(v, "RECRUIT").Add(new JsonObject { ["TACTICS_ID"] = I(t["ID"]), ["ROOM_ID"] = I(t["ROOM_ID"]), ["FROM"] = Id(c.U), ["EXPIRE"] = T(Now.AddMinutes(30)) });
			}
			c.Out["TACTICS"] = Tac(t);
		};
		h["tactics/RecruitList"] = c => c.Out["TACTICS_RECRUIT"] = new JsonObject { ["LIST"] = J(A(c.U["RECRUIT"]).Where(r => P(r["EXPIRE"]) > Now && I(FindTactics(I(r["TACTICS_ID"]))?["STATUS"] ?? 1) == 0).Select(C)) };
		h["tactics/QuestStart"] = c =>
		{
			var t = Tactics(c, 0, true);
			var m = A(c["MEMBER"]).Select(e => I(e["ID"])).Distinct().ToList();
			if (m.Count > 4 || !m.Contains(Id(c.U)) || m.Any(id => User(id) == null)) throw new Refuse("MEMBER", "These members cannot start the operation.");
			t["MEMBER"] = J(m.Select(id => (JsonNode)id));
			t["STATUS"] = 1;
			foreach (var id in m) War(User(id), 10001);
			c.Out["TACTICS"] = Tac(t);
			c.Out["HISTORY"] = History(c.U);
		};
		h["tactics/BattleStart"] = c => CoopBattle(c, true);
		h["tactics/BattleJoin"] = c => CoopBattle(c, false);
		h["tactics/BattleFinish"] = c =>
		{
			var t = Tactics(c, 1);
			var b = Fought(c, t, out var users, out var no);
			if (Has(t, "CLEARED", no)) throw new Refuse("LOCATION", "This battle is already over.");
			t["CLEARED"].AsArray().Add(no);
			var get = NewGet();
			foreach (var k in new[] { "DEMON", "WEAPON" })
				foreach (var d in A(c["DROP"]?[k]))
					Grant(c.U, Find(b["DROP"]?[k], "NO", I(d))?["CONTAINER"], get);
			foreach (var id in users) AddExp(User(id), I(b["RANK_EXP"]));
			get["EXP"]["RANK"] = I(b["RANK_EXP"]);
			c.Out["USER"] = UserRes(c.U);
			Answer(c, get);
		};
		h["tactics/BattleResult"] = c =>
		{
			var t = Tactics(c, 1);
			var b = Fought(c, t, out _, out var no);
			if (!Has(t, "CLEARED", no)) throw new Refuse("LOCATION", "This battle is not over yet.");
			var get = NewGet();
			get["EXP"]["RANK"] = I(b["RANK_EXP"]);
			c.Out["USER"] = UserRes(c.U);
			c.Out["GET"] = get;
		};
		h["tactics/QuestFinish"] = c =>
		{
			var t = Tactics(c, 1, true);
			var q = Row("QUEST", "LIST", I(t["CN"]));
			var cont = A(c["CONT"]).ToList();
			if (cont.Any(e => !Has(t, "MEMBER", I(e["USER_ID"])) || I(e["NO"]) < 1)) throw new Refuse("CONT", "The result names someone who is not in the operation.");
			foreach (var e in cont.GroupBy(e => I(e["USER_ID"])).Select(g => g.First()))
			{
				var u = User(I(e["USER_ID"]));
				War(u, 10001 + Math.Min(4, I(e["NO"])));
				Add(u["USER"]["STATUS"], "TACTIC_EXP", I(e["POINT"]));
				var get = Grant(u, q["REWARD"]);
				AddExp(u, I(q["RANK_EXP"]));
				get["EXP"]["RANK"] = I(q["RANK_EXP"]);
				get["EXP"]["TACTICS"] = I(e["POINT"]);
				t["GET"][Id(u).ToString()] = get;
				t["RESULT"].AsArray().Add(new JsonObject { ["USER_ID"] = Id(u), ["NO"] = I(e["NO"]), ["RANK_EXP"] = I(q["RANK_EXP"]), ["TACTICS_EXP"] = I(e["POINT"]), ["BENEDICTION"] = new JsonArray() });
			}
			t["STATUS"] = 2;
			CoopResult(c, t);
		};
		h["tactics/QuestResult"] = c => CoopResult(c, Tactics(c, 2));
		h["pvp/BattleStart"] = c =>
		{
			var users = A(c["USER"]).Where(e => e != null).Select(e => User(I(e["ID"])) ?? throw new Refuse("USER", "No such user.")).Distinct().ToList();
			if (!users.Contains(c.U)) throw new Refuse("PVP", "You are not in this battle.");
			int ap = I(Master["CONFIG"]["VALUE"]["PVP_USE_AP"]);
			foreach (var u in users)
			{
				Ap(u);
				if (I(u["USER"]["STATUS"]["AP"]["NOW"]) < ap) throw new Refuse("AP", "Not enough AP.");
				Add(u["USER"]["STATUS"]["AP"], "NOW", -ap);
				War(u, 20001);
				u["RIVALS"] = J(users.Where(v => v != u).Select(v => (JsonNode)Id(v)));
			}
			c.Out["USER"] = UserRes(c.U);
			c.Out["HISTORY"] = History(c.U);
		};
		h["pvp/BattleFinish"] = c =>
		{
			if (!(c.U["RIVALS"] is JsonArray rivals)) throw new Refuse("PVP", "No PvP battle is going on.");
			foreach (var e in A(c["USER"]).Where(e => e != null))
			{
				int id = I(e["ID"]), wol = I(e["WOL"]);
				if (id == Id(c.U)) War(c.U, wol == 1 ? 20002 : 20003);
				else if (wol == 2 && rivals.Any(r => I(r) == id))
				{
					var v = User(id);
					War(v, 20003);
					v["USER"]["STATUS"]["PVP"]["ESCAPE_LAST"] = T(Now);
					v.Remove("RIVALS");
				}
			}
			c.U.Remove("RIVALS");
			c.Out["USER"] = UserRes(c.U);
			c.Out["GET"] = NewGet();  // the PvP result reads what the battle gave (GET.EXP.RANK, the drops): nothing
			c.Out["HISTORY"] = History(c.U);
		};
	}

	JsonObject FindTactics(int id) { return All().SelectMany(u => A(u["TACTICS"])).FirstOrDefault(t => I(t["ID"]) == id) as JsonObject; }

	JsonObject Tactics(Ctx c, int status, bool host = false)
	{
		var t = FindTactics(I(c["TACTICS_ID"])) ?? throw new Refuse("TACTICS", "No such co-op operation.");
		if (host ? I(t["HOST"]) != Id(c.U) : !Has(t, "MEMBER", Id(c.U))) throw new Refuse("TACTICS", "You are not in this co-op operation.");
		if (I(t["STATUS"]) != status) throw new Refuse("TACTICS", "The co-op operation is not at this step.");
		return t;
	}

	static JsonObject Tac(JsonObject t)
	{
		return new JsonObject { ["ID"] = I(t["ID"]), ["ROOM_ID"] = I(t["ROOM_ID"]), ["CN"] = I(t["CN"]), ["STATUS"] = I(t["STATUS"]), ["CREATE_DATE"] = S(t["CREATE_DATE"]), ["RESULT"] = new JsonObject { ["COUNT"] = C(t["RESULT"]) } };
	}

	void CoopBattle(Ctx c, bool start)
	{
		var t = Tactics(c, 1);
		int no = I(c["LOCATION_NO"]);
		var loc = Find(Row("QUEST", "LIST", I(t["CN"]))["MAP"]["LOCATION"], "NO", no);
		if (loc == null || I(loc["BATTLE_CN"]) == 0 || Has(t, "CLEARED", no)) throw new Refuse("LOCATION", "There is no battle at this location.");
		var users = t["BATTLE"][no.ToString()] as JsonArray;
		if (start == (users != null)) throw new Refuse("BATTLE", start ? "A battle is already going on here." : "No battle is going on here.");
		if (start) t["BATTLE"][no.ToString()] = users = new JsonArray();
		if (!users.Any(x => I(x) == Id(c.U))) users.Add(Id(c.U));
		c.Out["BATTLE"] = C(Row("BATTLE", "LIST", I(loc["BATTLE_CN"])));
	}

	JsonObject Fought(Ctx c, JsonObject t, out List<int> users, out int no)
	{
		no = I(c["LOCATION_NO"]);
		users = A(t["BATTLE"][no.ToString()]).Select(I).ToList();
		if (!users.Contains(Id(c.U))) throw new Refuse("BATTLE", "You are not in this battle.");
		return Row("BATTLE", "LIST", I(Find(Row("QUEST", "LIST", I(t["CN"]))["MAP"]["LOCATION"], "NO", no)["BATTLE_CN"]));
	}

	void CoopResult(Ctx c, JsonObject t)
	{
		c.Out["TACTICS"] = Tac(t);
		c.Out["USER"] = UserRes(c.U);
		c.Out["HISTORY"] = History(c.U);
		Answer(c, C(t["GET"][Id(c.U).ToString()] ?? NewGet()).AsObject());
	}

	static void War(JsonObject u, int cn)
	{
		var w = Find(u["USER"]["WAR_RECORD"], "CN", cn);
		if (w == null) Arr(u["USER"].AsObject(), "WAR_RECORD").Add(w = new JsonObject { ["CN"] = cn, ["VALUE"] = 0 });
		Add(w, "VALUE", 1);
	}

	static JsonObject History(JsonObject u) { return new JsonObject { ["WAR_RECORD"] = C(u["USER"]["WAR_RECORD"]) }; }
}
