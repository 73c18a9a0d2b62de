/*
 * Holds plain data classes for heroes, mall goods, VIP tiers, equipment suits, weekly score
 * rewards and PVP entries, plus integer constant tables. Version, MallItemBaseData, VIPBaseData,
 * MallWeekScoreNode and PvpBaseData fill themselves from a SimpleJSON node, through a static
 * JsonToObject or a constructor. The other classes are bare field holders that code elsewhere
 * fills. MallItemBaseData and PvpBaseData both turn nested JSON into MallGiftBagSubItem objects,
 * and MallItemMoonCard points back to a MallItemBaseData. In SimpleJSON a key that is absent gives
 * 0 through AsInt, so a missing numeric field reads as 0 rather than failing.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections;
using System;
namespace NordeTia
{
    /// <summary>
    /// Value 9 has no constant, and 50 is the one marked as test.
    /// </summary>
    public class IChannel
    {
        /// <summary>
        /// The ids are not contiguous, so code that checks channels must compare against these
        /// constants and not against a range. Because they are const, their values are compiled
        /// into each caller, and changing one needs a rebuild of every user.
        /// </summary>
        public const int CHANNEL_ZENTENEX = 1;
        public const int CHANNEL_ChinaMobile_MM = 2;
        public const int CHANNEL_GuXiaoHui = 3;
        public const int CHANNEL_MuAnt = 4;
        public const int CHANNEL_Apple = 5;
        public const int CHANNEL_Microsoft = 6;
        public const int CHANNEL_91 = 7;
        public const int CHANNEL_QianChi = 8;
        public const int CHANNEL_ChinaUnicom = 10;
        public const int CHANNEL_Patabom = 11;
        //test
        public const int CHANNEL_XinYou_Test = 50;
    }

    /// <summary>
    /// Only public fields and no logic, so any ranges on level or price are kept by the code that
    /// fills it.
    /// </summary>
    public class SellHero_Item
    {
        public int heroid;
        public int level;
        public int price;
        public int posid; //新写进去的,排序时散掉了 用它来赛回去 :(
    }

    /// <summary>
    /// isLeader and isInTeam are separate flags, and nothing here keeps them consistent with each
    /// other.
    /// </summary>
    public class SelectMember_Item
    {
        public int posid;
        public int heroid;
        public int level;
        public int leadership;
        public bool isLeader;
        public bool isInTeam;
    }
    public class HeroCard
    {
        public int nstar;
        public bool isHeroAdd;
        public int pro;
        public string cardname;
    }						//原型卡

    /// <summary>
    /// Unlike the other JSON-backed classes here, this one uses auto-properties, so it can be
    /// filled by property setters as well as by JsonToObject.
    /// </summary>
    public class Version
    {
        public int command { get; set; }
        public string tablename { get; set; }
        public string version { get; set; }
        /// <summary>
        /// Returns null for null data. Otherwise all three fields are read, and a missing command
        /// gives 0.
        /// </summary>
        public static Version JsonToObject(JSONNode data)
        {
            Version version = null;
            if (data == null)
                return null;

            version = new Version();
            version.command = data["command"].AsInt;
            // A string cast of an absent key yields null here, not an empty string, so callers
            // must be ready for a null tablename or version.
            version.tablename = (string)data["tablename"];
            version.version = (string)data["version"];
            return version;
        }
    }

    /// <summary>
    /// Every field is set only in the constructor, and no method changes the object later. Readers
    /// can treat an instance as a snapshot of one JSON entry.
    /// </summary>
    public class MallItemBaseData
    {
        public int id;
        public int idSubtype;
        public string name;
        public string ename;
        public EMallItemType type;

        public int price_fp;
        public int price_diamond;
        public int price_cash;
        public bool isTen;
        public string desc;
        public string desc_info;
        public int vip_need;
        public int price_diamond_discount;
        public bool staticShow = false;

        /// <summary>
        /// A non-generic ArrayList whose elements are always MallGiftBagSubItem, so each read needs
        /// a cast back to that type.
        /// </summary>
        public ArrayList items = new ArrayList();

        /// <summary>
        /// The cash price comes from the key "pri_cash", not "price_cash".
        /// </summary>
        public MallItemBaseData(JSONNode data)
        {
            // There is no null check, unlike Version.JsonToObject. Passing a null node throws at
            // this first index.
            id = data["id"].AsInt;
            idSubtype = data["subid"].AsInt;
            name = (string)data["name"];
            // The cast accepts any integer, including values with no named member in
            // EMallItemType, so an unexpected type passes through unchecked.
            type = (EMallItemType)data["type"].AsInt;
            // Must follow the type and idSubtype reads, since the icon name is derived from both.
            ename = GameResources.GetIconNameByTypeAndSubId(type, idSubtype);
            price_fp = data["price_fp"].AsInt;
            price_diamond = data["price_diamond"].AsInt;
            price_cash = data["pri_cash"].AsInt;
            // Any positive is_ten counts as true, while zero or negative is false. The same rule
            // applies to static below.
            isTen = data["is_ten"].AsInt > 0 ? true : false;
            desc = (string)data["desc"];
            desc_info = (string)data["desc_info"];
            vip_need = data["vip_need"].AsInt;
            price_diamond_discount = data["price_diamond_discount"].AsInt;

            // Sub-items come from keyed objects with id, count and type; subId, desc and name stay
            // unset. A missing items node has Count 0, so the list stays empty.
            JSONNode node_items = data["items"];
            for (int i = 0; i < node_items.Count; ++i)
            {
                JSONNode curNode = node_items[i];
                MallGiftBagSubItem item = new MallGiftBagSubItem();
                item.id = curNode["id"].AsInt;
                item.count = curNode["count"].AsInt;
                item.type = (EMallItemType)curNode["type"].AsInt;
                items.Add(item);
            }

            staticShow = data["static"].AsInt > 0 ? true : false;
        }
    }

    /// <summary>
    /// Shared by MallItemBaseData and PvpBaseData. Neither fills subId, desc or name, so code that
    /// reads those must set them itself.
    /// </summary>
    public class MallGiftBagSubItem
    {
        public int id;
        public int subId;
        public int count;
        public string desc;
        public string name;
        public EMallItemType type;
    }

    /// <summary>
    /// Pairs single-draw and ten-draw values: id with idTen, price with priceTen, times with
    /// times_ten. Nothing here fills them or keeps each pair in step.
    /// </summary>
    public class MallItemTakeCard
    {
        public int id;
        public int idTen;
        public string name;
        public string ename;
        public MallPriceType priceType;
        public int price;
        public int priceTen;
        public string desc;
        public string descInfo;
        public int vip_need;

        public int times;
        public int times_ten;
        public int timeLeft;
        public int takecardType;
        public int subType;
        public bool isTen;
    }

    public class MallItemProp
    {
        public int id;
        public int diamond;
        public int times;
        public int times_today;
    }

    /// <summary>
    /// mibd is a reference, so changes to the shared MallItemBaseData show through every moon card
    /// that holds it.
    /// </summary>
    public class MallItemMoonCard
    {
        public int id;
        public MallItemBaseData mibd;
        public int dayLeft;
    }

    /// <summary>
    /// Has an items list like MallItemBaseData, but with no constructor nothing adds to it here. It
    /// starts empty rather than null.
    /// </summary>
    public class MallItemGiftBag
    {
        public int id;
        public MallPriceType priceType;
        public int price;
        public int timesLeft;
        public int vipNeed;
        public bool hasLimit;

        public ArrayList items = new ArrayList();
    }

    public class MallItemVIPGiftBag
    {
        public int id;
        public bool hasBuy;
    }

    /// <summary>
    /// The field names differ from the JSON keys: level comes from vip_level and expNeed from
    /// total_exp.
    /// </summary>
    public class VIPBaseData
    {
        public int level;
        public string desc;
        public int diamondNeed;
        public int expNeed;
        public int giftbagId;

        /// <summary>
        /// No null check, so a null node throws at the first read.
        /// </summary>
        public VIPBaseData(JSONNode data)
        {
            level = data["vip_level"].AsInt;
            desc = (string)data["desc"];
            diamondNeed = data["diamond_need"].AsInt;
            // Assigned before expNeed, but every read is independent, so the order of these lines
            // does not matter.
            giftbagId = data["giftbag_id"].AsInt;
            expNeed = data["total_exp"].AsInt;
        }
    }
    /// <summary>
    /// Ids 0 to 24 form five tiers of five pieces. The tier is id / 5 + 1 and the slot is id % 5,
    /// in the order tou, xiong, shou, tui, dao. Example: id 13 gives tier 3 and slot 3, so
    /// "cardui_equiplv3_tui".
    /// </summary>
    public class SuitItem
    {
        public int id;
        public string iconName;
        public string name;

        /// <summary>
        /// The id is stored before the switch, so even an id outside 0 to 24 stays recorded on the
        /// object.
        /// </summary>
        public SuitItem(int id)
        {
            this.id = id;
            // A new tier needs five more cases that keep the same id / 5 + 1 and id % 5 pattern,
            // or callers that rely on that layout will get the wrong piece.
            switch (id)
            {
                case 0:
                    iconName = "cardui_equiplv1_tou";
                    name = "勇气头盔";
                    break;
                case 1:
                    iconName = "cardui_equiplv1_xiong";
                    name = "勇气铠甲";
                    break;
                case 2:
                    iconName = "cardui_equiplv1_shou";
                    name = "勇气护手";
                    break;
                case 3:
                    iconName = "cardui_equiplv1_tui";
                    name = "勇气之靴";
                    break;
                case 4:
                    iconName = "cardui_equiplv1_dao";
                    name = "勇气之剑";
                    break;
                case 5:
                    iconName = "cardui_equiplv2_tou";
                    name = "精钢头盔";
                    break;
                case 6:
                    iconName = "cardui_equiplv2_xiong";
                    name = "精钢铠甲";
                    break;
                case 7:
                    iconName = "cardui_equiplv2_shou";
                    name = "精钢护手";
                    break;
                case 8:
                    iconName = "cardui_equiplv2_tui";
                    name = "精钢之靴";
                    break;
                case 9:
                    iconName = "cardui_equiplv2_dao";
                    name = "精钢之剑";
                    break;
                case 10:
                    iconName = "cardui_equiplv3_tou";
                    name = "白银头盔";
                    break;
                case 11:
                    iconName = "cardui_equiplv3_xiong";
                    name = "白银铠甲";
                    break;
                case 12:
                    iconName = "cardui_equiplv3_shou";
                    name = "白银护手";
                    break;
                case 13:
                    iconName = "cardui_equiplv3_tui";
                    name = "白银之靴";
                    break;
                case 14:
                    iconName = "cardui_equiplv3_dao";
                    name = "白银之剑";
                    break;
                case 15:
                    iconName = "cardui_equiplv4_tou";
                    name = "英雄头盔";
                    break;
                case 16:
                    iconName = "cardui_equiplv4_xiong";
                    name = "英雄铠甲";
                    break;
                case 17:
                    iconName = "cardui_equiplv4_shou";
                    name = "英雄护手";
                    break;
                case 18:
                    iconName = "cardui_equiplv4_tui";
                    name = "英雄之靴";
                    break;
                case 19:
                    iconName = "cardui_equiplv4_dao";
                    name = "英雄之剑";
                    break;
                case 20:
                    iconName = "cardui_equiplv5_tou";
                    name = "君王头盔";
                    break;
                case 21:
                    iconName = "cardui_equiplv5_xiong";
                    name = "君王铠甲";
                    break;
                case 22:
                    iconName = "cardui_equiplv5_shou";
                    name = "君王护手";
                    break;
                case 23:
                    iconName = "cardui_equiplv5_tui";
                    name = "君王之靴";
                    break;
                case 24:
                    iconName = "cardui_equiplv5_dao";
                    name = "君王之剑";
                    break;
                // Any other id logs an error and leaves iconName and name null.
                default:
                    Debug.LogError("Error Init Suit:" + id);
                    break;
            }
        }

    }

    /// <summary>
    /// Implements the non-generic IComparable, which lets an ArrayList of these nodes be ordered
    /// with Sort().
    /// </summary>
    public class MallWeekScoreNode : IComparable
    {
        public int id;
        public int needScore;
        public string desc;

        /// <summary>
        /// No null check, so a null node throws at the first read.
        /// </summary>
        public MallWeekScoreNode(JSONNode data)
        {
            id = data["id"].AsInt;
            needScore = data["need_score"].AsInt;
            desc = (string)data["desc"];
        }

        /// <summary>
        /// Orders by needScore ascending. An object of any other type, or null, compares as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Starting at 0 is what makes a foreign or null argument compare as equal, since only
            // the type check below changes it.
            int result = 0;

            if (obj is MallWeekScoreNode)
            {
                MallWeekScoreNode node = obj as MallWeekScoreNode;
                // int.CompareTo returns the sign of the difference. For example, needScore 100
                // against 250 gives a negative result, so the 100 node sorts first. Two nodes with
                // equal scores give 0, and their relative order after sorting is not fixed.
                result = needScore.CompareTo(node.needScore);
            }
            return result;
        }

    }

    /// <summary>
    /// Both lists are non-generic. obj_num holds JSONNode values and items holds
    /// MallGiftBagSubItem, so each read needs the matching cast.
    /// </summary>
    public class PvpBaseData
    {
        public int id;
        public string desc;
        public ArrayList obj_num = new ArrayList();
        public ArrayList items = new ArrayList();

        public PvpBaseData(JSONNode data)
        {
            // No null check, so a null node throws at this first read.
            id = data["id"].AsInt;
            desc = (string)data["desc"];

            // obj_num keeps the raw JSON nodes, not ints.
            for (int i = 0; i < data["obj_num"].Count; ++i)
            {
                // The obj_num node is looked up again on each pass. The loop runs zero times if
                // the key is absent, since its Count is then 0.
                obj_num.Add(data["obj_num"][i]);
            }
            // show_form holds a JSON string that is parsed a second time. Each entry is a
            // positional array of id, count and type, unlike the keyed objects in
            // MallItemBaseData.
            JSONNode node_items = JSONNode.Parse(data["show_form"]);
            for (int i = 0; i < node_items.Count; ++i)
            {
                // Each entry must have at least three positions. Short entries fall back to
                // SimpleJSON's default for a missing index, not an error.
                JSONNode curNode = node_items[i];
                MallGiftBagSubItem item = new MallGiftBagSubItem();
                item.id = curNode[0].AsInt;
                item.count = curNode[1].AsInt;
                item.type = (EMallItemType)curNode[2].AsInt;
                items.Add(item);
            }
        }
    }
    /// <summary>
    /// The values run 0 to 3 with no gaps, so code may use them as indexes, but they are plain ints
    /// and nothing limits a variable to this set.
    /// </summary>
    public class IHeroAction
    {
        public const int IDLE = 0;
        public const int IDLE_HIT = 1;
        public const int IDLE_ATTACK = 2;
        public const int IDLE_RUNING = 3;
    }
} 
