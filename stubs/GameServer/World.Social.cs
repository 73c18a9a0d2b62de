// Stand-in of the game's server, the social part: friends (list, requests, stamina gifts, detail, delete, the friend's team),
// mail, the sign-in rewards and the task rewards, each answered from the request and the world's state.
using System;
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		/// <summary>Stamina one friend's gift gives; the mailbox's size; the days a mail is kept.</summary>
		public const int FriendGift = 2, MailMax = 50, MailDays = 30;

		// ---- Friends: acc["friends"] holds {id, send, get, fight, win, lose, took, gave, record[], fights[]}, acc["invites"] the ids
		// asking; record[i] is the line of a fight with him, fights[i] its teams {dh: one's own, uh: his}.

		static JSONNode FriendEntry(JSONNode acc, int id)
		{
			for (int i = 0; i < acc["friends"].Count; i++)
				if (acc["friends"][i]["id"].AsInt == id) return acc["friends"][i];
			return null;
		}

		static bool SocialRemove(JSONNode list, string key, int id)
		{
			for (int i = 0; i < list.Count; i++)
				if ((key == null ? list[i] : list[i][key]).AsInt == id) { list.Remove(i); return true; }
			return false;
		}

		static bool FriendsFull(JSONNode acc) { return acc["friends"].Count >= acc["user"]["maxfriend"].AsInt; }

		// A player as the friend lists show him: {name, D}; D = level, leader hero, its level, sublevel, skill level and team skill,
		// then from the entry: gift sent, gift to take (1) or taken (2), battle open, wins, losses, stamina taken, given, and his id.
		JSONNode FriendRow(JSONNode other, JSONNode entry)
		{
			JSONNode card = other["herolist_json"][(string)other["user"]["teamlist"][0]];
			var d = new JSONArray();
			foreach (JSONNode v in new JSONNode[] { other["user"]["level"], card[0], card[1], card[3], card[4], card[5] }) d.Add(v.Value);
			foreach (string k in new[] { "send", "get", "fight", "win", "lose", "took", "gave" }) d.Add(entry == null ? "0" : entry[k].Value);
			d.Add(other["ID"].Value);
			var r = new JSONClass();
			r["name"] = other["user"]["nickname"];
			r["D"] = d;
			return r;
		}

		static JSONNode NewFriendEntry(int id)
		{
			return JSON.Parse("{\"id\":" + id + ",\"send\":0,\"get\":0,\"fight\":1,\"win\":0,\"lose\":0,\"took\":0,\"gave\":0,\"record\":[],\"fights\":[]}");
		}

		[Command(12)]
		JSONNode MyFriend(JSONNode acc, JSONNode data)
		{
			var r = new JSONArray();
			for (int i = 0; i < acc["friends"].Count; i++)
			{
				JSONNode e = acc["friends"][i], other = Account(e["id"].AsInt);
				if (other != null) r.Add(FriendRow(other, e));
			}
			return r;
		}

		[Command(13)]
		JSONNode AddFriend(JSONNode acc, JSONNode data)
		{
			var list = new JSONArray();
			for (int i = 0; i < acc["invites"].Count; i++)
			{
				JSONNode other = Account(acc["invites"][i].AsInt);
				if (other == null) continue;
				JSONNode p = FriendRow(other, null);
				p["D"][6] = other["ID"].Value; // the answer names the asker here
				list.Add(p);
			}
			var r = new JSONClass();
			r["fnum"].AsInt = acc["friends"].Count;
			r["addfriend"] = list;
			return r;
		}

		// state: 0 no such player, 1 asked, 2 already friends, 3 already asked, 4 his list is full.
		[Command(14)]
		JSONNode InviteFriend(JSONNode acc, JSONNode data)
		{
			JSONNode other = Account(data["IN"].AsInt);
			int id = acc["ID"].AsInt, state;
			if (other == null || other == acc) state = 0;
			else if (FriendEntry(acc, other["ID"].AsInt) != null) state = 2;
			else if (FriendsFull(other)) state = 4;
			else if (other["invites"].ToString().Contains("\"" + id + "\"")) state = 3;
			else { other["invites"].Add(id.ToString()); state = 1; }
			return SocialResult("state", state);
		}

		// S 1 accepts V's request, 0 refuses it; mstate 1 when one's own list is full, 2 when his is.
		[Command(15)]
		JSONNode InviteFriendAnswer(JSONNode acc, JSONNode data)
		{
			JSONNode other = Account(data["V"].AsInt);
			int mstate = 0;
			if (data["S"].AsInt == 1 && other != null)
			{
				if (FriendsFull(acc)) return SocialResult("mstate", 1);
				if (FriendsFull(other)) return SocialResult("mstate", 2);
				if (FriendEntry(acc, other["ID"].AsInt) == null) acc["friends"].Add(NewFriendEntry(other["ID"].AsInt));
				if (FriendEntry(other, acc["ID"].AsInt) == null) other["friends"].Add(NewFriendEntry(acc["ID"].AsInt));
			}
			SocialRemove(acc["invites"], null, data["V"].AsInt);
			return SocialResult("mstate", mstate);
		}

		static JSONNode SocialResult(string key, int value)
		{
			var r = new JSONClass();
			r[key].AsInt = value;
			return r;
		}

		// One gift a day to each friend while sends are left; the friend then has it to take.
		[Command(26)]
		JSONNode SendTL(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], e = FriendEntry(acc, data["SIDX"].AsInt), other = Account(data["SIDX"].AsInt);
			if (e == null || other == null || e["send"].AsInt == 1 || user["sendtltime"].AsInt <= 0) return SocialResult("state", 0);
			user["sendtltime"].AsInt--;
			e["send"].AsInt = 1;
			e["gave"].AsInt += FriendGift;
			JSONNode back = FriendEntry(other, acc["ID"].AsInt);
			if (back != null && back["get"].AsInt == 0) back["get"].AsInt = 1;
			JSONNode r = SocialResult("state", 1);
			r["sendtltime"] = user["sendtltime"];
			return r;
		}

		// Takes a friend's gift while takes are left and the stamina is under the cap.
		[Command(27)]
		JSONNode GetTL(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], e = FriendEntry(acc, data["SIDX"].AsInt);
			if (e == null || e["get"].AsInt != 1 || user["gettltime"].AsInt <= 0 || user["tl"].AsInt >= EnergyMax) return SocialResult("state", 0);
			user["gettltime"].AsInt--;
			user["tl"].AsInt = Math.Min(EnergyMax, user["tl"].AsInt + FriendGift);
			e["get"].AsInt = 2;
			e["took"].AsInt += FriendGift;
			JSONNode r = SocialResult("state", 1);
			r["gettltime"] = user["gettltime"];
			r["tl"] = user["tl"];
			return r;
		}

		[Command(30)]
		JSONNode FriendData(JSONNode acc, JSONNode data)
		{
			JSONNode e = FriendEntry(acc, data["FID"].AsInt), other = Account(data["FID"].AsInt);
			if (e == null || other == null) return SocialResult("state", 0);
			JSONNode r = FriendRow(other, e);
			r["state"].AsInt = 1;
			r["record"] = e["record"];
			return r;
		}

		// Both sides lose each other.
		[Command(32)]
		JSONNode DelFriend(JSONNode acc, JSONNode data)
		{
			JSONNode other = Account(data["FI"].AsInt);
			if (!SocialRemove(acc["friends"], "id", data["FI"].AsInt)) return SocialResult("state", 0);
			if (other != null) SocialRemove(other["friends"], "id", acc["ID"].AsInt);
			return SocialResult("state", 1);
		}

		// The friend's team for a friendly battle: six slots in his battle order, each card as [hero, level, star, sublevel].
		[Command(38)]
		JSONNode FriendHeroData(JSONNode acc, JSONNode data)
		{
			JSONNode other = Account(data["BID"].AsInt);
			JSONNode e = FriendEntry(acc, data["BID"].AsInt);
			if (other == null || e == null || e["fight"].AsInt != 1) return SocialResult("state", 0);
			JSONNode user = other["user"];
			var team = new JSONArray();
			var heros = new JSONArray();
			for (int i = 0; i < 6; i++)
			{
				JSONNode id = user["teamlist"][i], card = other["herolist_json"][(string)id];
				team.Add(id == null ? "-1" : id.Value);
				heros.Add(JSON.Parse(card == null ? "[-1,0,0,0]" : "[" + card[0].Value + "," + card[1].Value + ",0," + card[3].Value + "]"));
			}
			JSONNode r = SocialResult("state", 1);
			r["teamlist"] = team;
			r["heros"] = heros;
			r["lineuporder"] = user["lineuporder"];
			r["teamskill"] = other["herolist_json"][(string)user["teamlist"][0]][5];
			return r;
		}

		// 29 {FID, Lineup[6] (card ids)}: the friendly fight, one a day with each friend: the lineup against his team (as 38 gave it),
		// fought as the arena's; a win or loss, a line on record with its teams, the day's counts (bftimes, bfwtimes) and their task
		// rewards. State 0 when no fight with him is open; 2 when 31 asked for a replay: the arrow's tap then plays the record.
		[Command(29)]
		JSONNode BatFriend(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], e = FriendEntry(acc, data["FID"].AsInt), other = Account(data["FID"].AsInt), r = new JSONClass();
			if (acc["replay"] != null)
			{
				ArenaFight(PvpTeam6(acc["replay"]["dh"]), PvpTeam6(acc["replay"]["uh"]), r);
				acc["replay"] = null;
				r["state"].AsInt = 2;
				return r;
			}
			if (e == null || other == null || e["fight"].AsInt != 1) return SocialResult("state", 0);
			var fight = new JSONClass();
			fight["dh"] = PvpTeam(acc, data["Lineup"]);
			fight["uh"] = PvpTeam(other);
			bool won = ArenaFight(fight["dh"], fight["uh"], r);
			e["fight"].AsInt = 0;
			e[won ? "win" : "lose"].AsInt++;
			e["record"].Add((won ? "胜 " : "负 ") + (string)other["user"]["nickname"]);
			e["fights"].Add(fight);
			user["bftimes"].AsInt++;
			if (won) user["bfwtimes"].AsInt++;
			for (int i = 5; i < 7; i++) user["reward"][i][2].AsInt = RewardReached(user, i) ? 1 : 0;
			r["state"].AsInt = 1;
			foreach (string k in new[] { "reward", "bftimes", "bfwtimes" }) r[k] = user[k];
			return r;
		}

		// 31 {FID, RI}: the RI-th fight on record with that friend, fought again from its teams under "data"; the next 29 plays it.
		[Command(31)]
		JSONNode BattleRecord(JSONNode acc, JSONNode data)
		{
			JSONNode e = FriendEntry(acc, data["FID"].AsInt), fight = e == null ? null : e["fights"][data["RI"].AsInt];
			if (fight == null) return SocialResult("state", 0);
			acc["replay"] = fight;
			JSONNode r = SocialResult("state", 1);
			ArenaFight(PvpTeam6(fight["dh"]), PvpTeam6(fight["uh"]), r["data"]);
			return r;
		}

		// ---- Mail: acc["mail"] holds {mail_id, mail_type (1 text, 2 money, 3 diamonds, 4 a hero), title, desc, sendtime,
		// is_attachment, att_count (a hero's id for type 4), att_name, mail_is_read (0 new, 1 read, 2 attachment taken)}.

		static int MailUnread(JSONNode acc)
		{
			int n = 0;
			for (int i = 0; i < acc["mail"].Count; i++) if (acc["mail"][i]["mail_is_read"].AsInt == 0) n++;
			return n;
		}

		static JSONNode MailOf(JSONNode acc, int id)
		{
			for (int i = 0; i < acc["mail"].Count; i++)
				if (acc["mail"][i]["mail_id"].AsInt == id) return acc["mail"][i];
			return null;
		}

		// A mail is kept MailDays days from its sending (a seed mail sent at 0 is sent when the run first lists it).
		[Command(12301)]
		JSONNode MailList(JSONNode acc, JSONNode data)
		{
			JSONNode mail = acc["mail"];
			for (int i = mail.Count - 1; i >= 0; i--)
			{
				if (mail[i]["sendtime"].AsInt == 0) mail[i]["sendtime"].AsInt = Now;
				if (Now - mail[i]["sendtime"].AsInt >= MailDays * 86400) mail.Remove(i);
			}
			var list = new JSONArray();
			for (int i = 0; i < mail.Count; i++)
			{
				JSONNode m = JSON.Parse(mail[i].ToString());
				m["time"] = (MailDays - (Now - m["sendtime"].AsInt) / 86400) + "天";
				list.Add(m);
			}
			JSONNode r = SocialResult("mail_count", MailUnread(acc));
			r["mail_num"].AsInt = list.Count;
			r["mail_up"].AsInt = MailMax;
			r["mail_list"] = list;
			return r;
		}

		[Command(12304)]
		JSONNode MailHadRead(JSONNode acc, JSONNode data)
		{
			JSONNode m = MailOf(acc, data["mail_id"].AsInt);
			if (m != null && m["mail_is_read"].AsInt == 0) m["mail_is_read"].AsInt = 1;
			return SocialResult("mail_count", MailUnread(acc));
		}

		// A mail whose attachment is still to take is kept.
		[Command(12302)]
		JSONNode MailDel(JSONNode acc, JSONNode data)
		{
			JSONNode m = MailOf(acc, data["mail_id"].AsInt);
			if (m == null || m["is_attachment"].AsInt == 1 && m["mail_is_read"].AsInt != 2) return SocialResult("state", 0);
			SocialRemove(acc["mail"], "mail_id", data["mail_id"].AsInt);
			return SocialResult("state", 1);
		}

		[Command(12307)]
		JSONNode MailGetReward(JSONNode acc, JSONNode data)
		{
			JSONNode m = MailOf(acc, data["mail_id"].AsInt), user = acc["user"];
			if (m == null || m["is_attachment"].AsInt != 1 || m["mail_is_read"].AsInt == 2) return SocialResult("isget", 0);
			int type = m["mail_type"].AsInt, count = m["att_count"].AsInt;
			if (type == 2) user["money"].AsInt += count;
			if (type == 3) user["diamond"].AsInt += count;
			if (type == 4) NewCard(acc, count);
			m["mail_is_read"].AsInt = 2;
			JSONNode r = SocialResult("isget", 1);
			r["mail_id"] = m["mail_id"];
			r["mail_type"] = m["mail_type"];
			r["cash"] = user["money"];
			r["diamond"] = user["diamond"];
			if (type == 4) r["hero_list"] = acc["herolist_json"];
			return r;
		}

		// ---- Sign-in: a reward of acc["sign"]["rewards"] is taken once, when that many days are signed this month.
		[Command(12710)]
		JSONNode SignGetReward(JSONNode acc, JSONNode data)
		{
			JSONNode sign = acc["sign"], user = acc["user"], w = null;
			for (int i = 0; i < sign["rewards"].Count; i++)
				if (sign["rewards"][i]["sign_type"].AsInt == data["sign_type"].AsInt) w = sign["rewards"][i];
			var r = new JSONClass();
			JSONNode days = SignList(acc)["rili"]["list"];
			int signed = 0;
			for (int i = 0; i < days.Count; i++) signed += days[i].AsInt;
			if (w == null || w["got"].AsInt == 1 || signed < w["need_days"].AsInt) return r;
			w["got"].AsInt = 1;
			user["money"].AsInt += w["money"].AsInt;
			user["diamond"].AsInt += w["diamond"].AsInt;
			user["friendpoint"].AsInt += w["friendpoint"].AsInt;
			user["vipscore"].AsInt += w["vipscore"].AsInt;
			user["vip_exp"].AsInt += w["vipscore"].AsInt;
			var heroes = new JSONArray();
			if (JSON.Parse(w["card_quality"]).Count > 0)
			{
				NewCard(acc, w["hero_id"].AsInt);
				heroes.Add(w["hero_id"].Value);
			}
			r["sign_type"] = w["sign_type"];
			foreach (string k in new[] { "money", "diamond", "friendpoint", "vip_level", "vip_exp" }) r[k] = user[k];
			r["vipscore"] = w["vipscore"];
			r["add_hero_list"] = heroes;
			r["hero_list"] = acc["herolist_json"];
			return r;
		}

		// ---- Task rewards: user.reward[i] = [key, tier, state (1 to take)]; Root["awrad"] is the client's gamec "awrad" table:
		// slots 0-6 have tiers [goal kind, goal, reward kind, amount], the later ones one row whose goal is the saved tier
		// (7 and 8, the chapter passes, move it on a chapter at each claim).
		int RewardProgress(JSONNode user, int i)
		{
			if (i < 2) return user["buydiamond"].AsInt;
			if (i < 4) return user["level"].AsInt;
			string[] keys = { "liandl", "bftimes", "bfwtimes" };
			if (i < 7) return user[keys[i - 4]].AsInt;
			return i < 9 ? user["taskscript"][i - 7][0].AsInt : user["leidl"].AsInt;
		}

		bool RewardReached(JSONNode user, int i)
		{
			JSONNode slot = user["reward"][i];
			int tier = slot[1].AsInt;
			if (i < 7) return Root["awrad"][i][tier] != null && RewardProgress(user, i) >= Root["awrad"][i][tier][1].AsInt;
			if (i < 9) return RewardProgress(user, i) > tier;
			return i < 11 ? RewardProgress(user, i) >= tier : slot[2].AsInt != 2;
		}

		// state: 0 a card, 1 diamonds, 2 money, 3 stamina, 30 stamina already full, -1 nothing to take; jd the slot's new value.
		[Command(17)]
		JSONNode RewardUpdate(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"];
			int i = data["Ridx"].AsInt;
			JSONNode slot = user["reward"][i];
			JSONNode r = SocialResult("state", -1);
			// The tutorial's reward (Ridx 0 sent from its marked step 85, so carrying the guide's progress): the freshman's 188
			// diamonds that its row shows (RewardShopMail.cs:273), once.
			if (i == 0 && data["gameguide"] != null && user["freshman"].AsInt == 0)
			{
				user["diamond"].AsInt += 188;
				user["freshman"].AsInt = 1;
				r["state"].AsInt = 1;
			}
			foreach (string k in new[] { "diamond", "money", "tl" }) r[k] = user[k]; // the tutorial's reward step shows them whatever the state
			if (slot == null || r["state"].AsInt == 1 || slot[2].AsInt == 2 || !RewardReached(user, i)) return r;
			JSONNode row = i < 7 ? Root["awrad"][i][slot[1].AsInt] : Root["awrad"][i];
			string kind = row[2];
			int amount = row[3].AsInt, state;
			if (kind == "TL" && user["tl"].AsInt >= EnergyMax) return SocialResult("state", 30);
			if (kind == "ZS") { user["diamond"].AsInt += amount; state = 1; }
			else if (kind == "MONDY") { user["money"].AsInt += amount; state = 2; }
			else if (kind == "CARD")
			{
				NewCard(acc, amount);
				r["hero_id"].AsInt = amount;
				r["data"]["herolist_json"] = acc["herolist_json"];
				state = 0;
			}
			else { user["tl"].AsInt = Math.Min(EnergyMax, user["tl"].AsInt + amount); state = 3; }
			if (i < 9) slot[1].AsInt++;
			slot[2].AsInt = i < 9 ? (RewardReached(user, i) ? 1 : 0) : 2;
			r["state"].AsInt = state;
			r["jd"] = slot;
			foreach (string k in new[] { "diamond", "money", "tl" }) r[k] = user[k];
			return r;
		}
	}
}
