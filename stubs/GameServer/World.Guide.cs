// Stand-in of the game's server, the guides menu and the tutorial: bulletin, gift codes, the first hero with a nickname, guide progress.
using SimpleJSON;

namespace GameServer
{
	public partial class World
	{
		/// <summary>The first heroes that the hero choice offers, by the index the client sends (as its hero cards show them).</summary>
		static readonly int[] FirstHeroes = { 0, 6, 18 };

		// 16 {}: the bulletin's text.
		[Command(16)]
		JSONNode Bulletin(JSONNode acc, JSONNode data) { return new JSONData(Root["bulletin"]); }

		// 13000 {user_authcode}: 1 gives the code's gift (money, diamonds, friend points) once per account;
		// 2 an unknown code, 3 an expired one, 4 one this account has used.
		[Command(13000)]
		JSONNode GiftCode(JSONNode acc, JSONNode data)
		{
			var r = new JSONClass();
			JSONNode code = null, codes = Root["giftcodes"], user = acc["user"];
			for (int i = 0; i < codes.Count; i++)
				if ((string)codes[i]["code"] == (string)data["user_authcode"]) code = codes[i];
			bool used = false;
			for (int i = 0; code != null && i < code["used_by"].Count; i++)
				used |= code["used_by"][i].AsInt == acc["ID"].AsInt;
			r["state"].AsInt = code == null ? 2 : code["expire"].AsInt != 0 && code["expire"].AsInt < Now ? 3 : used ? 4 : 1;
			if (r["state"].AsInt != 1) return r;
			code["used_by"].Add(acc["ID"]);
			user["money"].AsInt += code["cash"].AsInt;
			user["diamond"].AsInt += code["diamond"].AsInt;
			user["friendpoint"].AsInt += code["frendpoint"].AsInt;
			r["cash"] = code["cash"];
			r["diamond"] = code["diamond"];
			r["frendpoint"] = code["frendpoint"];
			r["gift_id"] = code["gift_id"];
			r["suititems"] = user["setitems"].ToString();
			return r;
		}

		// 25 {SH,nickname,device_model}: names the player and gives the chosen first hero as the team's leader; a nickname
		// another player has is refused (state 0).
		[Command(25)]
		JSONNode NickName(JSONNode acc, JSONNode data)
		{
			var r = new JSONClass();
			string name = data["nickname"];
			for (int i = 0; i < Root["accounts"].Count; i++)
				if (Root["accounts"][i] != acc && (string)Root["accounts"][i]["user"]["nickname"] == name) { r["state"].AsInt = 0; return r; }
			JSONNode user = acc["user"], heroes = acc["herolist_json"];
			int hero = FirstHeroes[data["SH"].AsInt], card = NewCard(acc, hero);
			user["nickname"] = name;
			user["init_heroid"].AsInt = hero;
			user["teamlist"][0].AsInt = card;
			r["state"].AsInt = 1;
			r["nickname"] = name;
			r["init_heroid"].AsInt = hero;
			r["herolist_json"] = heroes;
			r["teamlist"] = user["teamlist"];
			return r;
		}

		// 42 {gameguide?}: the tutorial's progress (kept by Handle when the request carries it), given back.
		[Command(42)]
		JSONNode Guide(JSONNode acc, JSONNode data)
		{
			var r = new JSONClass();
			r["gameguide"] = acc["user"]["gameguide"];
			return r;
		}
	}
}
