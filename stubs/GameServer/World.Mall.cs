// Stand-in of the game's server, the mall, legacy shop and pub: draws and buys spend diamonds or friend points and give; real money (pri_cash) is never paid.
using System;
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		/// <summary>The heroes that draws and the pub give; the legacy shop's prices per draw (the client's figures, LineupAndHome.cs/AwardModelAnims.cs).</summary>
		static readonly int[] DrawHeroes = { 1, 2, 3, 4, 5, 6 };
		const int LuckyDiamond = 260, LuckyFriendPoint = 100, SlotsPrice = 50, SlotsStep = 5;
		/// <summary>The pub's three halls: free recruits a day, price of a recruit, price of each further card after the free pick.</summary>
		static readonly int[,] Pubs = { { 3, 20, 10 }, { 0, 100, 50 }, { 0, 300, 150 } };
		static readonly Random mallRandom = new Random();

		static JSONNode MallItem(JSONNode tables, int id)
		{
			for (int i = 0; i < tables.Count; i++)
				if (tables[i]["command"].AsInt == 501)
					for (int j = 0; j < tables[i]["data"].Count; j++)
						if (tables[i]["data"][j]["id"].AsInt == id) return tables[i]["data"][j];
			return null;
		}

		// count drawn heroes as new cards; the hero ids given, and their levels in hl.
		static JSONArray MallDrawCards(JSONNode acc, int count, JSONArray levels)
		{
			var heroes = new JSONArray();
			for (int i = 0; i < count; i++)
			{
				int hero = DrawHeroes[mallRandom.Next(DrawHeroes.Length)];
				NewCard(acc, hero);
				heroes.Add(hero.ToString());
				levels.Add("1");
			}
			return heroes;
		}

		static bool MallBagFull(JSONNode acc, int adding) { return acc["herolist_json"].Count + adding > acc["user"]["maxhero"].AsInt; }

		static bool MallSpend(JSONNode user, string key, int amount)
		{
			if (user[key].AsInt < amount) return false;
			user[key].AsInt = user[key].AsInt - amount;
			return true;
		}

		// 601: the free draws left of each kind.
		[Command(601)]
		JSONNode MallDrawList(JSONNode acc, JSONNode data)
		{
			JSONNode mall = acc["mall"], r = new JSONClass();
			foreach (string k in new[] { "times_fp", "times_fp_10", "times_diamond", "times_diamond_10" }) r[k].AsInt = mall[k].AsInt;
			r["special_cards"] = new JSONArray();
			return r;
		}

		// 602 {s_id}: a free draw if one is left, else the item's price in diamonds or friend points; s 1 done, 0 too little, 2 bag full.
		[Command(602)]
		JSONNode MallDraw(JSONNode acc, JSONNode data)
		{
			JSONNode item = MallItem(Root["tables"], data["s_id"].AsInt), user = acc["user"], r = new JSONClass();
			r["id"] = data["s_id"];
			if (item == null || item["type"].AsInt != 4) { r["s"].AsInt = 0; return r; }
			bool diamond = item["price_diamond"].AsInt > 0;
			int count = item["is_ten"].AsInt > 0 ? 10 : 1;
			string free = (diamond ? "times_diamond" : "times_fp") + (count == 10 ? "_10" : "");
			int left = acc["mall"][free].AsInt;
			if (MallBagFull(acc, count)) r["s"].AsInt = 2;
			else if (left > 0 || MallSpend(user, diamond ? "diamond" : "friendpoint", diamond ? item["price_diamond"].AsInt : item["price_fp"].AsInt))
			{
				if (left > 0) acc["mall"][free].AsInt = --left;
				var levels = new JSONArray();
				r["ha"] = MallDrawCards(acc, count, levels);
				r["hl"] = levels;
				r["herolist_json"] = acc["herolist_json"];
				r["s"].AsInt = 1;
			}
			else r["s"].AsInt = 0;
			r["left_times"].AsInt = left;
			r["fp"] = user["friendpoint"];
			r["curd"] = user["diamond"];
			return r;
		}

		// 603: the items held (times) and the buys left today (times_today, -1 without a limit) of each item held or limited.
		[Command(603)]
		JSONNode MallProps(JSONNode acc, JSONNode data)
		{
			JSONNode props = acc["mall"]["props"];
			var r = new JSONArray();
			for (int i = 0; i < props.Count; i++)
			{
				JSONNode e = new JSONClass();
				e["id"].AsInt = props.KeyAsInt(i);
				e["times"].AsInt = props[i]["times"].AsInt;
				e["times_today"] = props[i]["times_today"] == null ? "-1" : (string)props[i]["times_today"];
				r.Add(e);
			}
			return r;
		}

		// 607 {id,type,nums}: type 0 buys nums (for diamonds, within today's buys) and uses them, type 1 uses one held.
		// Stamina fills up, 6/7 add friend/hero slots, a monthly card adds its days. state 1 done, 0 diamonds short, 2 over the limit, 4 no buys left.
		[Command(607)]
		JSONNode MallUseProp(JSONNode acc, JSONNode data)
		{
			int id = data["id"].AsInt, nums = Math.Max(1, data["nums"].AsInt);
			JSONNode item = MallItem(Root["tables"], id), user = acc["user"], prop = acc["mall"]["props"][id.ToString()], r = new JSONClass();
			r["id"].AsInt = id;
			bool buy = data["type"].AsInt == 0;
			int price = item == null ? 0 : item["price_diamond"].AsInt * nums;
			if (item == null || !buy && prop["times"].AsInt <= 0 || id == 5 && user["tl"].AsInt >= EnergyMax) r["state"].AsInt = 2;
			else if (buy && prop["times_today"] != null && prop["times_today"].AsInt < nums) r["state"].AsInt = 4;
			else if (buy && !MallSpend(user, "diamond", price)) r["state"].AsInt = 0;
			else
			{
				if (buy && prop["times_today"] != null) prop["times_today"].AsInt = prop["times_today"].AsInt - nums;
				if (!buy) prop["times"].AsInt = prop["times"].AsInt - 1;
				if (id == 5) user["tl"].AsInt = EnergyMax;
				else if (id == 6) user["maxfriend"].AsInt = user["maxfriend"].AsInt + SlotsStep * nums;
				else if (id == 7) user["maxhero"].AsInt = user["maxhero"].AsInt + SlotsStep * nums;
				else if (item["type"].AsInt == 2) r["mooncard_day"].AsInt = MoonCardDays(acc, id, 30);
				r["state"].AsInt = 1;
				r["diamond"].AsInt = buy ? price : 0;
			}
			r["times_left"].AsInt = prop["times"].AsInt;
			r["times_left_today"].AsInt = prop["times_today"] == null ? -1 : prop["times_today"].AsInt;
			r["tl"] = user["tl"];
			r["mh"] = user["maxhero"];
			r["mf"] = user["maxfriend"];
			return r;
		}

		static int MoonCardDays(JSONNode acc, int id, int days)
		{
			JSONNode card = acc["mall"]["mooncard"];
			if (card["id"].AsInt != id) card["days"].AsInt = 0;
			card["id"].AsInt = id;
			card["days"].AsInt = card["days"].AsInt + days;
			return card["days"].AsInt;
		}

		// 604: the monthly card held, its days left and whether today's reward waits (state 1).
		[Command(604)]
		JSONNode MallMoonCards(JSONNode acc, JSONNode data)
		{
			JSONNode card = acc["mall"]["mooncard"];
			var r = new JSONArray();
			if (card["days"].AsInt > 0)
			{
				JSONNode e = new JSONClass();
				e["id"] = card["id"];
				e["time_left_day"] = card["days"];
				e["state"].AsInt = (string)card["got"] == DateTime.Now.ToString("yyyy-MM-dd") ? 0 : 1;
				r.Add(e);
			}
			return r;
		}

		// 608 {id}: a card priced in diamonds is bought for them (state 1, 0 when short); one priced in real money is never paid here (state 3).
		[Command(608)]
		JSONNode MallBuyMoonCard(JSONNode acc, JSONNode data)
		{
			JSONNode item = MallItem(Root["tables"], data["id"].AsInt), r = new JSONClass();
			r["id"] = data["id"];
			int price = item == null ? 0 : item["price_diamond"].AsInt;
			if (item == null || item["type"].AsInt != 2 || price <= 0) r["state"].AsInt = 3;
			else if (!MallSpend(acc["user"], "diamond", price)) r["state"].AsInt = 0;
			else
			{
				r["state"].AsInt = 1;
				r["diamond"].AsInt = price;
				r["day_left"].AsInt = MoonCardDays(acc, item["id"].AsInt, 30);
			}
			return r;
		}

		// 616: the held card's daily diamonds (its table entry's items), once a day; state 1 given, 0 already taken today, 2 no card.
		[Command(616)]
		JSONNode MallMoonCardReward(JSONNode acc, JSONNode data)
		{
			JSONNode card = acc["mall"]["mooncard"], r = new JSONClass();
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			JSONNode item = MallItem(Root["tables"], card["id"].AsInt);
			if (card["days"].AsInt <= 0 || item == null) { r["state"].AsInt = 2; return r; }
			if ((string)card["got"] == today) { r["state"].AsInt = 0; return r; }
			card["got"] = today;
			card["days"].AsInt = card["days"].AsInt - 1;
			MallGive(acc, item["items"]);
			r["state"].AsInt = 1;
			r["rewards"] = item["items"];
			r["hero_list"] = acc["herolist_json"];
			return r;
		}

		// 605: the gift bags of the mall table (type 7) on sale (with a price), the buys left of each (count_limit, count) and their contents.
		[Command(605)]
		JSONNode MallGiftBags(JSONNode acc, JSONNode data)
		{
			var r = new JSONArray();
			for (int i = 0; i < Root["tables"].Count; i++)
				if (Root["tables"][i]["command"].AsInt == 501)
					for (int j = 0; j < Root["tables"][i]["data"].Count; j++)
					{
						JSONNode item = Root["tables"][i]["data"][j];
						if (item["type"].AsInt != 7 || item["price_diamond"].AsInt == 0 && item["pri_cash"].AsInt == 0) continue;
						JSONNode e = JSON.Parse(item.ToString());
						e["price_cash"] = item["pri_cash"];
						e["count"].AsInt = acc["mall"]["giftbags"][(string)item["id"]].AsInt;
						for (int k = 0; k < e["items"].Count; k++)
						{
							JSONNode sub = MallItem(Root["tables"], e["items"][k]["id"].AsInt);
							if (e["items"][k]["type"].AsInt < 2 || sub == null) continue;
							e["items"][k]["idsub"] = sub["subid"];
							e["items"][k]["name"] = sub["name"];
							e["items"][k]["desc"] = sub["desc"];
						}
						r.Add(e);
					}
			return r;
		}

		// 609 {id}: a gift bag for its (discounted) diamonds, within its count_limit and VIP level; one priced in real money is never
		// paid here (state 6). Gives cards, set pieces, items and free draws. state 1 done, 3 VIP short, 4 no buys left, 5 diamonds short.
		[Command(609)]
		JSONNode MallBuyGiftBag(JSONNode acc, JSONNode data)
		{
			JSONNode item = MallItem(Root["tables"], data["id"].AsInt), user = acc["user"], r = new JSONClass();
			r["id"] = data["id"];
			if (item == null || item["type"].AsInt != 7) { r["state"].AsInt = 7; return r; }
			JSONNode bought = acc["mall"]["giftbags"][(string)item["id"]];
			int limit = item["count_limit"].AsInt, price = item["price_diamond_discount"].AsInt > 0 ? item["price_diamond_discount"].AsInt : item["price_diamond"].AsInt;
			if (limit > 0 && bought.AsInt >= limit) r["state"].AsInt = 4;
			else if (user["vip_level"].AsInt < item["vip_need"].AsInt) r["state"].AsInt = 3;
			else if (price == 0 && item["pri_cash"].AsInt > 0) r["state"].AsInt = 6;
			else if (!MallSpend(user, "diamond", price)) r["state"].AsInt = 5;
			else
			{
				bought.AsInt = bought.AsInt + 1;
				MallGive(acc, item["items"]);
				r["state"].AsInt = 1;
				r["diamond"].AsInt = price;
				r["times_left"].AsInt = limit > 0 ? limit - bought.AsInt : -1;
				r["herolist_json"] = acc["herolist_json"];
				r["suititems"] = user["setitems"].ToString();
			}
			return r;
		}

		// 606: the VIP gift bags bought (their ids).
		[Command(606)]
		JSONNode MallVipGifts(JSONNode acc, JSONNode data) { return acc["mall"]["vipgifts"].Count > 0 ? acc["mall"]["vipgifts"] : new JSONArray(); }

		// 610 {id}: a VIP level's gift bag, once, from that level on, for its diamonds. state 1 done, 2 bought already or VIP short, 3 diamonds short.
		[Command(610)]
		JSONNode MallBuyVipGift(JSONNode acc, JSONNode data)
		{
			JSONNode item = MallItem(Root["tables"], data["id"].AsInt), user = acc["user"], bought = acc["mall"]["vipgifts"], r = new JSONClass();
			r["id"] = data["id"];
			bool had = false;
			for (int i = 0; i < bought.Count; i++) had |= bought[i].AsInt == data["id"].AsInt;
			if (item == null || item["type"].AsInt != 6 || had || user["vip_level"].AsInt < item["vip_need"].AsInt) r["state"].AsInt = 2;
			else if (!MallSpend(user, "diamond", item["price_diamond"].AsInt)) r["state"].AsInt = 3;
			else
			{
				if (bought.Count == 0) acc["mall"]["vipgifts"] = bought = new JSONArray();
				bought.Add(item["id"]);
				MallGive(acc, item["items"]);
				r["state"].AsInt = 1;
				r["diamond"] = item["price_diamond"];
				r["herolist_json"] = acc["herolist_json"];
				r["suititems"] = user["setitems"].ToString();
			}
			return r;
		}

		// The contents of a bag: cards (type 0, hero id), set pieces (1, piece id: set id/5, piece id%5), monthly cards and items (2, 3) held,
		// free draws (4), diamonds (5).
		void MallGive(JSONNode acc, JSONNode items)
		{
			JSONNode user = acc["user"];
			for (int i = 0; i < items.Count; i++)
			{
				int id = items[i]["id"].AsInt, count = items[i]["count"].AsInt;
				switch (items[i]["type"].AsInt)
				{
					case 0:
						for (int n = 0; n < count; n++) NewCard(acc, id);
						break;
					case 1:
						while (user["setitems"].Count <= id / 5) user["setitems"].Add(JSON.Parse("[0,0,0,0,0]"));
						user["setitems"][id / 5][id % 5].AsInt = user["setitems"][id / 5][id % 5].AsInt + count;
						break;
					case 2:
					case 3:
						JSONNode prop = acc["mall"]["props"][id.ToString()];
						prop["times"].AsInt = prop["times"].AsInt + count;
						break;
					case 4:
						JSONNode draw = MallItem(Root["tables"], id);
						if (draw == null) break;
						string key = (draw["price_diamond"].AsInt > 0 ? "times_diamond" : "times_fp") + (draw["is_ten"].AsInt > 0 ? "_10" : "");
						acc["mall"][key].AsInt = acc["mall"][key].AsInt + count;
						break;
					case 5:
						user["diamond"].AsInt = user["diamond"].AsInt + count;
						break;
				}
			}
		}

		// 18 {T,V}: the legacy lucky draw of V cards for diamonds (T 1) or friend points (T 0); s 1 done, 0 too little, 2 bag full.
		[Command(18)]
		JSONNode ShopLucky(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], r = new JSONClass();
			bool diamond = data["T"].AsInt == 1;
			int count = Math.Max(1, data["V"].AsInt);
			if (MallBagFull(acc, count)) r["s"].AsInt = 2;
			else if (!MallSpend(user, diamond ? "diamond" : "friendpoint", count * (diamond ? LuckyDiamond : LuckyFriendPoint))) r["s"].AsInt = 0;
			else
			{
				var levels = new JSONArray();
				r["ha"] = MallDrawCards(acc, count, levels);
				r["hl"] = levels;
				r["herolist_json"] = acc["herolist_json"];
				r["s"].AsInt = 1;
			}
			r["fp"] = user["friendpoint"];
			r["curd"] = user["diamond"];
			return r;
		}

		// 20 {V}: the legacy shop's buys: V 0 fills stamina for relive x 50 diamonds (relive then rises), 1 hero and 2 friend slots
		// (5 for 50 diamonds). state 1 done, 0 diamonds short.
		[Command(20)]
		JSONNode ShopBuy(JSONNode acc, JSONNode data)
		{
			JSONNode user = acc["user"], r = new JSONClass();
			int v = data["V"].AsInt;
			if (!MallSpend(user, "diamond", v == 0 ? user["relive"].AsInt * SlotsPrice : SlotsPrice)) r["state"].AsInt = 0;
			else
			{
				if (v == 0) { user["tl"].AsInt = EnergyMax; user["relive"].AsInt = user["relive"].AsInt + 1; }
				else user[v == 1 ? "maxhero" : "maxfriend"].AsInt = user[v == 1 ? "maxhero" : "maxfriend"].AsInt + SlotsStep;
				r["state"].AsInt = 1;
			}
			r["d"] = user["diamond"];
			r["mh"] = user["maxhero"];
			r["mf"] = user["maxfriend"];
			r["tl"] = user["tl"];
			r["relive"] = user["relive"];
			return r;
		}

		// The pub's halls as the pub page shows them: today's free recruits of hall 1, then each hall's price.
		static JSONNode PubPage(JSONNode acc)
		{
			JSONNode pub = PubToday(acc), r = new JSONClass();
			r["recruit_list"]["pub_type"].AsInt = 0;
			for (int t = 1; t <= 3; t++)
			{
				JSONNode hall = r["pub_" + t];
				hall["pub_type"].AsInt = t;
				hall["recruit_diamond"].AsInt = PubPrice(pub, t);
				hall["recruit_count"].AsInt = pub["free_used"].AsInt;
				hall["recruit_max"].AsInt = Pubs[t - 1, 0];
				hall["time_left"].AsInt = 0;
			}
			return r;
		}

		static JSONNode PubToday(JSONNode acc)
		{
			JSONNode pub = acc["pub"];
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			if ((string)pub["day"] != today) { pub["day"] = today; pub["free_used"].AsInt = 0; }
			return pub;
		}

		static int PubPrice(JSONNode pub, int type) { return pub["free_used"].AsInt < Pubs[type - 1, 0] ? 0 : Pubs[type - 1, 1]; }

		// The cards on offer: [pos, hero] before the free pick, [pos, hero, price] after it.
		static JSONNode PubOffer(JSONNode acc, JSONNode offer)
		{
			JSONNode r = new JSONClass();
			int type = Math.Max(1, offer["pub_type"].AsInt);
			r["pub_type"].AsInt = type;
			r["again_recruit_diamond"].AsInt = Pubs[type - 1, 1];
			var list = new JSONArray();
			for (int i = 0; i < offer["cards"].Count; i++)
			{
				JSONNode c = offer["cards"][i], e = new JSONArray();
				e.Add(c[0]);
				e.Add(c[1]);
				if (offer["picked"].AsInt == 1) e.Add(c[2]);
				list.Add(e);
			}
			r["card_list"] = list;
			return r;
		}

		// 12600 {act}: 0 opens the pub (a pending offer, or the halls), 1 drops the offer.
		[Command(12600)]
		JSONNode PubOpen(JSONNode acc, JSONNode data)
		{
			JSONNode offer = acc["pub"]["offer"];
			if (data["act"].AsInt == 1 || offer["cards"].Count == 0) acc["pub"]["offer"] = new JSONClass();
			else
			{
				JSONNode r = new JSONClass();
				r["recruit_list"] = PubOffer(acc, offer);
				return r;
			}
			return PubPage(acc);
		}

		// 12610 {pub_type}: a recruit in that hall, free while hall 1's free ones last, else its price; three cards to pick one from for free.
		[Command(12610)]
		JSONNode PubRecruit(JSONNode acc, JSONNode data)
		{
			int type = Math.Min(3, Math.Max(1, data["pub_type"].AsInt));
			JSONNode pub = PubToday(acc), user = acc["user"], offer = new JSONClass();
			offer["pub_type"].AsInt = type;
			offer["cards"] = new JSONArray();
			int price = PubPrice(pub, type);
			if (MallSpend(user, "diamond", price))
			{
				if (price == 0) pub["free_used"].AsInt = pub["free_used"].AsInt + 1;
				for (int i = 1; i <= 3; i++)
					offer["cards"].Add(JSON.Parse("[" + i + "," + DrawHeroes[mallRandom.Next(DrawHeroes.Length)] + "," + Pubs[type - 1, 2] + "]"));
			}
			pub["offer"] = offer;
			JSONNode r = PubOffer(acc, offer);
			r["diamond"] = user["diamond"];
			return r;
		}

		// 12620 {card_pos_id}: takes that card of the offer, the first free and each further one at its price; the rest stays on offer.
		[Command(12620)]
		JSONNode PubConfirm(JSONNode acc, JSONNode data)
		{
			JSONNode offer = acc["pub"]["offer"], user = acc["user"], cards = offer["cards"];
			for (int i = 0; i < cards.Count; i++)
			{
				if (cards[i][0].AsInt != data["card_pos_id"].AsInt || MallBagFull(acc, 1)) continue;
				if (!MallSpend(user, "diamond", offer["picked"].AsInt == 1 ? cards[i][2].AsInt : 0)) break;
				NewCard(acc, cards[i][1].AsInt);
				cards.Remove(i);
				offer["picked"].AsInt = 1;
				break;
			}
			JSONNode r = PubOffer(acc, offer);
			r["diamond"] = user["diamond"];
			r["hero_list"] = acc["herolist_json"];
			return r;
		}
	}
}
