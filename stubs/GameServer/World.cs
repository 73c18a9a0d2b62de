// Stand-in of the game's server, the state part: one world per run, seeded from world.json, and each command's answer from the request and that state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SimpleJSON;

namespace GameServer
{
	/// <summary>Marks a World method (JSONNode acc, JSONNode data) that answers these commands; the files of each area hold theirs.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
		public readonly int[] Commands;
		public CommandAttribute(params int[] commands) { Commands = commands; }
	}

	public partial class World
	{
		static readonly Dictionary<int, MethodInfo> commands = new Dictionary<int, MethodInfo>();

		static World()
		{
			foreach (MethodInfo m in typeof(World).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				foreach (CommandAttribute a in m.GetCustomAttributes<CommandAttribute>())
					foreach (int c in a.Commands) commands.Add(c, m);
		}

		/// <summary>The client's energy cap and the seconds one point takes to come back (GameViewMt.ENERGY_RECOVER_TIME).</summary>
		public const int EnergyMax = 120, EnergySeconds = 300;

		/// <summary>The whole state: accounts, bulletin, base tables (with their versions), task table, mercenary data.</summary>
		public readonly JSONNode Root;

		/// <summary>The client's tables beside the seed: its heroes (hero.txt's "heros") and gamec.</summary>
		public readonly JSONNode Heroes, Gamec;

		public World(string seedPath)
		{
			Root = JSON.Parse(File.ReadAllText(seedPath));
			string tables = Path.Combine(Path.GetDirectoryName(seedPath), "Resources", "Mt", "Task");
			Heroes = JSON.Parse(File.ReadAllText(Path.Combine(tables, "hero.txt")))["heros"];
			Gamec = JSON.Parse(File.ReadAllText(Path.Combine(tables, "gamec.txt")));
			// An energy clock left at 0 in the seed starts with the run.
			for (int i = 0; i < Root["accounts"].Count; i++)
				if (Root["accounts"][i]["user"]["time"].AsInt == 0) Root["accounts"][i]["user"]["time"].AsInt = Now;
		}

		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public JSONNode Account(string user)
		{
			for (int i = 0; user != null && i < Root["accounts"].Count; i++)
				if ((string)Root["accounts"][i]["User"] == user) return Root["accounts"][i];
			return null;
		}

		public JSONNode Account(int id)
		{
			for (int i = 0; id != 0 && i < Root["accounts"].Count; i++)
				if (Root["accounts"][i]["ID"].AsInt == id) return Root["accounts"][i];
			return null;
		}

		/// <summary>The answer's data, or null when this stand-in has no answer for the command.</summary>
		public JSONNode Handle(Peer peer, int command, JSONNode data)
		{
			JSONNode acc = Account(peer.AccountId);
			// During a marked tutorial step the client attaches its guide progress to any request.
			if (acc != null && data["gameguide"] != null) acc["user"]["gameguide"] = data["gameguide"];
			switch (command)
			{
				case 10500: return State(Check(data) != null);
				case 10510: return Login(peer, Check(data));
				case 10002: return Login(peer, Account(data["ID"].AsInt));
				case 500: return Versions();
				case 11000: return acc == null ? State(false) : UserData(acc, data["TaskVersion"].AsInt);
				case 12400: return Mercenary(data["version"].AsInt);
				case 12700: return acc == null ? State(false) : SignList(acc);
				case 999999:
					acc = Account(data["ID"].AsInt) ?? acc;
					return acc == null ? State(false) : Energy(acc["user"]);
			}
			MethodInfo handler;
			if (commands.TryGetValue(command, out handler))
				return acc == null ? State(false) : (JSONNode)handler.Invoke(this, new object[] { acc, data });
			for (int i = 0; i < Root["tables"].Count; i++)
				if (Root["tables"][i]["command"].AsInt == command) return Root["tables"][i]["data"];
			return null;
		}

		static JSONNode State(bool ok)
		{
			var r = new JSONClass();
			r["state"].AsInt = ok ? 1 : 0;
			return r;
		}

		// {user,password}: the account's password, or none at all when the device SDK has already checked the account (its game id comes as user).
		JSONNode Check(JSONNode data)
		{
			JSONNode acc = Account((string)data["user"]);
			string password = data["password"];
			return acc != null && (string.IsNullOrEmpty(password) || password == (string)acc["Password"]) ? acc : null;
		}

		JSONNode Login(Peer peer, JSONNode acc)
		{
			if (acc == null) return State(false);
			peer.AccountId = acc["ID"].AsInt;
			JSONNode r = State(true);
			r["ID"] = acc["ID"];
			r["User"] = acc["User"];
			r["auth_code"] = acc["auth_code"];
			r["bulletin"] = Root["bulletin"];
			return r;
		}

		JSONNode Versions()
		{
			var r = new JSONArray();
			for (int i = 0; i < Root["tables"].Count; i++)
			{
				JSONNode t = Root["tables"][i], v = new JSONClass();
				v["command"] = t["command"];
				v["tablename"] = t["tablename"];
				v["version"] = t["version"];
				r.Add(v);
			}
			return r;
		}

		// The task table goes along only when the client's TaskVersion is older than the world's.
		JSONNode UserData(JSONNode acc, int clientTaskVersion)
		{
			JSONNode user = acc["user"];
			Refill(user, EnergyMax);
			// The day's first login is the one that signs today.
			bool first = SignToday(acc["sign"]);

			var r = new JSONClass();
			r["first_login"].AsInt = first ? 1 : 0;
			r["Debug"].AsInt = 0;
			r["ntime"].AsInt = Now;
			JSONNode task = Root["task"];
			r["TaskVersion"] = task["TaskVersion"];
			if (task["TaskVersion"].AsInt > clientTaskVersion) r["task"] = task["table"];
			r["herolist_json"] = acc["herolist_json"];
			JSONNode copy = JSON.Parse(user.ToString());
			DateTime t = DateTime.Now;
			copy["acttime"].AsInt = (int)t.DayOfWeek * 86400 + (int)t.TimeOfDay.TotalSeconds; // activity clock: seconds into the week
			r["user"] = copy;
			r["user_yb"] = acc["user_yb"];
			return r;
		}

		JSONNode Mercenary(int clientVersion)
		{
			JSONNode m = Root["mercenary"];
			var r = new JSONClass();
			r["version"] = m["version"];
			if (m["version"].AsInt > clientVersion) r["mercenary"] = m["data"];
			return r;
		}

		// Energy comes back one point per EnergySeconds up to EnergyMax; the clock ("time") moves by the points given, or to now once full.
		static int Refill(JSONNode user, int limit)
		{
			int tl = user["tl"].AsInt, time = user["time"].AsInt, now = Now;
			if (tl >= EnergyMax) return 0;
			int n = Math.Min(Math.Min((now - time) / EnergySeconds, EnergyMax - tl), limit);
			if (n <= 0) return 0;
			user["tl"].AsInt = tl + n;
			user["time"].AsInt = tl + n >= EnergyMax ? now : time + n * EnergySeconds;
			return n;
		}

		// 999999: the client adds one point when type is 1, so one point at most per answer.
		static JSONNode Energy(JSONNode user)
		{
			var r = new JSONClass();
			r["time"].AsInt = Now;
			r["type"].AsInt = Refill(user, 1);
			r["ntime"] = user["time"];
			return r;
		}

		static bool SignToday(JSONNode sign)
		{
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			for (int i = 0; i < sign["dates"].Count; i++)
				if ((string)sign["dates"][i] == today) return false;
			sign["dates"].Add(today);
			return true;
		}

		// The month's calendar from the signed dates; each reward is claimable (1) once that many days are signed, 2 once taken.
		static JSONNode SignList(JSONNode acc)
		{
			JSONNode sign = acc["sign"];
			DateTime today = DateTime.Now.Date;
			int days = DateTime.DaysInMonth(today.Year, today.Month), count = 0;
			var signed = new bool[days + 1];
			for (int i = 0; i < sign["dates"].Count; i++)
			{
				DateTime d;
				if (DateTime.TryParse(sign["dates"][i], out d) && d.Year == today.Year && d.Month == today.Month && !signed[d.Day])
				{
					signed[d.Day] = true;
					count++;
				}
			}
			var r = new JSONClass();
			r["time"] = today.ToString("yyyy-MM-dd");
			r["next_day"].AsInt = days - today.Day;
			var list = new JSONArray();
			for (int i = 0; i < sign["rewards"].Count; i++)
			{
				JSONNode w = sign["rewards"][i], e = JSON.Parse(w.ToString());
				int need = w["need_days"].AsInt;
				e["get_state"].AsInt = w["got"].AsInt == 1 ? 2 : count >= need ? 1 : 0;
				e["left_days"].AsInt = Math.Max(0, need - count);
				list.Add(e);
			}
			r["reward_list"] = list;
			var cal = new JSONArray();
			for (int d = 1; d <= days; d++) cal.Add(signed[d] ? "1" : "0");
			var rili = new JSONClass();
			rili["list"] = cal;
			rili["week_start"].AsInt = (int)new DateTime(today.Year, today.Month, 1).DayOfWeek;
			rili["cur_date"].AsInt = today.Day;
			r["rili"] = rili;
			return r;
		}
	}
}
