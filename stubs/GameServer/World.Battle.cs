// Stand-in of the game's server, the dungeon and battle part: helper heroes (3), activity clock (40), a stage's fight (6), revival (22), reward (9);
// the battle in progress is kept as the account's memtask from its first wave to its end.
using System;
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		static readonly string[] TaskParts = { "tasks", "tasksj", "activity" };

		// The heroes lent for the next fight, FID being the index in this list: the strangers (the players that Root["helpers"]
		// names, F 0), then the account's friends (F 1), each with the leader of his team as [hero, level, sublevel].
		JSONNode Helpers(JSONNode acc)
		{
			var r = new JSONArray();
			int strangers = Root["helpers"].Count;
			for (int i = 0; i < strangers + acc["friends"].Count; i++)
			{
				JSONNode other = Account(i < strangers ? Root["helpers"][i].AsInt : acc["friends"][i - strangers]["id"].AsInt), h = new JSONClass();
				if (other == null) continue;
				JSONNode card = other["herolist_json"][(string)other["user"]["teamlist"][0]];
				h["F"].AsInt = i < strangers ? 0 : 1;
				h["ID"] = other["ID"];
				h["nickname"] = other["user"]["nickname"];
				h["playlevel"] = other["user"]["level"];
				h["hero"] = Ints(card[0].AsInt, card[1].AsInt, card[3].AsInt);
				h["teamskill"] = card[5];
				r.Add(h);
			}
			return r;
		}

		// 3 {ID}: the helpers.
		[Command(3)]
		JSONNode FriendHeroList(JSONNode acc, JSONNode data)
		{
			var r = new JSONArray();
			JSONNode helpers = Helpers(acc);
			for (int i = 0; i < helpers.Count; i++)
			{
				JSONNode h = helpers[i], e = new JSONClass();
				e["F"].AsInt = h["F"].AsInt;
				e["playlevel"] = h["playlevel"];
				e["nickname"] = h["nickname"];
				e["heroid"] = h["hero"][0];
				e["level"] = h["hero"][1];
				e["sublevel"] = h["hero"][2];
				e["teamskill"] = h["teamskill"];
				r.Add(e);
			}
			return r;
		}

		// 40 {ID}: the activity clock, seconds into the week.
		[Command(40)]
		JSONNode ActTime(JSONNode acc, JSONNode data)
		{
			DateTime t = DateTime.Now;
			return "" + ((int)t.DayOfWeek * 86400 + (int)t.TimeOfDay.TotalSeconds);
		}

		JSONNode Stage(JSONNode script)
		{
			int part = script[2].AsInt;
			if (part < 0 || part > 2) return null;
			JSONNode chapter = Root["task"]["table"][TaskParts[part]][script[0].AsInt];
			return chapter == null ? null : chapter["subtask"][script[1].AsInt];
		}

		// [blood, attack] of a hero at a level, as the client reckons them from its hero table: base (heroattr[3], [4]) plus
		// growth (quality[0], [1]) for each level above 1.
		JSONNode Stats(int heroid, int level)
		{
			JSONNode h = Heroes[heroid];
			var r = new JSONArray();
			r.Add("" + (h["heroattr"][3].AsInt + (level - 1) * h["quality"][0].AsInt));
			r.Add("" + (h["heroattr"][4].AsInt + (level - 1) * h["quality"][1].AsInt));
			return r;
		}

		static JSONNode Ints(params int[] v)
		{
			var a = new JSONArray();
			foreach (int x in v) a.Add("" + x);
			return a;
		}

		// 6 {BS, Script:[chapter, stage, part], Lineup[6] (card ids, -2 the helper), FID, IsDeath[], lineuporder}: one wave of the stage,
		// fought here: in each round every living hero of the player (slots 6-11), then every enemy (0-5), strikes the first
		// living foe for its attack. The first wave takes the energy and, for hard and activity stages, needs a try left.
		// The lineup's order (the places the heroes were dragged to) is kept for the next login.
		// Until the battle ends the account keeps it as memtask: [chapter, stage, part, wave, the wave's answer with the lineup,
		// the deaths before it, the helper and the earlier waves' drops as battleitem rows [wave, money, 0 cards, 0 suits]].
		[Command(6)]
		JSONNode BattleData(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], script = data["Script"], task = Stage(script);
			int bs = data["BS"].AsInt, part = script[2].AsInt;
			if (task == null || bs < 0 || bs > 2) return State(false);
			JSONNode battle = acc["battle"];
			if (bs == 0)
			{
				int cost = part == 0 ? 6 : part == 1 ? 12 : task["energy"].AsInt;
				JSONNode times = part == 0 ? null : user["tasktimes"][TaskParts[part]][script[0].AsInt][script[1].AsInt];
				if (user["tl"].AsInt < cost || (times != null && times.AsInt <= 0)) return State(false);
				user["tl"].AsInt -= cost;
				battle = acc["battle"] = new JSONClass();
				battle["script"] = Ints(script[0].AsInt, script[1].AsInt, part);
				battle["money"].AsInt = 0;
				battle["won"].AsInt = 0;
				battle["helper"] = data["FID"];
				battle["items"] = new JSONArray();
				user["gybtaskindex"].AsInt = -1; // no mercenary task in this fight
			}
			else if (battle["won"] == null || battle["won"].AsInt != 0 || battle["step"].AsInt != bs - 1) return State(false);
			battle["step"].AsInt = bs;
			user["lineuporder"] = data["lineuporder"];

			var r = State(true);
			r["tl"] = user["tl"];
			r["task"] = task;
			int[] blood = new int[12], attack = new int[12];
			var bl = new JSONArray();
			for (int i = 0; i < 6; i++)
			{
				int card = data["Lineup"][i].AsInt;
				JSONNode hero = card == -2 ? Helpers(acc)[data["FID"].AsInt]["hero"] : card >= 0 ? acc["herolist_json"]["" + card] : null;
				JSONNode s = hero == null ? Ints(0, 0) : Stats(hero[0].AsInt, hero[1].AsInt);
				if (card == -2 && hero != null) r["F"] = Ints(hero[0].AsInt, hero[1].AsInt, hero[2].AsInt);
				bl.Add(s);
				if (data["IsDeath"][i].AsInt != 1) blood[6 + i] = s[0].AsInt;
				attack[6 + i] = s[1].AsInt;
			}
			r["bl"] = bl;
			// Enemies: each digit d of the wave's code (lowest digit = slot 5) is hero entry d-1 ([id, blood, attack]);
			// in the boss wave of a type 0 stage the slot's "special" entry ([slot, id, blood, attack]) stands there.
			int code;
			int.TryParse((string)task["lineup"][bs], out code);
			for (int pos = 5; pos >= 0 && code > 0; pos--, code /= 10)
			{
				int d = code % 10;
				if (d == 0) continue;
				if (bs == 2 && task["type"].AsInt == 0)
				{
					for (int k = 0; k < task["special"].Count; k++)
						if (task["special"][k][0].AsInt == pos)
						{
							blood[pos] = task["special"][k][2].AsInt;
							attack[pos] = task["special"][k][3].AsInt;
						}
				}
				else
				{
					blood[pos] = task["hero"][d - 1][1].AsInt;
					attack[pos] = task["hero"][d - 1][2].AsInt;
				}
			}

			var drops = new JSONArray();
			int money = 0;
			bool lost = !Fight(blood, attack, r, t =>
			{
				// A fallen enemy drops money: [wave, type 0, slot, amount].
				int amount = 10 * (bs + 1);
				drops.Add(Ints(bs, 0, t, amount));
				money += amount;
			});
			r["I"] = drops;
			battle["money"].AsInt += money;
			battle["items"].Add(Ints(bs, money, 0, 0));
			if (lost || bs == 2) battle["won"].AsInt = lost ? -1 : 1; // -1: over, 1: won and its reward not yet taken
			user["memtask"] = lost ? new JSONArray() : Ints(script[0].AsInt, script[1].AsInt, part, bs);
			if (!lost)
			{
				JSONNode mem = JSON.Parse(r.ToString());
				mem["FID"] = data["FID"];
				mem["lineupteam"] = data["Lineup"];
				mem["IsDeath"] = data["IsDeath"];
				mem["battleitem"] = JSON.Parse(battle["items"].ToString());
				mem["memyb"] = user["memyb"];
				user["memtask"].Add(mem);
			}
			return r;
		}

		// A fight: each round every living hero of the player (slots 6-11), then every enemy (0-5), strikes the first living
		// foe for its attack, 30 rounds at most. Puts the moves (S), the rounds' first moves (round) and the outcome (ibl 1 = lost)
		// in r, hands each enemy slot that falls to fallen, and gives whether the player won.
		static bool Fight(int[] blood, int[] attack, JSONNode r, Action<int> fallen)
		{
			var steps = new JSONArray();
			var rounds = new JSONArray();
			for (int round = 0; round < 30 && Alive(blood, 0) && Alive(blood, 6); round++)
			{
				rounds.Add("" + steps.Count);
				for (int side = 6; side >= 0; side -= 6)
					for (int a = side; a < side + 6; a++)
					{
						int t = First(blood, 6 - side);
						if (blood[a] <= 0 || t < 0) continue;
						steps.Add(JSON.Parse("[" + a + ",1,[" + t + "],[" + attack[a] + "],[0]]"));
						blood[t] -= attack[a];
						if (blood[t] <= 0 && t < 6 && fallen != null) fallen(t);
					}
			}
			bool won = !Alive(blood, 0);
			r["S"] = steps;
			r["round"] = rounds;
			r["ibl"].AsInt = won ? 0 : 1;
			return won;
		}

		static bool Alive(int[] blood, int from) { return First(blood, from) >= 0; }

		static int First(int[] blood, int from)
		{
			for (int i = from; i < from + 6; i++)
				if (blood[i] > 0) return i;
			return -1;
		}

		// 22 {V: the revivals so far + 1}: a fallen hero rises between the waves of a running fight for V*1000 money.
		[Command(22)]
		JSONNode Relive(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], battle = acc["battle"];
			int cost = data["V"].AsInt * 1000;
			if (battle == null || battle["won"].AsInt != 0 || cost <= 0 || user["money"].AsInt < cost) return State(false);
			user["money"].AsInt -= cost;
			var r = State(true);
			r["money"] = user["money"];
			return r;
		}

		// 9 {FID, S:[chapter, stage, part]}: the reward of the stage just won (its last wave fought by 6): the money dropped,
		// experience (a level up when it fills), a try less, the next stage opened when this was the furthest one, and
		// friend points for the helper (10 for a friend, 5 for a stranger); after a mercenary task won by 43, the money
		// dropped and an emblem. The battle is over. Without a won fight of that stage or task nothing changes.
		[Command(9)]
		JSONNode BattleWin(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], battle = acc["battle"], script = data["S"], yb = acc["user_yb"];
			int part = script[2].AsInt;
			bool task = battle != null && battle["vcode"] != null;
			bool won = battle != null && battle["won"].AsInt == 1 && (task || battle["script"].ToString() == Ints(script[0].AsInt, script[1].AsInt, part).ToString());
			JSONNode helper = battle == null || task ? null : Helpers(acc)[battle["helper"].AsInt];
			var r = State(won);
			r["FP"].AsInt = -1;
			if (won)
			{
				battle["won"].AsInt = -1;
				user["money"].AsInt += battle["money"].AsInt;
				user["memtask"] = new JSONArray();
			}
			if (won && task) yb["mercenary_emblem_count"].AsInt += 1;
			else if (won)
			{
				user["exp"].AsInt += 10 * (part + 1);
				if (user["exp"].AsInt >= user["max_exp"].AsInt)
				{
					user["exp"].AsInt -= user["max_exp"].AsInt;
					user["level"].AsInt += 1;
					user["max_exp"].AsInt *= 2;
				}
				if (part > 0) user["tasktimes"][TaskParts[part]][script[0].AsInt][script[1].AsInt].AsInt -= 1;
				if (part < 2)
				{
					JSONNode progress = user["taskscript"][part];
					JSONNode chapters = Root["task"]["table"][TaskParts[part]];
					if (progress[0].AsInt == script[0].AsInt && progress[1].AsInt == script[1].AsInt)
					{
						if (script[1].AsInt + 1 < chapters[script[0].AsInt]["subtask"].Count) progress[1].AsInt += 1;
						else if (script[0].AsInt + 1 < chapters.Count) user["taskscript"][part] = Ints(script[0].AsInt + 1, 0);
					}
				}
				user["friendpoint"].AsInt += 5 + 5 * helper["F"].AsInt;
				r["FP"] = user["friendpoint"];
			}
			if (part > 0) r["tasktimes"] = user["tasktimes"][TaskParts[part]][script[0].AsInt][script[1].AsInt];
			// The helper of the fight, whom the player may then ask to be a friend (isF 0: not one yet).
			if (helper != null)
			{
				r["FH"]["ID"] = helper["ID"];
				r["FH"]["nickname"] = helper["nickname"];
				r["FH"]["heroid"] = helper["hero"][0];
				r["FH"]["level"] = helper["hero"][1];
			}
			r["isF"].AsInt = helper == null ? 0 : helper["F"].AsInt;
			r["mercenary_emblem_count"] = yb["mercenary_emblem_count"];
			r["herolist_json"] = acc["herolist_json"];
			// The rewards that the win reached (a level, a chapter passed) may be taken, as the client's ResetAward marks them.
			for (int i = 0; i < user["reward"].Count; i++)
				if (user["reward"][i][2].AsInt == 0 && RewardReached(user, i)) user["reward"][i][2].AsInt = 1;
			r["r"] = user["reward"];
			r["friendhero"] = new JSONArray();
			r["max_exp"] = user["max_exp"];
			foreach (string k in new[] { "money", "exp", "level", "taskscript" }) r[k] = user[k];
			return r;
		}
	}
}
