/*
 * Exercises GameResources' id tables and the data classes built from SimpleJSON nodes. It covers a
 * repeated or missing id, the diamond total up to a VIP level, mall icon names, the ordering of
 * week-score nodes and editing a user's area stars. The field initializers capture the live
 * dictionaries before the constructor body swaps in fresh ones, and that capture is what lets
 * Dispose restore them. The serial collection keeps tests of other classes from running while the
 * tables are swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordeTia;
using SimpleJSON;
using Xunit;

namespace NordeTia.Tests
{
	// GameResources keeps static tables: each test gets empty ones and the old ones come back after it.
	[Collection(ToolsTests.Serial)]
	public class DataTests : IDisposable
	{
		readonly Dictionary<int, MallItemBaseData> mall = GameResources.dicMallItemBaseDatas;
		readonly Dictionary<int, VIPBaseData> vip = GameResources.dicVIPBaseDatas;
		readonly Dictionary<int, MallWeekScoreNode> week = GameResources.dicMallWeedScoreConfig;
		readonly Dictionary<int, PvpBaseData> pvp = GameResources.dicpvpBaseData;

		public DataTests()
		{
			GameResources.dicMallItemBaseDatas = new Dictionary<int, MallItemBaseData>();
			GameResources.dicVIPBaseDatas = new Dictionary<int, VIPBaseData>();
			GameResources.dicMallWeedScoreConfig = new Dictionary<int, MallWeekScoreNode>();
			GameResources.dicpvpBaseData = new Dictionary<int, PvpBaseData>();
		}

		public void Dispose()
		{
			GameResources.dicMallItemBaseDatas = mall;
			GameResources.dicVIPBaseDatas = vip;
			GameResources.dicMallWeedScoreConfig = week;
			GameResources.dicpvpBaseData = pvp;
		}

		/// <summary>
		/// This lets the JSON be written with single quotes inside C# strings. Every ' becomes ",
		/// so the literals cannot contain an apostrophe as text.
		/// </summary>
		static JSONNode J(string json) { return JSONNode.Parse(json.Replace('\'', '"')); }

		[Fact]
		public void AddKeepsTheFirstEntryOfAnIdAndAMissingIdGivesNull()
		{
			GameResources.AddMallItemBaseData(new MallItemBaseData(J("{'id':'1','name':'月卡'}")));
			// Same id with another name: the second Add must not replace the first, so the lookup
			// still returns 月卡.
			GameResources.AddMallItemBaseData(new MallItemBaseData(J("{'id':'1','name':'礼包'}")));
			Assert.Equal("月卡", GameResources.GetMallItemBaseData(1).name);
			Assert.Null(GameResources.GetMallItemBaseData(2));

			// VIP rows are keyed by vip_level. diamond_need arrives as a string and must come out
			// as the int 50.
			GameResources.AddVIPBaseData(new VIPBaseData(J("{'vip_level':'2','diamond_need':'50'}")));
			GameResources.AddVIPBaseData(new VIPBaseData(J("{'vip_level':'2','diamond_need':'99'}")));
			Assert.Equal(50, GameResources.GetVIPBaseData(2).diamondNeed);
			Assert.Null(GameResources.GetVIPBaseData(3));

			GameResources.AddPvpBaseData(new PvpBaseData(J("{'id':'7','desc':'前十','show_form':'[[5,2,3],[6,1,7]]'}")));
			GameResources.AddPvpBaseData(new PvpBaseData(J("{'id':'7','desc':'前百','show_form':'[]'}")));
			PvpBaseData p = GameResources.GetPvpBaseData(7);
			Assert.Equal("前十", p.desc);
			// show_form is JSON text in a string; each entry is [id, count, type].
			var second = (MallGiftBagSubItem)p.items[1];
			Assert.Equal(2, p.items.Count);
			// The second entry of '[[5,2,3],[6,1,7]]' gives id 6 and count 1, and its type value 7
			// must come out as EMallItemType.GiftBag.
			Assert.Equal((6, 1, EMallItemType.GiftBag), (second.id, second.count, second.type));
			Assert.Null(GameResources.GetPvpBaseData(8));
		}

		[Fact]
		public void DiamondsToAVipLevelSumTheLevelsUpToIt()
		{
			// Levels 1, 2 and 3 need 10, 20 and 30 diamonds. Reaching level 3 costs 10 + 20 + 30 =
			// 60, and level 0 sums no level, giving 0.
			for (int level = 1; level <= 3; level++)
				GameResources.AddVIPBaseData(new VIPBaseData(J("{'vip_level':'" + level + "','diamond_need':'" + level * 10 + "'}")));
			Assert.Equal(60, GameResources.GetAllDiamondNeedToVIP(3));
			Assert.Equal(0, GameResources.GetAllDiamondNeedToVIP(0));
		}

		[Fact]
		public void MallItemIconComesFromItsTypeAndSubId()
		{
			// The constructor fills ename from the pair type 4 and subid 3.
			Assert.Equal("icon_diamond_draw", new MallItemBaseData(J("{'id':'1','type':'4','subid':'3'}")).ename);
			// Gift bags share one icon whatever the subid; an unknown pair gives an empty name.
			Assert.Equal("icon_box", GameResources.GetIconNameByTypeAndSubId(EMallItemType.VIPGiftBag, 42));
			Assert.Equal("", GameResources.GetIconNameByTypeAndSubId(EMallItemType.Prop, 4));
		}

		[Fact]
		public void WeekScoreNodesSortByNeededScore()
		{
			var nodes = new List<MallWeekScoreNode>();
			foreach (var (id, score) in new[] { (1, 300), (2, 100), (3, 200) })
				nodes.Add(new MallWeekScoreNode(J("{'id':'" + id + "','need_score':'" + score + "'}")));
			// Sort with no comparer relies on the nodes' own CompareTo. Ordering need_score 100,
			// 200, 300 gives ids 2, 3, 1.
			nodes.Sort();
			Assert.Equal(new[] { 2, 3, 1 }, nodes.Select(n => n.id));
			// Comparing a node with an object that is not a node returns 0 and does not throw.
			Assert.Equal(0, nodes[0].CompareTo("not a node"));
		}

		[Fact]
		public void UserInfoFindsAnAreaByIdAndSetsItsStars()
		{
			// area is a JSON array of objects whose values are all strings. The lookup matches on
			// id, so id 2 has pass_star 1.
			var info = new YBUserInfo(J("{'area':[{'id':'1','pass_star':'0'},{'id':'2','pass_star':'1'}]}"));
			Assert.Equal(1, info.GetAreaInfoByAreaId(2)["pass_star"].AsInt);
			Assert.True(info.GetAreaInfoByAreaId(3) == null);

			// Area 9 does not exist, so the second call must add nothing. The ToString below shows
			// that only area 2 changed, with its star stored as the string "3".
			info.SetAreaStar(2, 3);
			info.SetAreaStar(9, 3);
			Assert.Equal("[{\"id\":\"1\",\"pass_star\":\"0\"},{\"id\":\"2\",\"pass_star\":\"3\"}]", info.area.ToString());
		}
	}
}
