// Stand-in of the game's server, the heroes part: protect a card (37), sell cards (24), change the team's leader (10) and members (11).
using System.Collections.Generic;
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		// A new card of that hero at level 1, under the id after the highest; gives the id.
		static int NewCard(JSONNode acc, int hero)
		{
			JSONNode list = acc["herolist_json"];
			int id = 0;
			for (int i = 0; i < list.Count; i++) id = System.Math.Max(id, list.KeyAsInt(i));
			list[(++id).ToString()] = JSON.Parse("[" + hero + ",1,0,0,1,0,0]");
			return id;
		}

		// 37 {ID,ucardid}: switches the card's protect flag (its field 6); the client flips its own copy on the answer.
		[Command(37)]
		JSONNode CardProtect(JSONNode acc, JSONNode data)
		{
			JSONNode card = acc["herolist_json"][(string)data["ucardid"]];
			if (card == null) return State(false);
			card[6].AsInt = 1 - card[6].AsInt;
			JSONNode r = State(true);
			r["ucardid"] = data["ucardid"];
			return r;
		}

		// 24 {ID,V:[card ids]}: removes the cards and adds their price (gamec's cardmoney of the hero's star,
		// a tenth more for each level above 1). A card not owned, in the team or protected sells nothing at all.
		[Command(24)]
		JSONNode SellCard(JSONNode acc, JSONNode data)
		{
			JSONNode list = acc["herolist_json"], user = acc["user"];
			var ids = new List<string>();
			int money = 0;
			for (int i = 0; i < data["V"].Count; i++)
			{
				string id = data["V"][i];
				JSONNode card = list[id];
				if (card == null || card[6].AsInt != 0 || InTeam(user, int.Parse(id)) || ids.Contains(id))
				{
					money = 0;
					ids.Clear();
					break;
				}
				int price = Gamec["cardmoney"][Star(card[0].AsInt) - 1].AsInt;
				money += price + (card[1].AsInt - 1) * price / 10;
				ids.Add(id);
			}
			foreach (string id in ids)
				for (int k = 0; k < list.Count; k++)
					if ("" + list.KeyAsInt(k) == id) list.Remove(k);
			user["money"].AsInt += money;
			var r = new JSONClass();
			r["herolist_json"] = list;
			r["money"] = user["money"];
			return r;
		}

		int Star(int hero) { return Heroes[hero]["heroattr"][1].AsInt; }

		static bool InTeam(JSONNode user, int card)
		{
			for (int i = 0; i < user["teamlist"].Count; i++)
				if (user["teamlist"][i].AsInt == card) return true;
			return false;
		}

		// 10 {ID,HeroIndex}: that card leads; a member already in the team changes places with the leader.
		[Command(10)]
		JSONNode ChangeTeamLeader(JSONNode acc, JSONNode data)
		{
			JSONNode team = acc["user"]["teamlist"];
			int card = data["HeroIndex"].AsInt;
			if (acc["herolist_json"]["" + card] != null)
			{
				for (int i = 1; i < team.Count; i++)
					if (team[i].AsInt == card) team[i].AsInt = team[0].AsInt;
				team[0].AsInt = card;
			}
			return Team(team);
		}

		// 11 {ID,M:[count, card ids]}: the members after the leader, in that order, the other slots empty (-1).
		// Cards not owned, the leader, a card twice or more members than slots leave the team as it was.
		[Command(11)]
		JSONNode ChangeTeamMember(JSONNode acc, JSONNode data)
		{
			JSONNode team = acc["user"]["teamlist"], m = data["M"];
			var ids = new List<int> { team[0].AsInt };
			for (int i = 1; i < m.Count; i++)
			{
				int card = m[i].AsInt;
				if (acc["herolist_json"]["" + card] == null || ids.Contains(card)) return Team(team);
				ids.Add(card);
			}
			if (ids.Count > team.Count) return Team(team);
			for (int i = 1; i < team.Count; i++) team[i].AsInt = i < ids.Count ? ids[i] : -1;
			return Team(team);
		}

		static JSONNode Team(JSONNode team)
		{
			var r = new JSONClass();
			r["teamlist"] = team;
			return r;
		}
	}
}
