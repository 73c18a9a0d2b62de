// Stand-in of the game's server, the growth part: feed a hero (5), evolve a hero (21), reset (33) and learn (34) the team skill.
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		static readonly Random skillDraw = new Random();

		// 5 {ID,eat_json:[hero, food...]}: the foods go, the hero gains their exp by the client's rule (CardData's
		// cardeatenexp and cardlevelexp over gamec's cardsexp and expcardslevel, hexpaddp percent more) and climbs to its
		// top level (cardmaxlevel); its skill level (field 4) rises by one, up to 6, with the chance that the page shows
		// (cardskilleatenpercent: 10% a food of the hero's skill for stars 1-2, 10% more for each star above, at most 100%);
		// it costs growth.upgradecost for each food and level of the hero. A food not owned, in the team, protected or the
		// hero itself, or money short: "NO".
		[Command(5)]
		JSONNode UpgradeHero(JSONNode acc, JSONNode data)
		{
			JSONNode list = acc["herolist_json"], user = acc["user"], eat = data["eat_json"];
			JSONNode hero = list[(string)eat[0]];
			var r = new JSONClass();
			r["state"] = "NO";
			if (hero == null || eat.Count < 2) return r;
			var foods = new List<string>();
			int exp = 0, skill = 0, heroSkill = Heroes[hero[0].AsInt]["skills"][1].AsInt;
			for (int i = 1; i < eat.Count; i++)
			{
				string id = eat[i];
				JSONNode food = list[id];
				if (food == null || food[6].AsInt != 0 || id == (string)eat[0] || foods.Contains(id) || InTeam(user, int.Parse(id))) return r;
				int star = Star(food[0].AsInt), level = food[1].AsInt;
				exp += level * Gamec["cardsexp"][0][star - 1].AsInt * (level == TopLevel(star) ? 2 : 1);
				if (Heroes[food[0].AsInt]["skills"][1].AsInt == heroSkill) skill += 10 * (star <= 2 ? 1 : star - 1);
				foods.Add(id);
			}
			int cost = hero[1].AsInt * Root["growth"]["upgradecost"].AsInt * foods.Count;
			if (user["money"].AsInt < cost) return r;
			user["money"].AsInt -= cost;
			foreach (string id in foods) Drop(list, id);
			int heroStar = Star(hero[0].AsInt), top = TopLevel(heroStar);
			exp = exp * (100 + user["hexpaddp"].AsInt) / 100 + hero[2].AsInt;
			while (hero[1].AsInt < top && exp > LevelExp(heroStar, hero[1].AsInt))
			{
				exp -= LevelExp(heroStar, hero[1].AsInt);
				hero[1].AsInt += 1;
			}
			hero[2].AsInt = hero[1].AsInt < top ? exp : 0;
			if (hero[4].AsInt < 6 && skillDraw.Next(100) < skill) hero[4].AsInt += 1;
			r["state"] = "OK";
			r["herolist_json"] = list;
			r["money"] = user["money"];
			return r;
		}

		// CardData.cardmaxlevel of a hero of that star (the hero table has no "+" heroes).
		static int TopLevel(int star) { return star == 1 ? 15 : star == 3 ? 30 : star == 4 ? 60 : star == 5 ? 75 : 25; }

		// CardData.cardlevelexp: gamec's expcardslevel at that level, two thirds of it up to 3 stars.
		int LevelExp(int star, int level) { return Gamec["expcardslevel"][0][level - 1].AsInt * (star <= 3 ? 2 : 3) / 3; }

		static void Drop(JSONNode list, string id)
		{
			for (int k = 0; k < list.Count; k++)
				if ("" + list.KeyAsInt(k) == id) list.Remove(k);
		}

		// 21 {ID,hi,list?}: the card evolves by the recipe of its hero (growth.evolve): from that level on, for that
		// money, it becomes the hero "to" (or one sublevel up without one), using one of each item of set row "set"
		// (answer s 1, with the items) or the material cards of "list" (s 2). Anything short changes nothing (s 0).
		[Command(21)]
		JSONNode Rovolute(JSONNode acc, JSONNode data)
		{
			JSONNode list = acc["herolist_json"], user = acc["user"], card = list[(string)data["hi"]];
			var r = new JSONClass();
			r["s"].AsInt = 0;
			JSONNode recipe = card == null ? null : Root["growth"]["evolve"][(string)card[0]];
			if (recipe == null || card[1].AsInt < recipe["level"].AsInt || user["money"].AsInt < recipe["money"].AsInt) return r;
			JSONNode items = recipe["set"] == null ? null : user["setitems"][recipe["set"].AsInt];
			for (int i = 0; items != null && i < 5; i++)
				if (items[i].AsInt < 1) return r;
			JSONNode materials = data["list"];
			for (int i = 0; i < materials.Count; i++)
			{
				string id = materials[i];
				if (list[id] == null || id == (string)data["hi"] || list[id][6].AsInt != 0 || InTeam(user, int.Parse(id))) return r;
			}
			if (items == null && materials.Count < recipe["cards"].AsInt) return r;
			for (int i = 0; i < materials.Count; i++) Drop(list, materials[i]);
			for (int i = 0; items != null && i < 5; i++) items[i].AsInt -= 1;
			user["money"].AsInt -= recipe["money"].AsInt;
			if (recipe["to"] != null) card[0].AsInt = recipe["to"].AsInt;
			else card[3].AsInt += 1;
			r["s"].AsInt = items != null ? 1 : 2;
			r["herolist_json"] = list;
			r["money"] = user["money"];
			r["si"] = user["setitems"];
			return r;
		}

		// 33 {ID}: a new team skill to learn (ntskill), drawn from growth.teamskills other than the one waiting; a
		// free reset (srtimes) goes first, else it costs growth.resetdiamond diamonds; too few: state 2, no change.
		[Command(33)]
		JSONNode ResetSkill(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], growth = Root["growth"];
			var r = new JSONClass();
			if (user["srtimes"].AsInt > 0) user["srtimes"].AsInt -= 1;
			else if (user["diamond"].AsInt >= growth["resetdiamond"].AsInt) user["diamond"].AsInt -= growth["resetdiamond"].AsInt;
			else
			{
				r["state"].AsInt = 2;
				return r;
			}
			var skills = new List<int>();
			for (int i = 0; i < growth["teamskills"].Count; i++)
				if (growth["teamskills"][i].AsInt != user["ntskill"].AsInt) skills.Add(growth["teamskills"][i].AsInt);
			user["ntskill"].AsInt = skills[skillDraw.Next(skills.Count)];
			r["state"].AsInt = 1;
			r["n"] = user["ntskill"];
			r["d"] = user["diamond"];
			r["s"] = user["srtimes"];
			return r;
		}

		// 34 {ID,HI}: the card learns the waiting team skill (its field 5), which is then used up (ntskill -1).
		// Without a waiting skill or with a card not owned, nothing changes (state 0).
		[Command(34)]
		JSONNode StudySkill(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], card = acc["herolist_json"][(string)data["HI"]];
			bool ok = card != null && user["ntskill"].AsInt > 0;
			if (ok)
			{
				card[5].AsInt = user["ntskill"].AsInt;
				user["ntskill"].AsInt = -1;
			}
			JSONNode r = State(ok);
			r["herolist_json"] = acc["herolist_json"];
			return r;
		}
	}
}
