/*
 * Holds shared static lookup tables for mall items, VIP levels, weekly mall score nodes and PvP
 * data. Add methods fill each table by id (VIP by level), and Get methods read it back. The tables
 * must be filled before any lookup. A Get for a missing key returns null and logs an error, except
 * the VIP lookup. The class also picks a random loading tip from a JSON text resource and maps
 * mall item types to icon names.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;
using NordeTia;

public class GameResources
{
	public static Dictionary<int,MallItemBaseData> dicMallItemBaseDatas = new Dictionary<int, MallItemBaseData>(50);
	public static Dictionary<int,VIPBaseData> dicVIPBaseDatas = new Dictionary<int, VIPBaseData>(30);
	public static Dictionary<int,MallWeekScoreNode> dicMallWeedScoreConfig = new Dictionary<int, MallWeekScoreNode>(20);
	public static Dictionary<int,PvpBaseData> dicpvpBaseData = new Dictionary<int, PvpBaseData>(10);

	public GameResources ()
	{
	}

	public static void AddMallItemBaseData(MallItemBaseData mibd)
	{
		// If an id is already present, the new item is dropped without notice, so the first item
		// loaded for an id stays.
		if(!dicMallItemBaseDatas.ContainsKey(mibd.id))
		{
			dicMallItemBaseDatas.Add(mibd.id,mibd);
		}
	}
	
	public static MallItemBaseData GetMallItemBaseData(int id)
	{
		MallItemBaseData tmpNode = null;
		if(dicMallItemBaseDatas.ContainsKey(id))
		{
			tmpNode = dicMallItemBaseDatas[id];
		}
		else
		{
			Debug.LogError("GetMallItemBaseData Error:"+id);
		}
		
		return tmpNode;
	}

	public static void AddPvpBaseData(PvpBaseData mibd)
	{
		if(!dicpvpBaseData.ContainsKey(mibd.id))
		{
			dicpvpBaseData.Add(mibd.id,mibd);
		}
	}

	public static PvpBaseData GetPvpBaseData(int id)
	{
		PvpBaseData tmpNode = null;
		if(dicpvpBaseData.ContainsKey(id))
		{
			tmpNode = dicpvpBaseData[id];
		}
		else
		{
			Debug.LogError("GetPvpItemBaseData Error:"+id);
		}
		
		return tmpNode;
	}
	
	
	public static void AddVIPBaseData(VIPBaseData vbd)
	{
		if(!dicVIPBaseDatas.ContainsKey(vbd.level))
		{
			dicVIPBaseDatas.Add(vbd.level,vbd);
		}
	}
	
	/// <summary>
	/// Unlike the other getters, a missing level returns null without logging anything.
	/// </summary>
	public static VIPBaseData GetVIPBaseData(int level)
	{
		VIPBaseData tmpNode = null;
		if(dicVIPBaseDatas.ContainsKey(level))
		{
			tmpNode = dicVIPBaseDatas[level];
		}
		
		return tmpNode;
	}
	
	/// <summary>
	/// Adds up diamondNeed for levels 1 through viplevel, so viplevel 3 with needs 10, 20 and 30
	/// gives 60. A level of 0 or less returns 0. Every level in that range must be loaded, because
	/// a missing one yields null and reading diamondNeed then throws.
	/// </summary>
	public static int GetAllDiamondNeedToVIP(int viplevel)
	{
		int alldiamond =0;
		for(int i=1;i<=viplevel;i++)
		{
			VIPBaseData vbd = GetVIPBaseData(i);
			alldiamond+=vbd.diamondNeed;
		}

		return alldiamond;
	}

	#region Tip
	public static string GetLodingTip()
	{
		string ret = string.Empty;
		// Loads the "tips" asset from a Resources folder. If the asset is missing, ta is null and
		// ToString throws before the null check below.
		TextAsset ta = Resources.Load("tips", typeof(TextAsset)) as TextAsset;
		var N = JSONNode.Parse(ta.ToString());
		if (N != null) {
			System.Random r = new System.Random();
			// The upper bound of Next is exclusive, so the index runs from 0 to Count minus 1.
			int cNum = r.Next(0,N.Count);
			var cNode = N [cNum];
			ret = cNode.Value;
		}
		else
		{
			Debug.LogError("Error:No Tips");
		}
		return ret;
	}
	#endregion
	
	
	public static void AddMallWeekScoreConfig(MallWeekScoreNode node)
	{
		if(!dicMallWeedScoreConfig.ContainsKey(node.id))
		{
			dicMallWeedScoreConfig.Add(node.id,node);
		}
	}
	
	/// <summary>
	/// This is the only table that can be cleared. Clearing it lets a fresh config be loaded, since
	/// Add never replaces an id that already exists.
	/// </summary>
	public static void ClearMallWeekScoreConfig()
	{
		dicMallWeedScoreConfig.Clear();
	}
	
	public static MallWeekScoreNode GetMallWeekScoreConfigNode(int id)
	{
		MallWeekScoreNode tmpNode = null;
		if(dicMallWeedScoreConfig.ContainsKey(id))
		{
			tmpNode = dicMallWeedScoreConfig[id];
		}
		else
		{
			Debug.LogError("GetMallWeekScoreConfigNode Error:"+id);
		}
		
		return tmpNode;
	}
	

	#region 商城头像
	/// <summary>
	/// Chooses the icon by type first and then by subid. For example, Prop with subid 2 gives
	/// "icon_friend_up". Both gift bag types return the same icon whatever their subid.
	/// </summary>
	public static string GetIconNameByTypeAndSubId(EMallItemType type,int subid)
	{
		string result = string.Empty;
		if(type == EMallItemType.TakeCard)
		{
			if(subid == 1)
			{
				result = "icon_friendpoint_draw";
			}
			else if(subid == 2)
			{
				result = "icon_friendpoint_draw2";
			}
			else if(subid == 3)
			{
				result = "icon_diamond_draw";
			}
			else if(subid == 4)
			{
				result = "icon_diamond_draw2";
			}
			else if(subid == 5)
			{
				result = "icon_specdraw";
			}
			else if(subid == 6)
			{
				result = "icon_specdraw2";
			}
		}
		else if(type == EMallItemType.Prop)
		{
			if(subid == 1)
			{
				result = "icon_energypoint";
			}
			else if(subid == 2)
			{
				result = "icon_friend_up";
			}
			else if(subid == 3)
			{
				result = "icon_package_up";
			}
		}
		else if(type == EMallItemType.MoonCard)
		{
			if(subid == 1)
			{
				result = "icon_monthcard_silver";
			}
			else if(subid == 2)
			{
				result = "icon_monthcard_gold";
			}
			else if(subid == 3)
			{
				result = "icon_monthcard_diamond";
			}
		}
		else if(type == EMallItemType.Treasure)
		{
			if(subid == 1)
			{
				result = "icon_friend_point";
			}
			else if(subid == 2)
			{
				result = "cardui_iron_blcard3";
			}
			else if(subid == 3)
			{
				result = "icon_diamond";
			}
			else if(subid == 4)
			{
				result = "icon_score";
			}
			else if(subid == 5)
			{
				result = "icon_vip_exp";
			}
		}
		else if(type == EMallItemType.VIPGiftBag)
		{
			result = "icon_box";
		}
		else if(type == EMallItemType.GiftBag)
		{
			result = "icon_box";
		}
		
		// Any type and subid pair that matches no branch leaves result empty. The pair is logged,
		// and the empty string is returned to the caller.
		if(string.IsNullOrEmpty(result))
		{
			Debug.LogError("Get Resource Name Error!! type:"+type+"subid:"+subid);
		}
		
		return result;
	}
	#endregion

}
