/*
 * Turns each button press into its effect in the game. Switch_ButtonDown takes the button id from
 * a GameStateObj and the JSON payload the button carries, then either sets shared fields of the
 * partial GameViewMt class, pushes a view state through AddGameState, opens or closes dialog
 * layers, or builds a JSON request and hands it to SendCommand with a numeric command id. Many
 * branches first set selection fields such as heroinfoindex, iFriendHero or bIsHideProtected and
 * only then push a state, so the view that opens can read them. Guide checks on gIsInGuide,
 * gGuideSection and gGuideStep block, skip or extend several branches. Any id that no case matches
 * falls through to Switch_OnShow_UISecond.
 */
using System;
using SimpleJSON;
using UnityEngine;

public partial class GameViewMt : MonoBehaviour
{
    /// <summary>
    /// Entry point for every button press. It handles one GameStateObj per call and keeps no local
    /// state between calls, so anything that must last, such as chosen heroes, the friend in focus
    /// or a buy count, is written to class fields. Several branches end with a return instead of
    /// break, which leaves the whole method at once.
    /// </summary>
    public void Switch_ButtonDown(GameStateObj obj)
    {
        // Button ids and view states come from the same GameViewState enum. This is why the
        // default branch can hand any id that is not a button on to the second-layer show handler.
        NordeTia.GameViewState viewState = (NordeTia.GameViewState)obj.mGameState;
        // The payload holds whatever JSON the button was registered with. Each branch reads only
        // the keys it needs, for example "i", "index", "hero_id" or "areaid".
        JSONNode data = obj.mData;
        switch (viewState)
        {
            case NordeTia.GameViewState.BTN_UpgradeChoosedHeroEatenOk :
                {
                    // Merges the pending picks in mutiChooseIndexAdd into the committed list
                    // mutiChooseIndex and skips ids that are already there, so the same hero is
                    // never added twice. Example: committed {3,7} plus pending {7,9} gives
                    // {3,7,9}.
                    for (int i = 0; i < mutiChooseIndexAdd.Count; i++)
                    {
                        if (!mutiChooseIndex.Contains(mutiChooseIndexAdd[i]))
                        {
                            mutiChooseIndex.Add(mutiChooseIndexAdd[i]);
                        }
                    }
                    // The pending list is emptied after the merge. Without this, the next confirm
                    // would merge the same picks again.
                    mutiChooseIndexAdd.Clear();
                    // Position 0 of eat_json holds the hero being upgraded, and the later
                    // positions hold the heroes to be eaten. The target id is saved here because
                    // the array is rebuilt on the next line.
                    int nEatID = eat_json[0].AsInt;
                    eat_json = JSONNode.Parse("[]");
                    // The target is re-added first, so it stays at position 0 after the rebuild.
                    eat_json.Add("" + nEatID);
                    // The outer loop walks gHeroIfList and the inner loop walks the chosen ids, so
                    // eaten ids are appended in list order, not in the order they were chosen. A
                    // chosen id that is not in gHeroIfList is dropped. Example: target 5,
                    // gHeroIfList [9,3,7], chosen {3,7,9} gives eat_json ["5","9","3","7"].
                    for (int m = 0; m < gHeroIfList.Count; m++)
                    {
                        for (int j = 0; j < mutiChooseIndex.Count; j++)
                        {
                            if ((int)mutiChooseIndex[j] == (int)gHeroIfList[m])
                            {
                                eat_json.Add("" + (int)gHeroIfList[m]);
                            }
                        }
                    }
                    // The upgrade view is entered again with the rebuilt eat_json.
                    AddGameState(NordeTia.GameViewState.EGameViewStateUpgradeHero);
                }
                break;
            case NordeTia.GameViewState.BTN_Equipment_DropList :
                // The payload is passed on unchanged as the state data for the equipment drop
                // list.
                AddGameState(NordeTia.GameViewState.EGameViewStateEquipmentDropList, data);
                break;
            case NordeTia.GameViewState.BIT_Hero_DropList :
                // The hero id is stored in gHeroInfoID before the state is pushed, so the drop
                // list view can read it.
                gHeroInfoID = data["hero_id"].AsInt;
                AddGameState(NordeTia.GameViewState.EGameViewStateHeroDropList);
                break;
            case NordeTia.GameViewState.EGS_SubFuBenClick:
                OnSubFBClick(data);
                break;
            case NordeTia.GameViewState.BTN_Hero_DropToFuben :
                BtnDown_Hero_DropToFuben(data);
                break;
            case NordeTia.GameViewState.BTN_Reconnect_NO :
                // Declining to reconnect ends the application.
                Application.Quit();
                break;
            case NordeTia.GameViewState.BTN_Reconnect_OK :
                BtnDown_Reconnect();
                break;
            case NordeTia.GameViewState.BTN_MyHeroInfo :
                {
                    int cid = data["hero_id"].AsInt; //英雄的servers ID
                    // Here heroinfoindex is taken straight from the payload. The search branches
                    // below instead map a list position through gHeroIfList.
                    heroinfoindex = data["heroinfoindex"].AsInt;
                    iFriendHero = 0;
                    // This branch leaves bIsHideProtected false. Most search branches set it true.
                    bIsHideProtected = false;
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                }
                break;
            case NordeTia.GameViewState.BTN_CaiLiaoHaveNot :
                AddGameState(NordeTia.GameViewState.BTN_CaiLiaoHaveNotHeroInfo);
                break;
            case NordeTia.GameViewState.BTN_SelectHeroSearch :
                {
                    iFriendHero = 0;
                    bIsHideProtected = true;
                    // data["i"] is a position in gHeroIfList, and heroinfoindex receives the hero
                    // id at that position. Example: i = 2 with gHeroIfList [11,25,40] gives 40. A
                    // position outside the list throws when the list is indexed.
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_ChooseHeroEatenSearch :
                {
                    // Same field settings as BTN_SelectHeroSearch: own-hero mode (iFriendHero 0),
                    // protected control hidden, hero id looked up through gHeroIfList.
                    iFriendHero = 0;
                    bIsHideProtected = true;
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.MallMoonCardCheck_Back :
                General_CloseView_Thrid();
                break;
            case NordeTia.GameViewState.BTN_SelectTeamLeaderSearch :
                {
                    // The team leader search, team search and team skill search branches below set
                    // the same three fields the same way before opening the hero view.
                    iFriendHero = 0;
                    bIsHideProtected = true;
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_SelectTeamSearch :
                {
                    iFriendHero = 0;
                    bIsHideProtected = true;
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                }
                break;
            case NordeTia.GameViewState.BTN_SelectTeamSkillHeroSearch :
                {
                    iFriendHero = 0;
                    bIsHideProtected = true;
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                }
                break;
            case NordeTia.GameViewState.BTN_SellMyHeroSearch :
                {
                    iFriendHero = 0;
                    bIsHideProtected = false;
                    // This is the only search branch that sets bIsSellHeroInfo, which marks that
                    // the hero view was opened from the sell list.
                    bIsSellHeroInfo = true;
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_FreindSearch :
                {
                    // iFriendHero 2 opens the hero view in the mode used for the friend list. The
                    // hero id still comes through gHeroIfList.
                    iFriendHero = 2;
                    heroinfoindex = (int)gHeroIfList[data["i"].AsInt];
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_AddFreindSearch :
                {
                    iFriendHero = 5;
                    // In the add-friend search, the payload "index" is stored as is and not mapped
                    // through gHeroIfList.
                    heroinfoindex = data["index"].AsInt;
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_RovoluteSelectHeroSearch :
                {
                    iFriendHero = 3;
                    // The hero id at payload position "index" is used as a string key into
                    // v2_cardlist_json to build CardData. The same id and the card's asset index
                    // are stored in the evolution fields that the hero view reads in mode 3.
                    CardData card = new CardData(v2_cardlist_json["" + (int)gHeroIfList[data["index"].AsInt]]);
                    int_grovoluteheroid = (int)gHeroIfList[data["index"].AsInt];
                    grovoluteassetindex = card.cardassetindex;
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_AfterRovoluteSelectHeroSearch :
                {
                    iFriendHero = 3;
                    // Uses oldgrovoluteheroid, the evolution hero chosen earlier, instead of a
                    // payload position. UpdateMenuUser_Leadership runs before the view opens.
                    CardData card = new CardData(v2_cardlist_json["" + oldgrovoluteheroid]);
                    int_grovoluteheroid = oldgrovoluteheroid;
                    grovoluteassetindex = card.cardassetindex;
                    UpdateMenuUser_Leadership();
                    AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                    break;
                }
            case NordeTia.GameViewState.BTN_StateHeroBack : //英雄信息 返回按钮
                General_CloseView_Thrid();
                break;
            case NordeTia.GameViewState.BTN_StateChooseHeroBack :
                // Closes the second layer, then shows the third layer again if it still exists, so
                // the view underneath comes back.
                General_CloseView_UISecond();
                if (mUI_Thrid != null)
                {
                    mUI_Thrid.SetActive(true);
                }
                break;
            case NordeTia.GameViewState.BTN_SignHeroBack :
                General_CloseView_Thrid();
                // Closing the sign hero view shows mUI_Second again directly. Unlike the branch
                // above, there is no null check here.
                mUI_Second.SetActive(true);
                break;
            case NordeTia.GameViewState.BTN_SellHeroInfoBack :
            {
                // Checks whether the hero's protected flag changed while its info was open. If
                // isprotected still matches the card's cardprotected, the third layer closes and
                // the sell list in the second layer is shown again with its colliders turned back
                // on. If it differs, the sell card state is entered again instead.
                CardData json = new CardData(v2_cardlist_json["" + (int)heroinfoindex]);
                if (this.isprotected == json.cardprotected)
                {
                    General_CloseView_Thrid();
                    gkUtility.ActiveBoxCollider(this.mUI_Second, true);
                    this.mUI_Second.SetActive(true);
                }
                else
                {
                    General_CloseView_Thrid();
                    AddGameState(NordeTia.GameViewState.EGameViewStateSellCard);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_EvolvechoBack :
                // Backing out of the evolve choice goes back into the evolution state.
                AddGameState(NordeTia.GameViewState.EGameViewStateRovolute);
                break;
                //英雄信息 英雄编队返回按钮
            case NordeTia.GameViewState.BTN_LineupBack :
                ShowUIMain();
                // Offline (isUseNet false), the view state is written directly to gameViewState
                // without AddGameState. Online, a friend battle sends the lineup order from
                // record_json with command 23 under key "V". Any other battle state pushes the
                // friend Tl state.
                if (!isUseNet)
                {
                    gameViewState = NordeTia.GameViewState.EGameViewStateFriendHeroList;
                }
                else
                {
                    if (mBattleState == NordeTia.BattleState.EBattleFriend)
                    {
                        JSONNode data101 = new JSONClass();
                        data101.Add("ID", "" + userID);
                        data101.Add("V", record_json["lineuporder"]);
                        SendCommand(23, data101.ToString());
                    }
                    else
                    {
                        AddGameState(NordeTia.GameViewState.EGameViewStateFriendTl);
                    }
                }
                break;
                //抽卡商城
                //请求抽卡
            case NordeTia.GameViewState.BTN_TakeCardStart :
                // The draw and mall buttons below pass their payload unchanged to their Mall*
                // handlers, which hold the logic.
                MallTakeCard_Start(data);
                break;
                //抽卡确认按钮控制
            case NordeTia.GameViewState.BTN_TakeCardComfirm :
                MallTakeCard_Comfirm(data);
                break;
                //购买月卡按钮开始点击
            case NordeTia.GameViewState.MallMoonCardBuy_Start :
                MallMoonCardBuy_Start(data);
                break;
                //购买月卡按钮确认点击
            case NordeTia.GameViewState.MallMoonCardBuy_Comfirm :
                MallMoonCardBuy_Comfirm(data);
                break;
                //点击购买礼包按钮
            case NordeTia.GameViewState.MallGiftBagBuy_Start :
                MallGiftBagBuy_Start(data);
                break;
                //礼包确定关闭窗口
            case NordeTia.GameViewState.MallGiftBagBuy_Comfirm :
                MallGiftBagBuy_Comfirm(data);
                break;
                //点击vip礼包
            case NordeTia.GameViewState.MallVIPGiftBagBuy_Start :
                MallVIPGiftBagBuy_Start(data);
                break;
                //vip礼包确定购买
            case NordeTia.GameViewState.MallVIPGiftBagBuy_Comfirm :
                MallVIPGiftBagBuy_Comfirm(data);
                break;
            case NordeTia.GameViewState.MallGiftBagItemCheck_Start :
                MallGiftBagItemCheck_Start(data);
                break;
                //购买使用确定并关闭
            case NordeTia.GameViewState.MallPropUseBuy_Comfirm :
                MallPropBuyUse_Comfirm(data);
                break;
            case NordeTia.GameViewState.MallWeekScoreRewardGet_Start :
                MallWeekScoreRewadGetStart();
                break;
            case NordeTia.GameViewState.MallRechargeStart :
                // Starts payment through the SDK. The SDK's own uid is passed as the user, with
                // null as the second argument.
                xinyousdkfunction.StartPay(xinyousdkfunction.GetUid(), null);
                break;
            case NordeTia.GameViewState.MallRechargeBack :
                MallRechargeBack();
                break;
            case NordeTia.GameViewState.MallTakeCardResultOk :
                // Destroys the draw result object and shows the main UI. During the guide the home
                // page is pushed instead of turning the second layer back on.
                UnityEngine.Object.DestroyObject(this.GGobjMallTakeCardResult);
                ShowUIMain();
                if(this.gIsInGuide)
                {
                    AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                }
                else
                {
                    General_SetUISecondActive(true);
                }
                break;
            case NordeTia.GameViewState.MallPressTestDown :
                Debug.LogError("aaaaaa");
                break;
            case NordeTia.GameViewState.MallPressTestUp :
                Debug.LogError("bbbbb");
                break;
            case NordeTia.GameViewState.MallGiftShowDesc :
                // Show and close of the gift description are separate button ids. Only show passes
                // the payload.
                MallGiftBagShowDesc(data);
                break; 
            case NordeTia.GameViewState.MallGiftCloseDesc :
                MallGiftBagCloseDesc();
                break;
            case NordeTia.GameViewState.MallMoonCardRewardGetStart :
                MallMooncardGetRewardStart();
                break;
            case NordeTia.GameViewState.MallMoonCardUseComfirmReplace :
                MallPropUseMoonCard_Comfirm(data);
                break;
            case NordeTia.GameViewState.MallTakeCardComfirm :
                MallTakeCardComfirm(data);
                break;
            case NordeTia.GameViewState.MallTiLiConfirm :
                BTN_MallTiLiConfirm(data);
                break;
            case NordeTia.GameViewState.MallTakeCardCancel :
                // Cancelling a draw only closes the dialog layer and changes no selection state.
                General_CloseView_UIDialog();
                break;
            case NordeTia.GameViewState.MallTakeCardResultHeroInfoBack :
                // Leaving hero info that was opened from a draw result hides the second layer and
                // shows the kept GGobjMallTakeCardResult again. That object is destroyed only by
                // MallTakeCardResultOk or BTN_MenuUpgrade.
                General_CloseView_Thrid();
                General_SetUISecondActive(false);
                GGobjMallTakeCardResult.SetActive(true);
                break;
            //抽卡结构中单抽英雄信息
            case NordeTia.GameViewState.BTN_HeroAwardResultOne :
            {
                // During guide section 1 the tap is ignored and no hero view opens.
                if (this.gIsInGuide && this.gGuideSection == 1)
                {
                    break;
                }
                // A single draw has one result, so index 0 is used. iFriendHero 6 is the mode for
                // viewing draw results.
                this.heroinfoindex = 0;
                this.iFriendHero = 6;
                this.AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                break;
            }
            //抽卡结构中10连抽英雄信息
            case NordeTia.GameViewState.BTN_HeroAwardResultTen :
            {
                if (this.gIsInGuide && this.gGuideSection == 1)
                {
                    break;
                }
                // For ten draws, the payload "i" picks which of the results is shown, in the same
                // mode 6.
                this.heroinfoindex = data["i"].AsInt;
                this.iFriendHero = 6;
                this.AddGameState(NordeTia.GameViewState.EGameViewStateHero);
                break;
            }
            //点击英雄升级进行判断
            case NordeTia.GameViewState.BTN_UpgradeHero :
            {
                // In guide section 1 the guide finger fades and the hint is hidden before the
                // selection is checked, whatever the check finds.
                if (this.gIsInGuide && this.gGuideSection == 1)
                {
                    this.gIsFingerFade = true;
                    if (this.mUiGuideHint != null)
                    {
                        NGUITools.SetActive(this.mUiGuideHint, false);
                    }
                }
                // A valid upgrade needs 1 to 8 eaten heroes. With 0 or more than 8, one of two
                // uitext messages is shown, chosen by isHaveGpgradeHero, and nothing is upgraded.
                if ((this.mutiChooseIndex.Count == 0) || (this.mutiChooseIndex.Count > 8))
                {
                    if (this.isHaveGpgradeHero)
                    {
                        base.StartCoroutine(this.coShowText((string) const_json["uitext"][0xa6]));
                    }
                    else
                    {
                        base.StartCoroutine(this.coShowText((string) const_json["uitext"][0xa5]));
                    }
                }
                else
                {
                    // Scans positions 1 up to eat_json.Count - 1 in mCardList, matching the eaten
                    // positions of eat_json, where position 0 is the target. Any card with nstar
                    // of 4 or more sets the flag. Example: eat_json with 3 entries checks
                    // mCardList[1] and mCardList[2].
                    bool isEatStar4 = false;
                    for (int i = 1; i < this.eat_json.Count; i++)
                    {
                        if (this.mCardList[i].nstar >= 4)
                        {
                            isEatStar4 = true;
                        }
                    }
                    // Outside the guide, eating a hero of 4 stars or more first needs confirmation
                    // in a dialog. In the guide, or with no such hero, the flow goes straight to
                    // CheckHeroMaxAndUpgrade.
                    if (isEatStar4 && !this.gIsInGuide)
                    {
                        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_nguieatherodlg"))
                        {
                            // Fills the dialog's button, title and body labels from string keys,
                            // then wires btn_ok and btn_no to local action ids.
                            this.SetUILabel(this.mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                            this.SetUILabel(this.mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                            this.SetUILabel(this.mUI_Dialog, "ui_title/txt", "GLOBAL_LABEL_EAT_HERO_YON");
                            this.SetUILabel(this.mUI_Dialog, "txt", "GLOBAL_TIP_EAT_HERO");
                            GameObject btn_ok = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "btn_ok");
                            GTools.AddBtnAction(btn_ok, EBtnType.BTN_TYPE_LOCAL, 200230, null);
                            GameObject btn_no = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "btn_no");
                            GTools.AddBtnAction(btn_no, EBtnType.BTN_TYPE_LOCAL, 200231, null);
                        }
                    }
                    else
                    {
                        this.CheckHeroMaxAndUpgrade();
                    }
                }
                break;
            }
            //抽卡结果界面选择获得英雄然后确定
            case NordeTia.GameViewState.EMallTakeCardRewardComfirm :
            {
                this.General_CloseView_UIDialog();
                // Closing the reward confirmation makes the second layer active again.
                this.General_SetUISecondActive(true);
                break;
            }
            //进入选择组队长界面
            case NordeTia.GameViewState.BIT_Main_SelectTeamLeader :
            {
                this.OnShowUISencond_SelectTeamLeader();
                if (this.gIsInGuide && this.gGuideSection == 1)
                {
                    // Opening leader selection in guide section 1 marks the current guide step
                    // ready to advance.
                    this.GetGuideInfo(1, this.gGuideStep).is_readytonext = 1;
                }
                break;
            }
            //进入选择组队成员界面
            case NordeTia.GameViewState.BIT_Main_SelectTeamMember :
            {
                this.OnShowUISencond_SelectTeamMember();
                break;
            }
            //英雄升级选择成功并且为存在四星以上吃掉
            case NordeTia.GameViewState.BTN_NguiEatheroDlgOk :
            {
                this.General_CloseView_UIDialog();
                // Confirming the 4-star warning goes on with the same CheckHeroMaxAndUpgrade used
                // when no warning is needed. The No branch below only closes the dialog and keeps
                // the selection.
                this.CheckHeroMaxAndUpgrade();
                break;
            }
            //不吃掉继续判断是否为满级
            case NordeTia.GameViewState.BTN_NguiEatheroDlgNo :
            {
                this.General_CloseView_UIDialog();
                break;
            }
            //如果存在满级英雄直接升级
            case NordeTia.GameViewState.BTN_NguimaxlevelDlgOk :
            {
                this.General_CloseView_UIDialog();
                // Confirming the max-level dialog skips any further checks and runs ToUpgradeExe
                // directly.
                this.ToUpgradeExe();
                break;
            }
            //再升级英雄的时候选择替代升级
            case NordeTia.GameViewState.BTN_NguimaxlevelDlgNo :
            {
                this.General_CloseView_UIDialog();
                break;
            }
            //进行交换英雄
            case NordeTia.GameViewState.BTN_NguimaxallDlgOk :
            {
                this.General_CloseView_UIDialog();
                break;
            }
            //返回选择英雄
            case NordeTia.GameViewState.BTN_NguimaxallDlgNo :
                this.General_CloseView_UIDialog();
                break;
            case NordeTia.GameViewState.BTN_StudyTeamSkill :
            {
                JSONNode json_data = data;
                // The payload "i" is the list position of the team skill that was tapped.
                this.NguiListViewChangedTeamSkill(json_data["i"].AsInt);
                break;
            }
            case NordeTia.GameViewState.BTN_StartBattle :
            {
                this.BtnDown_StartBattle();
                break;
            }
            case NordeTia.GameViewState.BTN_FB_Friend :
            {
                this.OnFBFrindClick(data);
                break;
            }
            case NordeTia.GameViewState.BIT_Battle_ReliveSure :
            {
                // Sends the revive request with the current gReliveCount as "V".
                JSONNode send1 = new JSONClass();
                send1.Add("ID", "" + this.userID);
                send1.Add("V", "" + this.gReliveCount);
                this.SendCommand(0x16, send1.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BIT_Battle_ReliveCancel:
            {
                // Cancelling a revive shows the reborn marker again on six lineup slots. Slot n+1
                // holds the child "reborn"+n, for example lineup_member1/reborn0. Only the last
                // lookup is null-checked, so "down" and every lineup_member child must exist.
                for (int i = 0; i < 6; i++)
                {

                    Transform trans = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (i + 1)).FindChild("reborn" + i);
                    if (trans != null)
                    {
                        gkUtility.ActiveGameObject(trans.gameObject, true);
                    }
                }
                // gCanDrop is set back to true before the dialog closes, so dropping works again.
                this.gCanDrop = true;
                this.General_CloseView_UIDialog();
            }
            break;
            case NordeTia.GameViewState.BIT_Battle_AniSpeed :
            {
                this.BtnDown_Battle_AniSpeed(data);
                break;
            }
            case NordeTia.GameViewState.BIT_Battle_Auto :
            {
                this.BtnDown_Battle_Auto();
                break;
            }
            case NordeTia.GameViewState.BIT_Battle_Camera :
            {
                base.StartCoroutine(this.coBattleCamera());
                break;
            }
            case NordeTia.GameViewState.MallPropUseBuy_Start :
            {
                this.MallPropUseBuy_Start(data);
                break;
            }
                //重置组队技能
            case NordeTia.GameViewState.BIT_StudySkill_Reset :
            {
                // isFirstStudy is set before the reset request is sent, for the response handling
                // that follows.
                this.isFirstStudy = true;
                JSONNode json = new JSONClass();
                json.Add("ID", "" + this.userID);
                this.SendCommand(0x21, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BIT_StudySkill_Sure :
            {
                this.isFirstStudy = true;
                this.isFirstStudynew = true;
                // Colliders on the main and second layers are turned off while the TeamerSkill
                // coroutine runs, then the study request is sent with the chosen studyteamheroid
                // as "HI".
                gkUtility.ActiveBoxCollider(this.mUI_Main, false);
                gkUtility.ActiveBoxCollider(this.mUI_Second, false);
                base.StartCoroutine(this.TeamerSkill());
                JSONNode json = new JSONClass();
                json.Add("ID", "" + this.userID);
                json.Add("HI", "" + this.studyteamheroid);
                this.SendCommand(0x22, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_NGUICancel :
            {
                // Leaving the upgrade screen shows the menu buttons again, destroys the upgrade
                // background, and clears the chosen list and eat_json, so the next upgrade starts
                // empty.
                this.mUI_Main.transform.FindChild("ui_menu_btns").gameObject.SetActive(true);
                UnityEngine.Object.Destroy(this.gobjUpgradeBg);
                this.mutiChooseIndex.Clear();
                this.eat_json = JSONNode.Parse("[]");
                this.AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                break;
            }
            case NordeTia.GameViewState.BTN_UpgradeChoosedHero :
            {
                // The payload "i" is the list position of the hero being picked for eating.
                this.NGuiListViewChangedUpgradeHeroChooseEat(data["i"].AsInt);
                break;
            }
            case NordeTia.GameViewState.BTN_SelectTeamLeader :
            {
                this.NguiListViewChangedTeamLeader(data["i"].AsInt);
                break;
            }
            case NordeTia.GameViewState.BTN_UpgradeChoosedHeroEaten :
            {
                // isGradeLevelHint is reset each time a choose screen opens. The choose-hero
                // branch also resets IsUpgradeSkill to 0.
                this.isGradeLevelHint = false;
                this.OnShowUISecond_UpgradeChooseHeroEaten();
                break;
            }
            case NordeTia.GameViewState.BTN_UpgradeChooseHero :
            {
                this.isGradeLevelHint = false;
                this.IsUpgradeSkill = 0;
                this.OnShowUISecond_UpgradeChooseHero();
                break;
            }
            case NordeTia.GameViewState.BTN_BattleafOk :
            {
                // isBattleAddFriend true marks an add-friend request made from the battle result.
                // BTN_MenuFindFriendAccont sets it false for the manual path. The friend id comes
                // from gBattleData["FH"]["ID"].
                this.isBattleAddFriend = true;
                JSONNode json = new JSONClass();
                json.Add("ID", "" + this.userID);
                json.Add("IN", this.gBattleData["FH"]["ID"]);
                this.SendCommand(14, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_BattleafNo :
            {
                // Declining the battle friend request resumes the script state.
                this.AddGameState(NordeTia.GameViewState.EGameViewStateSubScript);
                break;
            }
            case NordeTia.GameViewState.BTN_CloseContent :
            {
                // The dialog is closed only if one is open. The home page is pushed either way.
                if (this.mUI_Dialog != null)
                {
                    this.General_CloseView_UIDialog();
                }
                this.AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                break;
            }
            case NordeTia.GameViewState.BTN_BtnfriendptrOk :
            {
                // During guide section 1 the home page is opened and the guide step marked ready
                // at guide step 50. Otherwise the script state is resumed.
                if (this.gIsInGuide && this.gGuideSection == 1 && this.gGuideStep == 50)
                {
                    this.ShowUIMain();
                    this.AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                    GetGuideInfo(1, 50).is_readytonext = 1;
                }
                else
                {
                    // Outside that single guide step, confirming the friend point goes back to the
                    // script state.
                    this.AddGameState(NordeTia.GameViewState.EGameViewStateSubScript);
                }
                break;
            }
            //玩家售卖英雄
            case NordeTia.GameViewState.BTN_SellMyHero_Start :
            {
                this.SellMyHeroStart();
                break;
            }
                //关闭UIDialog窗口
            case NordeTia.GameViewState.BTN_CloseUIDialog:
                // Closing the mail dialog uses the same close as a normal dialog.
                General_CloseView_UIDialog();
                break;
            case NordeTia.GameViewState.BTN_CloseUIMailDialog:
                General_CloseView_UIDialog();
                break;
                //关闭UISecond窗口
            case NordeTia.GameViewState.BTN_CloseUISecond:
                General_CloseView_UISecond();
                break;
                //关闭UIThird窗口
            case NordeTia.GameViewState.BTN_CloseUIThird:
                General_CloseView_Thrid();
                // Closing the third layer also sends command 12700 with no payload.
                this.SendCommand(12700, null, "");
                break;
                //副本 点击副本列表按钮
            case NordeTia.GameViewState.BTN_FubenListItem:
                // The fuben, server list and start game buttons below only forward to their
                // BtnDown_* handlers.
                BtnDown_FubenListItem(data);
                break;
                //副本 点击副本列表按钮
            case NordeTia.GameViewState.BTN_FubenChildListItem:
                BtnDown_FubenChildListItem(data);
                break;
                //选择服务器
            case NordeTia.GameViewState.BTN_ServerListItem:
                BtnDown_ServerList(data);
                break;
                //开始游戏
            case NordeTia.GameViewState.BTN_StartGame:
                BtnDown_StartGame();
                break;
                //首页按钮
            case NordeTia.GameViewState.BTN_MenuHome :
            {
                // The menu buttons are shown again and the upgrade background is destroyed on
                // every press. The home page opens only while isDown_UI_Menu_BTN is set, after
                // coDown_UI_Menu_BTN_Delay has been started.
                this.mUI_Main.transform.FindChild("ui_menu_btns").gameObject.SetActive(true);
                UnityEngine.Object.Destroy(this.gobjUpgradeBg);
                if (this.isDown_UI_Menu_BTN)
                {
                    base.StartCoroutine(this.coDown_UI_Menu_BTN_Delay());
                    this.AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                }
                break;
            }
            //副本按钮
            case NordeTia.GameViewState.BTN_MenuFuben :
            {
                // Same gate as BTN_MenuHome: the background is always destroyed, but the fuben
                // view opens only while isDown_UI_Menu_BTN is set.
                UnityEngine.Object.Destroy(this.gobjUpgradeBg);
                if (this.isDown_UI_Menu_BTN)
                {
                    base.StartCoroutine(this.coDown_UI_Menu_BTN_Delay());
                    this.gYBTaskIndex = -1; //不是雇佣副本
                    AddGameState(NordeTia.GameViewState.EGameViewStateFB);
                }
                break;
            }
            //好友按钮
            case NordeTia.GameViewState.BTN_MenuFriend :
            {
                UnityEngine.Object.Destroy(this.gobjUpgradeBg);
                if (this.isDown_UI_Menu_BTN)
                {
                    base.StartCoroutine(this.coDown_UI_Menu_BTN_Delay());
                    // The friend list request is sent only when the friend view is not already in
                    // the second layer, so tapping it again does not reload it.
                    if (!this.IsInUISecond(NordeTia.GameViewState.EGameViewStateFriend))
                    {
                        JSONNode json = new JSONClass();
                        json.Add("ID", "" + this.userID);
                        this.SendCommand(0xc, json.ToString(), "");
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_FuBenFriend_Back :
            {
                FuBenFriend_Back();
                break;
            }
            //点击添加好友
            case NordeTia.GameViewState.BTN_MenuFriendAdd :
            {
                JSONNode json = new JSONClass();
                json.Add("ID", "" + this.userID);
                // Asks the server for the add-friend list with just the user id.
                this.SendCommand(0xd, json.ToString(), "");
                break;
            }
            //点击添加好友的添加
            case NordeTia.GameViewState.BTN_MenuFindFriendAccont :
            {
                if (this.isUseNet)
                {
                    // Only runs online. isBattleAddFriend false marks this as the manual add path.
                    this.isBattleAddFriend = false;
                    //验证ID
                    UILabel ID = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Second, "Input/InputLabel", true);
                    string str = ID.text;
                    // Every character must pass char.IsNumber, so "12a" is rejected with a message
                    // and the method returns. An empty string passes this loop.
                    foreach (char ch in str)
                    {
                        if (!char.IsNumber(ch))
                        {
                            this.GeneralFloatText((string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_ADD_FRIEND_INPUT_FORMAT"]);
                            return;
                        }
                    }
                    // Entering one's own id is compared as a string against userID and rejected.
                    if (str.Equals("" + this.userID))
                    {
                        this.GeneralFloatText((string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_ADD_OWN_FRIEND"]);
                        return;
                    }
                    JSONNode json = new JSONClass();
                    json.Add("ID", "" + this.userID);
                    json.Add("IN", str);
                    this.SendCommand(0xe, json.ToString(), "");
                }
                break;
            }
            //好友信息
            case NordeTia.GameViewState.BTN_FriendDetail:
            {
                // Opening friend details in any guide section fades the finger and hides the guide
                // hint.
                if (this.gIsInGuide)
                {
                    this.gIsFingerFade = true;
                    if (this.mUiGuideHint != null)
                    {
                        NGUITools.SetActive(this.mUiGuideHint, false);
                    }
                }
                JSONNode json_data1 = data;
                // gFriendTLIndex stores the tapped row. The friend's id is read from element 13 of
                // that row's "D" array and kept in gFriendID, which later delete, get and send
                // stamina requests use.
                gFriendTLIndex = json_data1["index"].AsInt;
                gFriendID = gMyFriendJson[gFriendTLIndex]["D"][13].AsInt;
                JSONNode json3 = new JSONClass();
                json3.Add("ID",""+userID);
                json3.Add("FID",""+gFriendID);
                SendCommand(30,json3.ToString());
                break;
            }
            case NordeTia.GameViewState.BTN_AddFriendNo :
            {
                //拒绝
                int i = data["index"].AsInt;

                JSONNode json1 = new JSONClass();
                json1.Add("ID",""+userID);
                json1.Add("S",""+0);
                json1.Add("V",""+gMyAddFriendJson[i]["D"][6].AsInt);
                SendCommand(15,json1.ToString());
                break;
            }
            case NordeTia.GameViewState.BTN_AddFriendOk :
            {
                //添加好友
                int i = data["index"].AsInt;

                JSONNode json1 = new JSONClass();
                json1.Add("ID", "" + userID);
                json1.Add("S", "" + 1);
                json1.Add("V", "" + gMyAddFriendJson[i]["D"][6].AsInt);
                SendCommand(15, json1.ToString());
                break;
            }
            case NordeTia.GameViewState.BTN_SellMyHeroCancel :
            {
                this.SellMyHero_Cancel();
                break;
            }
            case NordeTia.GameViewState.BTN_BatFriend :
            {
                // mBattleState is set to a friend battle before any check. In the guide, gFriendID
                // is overwritten with a fixed id and the leadership check is skipped. Otherwise
                // the request is blocked while gTotalLeaderShip is above gLevelLeaderShip.
                mBattleState = NordeTia.BattleState.EBattleFriend;
                if (this.gIsInGuide)
                {
                    this.gIsFingerFade = true;
                    if (this.mUiGuideHint != null)
                    {
                        NGUITools.SetActive(this.mUiGuideHint, false);
                    }
                    JSONNode json = new JSONClass();
                    json.Add("ID", "" + this.userID);
                    this.gFriendID = 0x989682;
                    json.Add("BID", "" + this.gFriendID);
                    this.SendCommand(0x26, json.ToString(), "");
                }
                else
                {
                    if (this.gTotalLeaderShip > this.gLevelLeaderShip)
                    {
                        this.GeneralFloatText((string)this.strings_global_json["GLOBAL_LEADERSHIP_LIMIT"]);
                    }
                    else
                    {
                        JSONNode json = new JSONClass();
                        json.Add("ID", "" + this.userID);
                        json.Add("BID", "" + this.gFriendID);
                        this.SendCommand(0x26, json.ToString(), "");
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_DelFriend :
            {
                // The delete confirmation opens with its ok and no buttons wired to local action
                // ids. The friend is deleted only in BTN_DelFriendOk.
                if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_delFriendDlg"))
                {
                    this.SetUILabel(this.mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                    this.SetUILabel(this.mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                    this.SetUILabel(this.mUI_Dialog, "txt", "GLOBAL_LABEL_DEL_FRIEND_YON");
                    GameObject btn_ok = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "btn_ok");
                    GTools.AddBtnAction(btn_ok, EBtnType.BTN_TYPE_LOCAL, 200136, null);
                    GameObject btn_no = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "btn_no");
                    GTools.AddBtnAction(btn_no, EBtnType.BTN_TYPE_LOCAL, 200137, null);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_DelFriendOk :
            {
                this.General_CloseView_UIDialog();
                JSONNode json = new JSONClass();
                json.Add("ID", "" + this.userID);
                // Deletes the friend in gFriendID, the one set when its details were opened.
                json.Add("FI", "" + this.gFriendID);
                this.SendCommand(0x20, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_DelFriendNo :
            {
                this.General_CloseView_UIDialog();
                break;
            }
                //接受体力
            case NordeTia.GameViewState.BTN_Gettl :
            {
                // Accepting stamina is blocked when gettltime is 0 or when the stored "tl" is
                // already 120 or more. Otherwise the request goes out with gFriendID as "SIDX".
                if (save_json["user"]["gettltime"].AsInt == 0)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_ACCEPT_TILI_LIMIT"]);
                }
                else if(save_json["user"]["tl"].AsInt>=120)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_ACCEPT_TILI_EXCEED_LIMIT"]);

                }
                else
                {
                    JSONNode json = new JSONClass();
                    json.Add("ID", "" + this.userID);
                    json.Add("SIDX", "" + this.gFriendID);
                    this.SendCommand(0x1b, json.ToString(), "");
                }
                break;
            }
                //一键赠送
            case NordeTia.GameViewState.BTN_Sendtl :
            {
                JSONNode json = new JSONClass();
                json.Add("ID", "" + this.userID);
                json.Add("SIDX", "" + this.gFriendID);
                // Send-to-all uses the same fields as accepting stamina, but command 0x1a.
                this.SendCommand(0x1a, json.ToString(), "");
                break;
            }
                //教学跟新已经赠送好友标识状态
            case NordeTia.GameViewState.BTN_FakeSendTl:
            {
                // Only acts in guide section 3. It only simulates sending stamina: it shows the
                // success text, relabels and disables the send button, and marks the guide step
                // ready. No request is sent.
                if (!this.gIsInGuide || this.gGuideSection != 3)
                {
                    break;
                }
                this.GeneralFloatText((string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TILI_GIVE_SUCCEED"]);
                UIBtnAction temp = GTools.GetComponentInChildByPath<UIBtnAction>(this.mUI_Second, "cardui_btn_sendtl", true);
                UILabel tempUILabel = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Second, "cardui_btn_sendtl/Label", true);
                tempUILabel.text = (string)const_json["infotext"][20];
                this.NGuiSetButtonDisable(((UnityEngine.Component) temp).gameObject);
                this.GetGuideInfo(3, this.gGuideStep).is_readytonext = 1;
                break;
            }
                //点击列表中的英雄选择进化条件
            case NordeTia.GameViewState.BTN_RovoluteSelectHero:
            {
                // Choosing a new evolution hero clears all three material lists and hides the
                // three halo and light pairs, numbered _1 to _3, before the list handler runs with
                // the payload "index".
                cailiaolist.Clear();
                newcailiaolist.Clear();
                removecailiaolist.Clear();
                isfirstselectcailiao = false;
                for (int i = 0; i < 3; i++)
                {
                    GameObject halo = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg,
                                                                              "evolve/evolve/evolve_halo_" + (i + 1));
                    GameObject light = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg,
                                                                               "evolve/evolve/evolve_light_2_" + (i + 1));
                    halo.SetActive(false);
                    light.SetActive(false);
                }
                isEvolution = true;
                NGuiListViewChangedRovoluteSelectHero(data["index"].AsInt);
                break;
            }
                //点击进化按钮
            case NordeTia.GameViewState.BTN_RovoluteHero:
            {
                // The confirmation dialog is shown only when both CheckRLeader and IsTeam are
                // true. Otherwise ToRExe evolves at once. The dialog's buttons are wired to local
                // action ids.
                if(CheckRLeader() && IsTeam())
                {
                    General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_rherodlg");
                    SetUILabel(mUI_Dialog, "btn_rherono/Label", "GLOBAL_BUTTON_CANCEL");
                    SetUILabel(mUI_Dialog, "btn_rherook/Label", "GLOBAL_BUTTON_CONFIRM");
                    SetUILabel(mUI_Dialog,"des","GLOBAL_TIP_UPGRADE_POWER_LIMIT");
                    SetUILabel(mUI_Dialog, "title", "GLOBAL_LABEL_UPGRADE");

                    GameObject btnRherook = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_rherook");
                    GTools.AddBtnAction(btnRherook, EBtnType.BTN_TYPE_LOCAL, 200145, null);
                    GameObject btnRherono = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_rherono");
                    GTools.AddBtnAction(btnRherono, EBtnType.BTN_TYPE_LOCAL, 200146, null);
                }
                else
                {
                    ToRExe();
                }
                break;
            }
                //是进化
            case NordeTia.GameViewState.BTN_RheroOk:
            {
                General_CloseView_UIDialog();
                // Confirming closes the dialog and runs the same ToRExe as the direct path.
                ToRExe();
                break;
            }
                //否进化
            case NordeTia.GameViewState.BTN_RheroNo:
            {
                General_CloseView_UIDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_SubFuBen_Back:
            {
                BtnDown_SubFuBen_Back();
                break;
            }
            case NordeTia.GameViewState.BTN_MenuGuides :
            {
                // The upgrade background is destroyed before the guides view opens.
                UnityEngine.Object.Destroy(gobjUpgradeBg);
                AddGameState(NordeTia.GameViewState.MainGuidesShow);
                break;
            }
                //点击激活码
            case NordeTia.GameViewState.BTN_JiHuoMa :
            {
                UILabel ID = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Second, "input/txt", true);
                string str = ID.text;
                // An empty or null code shows a message and leaves the method. Otherwise the text
                // is sent under "user_authcode" with command 0x32c8.
                if (string.IsNullOrEmpty(str))
                {
                    this.GeneralFloatText((string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_EMPTY_EXCHANGE_CODE"]);
                    return;
                }
                JSONNode temp = new JSONClass();
                temp["user_authcode"] = str.ToString();
                this.SendCommand(0x32c8, temp.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_MenuEvolution :
            {
                // Opening evolution resets every selection: -1 means no hero is chosen, and the
                // flags and material lists are cleared before the state is pushed.
                this.isCanEvolution = false;
                this.grovoluteheroid = -1;
                this.oldgrovoluteheroid = -1;
                this.isEvolution = false;
                cailiaolist.Clear();
                newcailiaolist.Clear();
                removecailiaolist.Clear();
                this.AddGameState(NordeTia.GameViewState.EGameViewStateRovolute);
                break;
            }
                //英雄系统
            case NordeTia.GameViewState.BTN_MenuHero :
            {
                this.AddGameState(NordeTia.GameViewState.EGameViewStateHeroList);
                break;
            }
            //选择英雄可点击界面事件
            case NordeTia.GameViewState.BTN_GuideChooseHero :
            {
                // The guide UI closes before the guide hero choice opens.
                General_CloseView_UIGuide(true);
                this.AddGameState(NordeTia.GameViewState.EGameViewStateGuideChooseHero);
                break;
            }
            //出征按钮
            case NordeTia.GameViewState.BTN_SelectMember_Start :
            {
                BtnDown_MemberSelect_Start();
                break;
            }
            //出售4星及以上英雄
            case NordeTia.GameViewState.BTN_SellMyHero_4star_Comfirm :
            {
                this.SellHero_4star_Comfirm();
                break;
            }
            case NordeTia.GameViewState.BTN_SellMyHero_4star_Cancel :
            {
                this.SellHero_4star_Cancel();
                break;
            }
            //首页左右滑动切换
            case NordeTia.GameViewState.BTN_HomePage_Left :
            {
                // The left arrow simulates a swipe to the right, and the right arrow a swipe to
                // the left, with a zero position and zero time.
                this.FingerGestures_OnOnFingerSwipe(0, Vector2.zero, FingerGestures.SwipeDirection.Right, 0f);
                break;
            }
            case NordeTia.GameViewState.BTN_HomePage_Right :
            {
                this.FingerGestures_OnOnFingerSwipe(0, Vector2.zero, FingerGestures.SwipeDirection.Left, 0f);
                break;
            }
            //组队技能按钮
            case NordeTia.GameViewState.BTN_MenuSkill :
            {
                // Resets the study fields, then gates the feature by level: 25 or more shows the
                // normal sprite and opens team skills. Below 25 it greys the sprite and shows the
                // unlock-level text with 25 filled in. If the sprite is not found, nothing more
                // happens.
                this.studyteamheroid = -1;
                this.isFirstStudy = true;
                this.isFirstStudynew = true;
                UISprite sp_SkillBtn = GTools.GetComponentInChildByPath<UISprite>(mUI_Second,"ui_main_btn_skill/ui_main_btn_skill",true);
                if (sp_SkillBtn != null)
                {
                    if (save_json["user"]["level"].AsInt >= 25)
                    {
                        sp_SkillBtn.spriteName = "ui_main_btn_skill";
                        this.AddGameState(NordeTia.GameViewState.EGameViewStateStudyTeamSkill);
                    }
                    else
                    {
                        sp_SkillBtn.spriteName = "ui_main_btn_skill_hui";
                        base.StartCoroutine(this.coShowJiNeng(string.Format((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_USER_LEVEL_OPEN"], 25)));
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MenuReward :
            {
                UnityEngine.Object.Destroy(this.gobjUpgradeBg);
                if (this.isDown_UI_Menu_BTN)
                {
                    base.StartCoroutine(this.coDown_UI_Menu_BTN_Delay());
                    if (!this.IsInUISecond(NordeTia.GameViewState.EGameViewStateReward))
                    {
                        this.AddGameState(NordeTia.GameViewState.EGameViewStateReward);
                    }
                }
                // This guide check runs whether or not the menu gate was open. At section 1 step
                // 84 it sets both reward flags that BTN_GetReward reads at step 85.
                if ((this.gGuideSection == 1) && (this.gGuideStep == 84))
                {
                    this.gIsGetGuideReward = true;
                    this.gIsFirstGetGuideReward = true;
                    this.GetGuideInfo(1, 84).is_readytonext = 1;
                }
                break;
            }
            case NordeTia.GameViewState.BTN_Pvp :
            {
                if (this.mUI_Dialog != null)
                {
                    this.General_CloseView_UIDialog();
                }
                if (this.isDown_UI_Menu_BTN)
                {
                    base.StartCoroutine(this.coDown_UI_Menu_BTN_Delay());
                    // PvP needs level 25. When allowed, the main layer is shown and command 14000
                    // is sent with no payload.
                    if (this.save_json["user"]["level"].AsInt >= 25)
                    {
                        if (this.mUI_Main != null)
                        {
                            this.mUI_Main.SetActive(true);
                        }
                        this.SendCommand(14000, null, "");
                    }
                    else
                    {
                        base.StartCoroutine(this.coShowJiNeng(string.Format((string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_USER_LEVEL_OPEN"], 25)));
                    }
                    break;
                }
                break;
            }
            case NordeTia.GameViewState.BTN_Pvp_Revenge :
            {
                if (this.mUI_Dialog != null)
                {
                    this.General_CloseView_UIDialog();
                }
                if (this.mUI_Main != null)
                {
                    this.mUI_Main.SetActive(true);
                }
                // Revenge skips both the menu gate and the level check and sends command 14001.
                this.SendCommand(14001, null, "");
                break;
            }
            case NordeTia.GameViewState.BTN_Pvp_RevengeInfo :
            {
                if (this.mUI_Second != null)
                {
                    GameObject panel = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second, "revengepanel");
                    GameObject finghtBtn = GTools.GetGameObjectInChildByPathSimple(panel, "info/cardui_finght");
                    UILabel name = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_name", true);
                    UILabel vip = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_vip", true);
                    UILabel lv = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_lv", true);
                    UILabel fv = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_finght_focre", true);
                    UILabel rank = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_rank", true);
                    UILabel stateLable = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_istip", true); 
                    UILabel tipLable = GTools.GetComponentInChildByPath<UILabel>(panel, "info/txt_revengetip", true);
                    GameObject pageList = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second,
                                                                                       "revengepanel/pageview/pagelist");
                    // Highlights the tapped row: each child of pagelist shows bg_highlight only
                    // when its position equals the payload "index". Example: index 2 lights the
                    // third row and turns off all others.
                    int index = data["index"].AsInt;
                    int size = pageList.transform.GetChildCount();
                    for (int i = 0; i < size; i++)
                    {
                        GameObject child = pageList.transform.GetChild(i).gameObject;
                        if (i == index)
                        {
                            NGUITools.SetActive(child.transform.FindChild("bg_highlight").gameObject, true);
                        }
                        else
                        {
                            NGUITools.SetActive(child.transform.FindChild("bg_highlight").gameObject, false);
                        }
                    }
                    tipLable.text = (string)strings_global_json["GLOBAL_LABEL_REVENGE_TIP"];
                    // isrevenge 1 picks the second tip text, and any other value picks the first.
                    if (data["isrevenge"].AsInt == 1)
                    {
                        stateLable.text = (string)strings_global_json["GLOBAL_LABEL_REVENGE_TIP2"];
                    }
                    else
                    {
                        stateLable.text = (string)strings_global_json["GLOBAL_LABEL_REVENGE_TIP1"];
                    }

                    name.text = "" + (string)data["name"];
                    if (data["vip"].AsInt != 0)
                    {
                        // The label shows "VIP" followed by the level, so 3 gives "VIP3" and 0
                        // gives "VIP0".
                        vip.text = "VIP" + data["vip"].AsInt;
                    }
                    else
                    {
                        vip.text = "VIP0";
                    }

                    UISprite btnSprite = GTools.GetComponentInChildByPath<UISprite>(finghtBtn, "Background", true);
                    // A result of 1 greys the fight button and turns off its collider. Any other
                    // value enables it.
                    if(data["result"].AsInt == 1)
                    {
                        gkUtility.ActiveBoxCollider(finghtBtn, false);
                        btnSprite.spriteName = "ui_btn_bg_gray";
                    }
                    else
                    {
                        gkUtility.ActiveBoxCollider(finghtBtn, true);
                        btnSprite.spriteName = "ui_btn_bg";
                    }

                    lv.text = "" + data["level"].AsInt;
                    fv.text = "" + data["fight_force"].AsInt;
                    rank.text = "" + data["rank"].AsInt;

                    // The fight button gets a new payload with id, type, rank and cur_coupon and
                    // is registered as BTN_Pvp_Finght, so the next case receives exactly these
                    // keys.
                    JSONNode sendData = new JSONClass();
                    sendData["id"].AsInt = data["id"].AsInt;
                    sendData["type"].AsInt = data["type"].AsInt;
                    sendData["rank"].AsInt = data["rank"].AsInt;
                    sendData["cur_coupon"].AsInt = data["cur_coupon"].AsInt;
                    GTools.AddBtnAction(finghtBtn, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_Pvp_Finght,
                                             sendData.ToString());
                }
                break;
            }
            case NordeTia.GameViewState.BTN_Pvp_Finght :
            {
                // The checks run in order: leadership over limit, no challenges left (this one
                // leaves the method), the target being the player, then type 2 (revenge list)
                // versus any other type (challenge list).
                if (this.gTotalLeaderShip > this.gLevelLeaderShip)
                {
                    this.GeneralFloatText((string)this.strings_global_json["GLOBAL_LEADERSHIP_LIMIT"]);
                }
                else
                {
                    if (this.json_pvp["cur_coupon"].AsInt <= 0)
                    {
                        this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_ALL_USED"]);
                        return;
                    }
                    if (data["id"].AsInt == this.userID)
                    {
                        this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_YOUR"]);
                    }
                    else if (data["type"].AsInt == 2)
                    {
                        this.json_me["user_name"] = this.json_pvp["user_name"];
                        this.json_me["user_rank"].AsInt = this.json_pvp["user_rank"].AsInt;
                        // Copies the enemy's name and rank from the revenge list. The loop does
                        // not break, so if an id appears twice the last match wins.
                        for (int i = 0; i < this.json_pvp["revenge_list"].Count; i++)
                        {
                            if (this.json_pvp["revenge_list"][i]["id"].AsInt == data["id"].AsInt)
                            {
                                this.json_enemy["name"] = this.json_pvp["revenge_list"][i]["name"];
                                this.json_enemy["rank"].AsInt = this.json_pvp["revenge_list"][i]["rank"].AsInt;
                            }
                        }
                        JSONNode json = new JSONClass();
                        json["enemy_userid"].AsInt = data["id"].AsInt;
                        json["type"].AsInt = data["type"].AsInt;
                        json["rank"].AsInt = data["rank"].AsInt;
                        SendCommand(14002, json.ToString());
                    }
                    else
                    {
                        // The challenge list fills json_enemy from the target's row and json_me
                        // from the player's own row in one pass. A state of 0 blocks the request,
                        // but both objects have already been updated by then.
                        for (int i = 0; i < this.json_pvp["challeng_list"].Count; i++)
                        {
                            if (this.json_pvp["challeng_list"][i]["id"].AsInt == data["id"].AsInt)
                            {
                                this.json_enemy["name"] = this.json_pvp["challeng_list"][i]["name"];
                                this.json_enemy["rank"].AsInt = this.json_pvp["challeng_list"][i]["rank"].AsInt;
                            }
                            if (this.json_pvp["challeng_list"][i]["id"].AsInt == this.userID)
                            {
                                this.json_me["user_name"] = this.json_pvp["challeng_list"][i]["name"];
                                this.json_me["user_rank"].AsInt = this.json_pvp["challeng_list"][i]["rank"].AsInt;
                            }
                        }
                        if (data["state"].AsInt == 0)
                        {
                            this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_OPPENT"]);
                        }
                        else
                        {
                            JSONNode json = new JSONClass();
                            json["enemy_userid"].AsInt = data["id"].AsInt;
                            json["type"].AsInt = data["type"].AsInt;
                            json["rank"].AsInt = data["rank"].AsInt;
                            this.SendCommand(14002, json.ToString());
                        }
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_PvpBuyNumAdd :
            {
                // The largest buyable count is coupon minus cur_coupon. Example: coupon 5 and
                // cur_coupon 2 allow up to 3. The price label is recomputed as count times the
                // diamond price after each press, for example 3 × 20 = 60.
                int tpd = this.json_pvp["diamond"].AsInt;
                UILabel l_Money = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "money/value", true);
                UILabel l_Num = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "Num", true);
                int tpavb = this.json_pvp["coupon"].AsInt - this.json_pvp["cur_coupon"].AsInt;
                if (int.Parse(l_Num.text) < tpavb)
                {
                    l_Num.text = "" + (int.Parse(l_Num.text) + 1);
                }
                else
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_BUY_LIMIT"]);
                }
                l_Money.text = "" + int.Parse(l_Num.text) * tpd;
                break;
            }
                //购买次数中-
            case NordeTia.GameViewState.BTN_PvpBuyNumMinus :
            {
                int tpd = this.json_pvp["diamond"].AsInt;
                UILabel l_Money = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "money/value", true);
                UILabel l_Num = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "Num", true);
                // The count never drops below 1. The price is recomputed even when the count stays
                // the same.
                if (int.Parse(l_Num.text) > 1)
                {
                    l_Num.text = "" + (int.Parse(l_Num.text) - 1);
                }
                l_Money.text = "" + int.Parse(l_Num.text) * tpd;
                break;
            }
                //购买次数点击确定
            case NordeTia.GameViewState.BTN_PvpBuyNumOk :
            {
                UILabel l_Money = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "money/value", true);
                UILabel l_Num = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "Num", true);
                // Buying checks the diamond balance against the shown price first, then a count of
                // 0. The success text is shown before the request with num and diamond parsed from
                // the labels is sent.
                if (this.Diamond < int.Parse(l_Money.text))
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                }
                else if (int.Parse(l_Num.text) == 0)
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SELECT_COUNT"]);
                }
                else
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SUCCESS_BUY"]);
                    JSONNode json = new JSONClass();
                    json["num"].AsInt = int.Parse(l_Num.text);
                    json["diamond"].AsInt = int.Parse(l_Money.text);
                    this.SendCommand(14003, json.ToString());
                }
                break;
            }
                //拒绝复仇
            case NordeTia.GameViewState.BTN_Pvp_No :
            {
                this.General_CloseView_UIDialog();
                // Closing either PvP dialog also turns the second layer's colliders back on.
                gkUtility.ActiveBoxCollider(this.mUI_Second, true);
                break;
            }
                //取消购买
            case NordeTia.GameViewState.BTN_PvpBuyNumCancel :
            {
                this.General_CloseView_UIDialog();
                gkUtility.ActiveBoxCollider(this.mUI_Second, true);
                break;
            }
                //购买次数
            case NordeTia.GameViewState.BTN_Pvp_BuyNum :
            {
                // The buy dialog opens only while cur_coupon differs from coupon. When they are
                // equal, the challenge count is full.
                if (this.json_pvp["coupon"].AsInt == this.json_pvp["cur_coupon"].AsInt)
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CHALLENGE_TIMES_FULL"]);
                }
                else
                {
                    this.OnShowDialog_PvpBuyNum();
                }
                break;
            }
                //领取奖励
            case NordeTia.GameViewState.BTN_Pvp_GetGift :
            {
                this.SendCommand(14004, null, "");
                break;
            }
            case NordeTia.GameViewState.BTN_MenuMercenary :
            {
                UnityEngine.Object.Destroy(this.gobjUpgradeBg);
                this.ShowUIMain();
                if (this.isDown_UI_Menu_BTN)
                {
                    base.StartCoroutine(this.coDown_UI_Menu_BTN_Delay());
                    // Mercenary needs level 20. The area request is sent only when the mercenary
                    // view is not already showing.
                    if (this.save_json["user"]["level"].AsInt >= 20)
                    {
                        if (!this.IsInUISecond(NordeTia.GameViewState.EGameViewStateMercenary))
                        {
                            this.SendCommand(12401, null, "");
                        }
                    }
                    else
                    {
                        base.StartCoroutine(this.coShowJiNeng(string.Format((string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_USER_LEVEL_OPEN"], 20)));
                    }
                    break;
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryChild :
            {
                // The area is kept in m_nMercenaryAreaId and also in save_json as a new memyb
                // object holding only "area". BTN_ZDAddFriend and BTN_ZDAddFriendYB read it back
                // to reopen that area.
                this.m_nMercenaryAreaId = data["areaid"].AsInt;
                JSONNode json_mem = new JSONClass();
                json_mem.Add("area", data["areaid"]);
                this.save_json["user"]["memyb"] = json_mem;
                this.RequestAreaTask(data["areaid"].AsInt);
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryLock :
            {
                int areaid = data["areaid"].AsInt;
                OnShowDialog_MercenaryLock(areaid);
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryBuyTime :
            {
                // Buying more tasks is refused once todayavbtasknum reaches todaytasknumlimit.
                // Otherwise the count starts at 1 before the dialog opens.
                if (mYBUserInfo.todayavbtasknum >= mYBUserInfo.todaytasknumlimit)
                {
                    GeneralFloatText("当前任务次数已满");
                }
                else
                {
                    this.m_nBuyTime = 1;
                    OnShowDialog_MercenaryBuyTime();
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryBuyTimeOk :
            {
                General_CloseView_UIDialog();
                // Rechecked on confirm: refused if full, or if m_nBuyTime plus the available tasks
                // would exceed the limit. The price is m_nBuyTime × one_diamond, for example 3 ×
                // 10 = 30.
                if (mYBUserInfo.todayavbtasknum >= mYBUserInfo.todaytasknumlimit)
                {
                    GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TASK_FULL"]);
                }
                else if (this.m_nBuyTime + mYBUserInfo.todayavbtasknum > mYBUserInfo.todaytasknumlimit)
                {
                    GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BEYONG_BUY"]);
                }
                else
                {
                    JSONNode json = new JSONClass();
                    json.Add("num", this.m_nBuyTime.ToString());
                    int price = this.m_nBuyTime * mYBUserInfo.one_diamond;
                    json.Add("diamond", "" + price);
                    this.SendCommand(12502, json.ToString(), "");
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryBuyTimeNo :
            {
                this.m_nBuyTime = 0;
                this.General_CloseView_UIDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryBuyTimeAdd :
            {
                // Raising the count needs both checks to pass: no more than avbbuytasknum, and no
                // more than the free slots (todaytasknumlimit − todayavbtasknum). Example: limit
                // 10, available 8, avbbuytasknum 5 caps the count at 2.
                if ((this.m_nBuyTime + 1) <= mYBUserInfo.avbbuytasknum)
                {
                    if ((this.m_nBuyTime + 1) <= (mYBUserInfo.todaytasknumlimit - mYBUserInfo.todayavbtasknum))
                    {
                        this.m_nBuyTime++;
                        this.updateYbBuyTime();
                    }
                    else
                    {
                        this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_BUY_LIMIT"]);
                    }
                }
                else
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_LIMIT_BUY_TIMES"]);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryBuyTimemMinus :
            {
                // The count stays at 1 or more, and updateYbBuyTime refreshes the dialog only when
                // it changes.
                if (this.m_nBuyTime > 1)
                {
                    this.m_nBuyTime--;
                    this.updateYbBuyTime();
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryTaskRefresh :
            {
                OnShowDialog_MercenaryTaskRefresh(data);
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryMapReset:
            {
                OnShowDialog_MercenaryMapReset(data);
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryTaskBtn :
            {
                // A task is refused when leadership is over the limit. Otherwise the task index
                // and copy battle state are stored and herofriendindex is reset before the task
                // info opens.
                if (this.gTotalLeaderShip > this.gLevelLeaderShip)
                {
                    this.GeneralFloatText((string)this.strings_global_json["GLOBAL_LEADERSHIP_LIMIT"]);
                }
                //冥界之潮次数用完无法挑战
                else if(mYBUserInfo.todayavbtasknum <= 0)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TIMES_USED"]);
                }
                else
                {
                    gYBTaskIndex = data["task_index"].AsInt;
                    mBattleState = NordeTia.BattleState.EBattleCopy;
                    //重置选择的好友为未选择状态
                    herofriendindex = -1;
                    OnShowUISecond_MercenaryTaskInfo(data);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryFreshManGetTask :
            {
                General_CloseView_UIDialog();
                General_CloseView_UISecond();
                // In the guide, steps 2 and 10 fade the finger. The task request is sent with area
                // "1" in every case.
                if (this.gIsInGuide)
                {
                    if ((this.gGuideStep == 2) || (this.gGuideStep == 10))
                    {
                        this.gIsFingerFade = true;
                    }
                }
                JSONNode temp = new JSONClass();
                temp.Add("area", "1");
                this.SendCommand(12402, temp.ToString());
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryTaskBtnOk :
            {
                // The task request carries vcode, the gYBTaskIndex stored by BTN_MercenaryTaskBtn,
                // and area. The whole payload is kept in gYongBingTask_json, and memyb is replaced
                // with vcode, area and scenename.
                int tempvcode = data["vcode"].AsInt;
                int temparea = data["area"].AsInt;
                JSONNode json = new JSONClass();
                json.Add("vcode", "" + tempvcode);
                json.Add("tidx", "" + gYBTaskIndex);
                json.Add("area", "" + temparea);
                gYongBingTask_json = data;
                JSONNode json_mem = JSONNode.Parse("{}");
                json_mem.Add("vcode",""+tempvcode);
                json_mem.Add("area", "" + temparea);
                json_mem.Add("scenename", data["scenename"]);
                save_json["user"]["memyb"] = json_mem;
                if (this.gIsInGuide)
                {
                    GuideInfo cur = this.GetGuideInfo(this.gGuideSection, this.gGuideStep);
                }
                this.SendCommand(0x2c, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryTaskChooseFriendBack :
            {
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryMapResetNo :
            {
                General_CloseView_UIDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryMapResetOk :
            {
                General_CloseView_UIDialog();
                int aid = data["area"].AsInt;
                int rtd = data["reset_task_diamond"].AsInt;
                // A reset needs a nonzero price and enough diamonds. A zero price falls to the
                // not-enough-diamonds message.
                if((Diamond >= rtd) && rtd != 0)
                {
                    JSONNode json = new JSONClass();
                    json.Add("area_id",""+aid);
                    json.Add("diamond",""+rtd);
                    SendCommand(12503,json.ToString());
                }
                else
                {
                    GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryRefreshOk :
            {
                General_CloseView_UIDialog();
                int aid = data["area"].AsInt;
                int rtd = data["refresh_task_diamond"].AsInt;
                int rtm = data["refresh_task_money"].AsInt;
                // A nonzero money price wins and is checked against Cash. Only when it is 0 is the
                // diamond price checked. If both are 0, the dialog closes and nothing is sent.
                if (rtm != 0)
                {
                    if (Cash >= rtm)
                    {
                        JSONNode json = new JSONClass();
                        json.Add("area_id",""+aid);
                        json.Add("diamond",""+rtd);
                        json.Add("money",""+rtm);
                        SendCommand(12504,json.ToString());
                    }
                    else if(rtm!=0)
                    {
                        GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MONEY_NOT"]);
                    }
                }
                else if(rtd !=0)
                {
                    if (Diamond >= rtd)
                    {
                        JSONNode json = new JSONClass();
                        json.Add("area_id", "" + aid);
                        json.Add("diamond", "" + rtd);
                        json.Add("money", "" + rtm);
                        SendCommand(12504, json.ToString());
                    }
                    else if (rtd != 0)
                    {
                        GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryRoom :
            {
                if (this.gIsInGuide)
                {
                    // In the guide, steps 12 and 13 fade the finger before the room opens.
                    if ((this.gGuideStep == 12) || (this.gGuideStep == 13))
                    {
                        this.gIsFingerFade = true;
                    }
                }
                OnShowUISecond_MercenaryRoom();
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryGetReward :
            {
                JSONNode json = new JSONClass();
                json.Add("smid", data["smid"]);
                SendCommand(12501, json.ToString());
                break;
            }
            case NordeTia.GameViewState.BTN_MercenaryIntroduce:
            {
                General_CloseView_UIDialog();
                // At guide step 15 this marks section 8 step 15 ready, whatever gGuideSection
                // holds.
                if ((this.gIsInGuide && (this.gGuideStep == 15)))
                {
                    this.GetGuideInfo(8, 15).is_readytonext = 1;
                }
                break;
            }
            case NordeTia.GameViewState.BTN_Pub :
            {
                JSONNode json = new JSONClass();
                // Opening and cancelling the pub share command 12600. "act" is 0 to open and 1 to
                // cancel.
                json["act"].AsInt = 0;
                this.SendCommand(12600, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_PubCancel :
            {
                JSONNode json = new JSONClass();
                json["act"].AsInt = 1;
                this.SendCommand(12600, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_PubRecruit :
            {
                JSONNode json = data;
                int diamondNeed = json["recruit_diamond"].AsInt;
                // A recruit is sent with the payload unchanged when recruit_diamond does not
                // exceed Diamond.
                if (diamondNeed > this.Diamond)
                {
                    this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                }
                else
                {
                    this.SendCommand(12610, json.ToString(), "");
                }
                break;
            }
            case NordeTia.GameViewState.BTN_PubConfirm :
            {
                // The hero bag counts as full when maxhero is at or below the number of cards in
                // v2_cardlist_json. In that case a dialog with bag, cancel, sell and upgrade
                // buttons opens instead, kept in canotGetAttDialog so BTN_BuyBackBag can destroy
                // it.
                if (this.save_json["user"]["maxhero"].AsInt <= this.v2_cardlist_json.Count)
                {
                    this.canotGetAttDialog = GTools.AddNGUIChild(this._UIPanel_Dialog,
                                                                      "Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");

                    UILabel l_title = GTools.GetComponentInChildByPath<UILabel>(this.canotGetAttDialog, "txt_title",
                                                                                     true);
                    l_title.text = (String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_GET"];
                    GameObject btn_bag = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                      "btn_bagmaxherobag");
                    GTools.AddBtnAction(btn_bag, EBtnType.BTN_TYPE_LOCAL, 200177, null);
                    GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                         "btn_bagmaxherocancel");
                    GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, 200261, null);
                    GameObject btn_sellhero = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                           "btn_bagmaxherosell");
                    GTools.AddBtnAction(btn_sellhero, EBtnType.BTN_TYPE_LOCAL, 200014, null);
                    GameObject btn_up = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                     "btn_bagmaxheroupgrade");
                    GTools.AddBtnAction(btn_up, EBtnType.BTN_TYPE_LOCAL, 200157, null);
                }
                else
                {
                    JSONNode json = data;
                    int diamondNeed = json["diamondneed"].AsInt;
                    if (diamondNeed > this.Diamond)
                    {
                        this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                    }
                    else
                    {
                        this.SendCommand(12620, json.ToString(), "");
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_PubConfirmOne :
            {
                if (this.save_json["user"]["maxhero"].AsInt <= this.v2_cardlist_json.Count)
                {
                    this.canotGetAttDialog = GTools.AddNGUIChild(this._UIPanel_Dialog,
                                                                      "Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");

                    UILabel l_title = GTools.GetComponentInChildByPath<UILabel>(this.canotGetAttDialog, "txt_title", true);
                    l_title.text = (String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_GET"];
                    GameObject btn_bag = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog, "btn_bagmaxherobag");
                    GTools.AddBtnAction(btn_bag, EBtnType.BTN_TYPE_LOCAL, 200177, null);
                    GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                         "btn_bagmaxherocancel");
                    GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, 200261, null);
                    GameObject btn_sellhero = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                           "btn_bagmaxherosell");
                    GTools.AddBtnAction(btn_sellhero, EBtnType.BTN_TYPE_LOCAL, 200014, null);
                    GameObject btn_up = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog,
                                                                                     "btn_bagmaxheroupgrade");
                    GTools.AddBtnAction(btn_up, EBtnType.BTN_TYPE_LOCAL, 200157, null);
                }
                else
                {
                    // Differs from BTN_PubConfirm only in setting IsPubHeroConfirmOne. The flag is
                    // set before the diamond check, so it stays set even when that check fails.
                    this.IsPubHeroConfirmOne = true;
                    JSONNode json = data;
                    int diamondNeed = json["diamondneed"].AsInt;
                    if (diamondNeed > this.Diamond)
                    {
                        this.GeneralFloatText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                    }
                    else
                    {
                        this.SendCommand(12620, json.ToString(), "");
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_HeroLInfoFrame :
            {
                AddGameState(NordeTia.GameViewState.EGameViewStateRovoluteSelectHero);
                break;
            }
            case NordeTia.GameViewState.BTN_MenuUpgrade :
            {
                // Entering upgrade destroys any leftover draw result and clears the chosen heroes.
                // At stored guidestep 5 the upgrade state is put in nextGameViewState instead of
                // being pushed at once.
                UnityEngine.Object.DestroyObject(this.GGobjMallTakeCardResult);
                if (this.mUI_Main != null)
                {
                    this.mUI_Main.SetActive(true);
                }
                this.eat_json = JSONNode.Parse("[]");
                this.mutiChooseIndex.Clear();
                if (this.save_json["user"]["guidestep"].AsInt == 5)
                {
                    this.gIsFingerFade = true;
                    if ((this.mUiGuideHint != null))
                    {
                        NGUITools.SetActive(this.mUiGuideHint,false);
                    }
                    this.nextGameViewState = NordeTia.GameViewState.EGameViewStateUpgradeHero;
                }
                else
                {
                    this.AddGameState(NordeTia.GameViewState.EGameViewStateUpgradeHero);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_SecletCreateHero :
            {
                BtnDown_SecletCreateHero();
                break;
            }
            case NordeTia.GameViewState.BTN_MenuLoginOK :
            {
                BtnDown_MenuLoginOK();
                break;
            }
            case NordeTia.GameViewState.BTN_GetReward :
            {
                JSONNode json = data;
                int index = json["mObject"].AsInt;
                // At guide section 1 step 85, only the first press, allowed by
                // gIsFirstGetGuideReward from BTN_MenuReward, sends the reward request with Ridx
                // 0. Later presses leave the method. Outside that step the payload "mObject" goes
                // to ListViewChangedAward.
                if (this.gIsInGuide && this.gGuideSection == 1 && this.gGuideStep == 85)
                {
                    if (!this.gIsFirstGetGuideReward)
                    {
                        return;
                    }
                    this.gIsFirstGetGuideReward = false;
                    JSONNode json1 = new JSONClass();
                    json1.Add("ID", "" + this.userID);
                    json1.Add("Ridx", "0");
                    this.SendCommand(0x11, json1.ToString(), "");
                }
                else
                {
                    ListViewChangedAward(index);
                }
                break;
            }
            case NordeTia.GameViewState.BTN_BuyDiamond :
            {
                AddGameState(NordeTia.GameViewState.EGameViewStateDiamondAwardInfo);
                break;
            }
            case NordeTia.GameViewState.BTN_BuyCash :
            {
                AddGameState(NordeTia.GameViewState.EGameViewStateFriendAwardInfo);
                break;
            }
            case NordeTia.GameViewState.BTN_BuyBackBag:
            {
                // gBuyItemType tells ShowBuyDialog which item to offer. The full-bag dialog is
                // destroyed afterwards.
                this.gBuyItemType = TBuyItemType.EBuyMaxHero;
                this.ShowBuyDialog();
                UnityEngine.Object.DestroyObject(this.canotGetAttDialog);
                break;
            }
            case NordeTia.GameViewState.BTN_BuyBackBagOk :
            {
                this.General_CloseView_UIDialog();
                // The price comes from mall item 7. The request buys one of that item (id 7, type
                // 0, nums 1) when Diamond covers it.
                NordeTia.MallItemBaseData itemdata = GameResources.GetMallItemBaseData(7);
                int buyNum = itemdata.price_diamond;
                if (Diamond < buyNum)
                {
                    GeneralFloatText((string) STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                }
                else
                {
                    JSONNode json = new JSONClass();
                    json.Add("id", "7");
                    json.Add("type", "0");
                    json.Add("nums", "1");
                    this.SendCommand(0x25f, json.ToString(), "");
                }
                break;
            }
            case NordeTia.GameViewState.BIT_BuyBtnNo :
            {
                this.General_CloseView_UIDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_BuyFriend :
            {
                this.gBuyItemType = TBuyItemType.EBuyMaxFriend;
                this.ShowBuyDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_BuyFriendOk :
            {
                JSONNode json = data;
                // The friend-slot and stamina confirms forward their payload unchanged with
                // command 20.
                this.SendCommand(20, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_BuyTl :
            {
                this.gBuyItemType = TBuyItemType.EBuyTiLi;
                this.ShowBuyDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_BuyTlOk :
            {
                JSONNode json = data;
                SendCommand(20, json.ToString(), "");
                break;
            }
            case NordeTia.GameViewState.BTN_TlDlgOk:
            {
                //TL
                int itemidx = data["itemindex"].AsInt;
                // The payload "itemindex" picks which stamina item ToExeGetTL uses, before the
                // dialog closes.
                ToExeGetTL(itemidx);
                this.General_CloseView_UIDialog();

                break;
            }
            case NordeTia.GameViewState.BTN_TlDlgNo :
            {
                this.General_CloseView_UIDialog();
                break;
            }
            case NordeTia.GameViewState.BTN_FriendTlDlgOk :
            {
                //TL
                JSONNode json = new JSONClass();
                // Same request as accepting stamina in BTN_Gettl, but without the gettltime and tl
                // checks.
                json.Add("ID","" +userID);
                json.Add("SIDX",""+gFriendID);
                SendCommand(0x1b, json.ToString());
                break;
            }      
            case NordeTia.GameViewState.BTN_ShopDiamondOne :
            {
                JSONNode json = data;
                int num = json["num"].AsInt;
                // A draw needs a positive "num" in the payload. "T" 1 is a diamond draw and "T" 0
                // a friendship draw, and "V" is 1 or 10. gLuckyType is set before the request is
                // sent.
                if (num > 0)
                {
                    this.gLuckyType = LuckyType.ELuckyD1;
                    JSONNode js = new JSONClass();
                    js.Add("ID", "" + this.userID);
                    js.Add("T", "" + 1);
                    js.Add("V", "" + 1);
                    this.SendCommand(0x12, js.ToString(), "");
                }
                else
                {
                    base.StartCoroutine(this.coShowText( (String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_DIAMOND_NOT"]));
                }
                break;
            }
                //确定卖出英雄
            case NordeTia.GameViewState.BTN_SellMyHeroComfirm :
            {
                SellMyHero_Comfirm();
                break;
            }
                
            case NordeTia.GameViewState.BTN_ShopDiamondTen :
            {
                JSONNode json = data;
                int num = json["num"].AsInt;
                if (num > 0)
                {
                    this.gLuckyType = LuckyType.ELuckyD10;
                    JSONNode js = new JSONClass();
                    js.Add("ID", "" + this.userID);
                    js.Add("T", "" + 1);
                    js.Add("V", "" + 10);
                    this.SendCommand(0x12, js.ToString(), "");
                }
                else
                {
                    base.StartCoroutine(this.coShowText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_DIAMOND_NOT"]));
                }
                break;
            }
            case NordeTia.GameViewState.BTN_ShopCashOne :
            {
                JSONNode json = data;
                int num = json["num"].AsInt;
                if (num > 0)
                {
                    this.gLuckyType = LuckyType.ELuckyF1;
                    // The single friendship draw is the only draw button that also fades the guide
                    // finger and hides the hint.
                    this.gIsFingerFade = true;
                    if ((this.mUiGuideHint != null))
                    {
                        NGUITools.SetActive(this.mUiGuideHint,false);
                    }
                    JSONNode js = new JSONClass();
                    js.Add("ID", "" + this.userID);
                    js.Add("T", "" + 0);
                    js.Add("V", "" + 1);
                    this.SendCommand(0x12, js.ToString(), "");
                }
                else
                {
                    base.StartCoroutine(this.coShowText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_FRIENDSHIP_NOT"]));
                }
                break;
            }
            case NordeTia.GameViewState.BTN_ShopCashTen :
            {
                JSONNode json = data;
                int num = json["num"].AsInt;
                if (num > 0)
                {
                    this.gLuckyType = LuckyType.ELuckyF10;
                    JSONNode js = new JSONClass();
                    js.Add("ID", "" + this.userID);
                    js.Add("T", "" + 0);
                    js.Add("V", "" + 10);
                    this.SendCommand(0x12, js.ToString(), "");
                }
                else
                {
                    base.StartCoroutine(this.coShowText((String)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_FRIENDSHIP_NOT"]));
                }
                break;
            }
            case NordeTia.GameViewState.BTN_BuyChongZhi :
            {
                AddGameState(NordeTia.GameViewState.EGameViewStateChongZhi);
                break;
            }
            //新的充值
            case NordeTia.GameViewState.BTN_BuyChongZhiOk :
            {
                JSONNode json = data["diamond"];
                JSONNode sendjs = new JSONClass();
                sendjs.Add("ID", "" + this.userID);
                sendjs.Add("Pid", json[3]);
                sendjs.Add("Item", "" + data["Item"].AsInt);
                sendjs.Add("platform",mGamePlatform);
                sendjs.Add("channel", "" + mGameChannel);
                break;
            }
            case NordeTia.GameViewState.BTN_UpGradChooseHeroCancel :
            {
                // Cancelling the target choice goes back to the upgrade screen.
                OnShowUISecond_UpgradeHero();
                break;
            }
            case NordeTia.GameViewState.BTN_UpGradeChooseHeroEatenCanel :
            {
                // Throws away pending adds and removes and rebuilds eat_json from the committed
                // mutiChooseIndex, in the same order as the OK branch but without merging.
                // Position 0 keeps the target.
                this.mutiChooseIndexAdd.Clear();
                this.mutiChooseIndexRemove.Clear();
                int nEatID = this.eat_json[0].AsInt;
                this.eat_json = JSONNode.Parse("[]");
                this.eat_json.Add("" + nEatID);
                for (int i = 0; i < this.gHeroIfList.Count; i++)
                {
                    for (int j = 0; j < this.mutiChooseIndex.Count; j++)
                    {
                        if ((int)this.mutiChooseIndex[j] == (int)this.gHeroIfList[i])
                        {
                            this.eat_json.Add("" + (int)this.gHeroIfList[i]);
                        }
                    }
                }
                this.AddGameState(NordeTia.GameViewState.EGameViewStateUpgradeHero);
                break;
            }
            case NordeTia.GameViewState.BTN_Bulletin :
            {
                // The bulletin request sends an empty JSON object.
                this.SendCommand(0x10, "{}", "");
                break;
            }
            case NordeTia.GameViewState.BTN_ZDAddFriend :
            {
                General_CloseView_UISecond();
                // At guide section 8 step 10 this also pushes BTN_MercenaryFreshManGetTask as a
                // state, then goes on with the rest of the branch.
                if (this.gIsInGuide && this.gGuideSection == 8 && this.gGuideStep == 10)
                {
                    this.AddGameState(NordeTia.GameViewState.BTN_MercenaryFreshManGetTask);
                }
                this.DeleteObjList(this.gBattleItemList);
                this.gBattleEndFlash = false;
                // Only at gBattleCountState 0 is the levelup panel swapped for the item panel and
                // the state set to 1, so the swap happens once.
                if (this.gBattleCountState == 0)
                {
                    GameObject levelup = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second, "levelup");
                    GameObject item = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second, "item");
                    levelup.SetActive(false);
                    item.SetActive(true);
                    this.gBattleCountState = 1;
                }
                // An "FP" of -1 goes back to the mercenary area stored in memyb. Otherwise "isF" 0
                // opens add-friend info, and any other value opens friend points.
                if (this.gBattleData["FP"].AsInt == -1)
                {
                    ShowUIMain();
                    RequestAreaTask(save_json["user"]["memyb"]["area"].AsInt);
                }
                else
                {
                    if (this.gBattleData["isF"].AsInt == 0)
                    {
                        AddGameState(NordeTia.GameViewState.EGameViewStateAddFriendInfo);
                    }
                    else
                    {
                        AddGameState(NordeTia.GameViewState.EGameViewStateAddFriendPoint);
                    }
                }
                break;
            }
            case NordeTia.GameViewState.BTN_ZDAddFriendYB :
            {
                // The mercenary variant does the same cleanup but always returns to the stored
                // area.
                General_CloseView_UISecond();
                if (this.gIsInGuide && this.gGuideSection == 8 && this.gGuideStep == 10)
                {
                    this.AddGameState(NordeTia.GameViewState.BTN_MercenaryFreshManGetTask);
                }
                this.DeleteObjList(this.gBattleItemList);
                this.gBattleEndFlash = false;
                if (this.gBattleCountState == 0)
                {
                    GameObject levelup = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second, "levelup");
                    GameObject item = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second, "item");
                    levelup.SetActive(false);
                    item.SetActive(true);
                    this.gBattleCountState = 1;
                }
                ShowUIMain();
                this.RequestAreaTask(save_json["user"]["memyb"]["area"].AsInt);
                break;
            }
            case NordeTia.GameViewState.EGameViewStateGuideInit :
            {
                this.InitGuideStep();
                break;
            }
            case NordeTia.GameViewState.EGameViewStateGuideFirstStep :
            {
                // The guide step is set to 1 before the guide data is sent and the GuideStep
                // coroutine starts.
                this.gGuideStep = 1; //turn on 
                JSONNode json_data = new JSONClass();
                json_data.Add("gameguide", this.mGuide_ServerJson);
                SendCommand(0x2a, json_data.ToString(), "");
                base.StartCoroutine(this.GuideStep(true));
                break;
            }
            case NordeTia.GameViewState.EGameViewStateGuideSpecialStep:
            {
                base.StartCoroutine(this.GuideStep(true));
                break;
            }
                //开始新手引导则此状态下玩家操作正确即可以进入下一步
            case NordeTia.GameViewState.EGameViewStateGuideShow:
            {
                    GameViewStateGuideShow();
                    break;
            }

            default :
                // Ids not handled above are passed on with the same GameStateObj to the
                // second-layer show handler.
                Switch_OnShow_UISecond(obj);
                break;
        }
    }
}
