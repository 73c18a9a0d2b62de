// Stand-in of the game's server, the arena (PvP ladder, 140xx) and the mercenary campaign (124xx/125xx, 44) answers.
using System;
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		// ---- PvP arena: Root["pvp"] holds the ladder's other players and the prices, acc["pvp"] the account's place. ----

		static JSONNode ArenaCopy(JSONNode n) { return JSON.Parse(n.ToString()); }

		// The account's team (or those of its cards in list) as the battle reads it: six [hero id, level, sublevel], [-1,0,0] for an empty slot.
		static JSONNode PvpTeam(JSONNode acc, JSONNode list = null)
		{
			var h = new JSONArray();
			if (list == null) list = acc["user"]["teamlist"];
			for (int i = 0; i < 6; i++)
			{
				JSONNode card = i < list.Count ? acc["herolist_json"][(string)list[i]] : null;
				h.Add(card == null ? JSON.Parse("[-1,0,0]") : JSON.Parse("[" + card[0].AsInt + "," + card[1].AsInt + "," + card[3].AsInt + "]"));
			}
			return h;
		}

		static JSONNode PvpTeam6(JSONNode team)
		{
			var h = new JSONArray();
			for (int i = 0; i < 6; i++) h.Add(i < team.Count ? ArenaCopy(team[i]) : JSON.Parse("[-1,0,0]"));
			return h;
		}

		// Fight force: the team's blood and attack together.
		int PvpForce(JSONNode team)
		{
			int[] blood = new int[12], attack = new int[12];
			int f = 0;
			for (int i = 0; i < team.Count && i < 6; i++)
			{
				ArenaStats(team[i], i, blood, attack);
				f += blood[i] + attack[i];
			}
			return f;
		}

		JSONNode PvpPlayer(int id)
		{
			JSONNode ps = Root["pvp"]["players"];
			for (int i = 0; i < ps.Count; i++)
				if (ps[i]["id"].AsInt == id) return ps[i];
			return null;
		}

		// A ladder row as the list shows it.
		JSONNode PvpRow(JSONNode acc, int id)
		{
			var r = new JSONClass();
			r["id"].AsInt = id;
			if (id == acc["ID"].AsInt)
			{
				r["name"] = acc["user"]["nickname"];
				r["level"] = acc["user"]["level"];
				r["vip"] = acc["user"]["vip_level"];
				r["rank"] = acc["pvp"]["rank"];
				r["fight_force"].AsInt = PvpForce(PvpTeam(acc));
			}
			else
			{
				JSONNode p = PvpPlayer(id);
				foreach (string k in new[] { "name", "level", "vip", "rank" }) r[k] = p[k];
				r["fight_force"].AsInt = PvpForce(p["team"]);
			}
			return r;
		}

		// The rank brackets and their gifts: the PvP base table (14006).
		JSONNode PvpTable()
		{
			for (int i = 0; i < Root["tables"].Count; i++)
				if (Root["tables"][i]["command"].AsInt == 14006) return Root["tables"][i]["data"];
			return new JSONArray();
		}

		// The bracket that holds the rank, 0 when none.
		int PvpGiftId(int rank)
		{
			JSONNode t = PvpTable();
			for (int i = 0; i < t.Count; i++)
				if (rank >= t[i]["obj_num"][0].AsInt && rank <= t[i]["obj_num"][1].AsInt) return t[i]["id"].AsInt;
			return 0;
		}

		// The daily gift: 1 ready, 2 taken until gift_time, then ready again; gives the seconds left.
		static int PvpGiftLeft(JSONNode pvp)
		{
			int left = pvp["gift_time"].AsInt - Now;
			if (pvp["gift_state"].AsInt == 2 && pvp["gift_time"].AsInt != 0 && left <= 0) pvp["gift_state"].AsInt = 1;
			return pvp["gift_state"].AsInt == 2 ? Math.Max(0, left) : 0;
		}

		// The page's header: streak, attempts, price of one more, the daily gift (time = seconds until it is ready).
		JSONNode PvpHead(JSONNode acc, int type)
		{
			JSONNode pvp = acc["pvp"];
			int left = PvpGiftLeft(pvp);
			var r = new JSONClass();
			r["type"].AsInt = type;
			r["win_num"] = pvp["win_num"];
			r["coupon"] = Root["pvp"]["coupon"];
			r["cur_coupon"] = pvp["cur_coupon"];
			r["diamond"] = Root["pvp"]["price"];
			r["state"] = pvp["gift_state"];
			r["time"].AsInt = left;
			r["gift_id"].AsInt = PvpGiftId(pvp["rank"].AsInt);
			r["user_name"] = acc["user"]["nickname"];
			r["user_rank"] = pvp["rank"];
			return r;
		}

		// 14000: the ladder, best rank first, the account among them.
		[Command(14000)]
		JSONNode PvpChallenge(JSONNode acc, JSONNode data)
		{
			JSONNode r = PvpHead(acc, 1);
			var rows = new System.Collections.Generic.List<JSONNode> { PvpRow(acc, acc["ID"].AsInt) };
			JSONNode ps = Root["pvp"]["players"];
			for (int i = 0; i < ps.Count; i++) rows.Add(PvpRow(acc, ps[i]["id"].AsInt));
			rows.Sort((a, b) => a["rank"].AsInt.CompareTo(b["rank"].AsInt));
			var list = new JSONArray();
			foreach (JSONNode n in rows) list.Add(n);
			r["challeng_list"] = list;
			return r;
		}

		// 14001: those who fought the account, each with the outcome of its revenge (resutlt 1 = won back).
		[Command(14001)]
		JSONNode PvpRevenge(JSONNode acc, JSONNode data)
		{
			JSONNode r = PvpHead(acc, 2), rev = acc["pvp"]["revenge"];
			var list = new JSONArray();
			for (int i = 0; i < rev.Count; i++)
			{
				JSONNode row = PvpRow(acc, rev[i]["id"].AsInt);
				row["time"] = rev[i]["time"];
				row["resutlt"] = rev[i]["resutlt"];
				list.Add(row);
			}
			r["revenge_list"] = list;
			return r;
		}

		// 14002 {enemy_userid,type,rank}: state 2 when the enemy's rank moved meanwhile, 0 when no attempt is left, else 1 with the
		// two teams and their fight; a win takes the enemy's better rank and, in a revenge, marks it won back.
		[Command(14002)]
		JSONNode PvpFight(JSONNode acc, JSONNode data)
		{
			JSONNode pvp = acc["pvp"], enemy = PvpPlayer(data["enemy_userid"].AsInt);
			var r = new JSONClass();
			if (enemy == null || enemy["rank"].AsInt != data["rank"].AsInt) { r["state"].AsInt = 2; return r; }
			if (pvp["cur_coupon"].AsInt <= 0) { r["state"].AsInt = 0; return r; }
			pvp["cur_coupon"].AsInt = pvp["cur_coupon"].AsInt - 1;
			bool won = ArenaFight(PvpTeam(acc), PvpTeam6(enemy["team"]), r);
			pvp["win_num"].AsInt = won ? pvp["win_num"].AsInt + 1 : 0;
			if (won && enemy["rank"].AsInt < pvp["rank"].AsInt)
			{
				int rank = pvp["rank"].AsInt;
				pvp["rank"].AsInt = enemy["rank"].AsInt;
				enemy["rank"].AsInt = rank;
			}
			JSONNode rev = pvp["revenge"];
			for (int i = 0; won && data["type"].AsInt == 2 && i < rev.Count; i++)
				if (rev[i]["id"].AsInt == enemy["id"].AsInt) rev[i]["resutlt"].AsInt = 1;
			r["state"].AsInt = 1;
			return r;
		}

		// The fight of two teams of six [hero id, level, sublevel], the player's (mine) below: the teams and the fight in r.
		bool ArenaFight(JSONNode mine, JSONNode theirs, JSONNode r)
		{
			int[] blood = new int[12], attack = new int[12];
			for (int i = 0; i < 6; i++)
			{
				ArenaStats(theirs[i], i, blood, attack);
				ArenaStats(mine[i], 6 + i, blood, attack);
			}
			r["lineup"]["dh"]["h"] = mine;
			r["lineup"]["uh"]["h"] = theirs;
			return Fight(blood, attack, r, null);
		}

		// Blood and attack of a [hero id, level] in a slot of the fight (Stats); an empty slot has none.
		void ArenaStats(JSONNode hero, int slot, int[] blood, int[] attack)
		{
			if (Heroes[hero[0].AsInt] == null) return;
			JSONNode s = Stats(hero[0].AsInt, hero[1].AsInt);
			blood[slot] = s[0].AsInt;
			attack[slot] = s[1].AsInt;
		}

		// 14003 {num,diamond}: attempts at the table's price, up to the cap; refused (nothing changes) when short or over.
		[Command(14003)]
		JSONNode PvpBuyNum(JSONNode acc, JSONNode data)
		{
			JSONNode pvp = acc["pvp"], user = acc["user"];
			int num = data["num"].AsInt, cost = num * Root["pvp"]["price"].AsInt;
			if (num > 0 && pvp["cur_coupon"].AsInt + num <= Root["pvp"]["coupon"].AsInt && user["diamond"].AsInt >= cost)
			{
				pvp["cur_coupon"].AsInt = pvp["cur_coupon"].AsInt + num;
				user["diamond"].AsInt = user["diamond"].AsInt - cost;
			}
			var r = new JSONClass();
			r["cur_coupon"] = pvp["cur_coupon"];
			r["coupon"] = Root["pvp"]["coupon"];
			r["diamond"] = user["diamond"];
			return r;
		}

		// 14004: the daily gift of the rank's bracket: its diamonds and the bracket's cards (show_form of 14006); state 2 given, 3 refused.
		[Command(14004)]
		JSONNode PvpGetGift(JSONNode acc, JSONNode data)
		{
			JSONNode pvp = acc["pvp"], user = acc["user"];
			PvpGiftLeft(pvp);
			int gift = PvpGiftId(pvp["rank"].AsInt);
			var r = new JSONClass();
			if (pvp["gift_state"].AsInt != 1 || gift == 0) { r["state"].AsInt = 3; return r; }
			pvp["gift_state"].AsInt = 2;
			pvp["gift_time"].AsInt = Now + 86400;
			int diamond = Root["pvp"]["gift_diamond"][gift - 1].AsInt;
			user["diamond"].AsInt = user["diamond"].AsInt + diamond;
			JSONNode t = PvpTable();
			for (int i = 0; i < t.Count; i++)
				if (t[i]["id"].AsInt == gift)
				{
					JSONNode items = JSON.Parse(t[i]["show_form"]);
					for (int k = 0; k < items.Count; k++)
						if (items[k][2].AsInt == 0)
							for (int c = 0; c < items[k][1].AsInt; c++) NewCard(acc, items[k][0].AsInt);
				}
			r["state"].AsInt = 2;
			r["havetime"].AsInt = 86400;
			r["diamond"].AsInt = diamond;
			r["gift_id"].AsInt = gift;
			r["herolist"] = acc["herolist_json"];
			r["setitems"] = user["setitems"].ToString();
			return r;
		}

		// ---- Mercenary campaign: acc["user_yb"] holds the account's counts, areas, dealt tasks and union rewards. ----

		// The area's tasks: three of the world's task list (Root["mercenary"]["tasks"]), dealt from an offset that moves with each refresh.
		JSONNode YbTasks(JSONNode yb, int area, bool deal)
		{
			JSONNode tasks = yb["tasks"]["" + area];
			if (!deal && tasks.Count > 0) return tasks;
			JSONNode all = Root["mercenary"]["tasks"];
			var dealt = new JSONArray();
			for (int i = 0; i < 3 && i < all.Count; i++)
			{
				JSONNode t = ArenaCopy(all[(area + yb["refreshtasknum"].AsInt + i) % all.Count]);
				t["get_star"].AsInt = 0;
				t["done"].AsInt = 0;
				dealt.Add(t);
			}
			yb["tasks"]["" + area] = dealt;
			return dealt;
		}

		JSONNode YbZone(int area)
		{
			JSONNode z = Root["mercenary"]["data"]["mercenary_zone"];
			for (int i = 0; i < z.Count; i++)
				if (z[i]["id"].AsInt == area) return z[i];
			return null;
		}

		static JSONNode YbArea(JSONNode yb, int area)
		{
			for (int i = 0; i < yb["area"].Count; i++)
				if (yb["area"][i]["id"].AsInt == area) return yb["area"][i];
			return null;
		}

		static JSONNode YbFlag(int flag)
		{
			var r = new JSONClass();
			r["flag"].AsInt = flag;
			return r;
		}

		// 12401: the account's campaign (counts, level, emblems, areas).
		[Command(12401)]
		JSONNode MercenaryArea(JSONNode acc, JSONNode data)
		{
			var r = new JSONClass();
			foreach (string k in new[] { "todayavbtasknum", "todaytasknumlimit", "one_diamond", "avbbuytasknum", "refreshtasknum",
				"mercenary_level", "mercenary_curr_exp", "mercenary_max_exp", "mercenary_emblem_count", "area" }) r[k] = acc["user_yb"][k];
			return r;
		}

		// 12402 {area}: the area's open tasks (none in a locked area, none once all are done: the page then offers the reset).
		[Command(12402)]
		JSONNode MercenaryAreaTask(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"];
			int area = data["area"].AsInt;
			JSONNode zone = YbZone(area), open = YbArea(yb, area);
			JSONNode tasks = open != null && open["unlock"].AsInt == 1 ? YbTasks(yb, area, false) : new JSONArray();
			var list = new JSONArray();
			for (int i = 0; i < tasks.Count; i++)
				if (tasks[i]["done"].AsInt == 0) list.Add(tasks[i]);
			var r = new JSONClass();
			r["area"].AsInt = area;
			r["task_title"] = zone == null ? "" : (string)zone["name"];
			r["task_pass_desc"] = zone == null ? "" : (string)zone["des"];
			r["refresh_task_diamond"] = yb["refresh_task_diamond"];
			r["refresh_task_money"] = yb["refresh_task_money"];
			r["reset_task_diamond"] = yb["reset_task_diamond"];
			r["remaining_complete_num"].AsInt = list.Count;
			r["task_list"] = list;
			r["todayavbtasknum"] = yb["todayavbtasknum"];
			r["todaytasknumlimit"] = yb["todaytasknumlimit"];
			return r;
		}

		// 44 {vcode,tidx,area}: takes up the task (one of today's attempts) and gives its battle set-up; the account remembers it (memyb).
		[Command(44)]
		JSONNode MercenaryTaskStart(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], tasks = YbTasks(yb, data["area"].AsInt, false), task = null;
			for (int i = 0; i < tasks.Count; i++)
				if (tasks[i]["vcode"].AsInt == data["vcode"].AsInt && tasks[i]["done"].AsInt == 0) task = tasks[i];
			if (task == null || yb["todayavbtasknum"].AsInt <= 0) return YbFlag(0);
			yb["todayavbtasknum"].AsInt = yb["todayavbtasknum"].AsInt - 1;
			var mem = new JSONClass();
			mem["vcode"] = (string)task["vcode"];
			mem["area"] = (string)data["area"];
			mem["scenename"] = (string)task["scenename"];
			acc["user"]["memyb"] = mem;
			acc["user"]["gybtaskindex"] = (string)data["tidx"];
			JSONNode r = ArenaCopy(task);
			r["flag"].AsInt = 1;
			return r;
		}

		// 43 {Lineup[6] (card ids), IsDeath[], vcode}: the fight of the task taken up by 44 (memyb): the task's enemies (last_segments,
		// [hero id, level]) against the lineup, fought as the arena's; each fallen enemy drops 10 money. A win completes the task:
		// done, a star for the area, the task's experience for the campaign (a level up when it fills) and one more task done
		// for the union's rewards; its reward waits for 9.
		[Command(43)]
		JSONNode MercenaryBattle(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], mem = acc["user"]["memyb"], tasks = YbTasks(yb, mem["area"].AsInt, false), task = null;
			for (int i = 0; i < tasks.Count; i++)
				if (tasks[i]["vcode"].AsInt == mem["vcode"].AsInt && tasks[i]["done"].AsInt == 0) task = tasks[i];
			if (task == null || data["vcode"].AsInt != mem["vcode"].AsInt) return YbFlag(0);
			JSONNode r = YbFlag(1);
			r["tl"] = acc["user"]["tl"];
			r["VType"] = task["type"];
			r["segmentcount"] = task["segmentcount"];
			r["rounds"] = task["rounds"];
			int[] blood = new int[12], attack = new int[12];
			var bl = new JSONArray();
			var enemies = new JSONArray();
			for (int i = 0; i < 6; i++)
			{
				JSONNode e = task["last_segments"][i], card = acc["herolist_json"][(string)data["Lineup"][i]];
				ArenaStats(e.Count > 0 ? e : JSON.Parse("[-1]"), i, blood, attack);
				enemies.Add(e.Count > 0 ? JSON.Parse("[" + e[0].AsInt + "," + blood[i] + "," + attack[i] + "]") : new JSONArray());
				ArenaStats(card == null ? JSON.Parse("[-1]") : card, 6 + i, blood, attack);
				bl.Add(JSON.Parse("[" + blood[6 + i] + "," + attack[6 + i] + "]"));
				if (data["IsDeath"][i].AsInt == 1) blood[6 + i] = 0;
			}
			r["bl"] = bl;
			r["H"] = enemies;
			var drops = new JSONArray();
			bool won = Fight(blood, attack, r, t => drops.Add(Ints(0, 0, t, 10)));
			r["I"] = drops;
			if (won)
			{
				acc["battle"] = JSON.Parse("{\"vcode\":" + mem["vcode"].AsInt + ",\"won\":1,\"money\":" + 10 * drops.Count + "}");
				task["done"].AsInt = 1;
				task["get_star"].AsInt = 1;
				yb["done"].AsInt = yb["done"].AsInt + 1;
				JSONNode area = YbArea(yb, mem["area"].AsInt);
				if (area != null && area["pass_star"].AsInt < 3) area["pass_star"].AsInt = area["pass_star"].AsInt + 1;
				int exp = yb["mercenary_curr_exp"].AsInt + task["exp"].AsInt;
				if (exp >= yb["mercenary_max_exp"].AsInt)
				{
					exp -= yb["mercenary_max_exp"].AsInt;
					yb["mercenary_level"].AsInt = yb["mercenary_level"].AsInt + 1;
				}
				yb["mercenary_curr_exp"].AsInt = exp;
			}
			return r;
		}

		// 12502 {num,diamond}: buys attempts at the account's price: -3 over what may be bought today, -4 diamonds short.
		[Command(12502)]
		JSONNode MercenaryBuyTaskCount(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], user = acc["user"];
			int num = data["num"].AsInt, cost = num * yb["one_diamond"].AsInt;
			if (num <= 0 || num > yb["avbbuytasknum"].AsInt || yb["todayavbtasknum"].AsInt + num > yb["todaytasknumlimit"].AsInt) return YbFlag(-3);
			if (user["diamond"].AsInt < cost) return YbFlag(-4);
			user["diamond"].AsInt = user["diamond"].AsInt - cost;
			yb["todayavbtasknum"].AsInt = yb["todayavbtasknum"].AsInt + num;
			yb["avbbuytasknum"].AsInt = yb["avbbuytasknum"].AsInt - num;
			JSONNode r = YbFlag(1);
			r["curr_diamond"] = user["diamond"];
			foreach (string k in new[] { "todayavbtasknum", "todaytasknumlimit", "avbbuytasknum" }) r[k] = yb[k];
			return r;
		}

		// 12503 {area_id,diamond}: deals a finished area's tasks anew: -3 no such open area, -2 diamonds short.
		[Command(12503)]
		JSONNode MercenaryResetArea(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], user = acc["user"], area = YbArea(yb, data["area_id"].AsInt);
			int cost = yb["reset_task_diamond"].AsInt;
			if (area == null || area["unlock"].AsInt != 1) return YbFlag(-3);
			if (user["diamond"].AsInt < cost) return YbFlag(-2);
			user["diamond"].AsInt = user["diamond"].AsInt - cost;
			YbTasks(yb, area["id"].AsInt, true);
			JSONNode r = YbFlag(1);
			r["curr_diamond"] = user["diamond"];
			r["area_id"] = area["id"];
			return r;
		}

		// 12504 {area_id,diamond,money}: other tasks for the area at the refresh price: -4 money short, -3 diamonds short.
		[Command(12504)]
		JSONNode MercenaryResetTask(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], user = acc["user"], area = YbArea(yb, data["area_id"].AsInt);
			int diamond = yb["refresh_task_diamond"].AsInt, money = yb["refresh_task_money"].AsInt;
			if (area == null || area["unlock"].AsInt != 1) return YbFlag(0);
			if (user["money"].AsInt < money) return YbFlag(-4);
			if (user["diamond"].AsInt < diamond) return YbFlag(-3);
			user["money"].AsInt = user["money"].AsInt - money;
			user["diamond"].AsInt = user["diamond"].AsInt - diamond;
			yb["refreshtasknum"].AsInt = yb["refreshtasknum"].AsInt + 1;
			YbTasks(yb, area["id"].AsInt, true);
			JSONNode r = YbFlag(1);
			r["curr_diamond"] = user["diamond"];
			r["curr_money"] = user["money"];
			return r;
		}

		// 12500: the union's rewards with the progress (tasks done); status 0 ready, 1 taken, 2 not reached.
		[Command(12500)]
		JSONNode MercenaryRewardList(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], rw = yb["rewards"];
			var list = new JSONArray();
			for (int i = 0; i < rw.Count; i++)
			{
				JSONNode e = ArenaCopy(rw[i]);
				e["curcond"].AsInt = Math.Min(yb["done"].AsInt, rw[i]["cond"].AsInt);
				e["status"].AsInt = rw[i]["got"].AsInt == 1 ? 1 : yb["done"].AsInt >= rw[i]["cond"].AsInt ? 0 : 2;
				list.Add(e);
			}
			return list;
		}

		// 12501 {smid}: gives a reached reward (1 diamonds, 2 money, 3 a card, 4 energy, 5 emblems): -1 taken already, 0 not reached.
		[Command(12501)]
		JSONNode MercenaryGetReward(JSONNode acc, JSONNode data)
		{
			JSONNode yb = acc["user_yb"], user = acc["user"], rw = null;
			for (int i = 0; i < yb["rewards"].Count; i++)
				if (yb["rewards"][i]["smid"].AsInt == data["smid"].AsInt) rw = yb["rewards"][i];
			if (rw == null || yb["done"].AsInt < rw["cond"].AsInt) return YbFlag(0);
			if (rw["got"].AsInt == 1) return YbFlag(-1);
			rw["got"].AsInt = 1;
			int type = rw["awdtype"].AsInt, val = rw["adwval"].AsInt;
			JSONNode r = YbFlag(1);
			r["awdtype"].AsInt = type;
			switch (type)
			{
				case 1: user["diamond"].AsInt = user["diamond"].AsInt + val; break;
				case 2: user["money"].AsInt = user["money"].AsInt + val; break;
				case 3:
					NewCard(acc, val);
					r["add_card_list"] = JSON.Parse("[" + val + "]");
					r["hero_list"] = acc["herolist_json"];
					break;
				case 4: user["tl"].AsInt = user["tl"].AsInt + val; break;
				case 5: yb["mercenary_emblem_count"].AsInt = yb["mercenary_emblem_count"].AsInt + val; break;
			}
			r["curdiamondnum"] = user["diamond"];
			r["curmoney"] = user["money"];
			r["curtl"] = user["tl"];
			r["cur_mercenary_emblem_count"] = yb["mercenary_emblem_count"];
			return r;
		}
	}
}
