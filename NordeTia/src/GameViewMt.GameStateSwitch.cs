/*
 * Routes each queued GameStateObj to the code that handles its state through a chain of switch
 * dispatchers. Switch_Local_GameState handles server responses and the start and end of battles,
 * and passes anything else to Switch_ButtonDown. Switch_OnShow_UISecond handles second-layer
 * screens and passes unmatched states to Switch_OnShow_UIDialog, which passes its own leftovers to
 * Switch_OnShow_UIThrid, where the chain ends. Each of these three OnShow dispatchers records the
 * state it handled in its own last-state field, but only when one of its cases matched. Two
 * coroutines at the end show the mail screen after a delay and play the hero-slot lock or unlock
 * effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
    
public partial class GameViewMt : MonoBehaviour
{
    //
    // Switch eGameState：Local
    //
    private void Switch_Local_GameState(GameStateObj obj)
    {
        // The int state is cast to the shared enum and the JSON payload is pulled out once. Only
        // some cases read data; the rest ignore it.
        NordeTia.GameViewState gameState = (NordeTia.GameViewState)obj.mGameState;
        JSONNode data = obj.mData;

        switch (gameState)
        {
            case NordeTia.GameViewState.BTN_PubConfirmResponse:
                Response_OnShowPubChooseHero(data);
                break;
            
            case NordeTia.GameViewState.EGameViewStateAwardResultInfo:
                StartCoroutine(coAward());
                break;

            case NordeTia.GameViewState.EGameViewStateBase:
                StartCoroutine(coGetBase());
                break;
            case NordeTia.GameViewState.EGameViewStateBattle:
                // The flag is raised for every battle kind before any battle coroutine starts.
                gNeedRestartMenuBg = true;
                // Friend and PVP battles share one coroutine. Other battles pick the
                // mercenary-task coroutine whenever gYBTaskIndex is anything other than -1, and
                // the plain battle coroutine otherwise.
                if (NordeTia.BattleState.EBattleFriend == mBattleState || NordeTia.BattleState.EBattlePvp == mBattleState)
                {
                    StartCoroutine(coFriendBattle());
                }
                else
                {
                    if (gYBTaskIndex != -1)
                    {
                        StartCoroutine(coBattleYongBing());
                    }
                    else
                    {
                        StartCoroutine(coBattle());
                    }
                }
                break;
            case NordeTia.GameViewState.EGameViewStateBattleEnd:
                // The battle music is stopped before the menu track starts, so the two never
                // overlap.
                mAudioManager.StopBG();
		        mAudioManager.PlayBG("Mt/music/menubg");
                // The battle UI is destroyed and the field is set to null, so later code finds no
                // battle UI left.
                UnityEngine.Object.DestroyObject(ui_battle);
                ui_battle = null;
                // The first-update flag is raised before UpdateMenuUser runs, so that refresh
                // already sees it. The end-of-battle view is built only after the menu user has
                // been refreshed.
                gIsFirstUpdateMenuUser=true;
                UpdateMenuUser();
                BattleEndView();
                break;

            case NordeTia.GameViewState.PVPBaseData_Response:
                // The PVP, mall and VIP base-data responses each pass their own numeric id, along
                // with the payload, to the same completion handler.
                Response_Resource_Update_Complete(14006, data);
                break;
                
            case NordeTia.GameViewState.VersionCheck_Response:
                Response_VersionCheck(data);
                break;

            case NordeTia.GameViewState.MallBaseData_Response:
                Response_Resource_Update_Complete(501, data);
                break;
            case NordeTia.GameViewState.VIPBaseData_Response:
                Response_Resource_Update_Complete(502, data);
                break;
            case NordeTia.GameViewState.MallTakeCardList_Response:
                Response_Mall_TakeCardList(data);
                break;
                
            case NordeTia.GameViewState.MallPropList_Response:
                Response_Mall_PropList(data);
                break;
                
            case NordeTia.GameViewState.MallMoonCardList_Response:
                Response_Mall_MoonCardList(data);
                break;
                
            case NordeTia.GameViewState.MallGiftBagList_Response:
                Response_Mall_GiftBagList(data);
                break;
            case NordeTia.GameViewState.MallVIPGiftBagList_Response:
                Response_Mall_VIPGiftBagList(data);
                break;
            case NordeTia.GameViewState.MallMoonCardBuyComfirmReplace:
                ComfirmMoonCardBuyReplace(data);
                break;
            default:
                // Any state not listed here goes, with the whole GameStateObj, to the button
                // handler.
                Switch_ButtonDown(obj);
                break;
        }
    }

    //
    // Switch eGameState：OnShow_UISecond
    //
    private void Switch_OnShow_UISecond(GameStateObj obj)
    {
        NordeTia.GameViewState gameState = (NordeTia.GameViewState)obj.mGameState;
        JSONNode data = obj.mData;
        // This stays true for every matched case and is cleared only in default. As a result,
        // GVS_UISecond records only states that this switch handled itself.
        Boolean setLastState = true;

        switch (gameState)
        {
            case NordeTia.GameViewState.EGameViewStateChooseHeroInfo:
                // The flag is set before the hero info screen is built.
                gOnMailSeeCardInfo = 1;
                OnShowUISecond_HeroInfo(data);
                break;

            case NordeTia.GameViewState.BTN_EvolveCaiLiao:
                OnShowUISecond_EvolveCaiLiao();
                break;
            case NordeTia.GameViewState.BTN_EvolveCaiLiao_Cancel:
                // Cancel puts every removed material back into cailiaolist, skipping any already
                // there, so no duplicates appear. The removed list is then emptied and the
                // evolution screen is redrawn. For example, cailiaolist {A} with removecailiaolist
                // {A, B} gives {A, B}.
                for (int i = 0; i < removecailiaolist.Count; i++) {
                    if (! cailiaolist.Contains(removecailiaolist[i]))
                    {
                        cailiaolist.Add(removecailiaolist[i]);
                    }
                }
                removecailiaolist.Clear();
                OnShowUISecond_Evolution();
                break;
            case NordeTia.GameViewState.BTN_EvolveCaiLiao_Confirm:
                // Confirm merges the newly picked materials into cailiaolist with the same
                // duplicate check. It then empties the pick list and redraws the evolution screen.
                for (int i = 0; i < newcailiaolist.Count; i++)
                {
                    if (!cailiaolist.Contains(newcailiaolist[i]))
                    {
                        cailiaolist.Add(newcailiaolist[i]);
                    }
                }
                newcailiaolist.Clear();
                OnShowUISecond_Evolution();
                break;

            case NordeTia.GameViewState.BTN_PubType:
                OnShowUISecond_Pub();
                break;
            case NordeTia.GameViewState.BTN_PubHeroList:
                OnShowUISecond_PubHeroList();
                break;
            case NordeTia.GameViewState.BTN_IsFirst:
                // Outside the guide this closes the second layer and queues the home page. During
                // the guide nothing happens, but the state is still recorded as GVS_UISecond.
                if (!gIsInGuide)
                {
                    General_CloseView_UISecond();
                    AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                }
                break;
            case NordeTia.GameViewState.EGameViewStateHomePage:
                ShowUISecond_HomePage();
                break;

            //新手引导类    
            case NordeTia.GameViewState.EGameViewStateGuideChooseHero:
                OnShowUISecond_ChooseCreatHero();
                GuideSetOtherLayerActiveBoxCollider(true);
                break;

            //选择技能英雄
            case NordeTia.GameViewState.EGameViewStateChooseTeamSkillHero:
                isFirstStudy = true;
                isFirstStudynew = true;
                OnShowUISecond_ChooseTeamSkillHero();
                break;
            case NordeTia.GameViewState.EGameViewStateFB:
                OnShowUISencond_Fuben();
                break;

            case  NordeTia.GameViewState.EGameViewStateMercenary:
                OnShowUISecond_Mercenary();
                // Guide section 8 starts only if the server's step for section 8 is still below
                // that section's finish_id, and gGuideStep is 0 or 1. For example, finish_id 5 and
                // server step 2 with gGuideStep 0 sets section 8, step 1. That step is also
                // written back into mGuide_ServerJson, and the first guide step is queued.
                int completeid=guide_json["guide_base"]["8"]["finish_id"].AsInt;
                if(mGuide_ServerJson["8"]["step"].AsInt < completeid ){
                    if(gGuideStep==0||gGuideStep==1){
                         gGuideSection=8;
                         gGuideStep=1;
                        mGuide_ServerJson[gGuideSection.ToString()]["step"].AsInt=1;
                        AddGameState(NordeTia.GameViewState.EGameViewStateGuideFirstStep);
                    }
                    
                }
                break;
            
            case NordeTia.GameViewState.EGameViewStateMercenaryChild:
                ShowUIMain();
                OnShowUISecond_MercenaryChild(data);
                break;    //雇佣兵剧情
                
            case NordeTia.GameViewState.EGameViewStateReward:
                UpdateMenuUser();
                OnShowUISecond_Reward();
                break;    //奖励

            //战斗UI类
            //阵容Copy阵容
            case NordeTia.GameViewState.EGameViewStateLineup:
                if (NordeTia.BattleState.EBattleCopy == mBattleState)
                {
                    // Copy battles use the copy lineup by default. When a mercenary task is active
                    // and its type is one of the listed ones, the mercenary lineup and the other
                    // prepare routine are used instead.
                    bool isCanCopy = true;
                    if (this.gYBTaskIndex != -1) {
                        string tmptype = (string)this.gYongBingTask_json["type"];
                        if (tmptype == "护送" || tmptype == "觉醒" || tmptype == "攻城" || tmptype == "错乱" || tmptype == "夺旗" || tmptype == "支援")
                        {
                            isCanCopy = false;
                        }
                    }
                    if (isCanCopy)
                    {
                        DoBattelCopyLineup();
                        SetLineupOrder();
                        PrepareLinesup();
                    }
                    else {
                        DoBattelYongBingLineup();
                        SetLineupOrder();
                        PrepareHsLinesup();
                    }
                    // Both copy paths close the second layer, reset gBattleStep to 0 and clear
                    // gLoadBattleRes before the battle starts. The friend path below only resets
                    // gBattleStep and leaves the other two as they are.
                    General_CloseView_UISecond();
                    gBattleStep = 0;
                    gLoadBattleRes = false;
                    BtnDown_StartBattle();
                }
                else
                {
                    DoBattleFriendLineup();
                    SetLineupOrder();
                    gBattleStep = 0;
                    BtnDown_StartBattle();
                }
                break;


            //主界面
            case NordeTia.GameViewState.EGameViewStateUpgradeHero:
                // Any open dialog is removed before the upgrade screen opens.
                if(canotGetAttDialog!=null){
                    UnityEngine.Object.Destroy(canotGetAttDialog);
                }
                OnShowUISecond_UpgradeHero();
                break;
            case NordeTia.GameViewState.EGameViewStateLogo:
                OnShowUISencond_Logo();
                break;

            case NordeTia.GameViewState.MainGuidesShow:
                OnShowUISecond_Guides();
                break;

            case NordeTia.GameViewState.EGameViewStateStudyTeamSkill:
                
                OnShowUISencond_StudyTeamSkill();
                int completeid2=guide_json["guide_base"]["7"]["finish_id"].AsInt;
                // Section 7 starts only when gGuideStep is exactly 0, unlike sections 8 and 3,
                // which also accept 1. It uses the same finish_id comparison and write-back.
                if(mGuide_ServerJson["7"]["step"].AsInt < completeid2 && gGuideStep==0){
                    gGuideSection=7;
                    gGuideStep=1;
                    mGuide_ServerJson[gGuideSection.ToString()]["step"].AsInt=1;
                    AddGameState(NordeTia.GameViewState.EGameViewStateGuideFirstStep);
                }
                break;
            case NordeTia.GameViewState.EGameViewStateFriend:
                OnShowUISecond_Friend();
                int completeid3=guide_json["guide_base"]["3"]["finish_id"].AsInt;
                // Section 3 follows the same rule as section 8 (server step below finish_id,
                // gGuideStep 0 or 1).
                if(mGuide_ServerJson["3"]["step"].AsInt < completeid3){
                    if(gGuideStep==0||gGuideStep==1){
                         gGuideSection=3;
                         gGuideStep=1;
                        mGuide_ServerJson[gGuideSection.ToString()]["step"].AsInt=1;
                        AddGameState(NordeTia.GameViewState.EGameViewStateGuideFirstStep);
                        // Along with starting the guide, element 6 of the first friend entry's D
                        // array is zeroed.
                        gMyFriendJson[0]["D"][6].AsInt = 0;
                    }
                }
                break;

            case NordeTia.GameViewState.EGameViewStateAddFriend:
                OnShowUISecond_FriendAdd();
                break;
            
            //好友相关 
            case NordeTia.GameViewState.EGameViewStateFriendHeroList:
                OnShowUISencond_FriendHeroList();
                // While section 1 of the guide is running, opening the friend hero list marks the
                // current guide step as ready to advance.
                if (gIsInGuide && gGuideSection == 1) {
                    GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                }
                break;
            case NordeTia.GameViewState.EGameViewStateFriendTl:
                OnShowUISecond_FriendDetail();
                break;
            
                
            case NordeTia.GameViewState.EGameViewStateRovolute:
                OnShowUISecond_Evolution();
                break;
            case NordeTia.GameViewState.EGameViewStateRovoluteSelectHero:
                OnShowUISecond_RovoluteSelectHero();
                break;
            case NordeTia.GameViewState.EGameViewStateSetting:
                OnShowUISencond_Setting();
                break;
            case NordeTia.GameViewState.EGameViewStateSubScript:
                // The time scale is put back to 1 before the child dungeon screen is shown.
                UnityEngine.Time.timeScale = 1;
                OnShowUISencond_Fuben_Child();
                break;
            
            case NordeTia.GameViewState.EGameViewState_ShowGuides:
                OnShowUISecond_Guides();
                break;
            
	        case NordeTia.GameViewState.EGameViewStateHelp:
		        OnShowUISencond_Help();
		        break;

	        case NordeTia.GameViewState.EGameViewStateStrategyAsset:
		        OnShowUISencond_StrategyAsset();
		        break;
		
	        case NordeTia.GameViewState.EGameViewStateBulletin:
		        OnShowUISencond_Bulletin();
		        break;
		
	        case NordeTia.GameViewState.EGameViewStateStrategyHero:
		        OnShowUISencond_StrategyHero();
		        break;
		
	        case NordeTia.GameViewState.EGameViewStateJiHuoMa:
		        OnShowUISencond_JiHuoMa();
		        break;

            //商城
        	case NordeTia.GameViewState.EGameViewStateShop:
        		// The upgrade background object is destroyed before the mall opens.
        		UnityEngine.Object.Destroy(gobjUpgradeBg);
                OnShowUISecond_Mall(data);
        		break;

        	case NordeTia.GameViewState.EGameViewStateHeroList:
                OnShowUISencond_MyHero();
                int completeid4=guide_json["guide_base"]["2"]["finish_id"].AsInt;
                // Section 2 uses the same finish_id check as the others, but like section 7 it
                // requires gGuideStep to be 0.
                if(mGuide_ServerJson["2"]["step"].AsInt < completeid4 && gGuideStep==0){
                    gGuideSection=2;
                    gGuideStep=1;
                    mGuide_ServerJson[gGuideSection.ToString()]["step"].AsInt=1;
                     AddGameState(NordeTia.GameViewState.EGameViewStateGuideFirstStep);
                }
		        break;
        	
        	case NordeTia.GameViewState.EGameViewStateDiamondAwardInfo:
		        ShowUIMain();
		        OnShowUISencond_ShopDiamond();
		        break;
		
	        case NordeTia.GameViewState.EGameViewStateFriendAwardInfo:
		        ShowUIMain();
		        OnShowUISencond_ShopCash();
                break;

            case NordeTia.GameViewState.EGameViewStateChongZhi:
                OnShowUISencond_ShopChongZhi();//充值
                break;

            case NordeTia.GameViewState.EGameViewStateSellCard:
		        // The main UI is switched on only when it exists. The take-card result and dialog
		        // objects are destroyed after the sell screen is built.
		        if (mUI_Main != null)
			        mUI_Main.SetActive(true);
		        OnShowUISecond_SellHero();//出售卡牌
		        UnityEngine.Object.DestroyObject(GGobjMallTakeCardResult);
		        UnityEngine.Object.DestroyObject(canotGetAttDialog);
		        break;
		    case NordeTia.GameViewState.EGS_ShowSubFuBen:
		        OnShowUISecond_SunFuBen(data);
		        break;
		    case NordeTia.GameViewState.EGS_ShowActIf:
		        // A script value of 0, 1 or 2 selects one of three level-open float texts from
		        // STRINGS_GLUE_JSON. Any other value shows nothing.
		        int showact=data["script"].AsInt;
                if(showact == 0){
		            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_LEVEL15_OPEN"]);
		        }
		        else if(showact ==1){
		        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_LEVEL5_OPEN"]);
		        }
		        else if(showact ==2){
		          GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_LEVEL10_OPEN"]);
		        }

		        break;

            //邮件
            case NordeTia.GameViewState.BTN_Mail:
                OnShowUISecond_Mail();
                break;
            case NordeTia.GameViewState.BTN_MailDetail:
                OnShowUIDialog_MailDetail(data);
                break;
            case NordeTia.GameViewState.BTN_GetMailAttach:
                // The mail_id is turned into a string and sent in a new JSON object with command
                // 12307. No local mail state is changed here.
                JSONClass val_get_detach = new JSONClass();
                val_get_detach.Add("mail_id", "" + (string)data["mail_id"]);
                SendCommand(12307, val_get_detach.ToString(), "");
                break;
            case NordeTia.GameViewState.BTN_MailDel:
			    // This is a linear search of the cached mail list for the matching mail_id, over
			    // mail_num entries. The index stays -1 when no entry matches.
			    int index = -1;
			    for (int i = 0; i < mailList["mail_num"].AsInt; i++)
			    {
				    if (mailList["mail_list"][i]["mail_id"].AsInt == data["mail_id"].AsInt)
				    {
					    index = i;
					    break;
				    }
			    }
			    // A mail that has an attachment and whose read state is not 2 is not deleted; a
			    // float text is shown instead.
			    if (data["is_attachment"].AsInt == 1 && mailList["mail_list"][index]["mail_is_read"].AsInt != 2)
			    {
				    //附件未领取不删除
				    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_DELETE"]));
			    }
			    else
			    {
				    // An unread mail (read state 0) needs confirmation. The ask dialog carries the
				    // serialized payload and, when confirmed, dispatches BTN_MailDelOk.
				    // Already-read mail is deleted at once with command 12302.
				    if (mailList["mail_list"][index]["mail_is_read"].AsInt == 0)
				    {
					    //邮件未读删除需要确认
					    General_AskDlg((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SURE_DELETE"],
						    NordeTia.GameViewState.BTN_MailDelOk, data.ToString());//是否确认删除
				    }
				    else
				    {
					    //	邮件已读
					    JSONClass val_del = new JSONClass();
					    val_del.Add("mail_id", data["mail_id"]);
					    SendCommand(12302, val_del.ToString(), "");
				    }
			    }
			    break;
            case NordeTia.GameViewState.BTN_MailDelOk:
			    // A confirmed delete sends the same 12302 command and mail_id payload as the
			    // direct delete path.
			    JSONClass val_del_ok = new JSONClass();
			    val_del_ok.Add("mail_id", data["mail_id"]);
			    SendCommand(12302, val_del_ok.ToString(), "");
			    break;


            //oCanotGetAttDialog
            case NordeTia.GameViewState.BTN_ColseCanotGetAttDialog:
                // The dialog layer is closed first, then the dialog object itself is destroyed.
                General_CloseView_UIDialog();
                UnityEngine.Object.Destroy(canotGetAttDialog);
                break;
                
            //签到界面
            case NordeTia.GameViewState.BTN_SignList:
                OnShowUISecond_SignList(data);
                break;
            case NordeTia.GameViewState.BTN_KillApplication:
			    // This ends the application outright. The state is still recorded before the quit
			    // takes effect.
			    Application.Quit();
			    break;



            default:
                // Unmatched states leave GVS_UISecond untouched and go to the dialog dispatcher.
                setLastState = false;
                Switch_OnShow_UIDialog(obj);
                break;
        }

        // The last second-layer state is stored only after its case has run.
        if (setLastState)
            GVS_UISecond = gameState;
    }

    //
    // Switch eGameState：OnShow_UIDialog
    //
    private void Switch_OnShow_UIDialog(GameStateObj obj)
    {
        NordeTia.GameViewState gameState = (NordeTia.GameViewState)obj.mGameState;
        JSONNode data = obj.mData;
        // As in the second-layer dispatcher, mGameViewState_UIDialog is updated only for states
        // handled here.
        Boolean setLastState = true;

        switch (gameState)
        {
            //重连提示
            case NordeTia.GameViewState.EGameViewState_Reconnect:
                OnShowUIDialog_Reconnect();
                break;
            case NordeTia.GameViewState.EGameViewState_Developing:
        	    OnShowUIDialog_Developing();
        		break;
        	case NordeTia.GameViewState.EGameViewState_SeverList:
                OnShowUIDialog_SeverList();
        		break;
            case NordeTia.GameViewState.EGameViewStateAddFriendInfo:
		        OnShowUIDialog_BattleAddFriend();
		        break;

            case NordeTia.GameViewState.EGameViewStateAddFriendPoint:
                OnShowUIDialog_AddFriendPoint();
                break;
            case NordeTia.GameViewState.EGameViewState_FuBenLastPass:
        		OnShowUIDialog_BattleFuBenPass();
        		break;

        	case NordeTia.GameViewState.EGameViewState_ShowAccounts:
                OnShowUIDialog_Accounts();
		        break;
        
	        case NordeTia.GameViewState.ShowDlgUI_SellHero_4star_Comfirm:
		        OnShowDlg_SellHero_4Star_Comfirm();
		        break;

            //道具来源查看
            case NordeTia.GameViewState.EGameViewStateHeroDropList:
                OnShowUIDialog_Hero_DropList();
                break;
            case NordeTia.GameViewState.EGameViewStateEquipmentDropList:
                // The item index from the payload is stored in gItemId before the drop-list dialog
                // opens.
                gItemId = data["index"].AsInt;
                OnShowUIDialog_Equipment_DropList();
                break;
             case NordeTia.GameViewState.LoadingShow:
                OnShowDialog_Loading();
                break;
            case NordeTia.GameViewState.MallItemCheck_Show:
                OnShowDialog_MallItemCheck(data);
                break;
            case NordeTia.GameViewState.MallGiftBagCheck_Show:
                OnShowDialog_MallGiftBagCheck(data);
                break;
            case NordeTia.GameViewState.MallWeekScoreInfoShow:
                OnShowDialog_MallWeedScoreInfoShow();
                break;
            case NordeTia.GameViewState.EGameViewState_KickOut:
                OnShowDialog_KillApplication();
                break;
            case NordeTia.GameViewState.EGameViewState_BagFull:
        		OnShowDialog_BagFull();
        		break;
            case NordeTia.GameViewState.MallMoonCardCheck_Show:
                OnShowDialog_MallMoonCardInfo(data);
                break;
            // Confirming PVP closes the dialog and queues the lineup state. That state comes back
            // through the second-layer dispatcher.
            case NordeTia.GameViewState.BTN_Pvp_Ok:
                General_CloseView_UIDialog();
                AddGameState(NordeTia.GameViewState.EGameViewStateLineup);
                break;
            default:
                setLastState = false;
                // States the dialog layer does not handle go on to the third-layer dispatcher.
                Switch_OnShow_UIThrid(obj);
                break;
        }

        if (setLastState)
            mGameViewState_UIDialog = gameState;
    }

    //
    // Switch eGameState：OnShow_UIThrid
    //
    private void Switch_OnShow_UIThrid(GameStateObj obj)
    {
        NordeTia.GameViewState gameState = (NordeTia.GameViewState)obj.mGameState;
        JSONNode data = obj.mData;
        // Only a matched case here updates mGameViewState_UIThrid.
        Boolean setLastState = true;

        switch (gameState)
        {
            case NordeTia.GameViewState.EGameViewStateStrategyHeroInfo:
		        OnShowUIThird_StrategyHeroInfo(data);
		        break;
            case NordeTia.GameViewState.EGameViewStateHero:
                OnShowUIThird_HeroInfo();
                break;
            case NordeTia.GameViewState.BTN_CaiLiaoHaveNotHeroInfo:
                OnShowUIThird_CaiLiaoHaveNotHeroInfo();
                break;
            //签到界面
            case NordeTia.GameViewState.BTN_SignGetReWard:
	            // The reward item's name is stored under its sign_type. The matching child under
	            // reward_content/uigrid is found, and its box collider is disabled so it takes no
	            // more taps. Then the sign request is sent with command 12710.
	            string name = (string)data["name"];
	            gSignRewardItemName.Add(data["sign_type"].AsInt,name);
	            GameObject objreward = GTools.GetGameObjectInChildByPathSimple(mUI_Second,
	                "reward_content/uigrid/" + name);
	            if (objreward != null)
	            {
		            gkUtility.ActiveBoxCollider(objreward, false);
	            }
	            JSONClass req_sign = new JSONClass();
	            req_sign.Add("sign_type", data["sign_type"]);
                SendCommand(12710, req_sign.ToString(), "");
                break;

            case NordeTia.GameViewState.BTN_SignCardInfo:
                OnShowDialog_SignCardInfo(data);
                break;

            default:
                // This is the end of the chain. A state no dispatcher handled is dropped, and no
                // last-state field changes.
                setLastState = false;
                break;
        }

        if (setLastState)
            mGameViewState_UIThrid = gameState;
    }
    
    private IEnumerator coWaitShowUISecond_Mail() {
        // WaitForSeconds follows Time.timeScale, so the one-second wait stretches or shrinks with
        // the time scale.
        yield return new WaitForSeconds(1f);
        OnShowUISecond_Mail();
    }

    //非玩家点击手指点击动画
    private IEnumerator coPlayAni_lock(int f1) {
        // Both the hero item and its locking child are looked up under the third-layer UI. The
        // locking child is used only in the lock branch.
        GameObject heroItem = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"hero_3ditem/heroitem");
        GameObject locking =GTools.GetGameObjectInChildByPathSimple(heroItem,"locking");

        GameObject gobjBoxCollider = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"btn_hero_protected");
        // The protect button's collider is disabled while the effect plays and re-enabled when the
        // effect is removed.
        gkUtility.ActiveBoxCollider(gobjBoxCollider, false);
        // When f1 is 1, the lock effect is played and the locking marker is shown. When f1 is 0,
        // the unlock effect is played.
        if (f1 == 1) {

            //英雄位上锁特效
            GameObject mlock = GTools.AddNGUIChild(heroItem, "Mt/Effect/new/lock");
            // The position is set both before and after the layer change; the effect is moved to
            // the 3DUIThrid layer and scaled up.
            mlock.transform.localPosition = new Vector3(0f, 35f, 0f);
            GTools.ChangeLayersRecursively(mlock, "3DUIThrid");
            mlock.transform.localPosition = new Vector3(0f, 35f, 0f);
            mlock.transform.localScale = new Vector3(225, 225, 200f);
            float stime = 0;
            // Time.deltaTime is added once per frame until the total reaches 1.5 seconds. This is
            // the effect's display time.
            while (stime < 1.5f) {
                stime += Time.deltaTime;
                yield return 0;
            }
            // After the wait, the collider comes back, the lock effect is destroyed, and the
            // locking marker is shown if it was found.
            if (stime > 1.5f) {
                gkUtility.ActiveBoxCollider(gobjBoxCollider, true);
                UnityEngine.Object.Destroy(mlock);
                if (locking != null)
                {
                    NGUITools.SetActive(locking,true);
                }
            }
        }
        if (f1 == 0) {


            //英雄位解锁特效
            GameObject munlock = GTools.AddNGUIChild(heroItem, "Mt/Effect/new/unlock");
            munlock.transform.localPosition = new Vector3(0f, 35f, 0f);
            GTools.ChangeLayersRecursively(munlock, "3DUIThrid");
            munlock.transform.localPosition = new Vector3(0f, 35f, 0f);
            munlock.transform.localScale = new Vector3(225, 225, 200f);

            // The unlock branch uses the same 1.5-second frame loop. It does not change the
            // locking marker.
            float stime = 0;
            while (stime < 1.5f) {
                stime += Time.deltaTime;
                yield return 0;
            }
            // Afterwards, the collider is re-enabled and the unlock effect is destroyed.
            if (stime > 1.5f) {
                gkUtility.ActiveBoxCollider(gobjBoxCollider, true);
                UnityEngine.Object.Destroy(munlock);
            }
        }
    }
}
