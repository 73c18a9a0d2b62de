/*
 * Defines the integer codes the game shares between its parts. GameSendCommand holds command
 * codes, each given a value by hand. GameViewState numbers view states and button events in order
 * from 200000, then ends with alias names tied to earlier members. The other enums are small: mall
 * price kinds and item kinds, battle modes, guide layers and guide anchor positions. BattleState
 * takes one of its values from GameViewState, so that member moves whenever GameViewState is
 * renumbered. Most members get their value from their position, so where a member is declared
 * matters as much as its name.
 */
using UnityEngine;

namespace NordeTia
{
    /// <summary>
    /// Every member has an explicit value, and no two values are equal, so declaration order
    /// carries no meaning and an int cast to this enum matches at most one name. For example,
    /// ECommand_VIPBaseData (502) is declared before ECommand_MallBaseData (501).
    /// </summary>
    public enum GameSendCommand:int
    {
        /// <summary>
        /// The first block runs from 0x0001 up to 0x002D (1 to 45). 0x6 and 0x0006 are the same
        /// value, so the uneven padding has no effect.
        /// </summary>
        ESendCommandGetUserBase = 0x0001,
        ESendCommandGetUserHeroList = 0x0002,
        ESendCommandGetFriendHeroList = 0x0003,
        ESendCommandUpgradeHero = 0x0005,
        ESendCommandBattleData = 0x6,
        ESendCommandRegisterUser = 0x7,
        ESendCommandLoginUser = 0x8,
        ESendCommandBattleWin = 0x9,
        ESendCommandChangeTeamLeader = 0x000A,
        ESendCommandChangeTeamMember = 0x000B,
        ESendCommandMyFriend = 0x000C,
        ESendCommandAddFriend = 0x000D,
        ESendCommandInviteFriend = 0x000E,
        ESendCommandInviteFriendAnswer = 0x000F,
        ESendCommandBulletinContent = 0x0010,
        ESendCommandRewardUpdate = 0x0011,
        ESendCommandLucky = 0x0012,
        ESendCommandBuyDiamond = 0x0013,
        ESendCommandBuyItem = 0x0014,
        ESendCommandRovolute = 0x0015,
        ESendCommandRelive = 0x0016,
        ESendCommandLineupOrder = 0x0017,
        ESendCommandSellCard = 0x0018,
        ESendCommandGuideNickName = 0x0019,
        ESendCommandSendTL = 0x001A,
        ESendCommandGetTL = 0x001B,
        ESendCommandUPSESSION = 0x001C,
        ESendCommandBatFriend = 0x001D,
        ESendCommandFriendData = 0x001E,
        ESendCommandBattleRecord = 0x001F,
        ESendCommandDelFriend = 0x0020,
        ESendCommandResetSkill = 0x0021,
        ESendCommandStudySkill = 0x0022,
        ESendCommandCardProtect = 0x0025,
        ESendCommandFriendHeroData = 0x0026,
        ESendCommandFLineupOrder = 0x0027,
        ESendCommandGetActTime = 0x0028,
        ESendCommandCheckUser = 0x0029,
        ESendCommandGuide = 0x002A,
        ESendCommandYongBingBattleData = 0x002B,
        ESendCommandYongBingHeroJson = 0x002C,
	 	ESendCommandYongBingTask=0x002D,
        /// <summary>
        /// In decimal this value is 13000, the next two are 50 and 51, and the four after them are
        /// 10002, 10060, 20000 and 999999. A member's place in the list says nothing about its
        /// size.
        /// </summary>
        ESendCommandJiHuoMa = 0x32C8,
        ESendCommandGetDiamondInfo = 0x0032,
        ESendCommandCheckDiamond_IAP = 0x0033,
        ECommand_Reconnect = 0x2712,
        ESendCommandKickOut = 0x274c,
        ESendCommandCheckDown = 0x4E20,
        ESendCommandSeverTime = 0xF423F,
        // new commnad
        // login.api
        ECommand_CheckUser = 0x00002904, // 10500
        ECommand_LoginUser = 0x0000290E, // 10510
        ECommand_FubenScenario = 0x00002936,// 10550
 
        // user.api
        ECommand_UserData = 0x00002AF8,// 11000

        //商城相关命令
        ECommand_VersionCheck = 0x000001F4,		//500
        ECommand_VIPBaseData = 0x000001F6,		//502

        ECommand_MallBaseData = 0x000001F5,// 501

        /// <summary>
        /// From here to EMall_Recharge_List the codes climb by one in declared order, 601 to 614,
        /// and EMall_MoonCardGetReward follows at 616.
        /// </summary>
        ECommand_MallTakeCardList = 0x00000259,// 601

        EMall_TakeCard = 0x0000025A, //602

        ECommand_MallPropList = 0x0000025B,// 603

        ECommand_MallMoonCardList = 0x0000025C,// 604

        ECommand_MallGiftBag = 0x0000025D,// 605

        ECommand_MallVIPGiftBagList = 0x0000025E,// 606

        EMall_PropBuyUse = 0x0000025F,// 607

        EMall_MoonCardBuy = 0x00000260,// 608

        EMall_GiftBagBuy = 0x00000261,// 609

        EMall_VIPGiftBagBuy = 0x00000262,// 610

        EMall_GiftBagItemInfoCheck = 0x00000263,// 611
        EMall_WeekScoreInfo = 0x00000264,// 612
        EMall_WeekScoreRewardGet = 0x00000265,// 613
        EMall_Recharge_List = 0x00000266,// 614

        EMall_MoonCardGetReward = 0x00000268,// 616
        //邮件相关命令
        
		//得到未读邮件数
        ECommand_MailUnReadCount = 0x0000300C,// 12300
		//得到所有邮件列表
        ECommand_MailList = 0x0000300D,// 12301
		//删除邮件
        ECommand_MailDel = 0x0000300E,// 12302
		//邮件领取附件
        ECommand_MailGetReward = 0x00003013,// 12307
		//邮件设置已读
        ECommand_MailHadRead = 0x00003010,// 12304

		//签到系统
        ECommand_SignList = 0x0000319C,// 12700
        /// <summary>
        /// 0x31A6 and 0x31AB are 12710 and 12715, so ECommand_VIPChange shares the 12700 range with
        /// the sign-in codes.
        /// </summary>
        ECommand_SignGetReward = 0x000031A6, // 12710
        ECommand_VIPChange = 0x000031AB,  // 12715
        //佣兵相关命令
        ECommand_Mercenary_BaseData = 0x00003070,//12400
        ECommand_Mercenary_Area = 0x00003071,//12401
        ECommand_Mercenary_Area_Task = 0x00003072,//12402
        ECommand_Mercenary_Task_Module = 0x00003073,//12403
        ECommand_Mercenary_RewardList = 0x000030D4,//12500
        ECommand_Mercenary_GetReward = 0x000030D5,//12501
        ECommand_Mercenary_BuyTaskCount = 0x000030D6,//12502
        ECommand_Mercenary_ResetArea = 0x000030D7,//12503
        ECommand_Mercenary_ResetTask = 0x000030D8,//12504
        ECommand_Mercenary_BuyWin = 0x000030D9,//12505
        ECommand_Mercenary_BuySkipBattle = 0x000030DA,//12506
        ECommand_Mercenary_ExchangeList = 0x000030DB,//12507
        ECommand_Mercenary_FreshManTask = 0x000030DC,//12508

        //招兵相关定义********************************
        ECommand_Pub = 0x3138,//招兵
        /// <summary>
        /// Together with ECommand_Pub above, the three pub codes are 12600, 12610 and 12620 in
        /// decimal.
        /// </summary>
        ECommand_Pub_HeroList = 0x3142,//招兵英雄列表
        ECommand_Pub_Confirm = 0x314C,//确认招兵

        //pvp相关定义********************************
        ECommand_Pvp_Challenge = 0x36B0,//pvp挑战(14000)
        //pvp复仇
        ECommand_Pvp_Revenge = 0x36B1,//pvp 复仇(14001)
        //pvp开战
        ECommand_Pvp_Finght = 0x36B2,//pvp开战(14002)
        //pvp 购买
        ECommand_Pvp_BuyNum = 0x36B3,//pvp 购买(14003)
        //pvp奖励
        ECommand_Pvp_GetGift = 0x36B4,//pvp奖励(14004)
        ECommand_Pvp_BaseData = 0x36B6,//pvp基础信息(14006)
        /// <summary>
        /// 0x3016 is 12310, which lies in the 12300 range of the mail codes, not the 14000 range of
        /// the pvp codes it is listed with.
        /// </summary>
        ECommand_Pvp_RollText =0x3016,//滚动信息
    };

    /// <summary>
    /// Only the first member has a set value. C# gives each later member the previous value plus
    /// one, so blank lines and comments between groups leave the count intact. Adding, removing or
    /// moving a member renumbers every member after it, and the numbers quoted in the comments at
    /// the end (200079, 200113, 200157, 200163, 200177, 200255) come from this count, so they would
    /// stop matching.
    /// </summary>
    public enum GameViewState:int
    {
        /// <summary>
        /// default(GameViewState) is 0, and no member carries 0, so an unassigned field of this
        /// type equals none of these states.
        /// </summary>
        EGameViewStateGuideNull = 200000,
        EGameViewStateGuideInit,
        EGameViewStateGuideFirstStep,
        EGameViewStateGuideSpecialStep,
        EGameViewStateGuideShow,
        EGameViewStateGuideEnd,
        BTN_SignHeroBack,
        BTN_StateChooseHeroBack,
        EGameViewStateNull,
        EGameViewState_ShowGuides,
        EGameViewState_SeverList,
        EGameViewState_ShowAccounts,
        EGameViewStateLogo, 
        EGameViewStateChongZhi, 
        EGameViewStateSellCard,
        EGameViewStateNone, 
        EGameViewStateBattleLvup, 
        EGameViewStateBase, 
        EGameViewStateShop, 
        EGameViewStateSetting, 
        EGameViewStateFriendAwardInfo, 
        EGameViewStateDiamondAwardInfo, 
        EMallTakeCardRewardComfirm, 
        EGameViewStateAwardResultInfo,
        EGameViewStateAwardResultInfoNew,
        EGameViewStateStudyTeamSkill, 
        EGameViewStateRovolute,
        EGameViewStateRovoluteSelectHero,
        EGameViewStateReward,
        EGameViewStateHomePage, 
        EGameViewStateAddFriendInfo, 
        EGameViewStateAddFriendPoint, 
        EGameViewStateUpgradeHero, 
        EGameViewStateGuideChooseHero,
        EGameViewStateInputUsername,
        EGameViewStateGuideChooseScript,
        EGameViewStateUpgradeHeroChooseEat,
        EGameViewStateUpgradeHeroChooseEaten,
        EGameViewStateHeroList, 
        EGameViewStateSubScript,
        EGameViewStateStrategy, 
        EGameViewStateStrategyHero, 
        EGameViewStateBulletin, 
        EGameViewStateHelp, 
        EGameViewStateStrategyAsset, 
        EGameViewStateHero, 
        EGameViewStateHeroDropList, 
        EGameViewStateEquipmentDropList, 
        EGameViewStateFriendTl, 
        EGameViewStateFriend,
        EGameViewStateAddFriend, 
        EGameViewStateStrategyHeroInfo, 
        EGameViewStateChooseHeroInfo, 
        EGameViewStateFriendHeroList, 
        EGameViewStateChooseTeamLeader, 
        EGameViewStateChooseTeamSkillHero, 
        EGameViewStateChooseTeamMember, 
        EGameViewStateLineup, 
        EGameViewStateBattle, 
        EGameViewStateBattle1Start,
        EGameViewStateBattleEnd, 
        EGameViewStateFB,


        /// <summary>
        /// The blank lines above add nothing to the count: EGameViewStateMercenary is 200062, one
        /// above EGameViewStateFB at 200061.
        /// </summary>
        EGameViewStateMercenary,//佣兵界面
        EGameViewStateMercenaryChild,//佣兵子界面
        EGameViewStateMercenaryReward,//佣兵奖励


        EGameViewStateJiHuoMa, 
        EGameViewState_FuBenLastPass, 
        EGameViewState_KickOut, 
        EGameViewState_Developing,  // iOS developing pass !!!
        EGameViewState_Reconnect,
        EGameViewState_BagFull,
        VersionCheck_Response,//请求版本检测返回
        VIPBaseData_Response,//VIP基础信息返回
        MallBaseData_Response, //请求mall 基础信息返回
        MallTakeCardList_Response,//抽卡列表返回
        MallPropList_Response,//道具列表返回
        MallMoonCardList_Response,//月卡信息返回
        MallGiftBagList_Response,//推荐礼包
        MallVIPGiftBagList_Response,//VIP礼包
        MallPropUseBuy_Start,//购买道具并使用					 
        MallPropUseBuy_Comfirm,//购买道具并使用Confirm
        MallMoonCardBuy_Start,//购买月卡
        MallMoonCardBuy_Comfirm,//购买月卡Confirm
        MallMoonCardCheck_Show,//月卡checkInfo
        MallMoonCardCheck_Back,//月卡checkInfo
        MallGiftBagBuy_Start,//购买礼包
        MallGiftBagBuy_Comfirm,//购买礼包Confirm
        MallVIPGiftBagBuy_Start,//购买VIP礼包
        MallVIPGiftBagBuy_Comfirm,//购买VIP礼包Confirm
        MallItemCheck_Show,// 道具信息查看
        MallGiftBagCheck_Show, // 推荐礼包信息查看
        MallGiftBagItemCheck_Start,//检查礼包物品
        MallWeekScoreRewardGet_Start,// 周积分领取
        MallWeekScoreInfoShow, //统计天数 与 道具奖励信息
        MallRechargeStart, //充值
        MallRechargeBack,  //充值返回
        MallTakeCardResultAgain,  //抽卡再来一次
		MallTakeCardResultOk, //抽卡结果
		MallGiftShowDesc,
		MallGiftCloseDesc,

        MallMoonCardRewardGetStart, //月卡领取
        MallMoonCardRewardGetResponse, //月卡领取返回
        MallMoonCardBuyComfirmReplace, //领取奖励confirm   月卡替换后月卡二级确定显示
        MallMoonCardUseComfirmReplace, //使用月卡 confirm 月卡替换后月卡确定显示
        MallTakeCardComfirm, // 抽卡的确定显示
        MallTiLiConfirm,     // 体力confirm 
        MallPressTestDown,// 长按按钮按下
        MallPressTestUp ,// 长按按钮抬起
		MallTakeCardCancel,//抽卡取消标记
        MallTakeCardResultHeroInfoBack,//抽卡结果查看英雄信息

        LoadingShow, /////////////////////////////////Loding/////////////////////////////////////


        MainGuidesShow,
        
        BTN_KillApplication,
        /// <summary>
        /// This is 200113, and EGameView_DlgBagMorHero_CancelBtn and BTN_WindowDialog_Cancel share
        /// it. A switch on this enum can hold only one case label for the three names, because C#
        /// rejects duplicate case values.
        /// </summary>
        BTN_CloseUIDialog, 
        BTN_CloseUIMailDialog,//查看邮件
        BTN_CloseContent,
        BTN_CloseUISecond,
        BTN_CloseUIThird,



        BTN_FubenListItem, 
        BTN_FubenChildListItem,
        BTN_ServerListItem,
        BTN_GuidesListItem,
        BTN_StartGame, 
        BTN_MenuHome,
        BTN_MenuFuben, 
        BTN_BattleEndLevelUpOk, 
        BIT_Main_SelectTeamLeader,
        BIT_Main_SelectTeamMember,
        BTN_HomePage_Left, 
        BTN_HomePage_Right,
        BTN_MenuFriend,
        BTN_MenuFriendAdd,
        BTN_AddFriendNo, 
        BTN_AddFriendOk, 
        BTN_BatFriend, 
        BTN_DelFriend, 
        BTN_DelFriendOk,
        BTN_DelFriendNo, 
        BTN_Gettl, 
        BTN_Sendtl , 
        BTN_FakeSendTl, 
        BTN_FriendDetail,
        
        BTN_HeroLInfoFrame, 
        BTN_RovoluteSelectHero, 
        BTN_RovoluteHero, 
        BTN_RheroOk,    
        BTN_RheroNo,
        BTN_EvolvechoBack,
        BTN_LineupBack, 
        BTN_StateHeroBack, 
        BTN_SellHeroInfoBack, 
        BTN_MenuFindFriendAccont,
        BTN_MenuShop, 
        BTN_MenuGuides, 
        BTN_MenuEvolution, 
        BTN_MenuHero, 
        BTN_MenuSkill, 
        BTN_MenuUpgrade, 
        BTN_MenuReward, 
        BTN_MenuLoginOK, 
        BTN_StartBattle, 
        BIT_Battle_ReliveSure, 
        BIT_Battle_ReliveCancel, 
        /// <summary>
        /// This is 200163. BattleState.EBattleCountionGuide16 copies this value, so moving this
        /// member changes that one as well.
        /// </summary>
        BIT_Battle_AniSpeed, 
        BIT_Battle_Auto, 
        BIT_Battle_Camera, 
        BTN_JiHuoMa, 
        BIT_StudySkill_Reset, 
        BIT_StudySkill_Sure, 
        BTN_Reconnect_OK,
        BTN_Reconnect_NO,
        BTN_MyHeroInfo, 
        BIT_Hero_DropList, 
        BTN_Hero_DropToFuben, 
        BTN_Equipment_DropList, 
        BTN_Equipment_DropToFuben, 
        BTN_GetReward ,
        BTN_BuyBackBag, 
        BTN_BuyBackBagOk, 
        BIT_BuyBtnNo , 
        BTN_BuyFriend, 
        BTN_BuyFriendOk, 
        BIT_BuyFriendNo, 
        BTN_BuyDiamond, 
        BTN_BuyDiamondOk, 
        BIT_BuyDiamondNo, 
        BTN_BuyCash, 
        BTN_BuyCashOk,
        BIT_BuyCashNo, 
        BTN_BuyChongZhi, 
        BTN_BuyChongZhiOk,
        BIT_BuyChongZhiNo, 
        BTN_BuyTl, 
        BTN_BuyTlOk, 
        BTN_TlDlgOk, 
        BTN_TlDlgNo, 
        EGS_ShowSubFuBen,
        EGS_ShowActIf, 
        EGS_SubFuBenClick, 
        BTN_ShopDiamondOne, 
        BTN_ShopDiamondTen, 
        BTN_ShopCashOne, 
        BTN_ShopCashTen, 
        BTN_Bulletin, 
        BTN_FB_Friend, 
        BTN_FriendTlDlgOk,
        BTN_UpGradChooseHeroCancel, 
        BTN_UpGradeChooseHeroEatenCanel, 
        BTN_ZDAddFriend, 
        BTN_ZDAddFriendYB, 
        BTN_BattleafOk, 
        BTN_BattleafNo, 
        BTN_BtnfriendptrOk, 
        BTN_UpgradeChooseHero, 
        BTN_UpgradeChoosedHero, 
        BTN_EvolveCaiLiao,
        BTN_EvolveCaiLiao_Cancel, 
        BTN_CaiLiaoHaveNot, 
        BTN_CaiLiaoHaveNotHeroInfo, 
        BTN_EvolveConfirm, 
        BTN_EvolveCaiLiao_Confirm, 
        BTN_SellMyHero_Start, 
        BTN_SellMyHeroCancel, 
        BTN_SellMyHeroComfirm, 
        ShowDlgUI_SellHero_4star_Comfirm,
        BTN_SellMyHero_4star_Comfirm, 
        BTN_SellMyHero_4star_Cancel, 
        BTN_UpgradeChoosedHeroEaten,
        BTN_UpgradeChoosedHeroEatenOk, 
        BTN_UpgradeHero, 
        BTN_NguiEatheroDlgOk, 
        BTN_NguiEatheroDlgNo, 
        BTN_NguimaxlevelDlgOk, 
        BTN_NguimaxlevelDlgNo, 
        BTN_NguimaxallDlgOk, 
        BTN_NguimaxallDlgNo, 
        BTN_NGUICancel,
        BTN_SubFuBen_Back,
        BTN_FuBenFriend_Back,
        BTN_SecletCreateHero,
        BTN_SelectTeamLeader,
        BTN_StudyTeamSkill,
        BTN_SelectHeroSearch,
        BTN_ChooseHeroEatenSearch,
        BTN_SelectTeamLeaderSearch,
        BTN_HeroAwardResultOne,
        BTN_HeroAwardResultTen,
        BTN_FreindSearch,
        BTN_AddFreindSearch,
        BTN_RovoluteSelectHeroSearch,
        BTN_SelectMember_Start,
        BTN_SelectTeamSkillHeroSearch,
        BTN_SellMyHeroSearch,
        BTN_SelectTeamSearch,
        BTN_AfterRovoluteSelectHeroSearch,
        /// <summary>
        /// Counting from 200000, this is the 256th member and so 200255.
        /// EGameViewStateShop_TakeCard_Do and ScoreMallTakecardComfirm both alias it.
        /// </summary>
        BTN_TakeCardStart,
        BTN_TakeCardComfirm,

        BTN_Mail, //邮件按钮
        
        BTN_MailDetail,//邮件详情按钮

        BTN_MailDel,//删除邮件按钮

        BTN_GetMailAttach,//领取邮件附件

        BTN_ColseCanotGetAttDialog,//关闭不可领取附件提示框

        BTN_MailDelOk,//删除邮件确定

        // 签到系统
        BTN_SignList,
        BTN_SignGetReWard,
        BTN_IsFirst,
        BTN_SignCardInfo,

        //佣兵
        BTN_MenuMercenary,
	    BTN_MercenaryChild,
        BTN_MercenaryLock,
        BTN_MercenaryBuyTime,
        BTN_MercenaryBuyTimeOk,
        BTN_MercenaryBuyTimeNo,
        BTN_MercenaryBuyTimeAdd,
        BTN_MercenaryBuyTimemMinus,
        BTN_MercenaryMapReset,
        BTN_MercenaryTaskRefresh,
        BTN_MercenaryTaskBtn,
        BTN_MercenaryTaskBtnOk,
        BTN_MercenaryTaskChooseFriendBack,
        BTN_MercenaryHsStart,
        BTN_MercenaryMapResetOk,
        BTN_MercenaryMapResetNo,
        BTN_MercenaryRefreshOk,
        BTN_MercenaryRoom,
        BTN_MercenaryReward,
        BTN_MercenaryGetReward,
        BTN_MercenaryExchange,
        BTN_MercenaryExchangeOk,
        BTN_MercenaryExchangeNo,
        BTN_MercenaryFreshManGetTask,
        BTN_MercenaryIntroduce,


        //招兵相关 
        BTN_Pub,
        BTN_PubType,
        BTN_PubLast,
        BTN_PubRecruit,
        BTN_PubHeroList,
        BTN_PubConfirm,
        BTN_PubConfirmOne,
        BTN_PubConfirmResponse,
        BTN_PubCancel,
        BTN_GuideChooseHero,//新手第二个引导英雄界面的英雄按钮
		//pvp开始
		//pvp购买次数加号
		BTN_PvpBuyNumAdd,
		//pvp购买次数减号
		BTN_PvpBuyNumMinus,
		//pvp购买Ok
		BTN_PvpBuyNumOk,
		//pvp购买取消
		BTN_PvpBuyNumCancel,
		//pvp按钮
		BTN_Pvp,//挑战按钮
		//复仇按钮
		BTN_Pvp_Revenge,
		//购买按钮
		BTN_Pvp_BuyNum,
		//战斗按钮
		BTN_Pvp_Finght,
		//pvp确定按钮
		BTN_Pvp_Ok,
		//pvp取消按钮
        BTN_Pvp_No,
        //pvp获取信息
        PVPBaseData_Response,
        // pvp奖励获取
        BTN_Pvp_GetGift,
        /// <summary>
        /// This is the last counted member, at 200314. A new counted member belongs before the
        /// alias block: it would take 200315, and the aliases keep their values because each one
        /// names its target.
        /// </summary>
        BTN_Pvp_RevengeInfo,
        // Other names under which the views bind the states above: each has the value of the case that handles it.
        BTN_FuBenPassReward = EGameViewStateReward, // the chapter pass dialog's button: the reward page, whose FBN row pays it
        BTN_PubHeroDetail = EGameViewStateStrategyHeroInfo, // the third-level info of a hero by hero_id
        BTN_OtherFriendDetail = BTN_FriendDetail,
        BTN_MyFriendSearch = BTN_FreindSearch,
        BTN_MyFriendAdd = BTN_MenuFriendAdd,
        BTN_MyFriendAddDeny = BTN_AddFriendNo,
        BTN_MyFriendAddYes = BTN_AddFriendOk,
        BTN_MyFriendAddSearch = BTN_AddFreindSearch,
        BTN_SearchFriend = BTN_MenuFindFriendAccont,
        PRE_BTN_MyFriend = BTN_MenuFriend, // back to the friend list, fetched anew
        BTN_FriendDetailFight = BTN_BatFriend,
        BTN_FriendDetailDel = BTN_DelFriend,
        BTN_FriendDetailGetTL = BTN_Gettl,
        BTN_FriendDetailSendTLGuide = BTN_FakeSendTl,
        BTN_FriendDetailSendTL = BTN_Sendtl,
        BTN_MyHeroSelect = BTN_RovoluteSelectHero, // a row of the evolution hero list
        BTN_BattleAddFriend = BTN_BattleafOk,
        BTN_BattleNoAddFriend = BTN_BattleafNo,
        BTN_HeroSellComplete = BTN_SellMyHero_4star_Comfirm,
        BTN_HeroSellCancel = BTN_SellMyHero_4star_Cancel,
        BTN_DropInfoItemClick = BTN_Hero_DropToFuben,
        BTN_ReConnectExitGame = BTN_Reconnect_NO,
        BTN_ReConnectOK = BTN_Reconnect_OK,
        BTN_MailGetAttachment = BTN_GetMailAttach,
        BTN_CloseUIDialog2 = BTN_CloseUIMailDialog,
        EGameViewState_ResquestNetData_MallFun6 = MallVIPGiftBagBuy_Start,
        EGameViewStateShop_TakeCard_Do = BTN_TakeCardStart, // as 200255 in the mall's take-card list
        ScoreMallTakecardComfirm = BTN_TakeCardStart,
        UseMallItem = MallPropUseBuy_Start, // as 200079 in the mall's prop list
        // The mall's bag-full dialog's four buttons, as the stage's binds them (200177, 200113, 200014, 200157).
        EGameView_DlgBagMorHero_GetToView = BTN_BuyBackBag,
        EGameView_DlgBagMorHero_CancelBtn = BTN_CloseUIDialog,
        EGameView_DlgBagMorHero_SellBtn = EGameViewStateSellCard,
        EGameView_DlgBagMorHero_UpgradeBtn = BTN_MenuUpgrade,
        EGameViewStateSureUpgrade = BTN_NguimaxlevelDlgOk,
        EGameViewStateCancelUpgrade = BTN_NguimaxlevelDlgNo,
        EGameViewStateSureUpgradePow = BTN_NguimaxallDlgOk,
        EGameViewStateCancelUpgradePow = BTN_NguimaxallDlgNo,
        TaskCheckTaskData = EGS_ShowSubFuBen, // a chapter button with its "script" index
        /// <summary>
        /// A member added after this line without a value would get 200114, one above this alias's
        /// 200113, and so would equal BTN_CloseUIMailDialog.
        /// </summary>
        BTN_WindowDialog_Cancel = BTN_CloseUIDialog,
		

    };
    public enum TScenarioGuide :int
    {
        EScenarioGuideChooseHero = 0
    };

    // Buy //////////////////////////////////////////////////////////////////

    public enum MallPriceType:int
    {
        /// <summary>
        /// By position, FriendPoint is 0, Diamond 1, Score 2, RMB 3 and Cash 4.
        /// </summary>
        FriendPoint = 0,
        Diamond,			// 钻石
        Score,
        RMB,
        Cash,			// 代金卷
        /// <summary>
        /// Jade is declared last with an explicit value, so the members above keep 0 to 4. Jade ==
        /// FriendPoint is true, and printing the value 0 may show either name.
        /// </summary>
        Jade = FriendPoint,	// 友情点: the friend-point draws (GVM.30)
    };

    /// <summary>
    /// Values follow position from Card (0) to GiftBag (7), so VIPGiftBag (6) comes before GiftBag.
    /// Inserting a member renumbers every member after it.
    /// </summary>
    public enum EMallItemType:int
    {
        Card = 0,
        Suit,
        MoonCard,
        Prop,
        TakeCard,
        Treasure,
        VIPGiftBag,
        GiftBag,
    };

    /// <summary>
    /// default(BattleState) is 0, which is EBattleNone and its three aliases at once, so an unset
    /// battle state already equals EBattleCopy.
    /// </summary>
    public enum BattleState:int
    {
        EBattleNone = 0,
        // Story and mercenary battles set EBattleCopy; coBattle, coBattleYongBing and ToStateBattle test these names for them.
        EBattleNormal = EBattleNone,
        EBattleCopy = EBattleNone,
        EBattleStateCS = EBattleNone,
        /// <summary>
        /// This member counts on from EBattleStateCS (0) and so is 1. EBattlePvp is then 2,
        /// EBS_Left 3 and IN_BATTLE 4.
        /// </summary>
        EBattleFriend,
        EBattlePvp,
        EBS_Left,
        IN_BATTLE,
        /// <summary>
        /// This is 200163, far outside 0 to 4. It is fixed at compile time from the GameViewState
        /// member, so renumbering that enum changes it with no edit here.
        /// </summary>
        EBattleCountionGuide16 = (int)GameViewState.BIT_Battle_AniSpeed, // the speed button (200163 in GVM.4)
    }

    // A guide step's btn_parent (GVM.39); 0 is none.
    public enum GUI_LAYER_ID:int
    {
        /// <summary>
        /// Starting at 1 makes LAYER_n equal n, up to LAYER_6 at 6. default(GUI_LAYER_ID) is 0,
        /// which names no layer.
        /// </summary>
        LAYER_1 = 1,
        LAYER_2,
        LAYER_3,
        LAYER_4,
        LAYER_5,
        LAYER_6,
    }

    public enum eGuidePosition:int
    {
        /// <summary>
        /// eGCenter is 0, so a position left unset is the centre. The rest run from 1 to 7 in
        /// declared order.
        /// </summary>
        eGCenter = 0,
        eGTopLeft,
        eGTopRight,
        eGCenterLeft,
        eGCenterRight,
        eGBottomLeft,
        eGBottomRight,
        eGBottomCenter,
    }
}
