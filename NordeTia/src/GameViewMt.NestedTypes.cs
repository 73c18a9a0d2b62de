/*
 * Nested types of the partial GameViewMt component: derived card stats, small record and comparer
 * classes, and enums that label hero orders, skills, screens and button ids. CardData's computed
 * properties read the card's star count (nstar), level, id and isHeroAdd flag, and look values up
 * in the heroexplevel_json and gamec_json tables and the percents1/percents2 arrays of the
 * enclosing class. Several enums and the RequestID constants are aliases: their members are cast
 * from GameViewState or GameSendCommand values, so a button id and the state that handles it share
 * one integer. EventIDSecondExt gives that integer back for an EventIDSecond.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using NordeTia;


public partial class GameViewMt : MonoBehaviour
{
    public enum THeroOrderType
    {
        EHeroOrderAddTeam = 0,
        EHeroNoAddTeamAndEat = 1,
        EHeroNoAddTeam = 2,
        EHeroOrderAddTeamNoEaten = 3,
        EHeroAddTeamAndCardProtected = 4,
        EHeroAddTeamAndCPAndRovo = 5,
        EHeroNoAddTeamSellCard = 6
    }

    public delegate void FingerDelegate();

    public partial class CardData
    {
        /// <summary>
        /// Experience needed for the next level: the heroexplevel_json entry at cardlevel - 1,
        /// scaled by 2/3 for 1 to 3 stars and kept whole for any other star count. It is 0 once
        /// cardlevel reaches cardmaxlevel, and cardlevel must be at least 1 or the index goes
        /// negative. Multiplication comes before the integer division, so an entry of 301 on a
        /// 2-star card gives 602 / 3 = 200.
        /// </summary>
        public int cardlevelexp
        {
            get
            {
                int num = 0, num2 = 0;
                if (nstar == 1 || nstar == 2)
                {
                    num = 2;
                    num2 = 3;
                }
                else if (nstar == 3)
                {
                    num = 2;
                    num2 = 3;
                }
                else if (nstar == 4)
                {
                    num = 1;
                    num2 = 1;
                }
                else
                {
                    num = 1;
                    num2 = 1;
                }
                return (cardlevel < cardmaxlevel) ? (heroexplevel_json[cardlevel - 1].AsInt * num / num2) : 0;
            }
        }

        /// <summary>
        /// Experience a card gives when eaten. It is the card level times a base: fixed 10000 for
        /// id 212 and 50000 for id 213, otherwise a gamec_json "cardsexp" entry. Row 0 is indexed
        /// by nstar - 1 and hero-add row 1 by nstar - 3, so a 3-star hero-add card reads entry 0 of
        /// row 1. With a base of 40 at level 10, the result is 400 before any max-level multiplier.
        /// </summary>
        public int cardeatenexp
        {
            get
            {
                int a = 0;
                if (cardid == 212)
                {
                    a = 10000;
                }
                else if (cardid == 213)
                {
                    a = 50000;
                }
                else if (!isHeroAdd)
                {
                    a = gamec_json["cardsexp"][0][nstar - 1].AsInt;
                }
                else
                {
                    a = gamec_json["cardsexp"][1][nstar - 3].AsInt;
                }
                int num   = 0;
                num = cardlevel * a;
                // Ids 212 and 213, and any id above them, never get the gMaxLevelExp multiplier,
                // because the check needs cardid below 212.
                if (cardlevel == cardmaxlevel && cardid < 212)
                {
                    num *= gMaxLevelExp;
                }
                return num;
            }
        }

        public int cardskilleatenpercent
        {
            get
            {
                // Stars 1 and 2 share index 0, and from 3 stars on the index is nstar - 2, so 3
                // gives 1, 4 gives 2 and 5 gives 3. isHeroAdd then picks percents2 over percents1.
                int index = (nstar <= 2) ? 0 : (nstar - 2);
                return !isHeroAdd ? percents1[index] : percents2[index];
            }
        }

        /// <summary>
        /// Both kinds of card index one flat "cardsleadership" array. Normal cards use entries 0 to
        /// 2 for 1 to 3 stars, 4 for four stars and 11 above that. Hero-add cards use 3 at three
        /// stars, 5 + cardsublevel at four and 12 + cardsublevel above, so a 4-star hero-add card
        /// at sublevel 2 reads entry 7.
        /// </summary>
        public int cardleader
        {
            get
            {
                if (!isHeroAdd)
                {
                    if (nstar <= 3)
                    {
                        return gamec_json["cardsleadership"][nstar - 1].AsInt;
                    }
                    if (nstar == 4)
                    {
                        return gamec_json["cardsleadership"][4].AsInt;
                    }
                    return gamec_json["cardsleadership"][11].AsInt;
                }
                if (nstar == 3)
                {
                    return gamec_json["cardsleadership"][3].AsInt;
                }
                if (nstar == 4)
                {
                    return gamec_json["cardsleadership"][5 + cardsublevel].AsInt;
                }
                return gamec_json["cardsleadership"][12 + cardsublevel].AsInt;
            }
        }

        public void LogErr()
        {
        }
    }

    private class CGradeExp
    {
        public int level;
        public int exp;
        public int levelexp;

        public CGradeExp(int alevel, int aexp, int alevelexp)
        {
            level = alevel;
            exp = aexp;
            levelexp = alevelexp;
        }
    }

    public class RewardClass
    {
        public string state;

        public string riftype;

        public int rifvalue;

        public int nifvalue;

        public string rtype;

        public int rvalue;

        public int iffirst;

        public int rewardindex;

        /// <summary>
        /// Sets only the index, leaving the strings null and the other ints 0.
        /// </summary>
        public RewardClass(int aindex)
        {
            rewardindex = aindex;
        }

        /// <summary>
        /// Unlike the index constructor, this sets rewardindex to -1 and clears iffirst and
        /// nifvalue.
        /// </summary>
        public RewardClass(string astate, string ariftype, int aifvalue, string art, int arvalue)
        {
            state = astate;
            riftype = ariftype;
            rifvalue = aifvalue;
            rtype = art;
            rvalue = arvalue;
            iffirst = 0;
            nifvalue = 0;
            rewardindex = -1;
        }

        /// <summary>
        /// Prints only rtype, rifvalue and riftype; the other fields are left out.
        /// </summary>
        public string ToString()
        {
            return "rtype:" + rtype + ",rifvalue:" + rifvalue + ",riftype:" + riftype;
        }
    }

    public class Pub
    {
        public int pub_type;
    }

    public class RewardLists : IComparer<JSONNode>
    {
        /// <summary>
        /// Sorts reward nodes ascending by their integer "get_state" value.
        /// </summary>
        public int Compare(JSONNode a, JSONNode b)
        {
            return a["get_state"].AsInt.CompareTo(b["get_state"].AsInt);
        }
    }

    private class CFriendIndex
    {
        public int level;
        public int index;

        public CFriendIndex(int alevel, int aindex)
        {
            level = alevel;
            index = aindex;
        }
    }

    private class myFriendCompare : IComparer
    {
        /// <summary>
        /// Subtracting x from y puts higher levels first: for x at level 10 and y at 30 the result
        /// is 20, so x sorts after y. Both arguments must be CFriendIndex or the cast throws.
        /// </summary>
        public int Compare(object x, object y)
        {
            return ((CFriendIndex)y).level - ((CFriendIndex)x).level;
        }
    }

    /// <summary>
    /// From 8 up to 43, each base skill is followed by its GaoJi variant at the next value; the
    /// values from 200 on form a separate block.
    /// </summary>
    public enum GameHeroSkill
    {
        EHeroSkillNone = 0,
        EHeroSkillPuTongGongJi = 1,
        EHeroSkillSheJi = 2,
        EHeroSkillLeiDianQiu = 3,
        EHeroSkillYanShiShu = 4,
        EHeroSkillGuangQiuShu = 5,
        EHeroSkillBingZhuiShu = 6,
        EHeroSkillTreatment = 7,
        EHeroSkillBeiCi = 8,
        EHeroSkillGaoJiBeiCi = 9,
        EHeroSkillHuiXuan = 10,
        EHeroSkillGaoJiHuiXuan = 11,
        EHeroSkillBaoNuJi = 12,
        EHeroSkillGaoJiBaoNuji = 13,
        EHeroSkillRuoDianSheJi = 14,
        EHeroSkillGaoJiRuoDianSheJi = 15,
        EHeroSkillLianXuSheJi = 16,
        EHeroSkillGaoJiLianXuSheJi = 17,
        EHeroSkillYangBaoShu = 18,
        EHeroSkillGaoJiYangBaoShu = 19,
        EHeroSkillShanDianMao = 20,
        EHeroSkillGaoJiShanDianMao = 21,
        EHeroSkillZhengKongRe = 22,
        EHeroSkillGaoJiZhengKongRe = 23,
        EHeroSkillLuoLeiZheng = 24,
        EHeroSkillGaoJiLuoLeiZheng = 25,
        EHeroSkillShenPanZhiChui = 26,
        EHeroSkillGaoJiShenPanZhiChui = 27,
        EHeroSkillShengShenZhiCai = 28,
        EHeroSkillGaoJiShengShenZhiCai = 29,
        EHeroSkillGuangJiZheng = 30,
        EHeroSkillGaoJiGuangJiZheng = 31,
        EHeroSkillLiuXingYu = 32,
        EHeroSKillGaoJiLiuXingYu = 33,
        EHeroSkillBingHuanShu = 34,
        EHeroSkillGaoJiBingHuanShu = 35,
        EHeroSkillXinYangZhiYun = 36,
        EHeroSkillGaoJiXinYangZhiYun = 37,
        EHeroSkillQiangXiaoZhiliao = 38,
        EHeroSkillGaoJiQiangXiaoZhiliao = 39,
        EHeroSkillZhiYuBoDong = 40,
        EHeroSkillGaoJiZhiYuBoDong = 41,
        EHeroSkillQuanYuZhiFeng = 42,
        EHeroSkillGaoJiQuanYuZhiFeng = 43,
        EHeroSkillWait = 200,
        EHeroSkillSleep = 202,
        EHeroSkillSnowStorm = 203,
        EHeroSkillNuQiBaoFa = 204,
        EHeroSkillShengGuangPuZhao = 205,
        EHeroSkillHuoShiTouShe = 206,
        EHeroSkillFuHuoShu = 207
    }

    public enum GameHeroBeiSkill
    {
        EHeroBeiSkillWuGong = 0,
        EHeroBeiSkillMoGong = 1,
        EHeroBeiSkillWuKang = 2,
        EHeroBeiSkillFaKang = 3,
        EHeroBeiSkillBaoJi = 4,
        EHeroBeiSkillRenXing = 5,
        EHeroBeiSkillHuiBi = 6,
        EHeroBeiSkillMingZhong = 7,
        EHeroBeiSkillZhiLiao = 8,
        EHeroBeiSkillShengMing = 10
    }

    public enum GameHeroInfo
    {
        EGameHeroInfo,
        EGameStrategyHeroInfo
    }

    //剧情副本分正常副本和精英副本
    public enum GameScriptState
    {
        /// <summary>
        /// All three names share 0, so a switch can hold only one case for them, and ToString of 0
        /// may print any of the three.
        /// </summary>
        EScriptNormal = 0,
        EScriptEasy = 0, // the normal track: "tasks" and taskscript[0] (GVM.6, GVM.13 IfLastTask)
        EScriptCopy = 0, // gss 0, the story copy, checked against taskscript[0] (GVM.35)
        EScriptHard = 1,
        EScriptActivity = 2
    }

    public enum LineupState
    {
        ELineupNormal,
        ELineupMove
    }

    public enum TBulletTransform
    {
        EBulletRotate90,
        EBulletRotate90AndFlipY
    }


    public enum TBuyItemType
    {
        EBuyTiLi,
        EBuyTL = EBuyTiLi, // TL is TiLi (体力)
        /// <summary>
        /// Since the alias is given as EBuyTiLi, counting goes on from 0, so EBuyMaxHero is 1 and
        /// EBuyMaxFriend is 2.
        /// </summary>
        EBuyMaxHero,
        EBuyMaxFriend
    }

    public enum TGameGuideState


    {
        EGameUIGuide,
        EGameGuideChooseHero,
        EGameBattleGuide,
        EGameNoGuide
    }

    private enum THeroInfoBackState
    {
        EBackNone,
        EBackRovolute,
        EBackHeroInfo
    }

    public enum TMutiChooseType
    {
        EMutiChooseMember,
        EMutiChooseEatenHero,
        EMutiChooseSellHero
    }

    public enum TRandomType
    {
        ERandomNone,
        ERandom3,
        ERandom3Back,
        ERandom2V,
        ERandom2,
        ERandom3Front,
        ERandomAll
    }

    private enum TUpgradeHeroState
    {
        EUpgradeHeroNormal,
        EUpgradeHeroMaxLevel,
        EUpgradeHeroMaxAll
    }

    /// <summary>
    /// Members take the implicit values 0 to 6 in declaration order, so inserting one renumbers
    /// every later member.
    /// </summary>
    private enum TEnumCardData
    {
        ECardId,
        ECardLevel,
        ECardExp,
        ECardSubLevel,
        ECardSkillLevel,
        ECardTeamSkill,
        ECardProtected
    }

    public enum LuckyType
    {
        ELuckyF1,
        ELuckyF10,
        ELuckyD1,
        ELuckyD10
    }

    // Button ids that are other names of GameViewState values: each is the state whose case handles that button.
    public enum EBtnID
    {
        EBtnEnter_HeroInfo = (int)GameViewState.EGS_SubFuBenClick, // a stage row with its "script" index
        BtnEnter_HeroList = (int)GameViewState.BIT_Hero_DropList,
        EBtnBuy_UI_MoonCard = (int)GameViewState.MallMoonCardBuy_Start,
        EBtnEnter_UI_SellHero = (int)GameViewState.BTN_SellHeroInfoBack,
        EBtnExit_UI_EvolutionSuccess = (int)GameViewState.BTN_HeroLInfoFrame, // back to the evolution hero list
        EBtnExit_UI_Fuben = (int)GameViewState.BTN_SubFuBen_Back,
        /// <summary>
        /// This and EBtnExit_UI_RecuritHero have the same value, so both buttons reach the same
        /// handler.
        /// </summary>
        EBtnExit_UI_HeroInfo = (int)GameViewState.BTN_StateHeroBack,
        EBtnExit_UI_RecuritHero = (int)GameViewState.BTN_StateHeroBack,
        EBtnExit_UI_TakeCard = (int)GameViewState.MallTakeCardResultHeroInfoBack,
        EBtnReturn_UI_MallMoonCard = (int)GameViewState.MallMoonCardCheck_Back
    }

    /// <summary>
    /// Const ints rather than enum members, so they compare directly with int ids and can label
    /// switch cases without casts.
    /// </summary>
    public static class RequestID
    {
        // The bag-full dialog's buttons, as OnShowDialog_BagFull binds them.
        public const int EReq_CardUi_ShowUICardUiEquip = (int)GameViewState.BTN_BuyBackBag;
        public const int EReq_Common_CloseUI = (int)GameViewState.BTN_ColseCanotGetAttDialog;
        public const int EReq_CardUi_UISelectUISelectDlgSellHero = (int)GameViewState.EGameViewStateSellCard;
        public const int EReq_CardUi_GuideToBoxUnlockUI = (int)GameViewState.BTN_MenuUpgrade;
        public const int EReq_Common_BuyMaxBackPack = (int)GameViewState.BTN_BuyBackBagOk;
        public const int EReq_Common_BuyMaxFriend = (int)GameViewState.BTN_BuyFriendOk;
        public const int EReq_Common_CloseUIDialog = (int)GameViewState.BTN_CloseUIDialog;
        public const int EReq_GameCommon_OnBuyItem = (int)GameViewState.BTN_BuyTlOk;
    }

    // The upgrade screen's buttons (GameViewMt.UpgradeHero).
    public enum EventIDSecond
    {
        ID_SECOND_CHCKHEROS_TRANS = (int)GameViewState.BTN_UpgradeChooseHero,
        ID_SECOND_CHCKHEROS_HEROS = (int)GameViewState.BTN_UpgradeChoosedHeroEaten,
        ID_SECOND_UPGRADE_HERO = (int)GameViewState.BTN_UpgradeHero,
        ID_SECOND_OPEN_MENU_FROM_CARDS = (int)GameViewState.BTN_NGUICancel,
        ID_SECOND_GET_HERO_SKILL = (int)GameViewState.BTN_ChooseHeroEatenSearch,
        ID_SECOND_GET_TEAM_SKILL = (int)GameViewState.BTN_SelectTeamLeaderSearch
    }

    public enum IDefine
    {
        FUBEN_NOT_OPEN_BACK_ID = (int)GameViewState.BTN_CloseUIDialog,
        SELLMYHERO_CANCEL_GAME_BACK_ID = (int)GameViewState.BTN_SellMyHeroCancel,
        SELLMYHERO_COMFIRM_GAME_BACK_ID = (int)GameViewState.BTN_SellMyHeroComfirm
    }

    // Indices into a hero's heroattr: 3 is HP, 4 attack.
    public enum EHeroAttributeType
    {
        HATTR_BLOOD = 3,
        HATTR_ATTACK = 4
    }

    public enum ECmdType
    {
        ECMD_MAIL_READ = (int)GameSendCommand.ECommand_MailHadRead
    }

    public enum ETaskHandleType
    {
        EHandleAni = (int)GameViewState.BIT_Battle_AniSpeed
    }

    public enum ShopPageType
    {
        EShopPoint = 2 // the mall's prop tab, whose items carry times_today
    }
}

public static class EventIDSecondExt
{
    /// <summary>
    /// Same result as casting the value to int, for call sites that want method syntax.
    /// </summary>
    public static int ToInt(this GameViewMt.EventIDSecond id)
    {
        return (int)id;
    }
}
