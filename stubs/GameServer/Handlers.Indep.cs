// Stand-in for the game's server: the special-mission ("indep") quest, location and battle handlers, answering from the users' state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
	void Indep(Dictionary<string, Action<Ctx>> h)
	{
		h["indep/QuestStart"] = c =>
		{
			int type = I(Row("QUEST", "LIST", I(c["QUEST_CN"]))?["TYPE"]);
			if (type < 401 || type > 404) throw new Refuse("QUEST", "This is not a special mission.");
			QuestStart(c);
		};
		h["indep/LocationStart"] = c => { Loc(c); Suspend(c)["LOCATION_NO"] = I(c["LOCATION_NO"]); Quest(c); };
		h["indep/BattleStart"] = c =>
		{
			var b = LocBattle(c);
			if (Find(c.U["DECK"]["LIST"], "NO", I(c["DECK_NO"])) == null) throw new Refuse("DECK", "No such deck.");
			c.Out["BATTLE"] = C(b);
			Quest(c);
		};
		h["indep/BattleFinish"] = c =>
		{
			var b = LocBattle(c);
			Arr(Suspend(c), "BATTLE_CLEARED").Add(I(b["CN"]));
			var get = NewGet();
			foreach (var k in new[] { "DEMON", "WEAPON" })
				foreach (var no in A(c["DROP"]?[k]))
					Grant(c.U, Find(b["DROP"]?[k], "NO", I(no))?["CONTAINER"], get);
			var done = Won(c);
			AddExp(c.U, I(b["RANK_EXP"]));
			get["EXP"]["RANK"] = I(b["RANK_EXP"]);
			c.Out["USER"] = UserRes(c.U);
			Answer(c, get);
			Achieved(c);
			c.Out["INDEP_ACHIEVE"]["LIST"] = done;
		};
		h["indep/BattleGiveUp"] = c => { LocBattle(c); Achieved(c); };
		h["indep/LocationFinish"] = c =>
		{
			var l = Loc(c);
			if (I(l["BATTLE_CN"]) != 0 && !A(Suspend(c)["BATTLE_CLEARED"]).Any(x => I(x) == I(l["BATTLE_CN"]))) throw new Refuse("LOCATION", "The battle here is not won.");
			var cleared = Arr(Suspend(c), "LOCATION_CLEARED");
			if (!cleared.Any(x => I(x) == I(l["NO"]))) cleared.Add(I(l["NO"]));
			c.Out["CAPTURE_LOCATION"] = new JsonObject { ["EXP"] = new JsonObject { ["RANK"] = 0, ["TACTICS"] = 0 } };
			Achieved(c);
		};
		h["indep/QuestFinish"] = c =>
		{
			int cn = I(Suspend(c)["QUEST_CN"]);
			var q = Row("QUEST", "LIST", cn);
			if (A(q["MAP"]?["LOCATION"]).Any(l => I(l["TYPE"]) == 1 && !A(Suspend(c)["LOCATION_CLEARED"]).Any(x => I(x) == I(l["NO"])))) throw new Refuse("QUEST", "The goal is not taken.");
			FinishQuest(c, cn, q);
			Achieved(c);
		};
		h["indep/QuestGiveUp"] = c => { Suspend(c); c.U["QUEST"].AsObject().Remove("SUSPEND"); Achieved(c); };
	}

	JsonObject Loc(Ctx c)
	{
		return Find(Row("QUEST", "LIST", I(Suspend(c)["QUEST_CN"]))["MAP"]?["LOCATION"], "NO", I(c["LOCATION_NO"])) ?? throw new Refuse("LOCATION", "No such location.");
	}

	JsonObject LocBattle(Ctx c)
	{
		return Row("BATTLE", "LIST", I(Loc(c)["BATTLE_CN"])) ?? throw new Refuse("BATTLE", "No battle at this location.");
	}

	// A battle won moves on the quest's achievements of type 1 (battles won); one that reaches its threshold gives its reward
	// once (kept apart from the battle's drops), listed with its condition as the client words it (repeat detail, threshold,
	// type detail).
	JsonArray Won(Ctx c)
	{
		int cn = I(Suspend(c)["QUEST_CN"]);
		var done = new JsonArray();
		var mine = Arr(Progress(c.U, cn), "ACHIEVE");
		foreach (var a in A(Row("QUEST", "LIST", cn)["ACHIEVE"]))
		{
			var kind = Find(Master["QUEST"]["ACHIEVE"]["LIST"], "CN", I(a["CN"]));
			if (I(kind?["TYPE"]) != 1) continue;
			var p = Find(mine, "CN", I(a["CN"]));
			if (p == null) mine.Add(p = new JsonObject { ["CN"] = I(a["CN"]), ["PROGRESS"] = 0, ["CLEAR_COUNT"] = 0 });
			if (I(p["CLEAR_COUNT"]) > 0) continue;
			p["PROGRESS"] = I(p["PROGRESS"]) + 1;
			if (I(p["PROGRESS"]) < I(a["THRESHOLD"])) continue;
			p["CLEAR_COUNT"] = 1;
			Grant(c.U, a["REWARD"]);
			string text = (string)Find(Master["QUEST"]["ACHIEVE"]["REPEAT"], "TYPE", I(kind["REPEAT"]))?["DETAIL"] + I(a["THRESHOLD"]) + (string)Find(Master["QUEST"]["ACHIEVE"]["TYPE"], "TYPE", 1)?["DETAIL"];
			done.Add(new JsonObject { ["MESSAGE"] = text, ["CONTAINER"] = C(a["REWARD"]) });
		}
		return done;
	}

	void Achieved(Ctx c)
	{
		c.Out["INDEP_ACHIEVE"] = new JsonObject { ["LIST"] = new JsonArray() };
		Quest(c);
	}
}
