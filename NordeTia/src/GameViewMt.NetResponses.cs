/*
 * Routes each server reply to the game view. SwitchCommond casts the numeric command to
 * GameSendCommand and, for every code but two, first clears the pending-request overlay. Each case
 * then copies reply fields into shared state such as save_json, record_json, v2_cardlist_json,
 * gBattleData, mYBUserInfo and the currency properties, updates labels, starts animation
 * coroutines and queues view changes through AddGameState. Several cases send follow-up requests
 * through SendCommand or RequestAreaTask, whose replies come back into this same method. Codes
 * without a case go to SwitchCommond_New, and coCheckDown holds a recharge result until the main
 * menu has loaded.
 */
using UnityEngine;
using System.Collections;
using System;
using NordeTia;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour
{

    /// <summary>
    /// acommond is the raw command number and data the parsed reply. Each case reads only the
    /// fields it expects and picks its branch from state or flag values in the reply.
    /// </summary>
    public void SwitchCommond(int acommond, JSONNode data)
    {
        // A number with no matching enum member still casts without error; the switch then sends
        // it to the default case.
        NordeTia.GameSendCommand cm = (NordeTia.GameSendCommand)acommond;
        // Codes 999999 and 28 leave the loading overlay and isSendCommand as they are, so an
        // overlay raised for another request stays up. Every other code ends the pending request
        // here, before its own case runs.
        if (acommond != 999999 && acommond != 28)
        {
            if (ui_loading != null)
            {
                DestroyObject(ui_loading);
                // Nulling the reference means a later reply finds no overlay and skips the
                // destroy.
                ui_loading = null;
            }
            isSendCommand = false;
        }
        switch (cm)
        {
            case GameSendCommand.ECommand_Pub:
                {
                    // Pub_json is kept in a field because the views queued below read it after
                    // this case returns.
                    Pub_json = data;
                    // pub_type 0 opens the recruit type view. For any other type, a card_list of
                    // exactly three entries goes to the hero list view, and any other count opens
                    // the hero chooser instead.
                    int pub_type = Pub_json["recruit_list"]["pub_type"].AsInt;
                    if (pub_type == 0)
                    {
                        AddGameState(GameViewState.BTN_PubType);
                    }
                    else
                    {
                        if (data["recruit_list"]["card_list"].Count == 3)
                        {
                            PubHeroList_json = Pub_json["recruit_list"];
                            AddGameState(GameViewState.BTN_PubHeroList);
                        }
                        else
                        {
                            JSONNode herolist_json = new JSONClass();
                            herolist_json = Pub_json["recruit_list"];
                            // The chooser gets the player's own card list under hero_list,
                            // alongside the recruit data.
                            herolist_json["hero_list"] = v2_cardlist_json;
                            Response_OnShowPubChooseHero(herolist_json);
                        }
                    }
                    break;
                }
            case GameSendCommand.ECommand_Pub_HeroList:
                // The diamond value is taken as a new total, not added as a gain.
                PubHeroList_json = data;
                Diamond = data["diamond"].AsInt;
 
                AddGameState(GameViewState.BTN_PubHeroList);

                break;
            case GameSendCommand.ECommand_Pub_Confirm:
                // After a hero-list purchase (IsPubHeroList set) the diamond total is not read
                // from this reply. The flag is cleared in both cases, so the next confirm reads
                // the total again.
                if (!IsPubHeroList)
                {
                    Diamond = data["diamond"].AsInt;
                }
                IsPubHeroList = false;
 
                // IsPubHeroConfirmOne is a one-shot flag. When set, it is cleared and the recruit
                // view is queued again; otherwise the confirm result view gets the reply.
                if (IsPubHeroConfirmOne)
                {
                    IsPubHeroConfirmOne = false;
 
                    AddGameState(GameViewState.BTN_Pub);
                }
                else
                {
                    AddGameState(GameViewState.BTN_PubConfirmResponse, data);
                }
                break;

            case GameSendCommand.ESendCommandGetActTime:
                {
                    // The activity time is stored in the saved user data before the tab refresh,
                    // so the tab reads the new value.
                    save_json["user"]["acttime"] = data;
                    OnToChangeTabActivity();
                    int finish_id = guide_json["guide_base"]["6"]["finish_id"].AsInt;
                    // Guide section 6 starts only if the server step for section 6 is below that
                    // section's finish_id and no guide step is active (gGuideStep is 0). Example:
                    // finish_id 4, server step 0 and gGuideStep 0 give section 6 step 1, written
                    // both locally and into mGuide_ServerJson, and then the first guide step is
                    // queued.
                    if (mGuide_ServerJson["6"]["step"].AsInt < finish_id)
                    {
                        if (gGuideStep == 0)
                        {
                            gGuideSection = 6;
                            gGuideStep = 1;
                            // Raising the stored server step to 1 means a repeated reply with
                            // gGuideStep still 0 only passes the check again while finish_id is
                            // above 1.
                            mGuide_ServerJson["" + gGuideSection]["step"].AsInt = 1;
                            AddGameState(GameViewState.EGameViewStateGuideFirstStep);
                        }
                    }
                }
                break;
            case GameSendCommand.ECommand_VersionCheck:
                {
                    AddGameState(GameViewState.VersionCheck_Response, data);
                    // The loading bar moves to 75% here. The mercenary base data case moves it to
                    // full.
                    LoadingToPercent(0.75f);
                }
                break;
            case GameSendCommand.ECommand_Pvp_BaseData:
                {
                    // This case and the mall and VIP cases below hand the whole reply to
                    // AddGameState with their view state. No field is read here.
                    AddGameState(GameViewState.PVPBaseData_Response,data);

                }
                break;
            case GameSendCommand.ECommand_MallBaseData:
                {
                    AddGameState(GameViewState.MallBaseData_Response, data);
                }
                break;
            case GameSendCommand.ECommand_VIPBaseData:
                {
                    AddGameState(GameViewState.VIPBaseData_Response, data);
                }
                break;
            case GameSendCommand.ECommand_MallTakeCardList:
                {
                    AddGameState(GameViewState.MallTakeCardList_Response, data);
                    // During the guide, this reply marks the current guide step as ready to
                    // advance.
                    if (gIsInGuide)
                    {
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                }
                break;
            case GameSendCommand.ECommand_MallPropList:
                {
                    // The loop is skipped when the reply serialises to an empty string. Entries
                    // with id 6 and 7 set today_limit_times1 and today_limit_times2 from
                    // times_today. Other ids are ignored, and an id missing from the list leaves
                    // its previous count.
                    if (!string.IsNullOrEmpty(data.ToString()))
                    {
                        int count = data.Count;
                        for (int i = 0; i < count; i++)
                        {
                            JSONNode subData = data[i];
                            if (subData["id"].AsInt == 6)
                            {
                                today_limit_times1 = subData["times_today"].AsInt;
                            }
                            else if (subData["id"].AsInt == 7)
                            {
                                today_limit_times2 = subData["times_today"].AsInt;
                            }
                        }
                    }
                    AddGameState(GameViewState.MallPropList_Response, data);
                }
                break;
            case GameSendCommand.ECommand_MallMoonCardList:
                {
                    AddGameState(GameViewState.MallMoonCardList_Response, data);
                }
                break;
            case GameSendCommand.ECommand_MallGiftBag:
                {
                    AddGameState(GameViewState.MallGiftBagList_Response, data);
                }
                break;
		
			case GameSendCommand.ECommand_MallVIPGiftBagList:
			{
				AddGameState(GameViewState.MallVIPGiftBagList_Response, data);
			}
			break;
		
		
			case GameSendCommand.ESendCommandGetDiamondInfo:
                {
                    // Only diamondinfo is copied into gamec_json. The view state is assigned
                    // directly instead of being queued through AddGameState.
                    gamec_json["diamondinfo"] = data["diamondinfo"];
                    gameViewState = GameViewState.EGameViewStateChongZhi;
                }
                break;
            case GameSendCommand.ESendCommandCheckDiamond_IAP:
                {
                    Response_IAPBuy_CheckSerial_Server(data);
                }
                break;
            case GameSendCommand.ECommand_Mercenary_BaseData:
                {
                    // Mercenary data is cached on disk per version. A reply newer than the
                    // recorded mercenary_version is written to mercenary_data_<version> under
                    // persistentDataPath, recorded and saved. Otherwise the file for the recorded
                    // version is read back and parsed, and the reply's mercenary payload is not
                    // used. Example: recorded 3 with reply 4 writes mercenary_data_4 and records
                    // 4; recorded 4 with reply 4 reads mercenary_data_4.
                    int old_version = record_json["mercenary_version"].AsInt;
                    if (data["version"].AsInt > old_version)
                    {
                        string fileName = Application.persistentDataPath + "/mercenary_data_" + data["version"].AsInt;
                        ZoFileTools.WriteStringToFile(fileName, data["mercenary"].ToString(), false);
                        record_json["mercenary_version"] = data["version"];
                        RecordSave();
                        gMercenaryBase_json = data["mercenary"];
                    }
                    else
                    {
                        string fileName = Application.persistentDataPath + "/mercenary_data_" + record_json["mercenary_version"].AsInt;
                        string FileData = ZoFileTools.ReadStringFromFile(fileName, false);
                        gMercenaryBase_json = JSONNode.Parse(FileData);
                    }
                    // Both branches end with the loading bar at full.
                    LoadingToPercent(1f);
                }
                break;


            case GameSendCommand.ECommand_Pvp_Challenge:
                {
                    // json_pvp keeps the challenge reply because the buy-count case below writes
                    // the new coupon values into it. Revenge replies are stored and handled the
                    // same way.
                    json_pvp = data;
                    Response_Pvp_Challenge( data);
                }
                break;
            case GameSendCommand.ECommand_Pvp_RollText:
                {
                    // A roll text without content is dropped. Any other one is wrapped in RollInfo
                    // and queued in mArray_rolltxt.
                    if (data["content"] != null)
                    {
                        RollInfo tRollInfo = new RollInfo(data);
                        mArray_rolltxt.Add(tRollInfo);
                    }
                }
                break;
            case GameSendCommand.ECommand_Pvp_Revenge:
                {
                    json_pvp = data;
                    Response_Pvp_Challenge(data);
                }
                break;
            case GameSendCommand.ECommand_Pvp_Finght:
                {
                    // The fight reply is stored as both the battle data and the friend hero data.
                    // The battle state switches to PvP before Response_Pvp_Finght runs.
                    gBattleData = data;
                    gFriendHeroData = data;
                    mBattleState = BattleState.EBattlePvp;
                    Response_Pvp_Finght(data);
                }
                break;
            case GameSendCommand.ECommand_Pvp_GetGift:
                {
                    // Only state 2 grants the gift and only state 3 shows a failure text. Any
                    // other state does nothing.
                    int state = data["state"].AsInt;
                    if (state == 2)
                    {
                        if (mUI_Second != null)
                        {
                            // The get-gift button is greyed out and its collider disabled so it
                            // cannot be pressed again. When havetime is nonzero, its label becomes
                            // a countdown from that value, and FunTimeEnd is called when the
                            // countdown ends.
                            UISprite tUISprite = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "challengepanel/cardui_getgift/Background", true);
                            tUISprite.spriteName = "ui_btn_bg_gray";
                            gkUtility.ActiveBoxCollider(tUISprite.transform.parent.gameObject, false);
                            if (data["havetime"].AsInt != 0)
                            {
                                UITimeText tUITimeText = GTools.GetComponentInChildByPath<UITimeText>(tUISprite.transform.parent.gameObject, "Label", true);
                                tUITimeText.curTime = data["havetime"].AsInt;
                                tUITimeText.transform.localScale = new Vector3(0.9f, 0.9f, 1);
                                tUITimeText.isIncrease = false;
                                tUITimeText.StartTime();
                                tUITimeText.OnTimeEnd = FunTimeEnd;
                            }
                        }
                        // Cash, friend points and diamonds are added here as gains. Most other
                        // cases in this method set totals instead.
                        if (data["cash"] != null)
                        {
                            Cash += data["cash"].AsInt;
                        }
                        if (data["frendpoint"] != null)
                        {
                            FriendPoint += data["frendpoint"].AsInt;
                        }
                        if (data["diamond"] != null)
                        {
                            Diamond += data["diamond"].AsInt;
                        }
                        // With an empty gift_id, the error is logged and the break leaves the
                        // switch. Currencies already added above stay added, and no items are
                        // granted.
                        if (string.IsNullOrEmpty((string)data["gift_id"]))
                        {
                            Debug.LogError("服务器下发gift_id 为空");
                            break;
                        }
                        int gift_id = data["gift_id"].AsInt;
                        JSONNode tSetItems = data["herolist"];
                        // herolist replaces the card list only when it serialises to a non-empty
                        // string. setitems arrives as a string and is parsed before the same
                        // check, and the raw string is what goes into save_json.
                        if (tSetItems != null && !(string.IsNullOrEmpty(tSetItems.ToString())))
                        {
                            v2_cardlist_json = data["herolist"];
                        }
                        JSONNode tSetItems_Temp = JSONNode.Parse((string)data["setitems"]);
                        if (tSetItems_Temp != null && !(string.IsNullOrEmpty(tSetItems_Temp.ToString())))
                        {
                            setitems_json = tSetItems_Temp;
                            save_json["user"]["setitems"] = data["setitems"];
                        }
                        // The gift contents come from local PvP base data for gift_id, not from
                        // the reply. Each item is added through UIMallAddItem. Items other than
                        // cards and suits also get subId and name from the mall item table, and
                        // then the whole list is shown by CoMallGiftGetGoods.
                        PvpBaseData tPvpBaseData = GameResources.GetPvpBaseData(gift_id);
                        ArrayList tArr = new ArrayList();
                        for (int tArrIndex = 0; tArrIndex < tPvpBaseData.items.Count; tArrIndex++)
                        {
                            MallGiftBagSubItem tMallGiftBagSubItem = tPvpBaseData.items[tArrIndex] as MallGiftBagSubItem;

                            UIMallAddItem(tMallGiftBagSubItem.type, tMallGiftBagSubItem.id, tMallGiftBagSubItem.count);
                            if ((tMallGiftBagSubItem.type != EMallItemType.Card) && (tMallGiftBagSubItem.type != EMallItemType.Suit))
                            {
                                MallItemBaseData tMallItemBaseData = GameResources.GetMallItemBaseData(tMallGiftBagSubItem.id);
                                tMallGiftBagSubItem.subId = tMallItemBaseData.idSubtype;
                                tMallGiftBagSubItem.name = tMallItemBaseData.name;
                            }

                            tArr.Add(tMallGiftBagSubItem);
                        }
                        StartCoroutine(CoMallGiftGetGoods(tArr));
                    }
                    else if (state == 3)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FAIL_GET_REWARD"]);
                    }

                }
                break;
            case GameSendCommand.ECommand_Pvp_BuyNum:
                {
                    // The dialog is closed first. The new cur_coupon and coupon are written into
                    // the json_pvp stored by the challenge case, and the label shows them as
                    // cur_coupon/coupon, e.g. 3/5.
                    General_CloseView_UIDialog();
                    json_pvp["cur_coupon"].AsInt = data["cur_coupon"].AsInt;
                    json_pvp["coupon"].AsInt = data["coupon"].AsInt;
                    Diamond = data["diamond"].AsInt;
                    UILabel tUILabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_num", true);
                    tUILabel.text = data["cur_coupon"].AsInt + "/" + data["coupon"].AsInt;
                }
                break;
            //==佣兵团
            case GameSendCommand.ECommand_Mercenary_Area://请求佣兵团基础数据
                {
                    // mYBUserInfo is created here. The task list and buy-count cases below write
                    // into it, so they need this reply to have arrived first.
                    mYBUserInfo = new YBUserInfo(data);
                    AddGameState(GameViewState.EGameViewStateMercenary);

                }
                break;
            case GameSendCommand.ECommand_Mercenary_Area_Task://获取佣兵团任务列表
                {
                    mYBUserInfo.todaytasknumlimit = data["todaytasknumlimit"].AsInt;
                    mYBUserInfo.todayavbtasknum = data["todayavbtasknum"].AsInt;
                    // The counter label may be absent here, which is why null is checked. The text
                    // is built from the raw strings as available/limit, e.g. 2/5.
                    UILabel tUILabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybtasktimes/txt_count", true);
                    if (tUILabel != null)
                    {
                        tUILabel.text = (string)data["todayavbtasknum"] + "/" + (string)data["todaytasknumlimit"];
                    }
                    AddGameState(GameViewState.EGameViewStateMercenaryChild, data);
                }
                break;
            case GameSendCommand.ECommand_Mercenary_BuyTaskCount://购买佣兵团次数
                {
                    // flag 1 is success. -4, -3 and -2 each pick a specific text, and any other
                    // value shows a general failure.
                    if (data["flag"].AsInt == 1)
                    {
                        m_nBuyTime = 0;
                        // The diamond total is written straight into save_json, and UpdateMenuUser
                        // below refreshes the header from it.
                        save_json["user"]["diamond"] = data["curr_diamond"];
                        UILabel tUILabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybtasktimes/txt_count", true);
                        if (tUILabel != null)
                        {
                            tUILabel.text = (string)data["todayavbtasknum"] + "/" + (string)data["todaytasknumlimit"];
                        }
                        mYBUserInfo.todayavbtasknum = data["todayavbtasknum"].AsInt;
                        mYBUserInfo.todaytasknumlimit = data["todaytasknumlimit"].AsInt;
                        mYBUserInfo.avbbuytasknum = data["avbbuytasknum"].AsInt;
                        UpdateMenuUser();
                        General_CloseView_UIDialog();
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SUCCESS_BUY"]);
                    }
                    else if (data["flag"].AsInt == -4)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                    }
                    else if (data["flag"].AsInt == -3)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_LIMIT_BUY_TIMES"]);
                    }
                    else if (data["flag"].AsInt == -2)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_VIP_LEVEL_NOT"]);
                    }
                    else
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FAIL_BUY"]);
                    }
                }
                break;
            case GameSendCommand.ECommand_Mercenary_ResetTask://刷新佣兵团任务
                {
                    // On flag 1 the new diamond and money totals are applied, and the task list
                    // for m_nMercenaryAreaId is requested again. That reply returns through the
                    // task list case above.
                    if (data["flag"].AsInt == 1)
                    {
                        Diamond = data["curr_diamond"].AsInt;
                        Cash = data["curr_money"].AsInt;
                        General_CloseView_UIDialog();
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SUCCESS_REFRESH"]);
                        int nChildId = m_nMercenaryAreaId;
                        RequestAreaTask(nChildId);
                    }
                    else if (data["flag"].AsInt == -4)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MONEY_NOT"]);
                    }
                    else if (data["flag"].AsInt == -3)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                    }
                    else
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FAIL_REFRESH"]);
                    }
                }
                break;
            case GameSendCommand.ECommand_Mercenary_ResetArea://刷新区域
                {
                    // This uses the same flag scheme as the task reset, but -3 and -2 select
                    // different texts. The area to reload comes from area_id in the reply, not
                    // from the stored area id.
                    if (data["flag"].AsInt == 1)
                    {
                        Diamond = data["curr_diamond"].AsInt;
                        General_CloseView_UIDialog();
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_RESET_SUCCESS"]);
                        int nChildId = data["area_id"].AsInt;
                        RequestAreaTask(nChildId);
                    }
                    else if (data["flag"].AsInt == -3)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_AREA_ERROR"]);
                    }
                    else if (data["flag"].AsInt == -2)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                    }
                    else
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_RESET_FAIL"]);
                    }
                    break;
                }
            case GameSendCommand.ECommand_Mercenary_RewardList:
                {
                    ShowYbRewardItem(data);
                }
                break;
            case GameSendCommand.ECommand_Mercenary_ExchangeList:
                {
                    // The exchange list is shown without passing the reply on.
                    ShowYbExchangeItem();
                }
                break;
            case GameSendCommand.ECommand_Mercenary_GetReward:
                {
                    Response_Mercenary_GetReward(data);
                }
                break;
            case GameSendCommand.ESendCommandYongBingHeroJson:
                {
                    // In the guide, the step is marked ready before the lineup view is queued with
                    // the mercenary hero data.
                    if (gIsInGuide)
                    {
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                    gYongBingHero_json = data;
                    AddGameState(GameViewState.EGameViewStateLineup);
                } break;
            // No handling here beyond the overlay reset at the top.
            case GameSendCommand.ESendCommandYongBingTask:
                {
                } break;
            case GameSendCommand.ESendCommandJiHuoMa:
                {
                    Response_JiHuoMa(data);
                }
                break;
            case GameSendCommand.ESendCommandGetUserBase:
                {
                    // The user block is replaced and split by SpitUserJson. The local time since
                    // startup is recorded in gFps alongside the server time gSeverTime.
                    save_json["user"] = data["user"];
                    SpitUserJson();
                    gFps = (int)Time.realtimeSinceStartup;
                    gSeverTime = data["ntime"].AsInt;
                    // Tasks use a versioned cache like the mercenary data: a newer TaskVersion
                    // takes the task list from the reply, and otherwise task_json is read from
                    // taskFile. Both branches store the reply's version and save the record and
                    // tasks before CheckTaskJson runs.
                    if (data["TaskVersion"].AsInt > record_json["TaskVersion"].AsInt)
                    {
                        task_json = data["task"];
                        record_json["TaskVersion"] = data["TaskVersion"];
                        RecordSave();
                        TaskSave();
                    }
                    else
                    {
                        string strTaskData = ZoFileTools.ReadStringFromFile(taskFile);
                        task_json = JSONNode.Parse((strTaskData));
                        record_json["TaskVersion"] = data["TaskVersion"];
                        RecordSave();
                        TaskSave();
                    }
                    CheckTaskJson();
                    // lineuporder can arrive as a JSON string that wraps JSON. When its serialised
                    // form starts with a quote, the first and last characters are cut off before
                    // parsing, so a quoted [1,2] becomes the array [1,2].
                    string lineuporder_str = data["user"]["lineuporder"].ToString();
                    if (lineuporder_str.Substring(0, 1) == "\"")
                    {
                        lineuporder_str = lineuporder_str.Substring(1, lineuporder_str.Length - 2);
                    }
                    record_json["lineuporder"] = JSONNode.Parse(lineuporder_str);
                    RecordSave();
                    // A non-empty memtask restores an unfinished battle instead of opening the
                    // main view. Entries 0 to 2 hold the script position, entry 3 the battle step
                    // and entry 4 the battle data.
                    if (save_json["user"]["memtask"].Count != 0)
                    {
                        mAudioManager.StopBG();
                        gBattleData = save_json["user"]["memtask"][4];
                        save_json["user"]["script"][0].AsInt = save_json["user"]["memtask"][0].AsInt;
                        save_json["user"]["script"][1].AsInt = save_json["user"]["memtask"][1].AsInt;
                        save_json["user"]["script"][2].AsInt = save_json["user"]["memtask"][2].AsInt;
                        gBattleStep = save_json["user"]["memtask"][3].AsInt;
                        gLoadBattleRes = false;

                        // gss comes from the third script entry and selects where the battle win
                        // case writes task times.
                        gss = (GameScriptState)(save_json["user"]["script"][2].AsInt);

                        herofriendid = gBattleData["FID"].AsInt;

                        // Six lineup slots are restored, and an IsDeath value of 1 marks that hero
                        // as dead.
                        for (int i = 0; i < 6; i++)
                        {
                            lineupteam[i] = gBattleData["lineupteam"][i].AsInt;
                            gIsHeroDeaths[i] = gBattleData["IsDeath"][i].AsInt == 1 ? true : false;
                        }
                        // items_json starts from the itemsnull template, round-tripped through a
                        // string. It is then rebuilt from the battle steps already played.
                        items_json = JSONNode.Parse(gamec_json["itemsnull"].ToString());
                        gBattleMoney = 0;
                        // Only the first gBattleStep rows are replayed. Each row holds money at 1,
                        // a hero count at 2, then hero pairs, then a suit count, then suit pairs.
                        // Example: the row [x, 50, 1, 10, 2, 1, 7, 3] adds hero pair (10,2), suit
                        // pair (7,3) and 50 to gBattleMoney.
                        for (int j = 0; j < gBattleStep; j++)
                        {
                            int index = 3;
                            int ihero = gBattleData["battleitem"][j][2].AsInt;
                            for (int i = index; i < (index + ihero * 2); i += 2)
                            {
                                JSONNode aSubJson1 = JSONNode.Parse("[]");
                                aSubJson1.Add("" + (string)gBattleData["battleitem"][j][i]);
                                aSubJson1.Add("" + (string)gBattleData["battleitem"][j][i + 1]);
                                items_json["hero"].Add(aSubJson1);
                            }
                            // The suit count sits right after the hero pairs, at 3 plus twice the
                            // hero count.
                            index = 3 + ihero * 2;
                            int isuit = gBattleData["battleitem"][j][index].AsInt;
                            for (int i = index + 1; i < (index + 1 + isuit * 2); i += 2)
                            {
                                JSONNode aSubJson1 = JSONNode.Parse("[]");
                                aSubJson1.Add("" + (string)gBattleData["battleitem"][j][i]);
                                aSubJson1.Add("" + (string)gBattleData["battleitem"][j][i + 1]);
                                items_json["suit"].Add(aSubJson1);
                            }
                            gBattleMoney += gBattleData["battleitem"][j][1].AsInt;
                        }
                        PrepareBattleNetData();
                        AddGameState(GameViewState.EGameViewStateBattle);
                    }
                    else
                    {
                        ShowUIMain_Main();
                        GoToGameMain();
                    }
                    break;
                }
            case GameSendCommand.ESendCommandUpgradeHero:
                {
                    gData = data;
                    // For state OK, input on the main and second UI is disabled while the eat
                    // animation runs over eat_json, starting from its last index. The card list is
                    // replaced and the money animation starts. State NO shows a text from
                    // const_json, and any other state does nothing.
                    if (((string)data["state"]) == "OK")
                    {
                        mutiChooseIndex.Clear();
                        gkUtility.ActiveBoxCollider(mUI_Main, false);
                        gkUtility.ActiveBoxCollider(mUI_Second, false);
                        StartCoroutine(coEatHero(eat_json.Count - 1));

                        v2_cardlist_json = data["herolist_json"];
                        // The animation reads the old money before the next line overwrites it, so
                        // these two lines must stay in this order.
                        StartCoroutine(coAnimateMoney(save_json["user"]["money"].AsInt, data["money"].AsInt));
                        save_json["user"]["money"] = data["money"];
                        UpdateMenuUser();

                        StartCoroutine(coPlayAni_Sound());
                    }
                    else
                        if (((string)data["state"]) == "NO")
                        {
                            StartCoroutine(coShowText(((string)const_json["gameinfotxt"][3])));
                        }
                    break;
                }
            case GameSendCommand.ESendCommandGetUserHeroList:
                // The whole reply becomes the saved user block.
                save_json["user"] = data;
                AddGameState(GameViewState.EGameViewStateHeroList);
                break;
            case GameSendCommand.ESendCommandGetFriendHeroList:
                // The friend hero list is kept both in hero_friendlist_json and in the saved user
                // data.
                hero_friendlist_json = data;
                save_json["user"]["friendhero"] = data;
                AddGameState(GameViewState.EGameViewStateFriendHeroList);
                break;
            case GameSendCommand.ESendCommandSeverTime:
                DoServerTime(data);
                break;
            case GameSendCommand.ESendCommandRegisterUser:
                // State 1 is success and 0 is an existing account; other values do nothing. On
                // success the ID, user name and ZentenexLib user key go into the record, the login
                // UI is destroyed, and the record is saved.
                int stateRegister = data["state"].AsInt;
                if (stateRegister == 1)// 注册成功
                {
                    userID = data["ID"].AsInt;
                    record_json["ID"].AsInt = userID;
                    record_json["User"] = data["User"];
                    record_json["friuserkey"] = ZentenexLib.mZentenexUserkey;
                    DestroyObject(ui_login);
                    ui_login = null; 
                    RecordSave();
                }
                else if (stateRegister == 0)// 用户已存在
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_ACCOUNT_EXIST"]));
                }
                break;
            case GameSendCommand.ESendCommandLoginUser:
                // Both branches store the ID and user name and queue the base view. Only the
                // WIN_DEBUG branch also closes the second UI and saves the record. The bulletin is
                // kept in either case.
                if (ZentenexLib.WIN_DEBUG)
                {
                    userID = data["ID"].AsInt;
                    record_json["ID"].AsInt = userID;
                    record_json["User"] = data["User"];
                    General_CloseView_UISecond();
                    AddGameState(GameViewState.EGameViewStateBase);
                    RecordSave();
                }else
                {
                    userID = data["ID"].AsInt;
                    record_json["ID"].AsInt = userID;
                    record_json["User"] = data["User"];
                    AddGameState(GameViewState.EGameViewStateBase);
                }

                content_json = data["bulletin"];
                break;
			
			
			
            case GameSendCommand.EMall_MoonCardBuy:
                {
                    Response_Mall_MoonCardBuy(data);

                }
                break;
            case GameSendCommand.ESendCommandCheckUser:
                int status = curr_jsonsever["status"].AsInt;
                int stateuser = data["state"].AsInt;
                // Login proceeds unless the user state is 0 while the current server's status is
                // 4. In that case the server's status text is shown instead.
                if (!((stateuser == 0) && (status == 4)))
                {
                    LoginUser(gUser, gPas);
                }
                else
                {
                    StartCoroutine(coShowText(((string)curr_jsonsever["status_des_cont"])));
                }
                break;
            case GameSendCommand.ESendCommandBattleData:
                IsShowBattle_ReliveHero(false);
                gbattleContinue = true;
                gkUtility.ActiveGameObject(gbattlecard_bk, false);
                // Guide section 1 steps 22 and 27 advance on this reply. The relive prompt is
                // hidden, and the new battle data and tl are stored before PrepareBattleNetData.
                if (gGuideSection == 1)
                {
                    if (gGuideStep == 22 || gGuideStep == 27)
                    {
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                }
                gBattleData = data;
                save_json["user"]["tl"] = data["tl"];
                gkUtility.ActiveGameObject(gObjTime, true);
                UpdateMenuUser();
                PrepareBattleNetData();
                break;
            case GameSendCommand.ESendCommandYongBingBattleData:
                gbattleContinue = true;
                gkUtility.ActiveGameObject(gbattlecard_bk, false);
                // This follows the battle data flow without hiding the relive prompt. Here guide
                // section 8 steps 6 to 8 advance.
                if (gIsInGuide && gGuideSection == 8)
                {
                    if (gGuideStep == 6 || gGuideStep == 7 || gGuideStep == 8)
                    {
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                }
                gBattleData = data;
                save_json["user"]["tl"] = data["tl"];
                gkUtility.ActiveGameObject(gObjTime, true);
                UpdateMenuUser();
                PrepareBattleNetData();
                break;
            case GameSendCommand.ESendCommandBatFriend:
                {
                    gBattleData = data;
                    // The friend at gFriendTLIndex has D[8] set to 0 whatever the state. State 1
                    // stores rewards and battle counters, state 0 shows a limit text without
                    // starting the battle, and any other state starts the battle.
                    gMyFriendJson[gFriendTLIndex]["D"][8].AsInt = 0;
                  
                    UnityEngine.Debug.LogError("ESendCommandBatFriend:::");
                    if (data["state"].AsInt == 1)
                    {
                        save_json["user"]["reward"] = data["reward"];
                        save_json["user"]["bftimes"] = data["bftimes"];
                        save_json["user"]["bfwtimes"] = data["bfwtimes"];
                        if (gIsInGuide && gGuideSection == 3)
                        {
                            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                        }
                    }
                    if (data["state"].AsInt == 0)
                    {
                        StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TILI_LIMIT"]));
                    }
                    else
                    {
                        PrepareBattleNetData();
                        gbattleContinue = true;
                    }
                }
                break;
            case GameSendCommand.EMall_PropBuyUse:
                {
                    Response_Mall_PropBuyUse(data);
                }
                break;
            case GameSendCommand.EMall_TakeCard:
                {
                    Response_Mall_TakeCard(data);
                }
                break;
            case GameSendCommand.EMall_MoonCardGetReward:
                {
                    Response_Mall_MoonCardGetReward(data);
                }
                break;

            case GameSendCommand.ESendCommandBattleWin:
                {
                    // The win reply replaces both the card list and gBattleData. Mercenary emblems
                    // update only while gYBTaskIndex is not -1.
                    v2_cardlist_json = data["herolist_json"];
                    if (gYBTaskIndex != -1)
                    {
                        mYBUserInfo.mercenary_emblem_count = data["mercenary_emblem_count"].AsInt;
                    }
                    gBattleData = data;

                    JSONNode script_json = save_json["user"]["script"];
                    // Task times go under tasksj for hard scripts and under activity for activity
                    // scripts, indexed by the first two script entries. For example, script
                    // [2,5,...] writes to [2][5]. Other script types write nothing.
                    if (gss == GameScriptState.EScriptHard)
                    {
                        save_json["user"]["tasktimes"]["tasksj"][script_json[0].AsInt][script_json[1].AsInt] = data["tasktimes"];

                    }
                    else if (gss == GameScriptState.EScriptActivity)
                    {

                        save_json["user"]["tasktimes"]["activity"][script_json[0].AsInt][script_json[1].AsInt] = data["tasktimes"];
                    }

                    // guidestep is copied only when present and not the text "null", and
                    // gSubGuideStep resets to 0 at the same time.
                    if (gBattleData["guidestep"] != null && gBattleData["guidestep"] != "null")
                    {
                        gSubGuideStep = 0;
                        save_json["user"]["guidestep"] = gBattleData["guidestep"];
                    }
                    save_json["user"]["reward"] = gBattleData["r"];
                    int frendop= gBattleData["FP"].AsInt;
                    // An FP of -1 keeps the current friend points; any other value replaces them.
                    save_json["user"]["friendpoint"] = (frendop==-1) ?save_json["user"]["friendpoint"]: gBattleData["FP"];
                    save_json["user"]["friendhero"] = gBattleData["friendhero"];
                    save_json["user"]["max_exp"] = gBattleData["max_exp"];
                    
                    SetGAwardList();
                    
                    // Once the results are stored, the battle end view is queued and the battle UI
                    // is destroyed and cleared.
                    gBattleCountState = 0;
                    AddGameState(GameViewState.EGameViewStateBattleEnd);
                    DestroyObject(ui_battle);
                    ui_battle = null;
                }
                break;
            case GameSendCommand.ESendCommandChangeTeamLeader:
            case GameSendCommand.ESendCommandChangeTeamMember:
                {
                    // Leader and member changes share this handler. Guide section 1 steps 79 and
                    // 83 advance before the home page is queued, and step 10080 advances after it.
                    v2_teamlist_json = data["teamlist"];
                    if (gIsInGuide && gGuideSection == 1)
                    {
                        if (gGuideStep == 79 || gGuideStep == 83)
                        {
                            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                        }
                    }
                    AddGameState(GameViewState.EGameViewStateHomePage);
                    if (gIsInGuide && gGuideSection == 1 && gGuideStep == 10080)
                    {
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                    UpdateMenuUser_Leadership();
                }
                break;
            case GameSendCommand.ESendCommandMyFriend:
                // The friend order is built with myFriendCompare on each friend's D[0].
                // gHeroIfList receives the original indices in that order, so gMyFriendJson itself
                // stays in server order while the view can walk it sorted.
                UpdateMenuUser();
                gMyFriendJson = data;
                ArrayList tMyFriendList = new ArrayList();
                for (int i = 0; i < gMyFriendJson.Count; i++)
                {
                    tMyFriendList.Add(new CFriendIndex(gMyFriendJson[i]["D"][0].AsInt, i));
                }
                tMyFriendList.Sort(new myFriendCompare());
                gHeroIfList.Clear();
                for (int i = 0; i < tMyFriendList.Count; i++)
                {
                    gHeroIfList.Add((tMyFriendList[i] as CFriendIndex).index);
                }
                AddGameState(GameViewState.EGameViewStateFriend);
                break;
            case GameSendCommand.ESendCommandAddFriend:
                // Without fnum, the count resets to 0 and the list to an empty array, so the view
                // still has data to draw.
                if (data["fnum"] != null)
                {
                    gMyFriendNum = data["fnum"].AsInt;
                    gMyAddFriendJson = data["addfriend"];
                }
                else
                {
                    gMyFriendNum = 0;
                    gMyAddFriendJson = JSONNode.Parse("[]");
                }
                AddGameState(GameViewState.EGameViewStateAddFriend);
                break;
            case GameSendCommand.ESendCommandInviteFriend:
                {
                    // For an invite from the battle prompt, the reply's state is not read. Guide
                    // section 1 step 51 returns to the home page and advances; any other situation
                    // queues the sub-script view.
                    if (isBattleAddFriend)
                    {
                        if (gGuideSection == 1 && gIsInGuide && gGuideStep == 51) //新手指导
                        {
                            ShowUIMain();
                            AddGameState(GameViewState.EGameViewStateHomePage);
                            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                        }
                        else
                        {
                            AddGameState(GameViewState.EGameViewStateSubScript);
                        }
                    }
                    else
                    {
                        // States 0, 1 or 3, 2 and 4 each show a text. Any other state shows
                        // nothing.
                        if (data["state"].AsInt == 0)
                        {
                            StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_ACCOUNT_NOT_EXIST"]));
                        }
                        else
                        {
                            if ((data["state"].AsInt == 1) || (data["state"].AsInt == 3))
                            {
                                GeneralFloatText((string)const_json["infotext"][28]);
                            }
                            else
                            {
                                if (data["state"].AsInt == 2)
                                {
                                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FRIEND_NOT_ADD"]));
                                }
                                else
                                {
                                    if (data["state"].AsInt == 4)
                                    {
                                        StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_OTHER_FRIEND_LIMIT"]));
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            case GameSendCommand.ESendCommandInviteFriendAnswer:
                {
                    // mstate 1 and 2 show limit texts. Any other value sends command 13 with the
                    // user's ID, and its reply returns through this method.
                    if (data["mstate"].AsInt == 1)
                    {
                        StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FRIEND_LIMIT"]));
                    }
                    else
                    {
                        if (data["mstate"].AsInt == 2)
                        {
                            StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_OTHER_FRIEND_LIMIT"]));
                        }
                        else
                        {
                            JSONNode json_temp = new JSONClass();
                            json_temp.Add("ID", "" + userID);
                            SendCommand(13, json_temp.ToString());
                        }
                    }
                }
                break;
            case GameSendCommand.ESendCommandBulletinContent:
                {
                    gData = data;
                    AddGameState(GameViewState.EGameViewStateBulletin);
                }
                break;
            case GameSendCommand.ESendCommandRewardUpdate:
                // During the guide, the state is forced to 1 and gIsGetGuideReward is cleared, so
                // the diamond branch runs whatever the server sent. State 30 only shows a text.
                int stateReawrd = data["state"].AsInt;
                if (gIsInGuide)
                {
                    gIsGetGuideReward = false;
                    stateReawrd = 1;
                }
                if (stateReawrd == 30)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TILI_LIMIT_NOT_GET"]);
                }
                else
                {
                    mAudioManager.Play("Mt/music/sound_reward", false);
                    if (!gIsInGuide)
                    {
                        // Outside the guide, the reward slot gItemRewardIndex takes jd from the
                        // reply.
                        save_json["user"]["reward"][gItemRewardIndex] = data["jd"];
                    }
                    if (stateReawrd == 0)//加卡
                    {
                        if (data["hero_id"] != null)
                        {
                            int hero_id = data["hero_id"].AsInt;
                            StartCoroutine(CoRewardCardAnim(hero_id, 1));
                            v2_cardlist_json = data["data"]["herolist_json"];
                        }
                    }
                    else if (stateReawrd == 1)//加钻
                    {
                        // The gain shown is the new total minus the saved total; for example, 120
                        // saved and 150 received shows 30. The save is written only after both
                        // coroutines start, so both see the old value.
                        StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_diamond", (string)strings_global_json["GLOBAL_LABEL_DIAMOND"], data["diamond"].AsInt - save_json["user"]["diamond"].AsInt));
                        StartCoroutine(coAnimateDiamond(save_json["user"]["diamond"].AsInt, data["diamond"].AsInt));
                        save_json["user"]["diamond"] = data["diamond"];
                        UpdateMenuUser();
                    }
                    else if (stateReawrd == 2)//加钱
                    {
                        // This computes the gain the same way as the diamond branch, using money
                        // instead of diamonds.
                        StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_cash", (string)strings_global_json["GLOBAL_LABEL_CASH"], data["money"].AsInt - save_json["user"]["money"].AsInt));
                        StartCoroutine(coAnimateMoney(save_json["user"]["money"].AsInt, data["money"].AsInt));
                        save_json["user"]["money"] = data["money"];
                        UpdateMenuUser();
                    }
                    else if (stateReawrd == 3)//体力满了不能领取
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SUCCESS_TILI_FULL"]);
                        save_json["user"]["tl"] = data["tl"];
                        UpdateMenuUser();
                    }
                    // Every state except 30 refreshes the award list and runs DelayGameview,
                    // including states with no branch above.
                    SetGAwardList();
                    StartCoroutine(DelayGameview());
                }
                break;
            case GameSendCommand.ESendCommandLucky:
                {
                    LuckyAciton(data);
                }
                break;
            case GameSendCommand.ESendCommandBuyDiamond:
                {
                  
                    // Each purchase serial is appended to the record's Sales list and saved.
                    record_json["Sales"].Add(data["serial"]);
                    RecordSave();
                }
                break;
            case GameSendCommand.ESendCommandBuyItem: //购物
                {
                    General_CloseView_UIDialog();
                    mAudioManager.Play("Mt/music/sound_shopping", false);

                    // States 0, 2 and 3 show failure texts; 2 and 3 fill the same template with 20
                    // and a friend or bag label. Any other state applies all the new totals.
                    if (data["state"].AsInt == 0)//钻不足
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT_BUY"]);
                    }
                    else if (data["state"].AsInt == 2)//已达好友上限
                    {
                        GeneralFloatText(string.Format((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_FRIEND_LIMIT"]
                            , 20, (string)strings_global_json["GLOBAL_LABEL_FRIEND"]));
                    }
                    else if (data["state"].AsInt == 3)//已达背包上限
                    {
                        GeneralFloatText(string.Format((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_FRIEND_LIMIT"]
                            , 20, (string)strings_global_json["GLOBAL_LABEL_BAG"]));
                    }
                    else
                    {
                        StartCoroutine(coAnimateDiamond(save_json["user"]["diamond"].AsInt, data["d"].AsInt));
                        save_json["user"]["diamond"] = data["d"];
                        save_json["user"]["maxhero"] = data["mh"];
                        save_json["user"]["maxfriend"] = data["mf"];
                        save_json["user"]["tl"] = data["tl"];
                        save_json["user"]["relive"] = data["relive"];
                        // gBuyItemType, set when the purchase was sent, decides whether the new
                        // hero or friend limit is shown.
                        if (gBuyItemType == TBuyItemType.EBuyMaxHero)
                        {
                            string strShowtxt = ((string)const_json["infotext"][64]) + (string)save_json["user"]["maxhero"];
                            StartCoroutine(coShowText(strShowtxt));
                        }
                        else if (gBuyItemType == TBuyItemType.EBuyMaxFriend)
                        {
                            string strShowtxt = ((string)const_json["infotext"][65]) + (string)save_json["user"]["maxfriend"];
                            StartCoroutine(coShowText(strShowtxt));
                        }
                        UpdateMenuUser();
                    }
                } break;
            case GameSendCommand.ESendCommandRovolute://进化,晶石碎片或晶石碎片*3=晶石
                {
                    mAudioManager.Play("Mt/music/sound_cardevolution", false);
                    // s 1 updates cards, set items and money, and s 2 updates cards and money.
                    // coRovolute runs for every value of s.
                    int rovoluteState = data["s"].AsInt;
                    if (rovoluteState == 1)
                    {
                        v2_cardlist_json = data["herolist_json"];
                        save_json["user"]["setitems"] = data["si"];
                        StartCoroutine(coAnimateMoney(save_json["user"]["money"].AsInt, data["money"].AsInt));
                        save_json["user"]["money"] = data["money"];
                    }
                    else if (rovoluteState == 2)
                    {
                        v2_cardlist_json = data["herolist_json"];
                        StartCoroutine(coAnimateMoney(save_json["user"]["money"].AsInt, data["money"].AsInt));
                        save_json["user"]["money"] = data["money"];
                    }
                    StartCoroutine(coRovolute());
                }
                break;
            case GameSendCommand.ESendCommandRelive:
                // gCanDrop is set before Response_ReliveHero handles the reply. In the guide, the
                // finger hint fades and is hidden.
                gCanDrop = true;
                Response_ReliveHero(data);
                if (gIsInGuide)
                {
                    gIsFingerFade = true;
                    if (mUiGuideHint != null)
                    {
                        NGUITools.SetActive(mUiGuideHint, false);
                    }
                }
                break;
            case GameSendCommand.ESendCommandLineupOrder:
                AddGameState(GameViewState.EGameViewStateFriendHeroList);
                break;
            case GameSendCommand.ESendCommandSellCard:
                v2_cardlist_json = data["herolist_json"];
                // Money animates from the saved value before the save is replaced, and then the
                // sell view is queued again.
                StartCoroutine(coAnimateMoney(save_json["user"]["money"].AsInt, data["money"].AsInt));
                save_json["user"]["money"] = data["money"];
                UpdateMenuUser();
                AddGameState(GameViewState.EGameViewStateSellCard);
                break;
            case GameSendCommand.ESendCommandGuideNickName:
                int stateguide = data["state"].AsInt;
                // For state 1, the guide step is marked done, and the starting cards, team,
                // nickname and initial hero are stored. The home page is shown before the step is
                // marked ready. Any other state means the name is taken.
                if (stateguide == 1)
                {
                    GetGuideInfo(gGuideSection, gGuideStep).is_mark = 1;
                    v2_cardlist_json = data["herolist_json"];
                    v2_teamlist_json = data["teamlist"];
                    save_json["user"]["nickname"] = data["nickname"];
                    save_json["user"]["init_heroid"] = data["init_heroid"];
                    General_CloseView_UISecond();
                    AddGameState(GameViewState.EGameViewStateHomePage);
                    ShowUIMain();
                    GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                }
                else
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NAME_EXIST"]));
                }
                break;
            case GameSendCommand.ESendCommandGuide:
                save_json["user"]["gameguide"] = data["gameguide"];
 
                // mGuide_ServerJson points at the newly stored gameguide node, which the guide
                // check in the activity time case reads.
                mGuide_ServerJson = save_json["user"]["gameguide"];
                break;
            case GameSendCommand.ESendCommandSendTL:
                // State 0 shows the send limit text. Otherwise the send time is saved and shown,
                // and D[6] of the friend at gFriendTLIndex is set to 1. The friend list refreshes
                // in both cases.
                if (data["state"].AsInt == 0)
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TILI_GIVE_LIMIT"]));
                    UpdateMyFriend();
                }
                else
                {
                    save_json["user"]["sendtltime"] = data["sendtltime"];
                    GeneralFloatText((string)const_json["infotext"][14]);
                    UILabel tUILabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "sendtlinfo/value", true);
                    tUILabel.text = data["sendtltime"];
                    gMyFriendJson[gFriendTLIndex]["D"][6].AsInt = 1;
                    UpdateMyFriend();
                }
                break;
            case GameSendCommand.ESendCommandGetTL:
                General_CloseView_UIDialog();
                if (data["state"].AsInt == 0)
                {
                    StartCoroutine(coShowText("对方已不是你的好友"));
                }
                else
                {
                    save_json["user"]["gettltime"] = data["gettltime"];
                    save_json["user"]["tl"] = data["tl"];
                    // At 120 tl or more, the timer object is hidden.
                    if (save_json["user"]["tl"].AsInt >= 120)
                    {
                        gkUtility.ActiveGameObject(gObjTime, false);
                    }
                    GeneralFloatText((string)const_json["infotext"][16]);
                    gMyFriendJson[gFriendTLIndex]["D"][7].AsInt = 2;
                    UpdateMenuUser();
                    UpdateMyFriend();
                }
                // This runs for both states, so with state 0 the label shows the gettltime already
                // saved.
                UILabel tUILabel1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "gettlinfo/value", true);
                tUILabel1.text = (string)save_json["user"]["gettltime"];
                break;
            case GameSendCommand.ESendCommandUPSESSION:
                // Session updates need only the overlay reset at the top.
                break;
            case GameSendCommand.ESendCommandFriendData:
                gMyFriendData = data;
                AddGameState(GameViewState.EGameViewStateFriendTl);
                if (gIsInGuide && gGuideStep == 10001 && gGuideSection == 3)
                {
                    GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                }
                break;
            case GameSendCommand.ESendCommandBattleRecord:
                // Only the data field holds the battle, which plays as a friend battle through
                // coFriendBattle.
                gBattleData = data["data"];
                mBattleState = BattleState.EBattleFriend;
                PrepareBattleNetData();
                StartCoroutine(coFriendBattle());
                break;
            case GameSendCommand.ESendCommandDelFriend:
                // A successful delete sends command 12 with the user's ID. Any other state does
                // nothing.
                if (data["state"].AsInt == 1)
                {
                    JSONNode json = new JSONClass();
                    json.Add("ID", "" + userID);
                    SendCommand(12, json.ToString());
                }
                break;
            case GameSendCommand.ESendCommandResetSkill:
                {
                    mAudioManager.Play("Mt/music/sound_skillreset", false);
                    // State 2 shows a refusal. Any other state stores the new team skill n,
                    // animates diamonds to d from the saved value, saves srtimes from s, and
                    // returns to the skill view.
                    if (data["state"].AsInt == 2)
                    {
                        StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_RESET_SKILL_NOT"]));
                    }
                    else
                    {
                        newteamskill = data["n"].AsInt;
                        save_json["user"]["ntskill"] = data["n"];
                        StartCoroutine(SetSkillReset(gobjUpgradeBg));
                        StartCoroutine(coAnimateDiamond(save_json["user"]["diamond"].AsInt, data["d"].AsInt));
                        save_json["user"]["diamond"] = data["d"];
                        save_json["user"]["srtimes"] = data["s"];
                        UpdateMenuUser();
                        AddGameState(GameViewState.EGameViewStateStudyTeamSkill);
                        if (gIsInGuide && gGuideSection == 7)
                        {
                            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                        }
                    }
                }
                break;
            case GameSendCommand.ESendCommandStudySkill:
                {
                    mAudioManager.Play("Mt/music/sound_skilllearn", false);
                    StartCoroutine(TeamerSkillStudy());
                    v2_cardlist_json = data["herolist_json"];
                    // The pending team skill is used up, so newteamskill and ntskill go back to
                    // -1.
                    newteamskill = -1;
                    save_json["user"]["ntskill"].AsInt = -1;
                    AddGameState(GameViewState.EGameViewStateStudyTeamSkill);
                }
                break;
            case GameSendCommand.ESendCommandCheckDown:
            {
                // The recharge result is applied by coCheckDown once the main menu exists.
                StartCoroutine(coCheckDown(data));
                break;
            }
        case GameSendCommand.ECommand_VIPChange:
        {
                // VIP changes are only logged here.
                UnityEngine.Debug.LogError("vip data:"+data.ToString());
            break;
            }   
            case GameSendCommand.ESendCommandCardProtect:
                // A CardData is built from the card list entry for ucardid, and its protect flag
                // is flipped with 1 minus the value, so 0 becomes 1 and 1 becomes 0. The button
                // text and lock animation follow the new value, and the lock icon is hidden when
                // the card ends up unprotected.
                CardData tCardData = new CardData(v2_cardlist_json["" + data["ucardid"].AsInt]);
                tCardData.cardprotected = 1 - tCardData.cardprotected;
                GameObject tggfl = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "hero_3ditem/heroitem/locking");
                UILabel tText = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "btn_hero_protected/Label", true);
                if (tCardData.cardprotected == 0)
                {
                    tText.text = (string)const_json["infotext"][39];
                    StartCoroutine(coPlayAni_lock(0));
                    NGUITools.SetActive(tggfl, false);
                }
                else if (tCardData.cardprotected == 1)
                {
                    tText.text = (string)const_json["infotext"][40];
                    StartCoroutine(coPlayAni_lock(1));
                }
                break;
            case GameSendCommand.ESendCommandKickOut:
                AddGameState(GameViewState.EGameViewState_KickOut);
                break;
            case GameSendCommand.ESendCommandFriendHeroData:
                // The friend's heroes are stored and the battle state set to friend before the
                // lineup view is queued. Guide section 3 step 4 advances here.
                gFriendHeroData = data;
                mBattleState = BattleState.EBattleFriend;
                AddGameState(GameViewState.EGameViewStateLineup);
                if (gIsInGuide && gGuideSection == 3 && gGuideStep == 4)
                {
                    GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                }
                break;
            case GameSendCommand.ESendCommandFLineupOrder:
                AddGameState(GameViewState.EGameViewStateFriendTl);
                break;
            //==领取/删除邮件
            case GameSendCommand.ECommand_MailList://获得邮件列表数据
                // mailList keeps the full list for the attachment case below.
                mailList = data;
                gMailUnreadCount = data["mail_count"].AsInt;
                AddGameState(GameViewState.BTN_Mail);
                break;
            case GameSendCommand.ECommand_MailGetReward://领取附件
                // isget 1 disables the get button and searches the first mail_num entries for the
                // reply's mail_id. Any other value shows a failure text.
                if (data["isget"].AsInt == 1)
                {
                    mAudioManager.Play("Mt/music/sound_reward", false);
                    GameObject okBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_get");
                    NGuiSetButtonDisable(okBtn);
                    GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "btn_get/txt_get", true).text = (string)strings_global_json["GLOBAL_HAD_GET"];

                    for (int i = 0; i < mailList["mail_num"].AsInt; i++)
                    {
                        if (mailList["mail_list"][i]["mail_id"].AsInt == data["mail_id"].AsInt)
                        {
                            // gOnMailSeeCardInfo becomes 2 when the mail is found, so the check
                            // below shows the mail view. If no mail matches, it keeps its previous
                            // value.
                            gOnMailSeeCardInfo = 2;
                            // For mail_type 4, att_count is read as a hero ID. The hero's name is
                            // looked up, att_count is reset to 1, and the card animation is
                            // played.
                            if (mailList["mail_list"][i]["mail_type"].AsInt == 4)
                            {
                                int heroID = mailList["mail_list"][i]["att_count"].AsInt;
                                string heroName = (string)hero_json["heros"][heroID]["heroname"];

                                mailList["mail_list"][i]["att_count"].AsInt = 1;
                                mailList["mail_list"][i]["att_name"] = heroName;
                                StartCoroutine(CoRewardCardAnim(heroID, 1));
                            }
                            // Types 2 and 3, read from the reply, show a cash or diamond gain of
                            // att_count.
                            if (data["mail_type"].AsInt == 2)
                            {
                                StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_cash", (string)strings_global_json["GLOBAL_LABEL_CASH"], mailList["mail_list"][i]["att_count"].AsInt));
                            }
                            if (data["mail_type"].AsInt == 3)
                            {
                                StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_diamond", (string)strings_global_json["GLOBAL_LABEL_DIAMOND"], mailList["mail_list"][i]["att_count"].AsInt));
                            }
                            mailList["mail_list"][i]["mail_is_read"].AsInt = 2;
                            break;
                        }
                    }
                    // Totals come from the reply, but the animations start from the numbers
                    // currently shown in the header labels. Those labels must therefore hold plain
                    // integers for int.Parse.
                    save_json["user"]["money"].AsInt = data["cash"].AsInt;
                    save_json["user"]["diamond"].AsInt = data["diamond"].AsInt;
                    if (data["hero_list"] != null)
                    {
                        v2_cardlist_json = data["hero_list"];
                    }
                    UILabel ubl = GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/diamond/txt_num", true);
                    StartCoroutine(coAnimateDiamond(int.Parse(ubl.text.Trim().ToString()), data["diamond"].AsInt));
                    UILabel ubl1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/cash/txt_num", true);
                    StartCoroutine(coAnimateMoney(int.Parse(ubl1.text.Trim().ToString()), data["cash"].AsInt));

                    //==是显示得到卡的提示框或者是邮件列表
                    if (gOnMailSeeCardInfo != 1)
                    {
                        StartCoroutine(coWaitShowUISecond_Mail());
                    }
                }
                else
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_GET_FAIL"]));
                }
                break;
            case GameSendCommand.ECommand_MailUnReadCount://返回未读取的邮件的数量
                // The unread badge is drawn only on the home page. Elsewhere the return ends the
                // method with nothing changed.
                if (mGameViewState_UISecond != GameViewState.EGameViewStateHomePage)
                {
                    return;
                }
                UILabel uBl = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_info/ui_main_btn_mail/ui_txt_unread", true);
                if (uBl != null)
                {
                    uBl.text = (string)data["mail_count"];
                    // A count of 0 hides the badge, and any other count shows it.
                    if (data["mail_count"].AsInt == 0)
                    {
                        NGUITools.SetActive(uBl.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(uBl.gameObject, true);
                    }
                }
                break;
            case GameSendCommand.ECommand_MailHadRead://有邮件被读取过
                // Away from the home page, the stored unread count drops by one, never below 0,
                // instead of updating the badge.
                if (mGameViewState_UISecond != GameViewState.EGameViewStateHomePage)
                {
                    if (gMailUnreadCount > 0)
                    {
                        gMailUnreadCount--;
                    }
                    return;
                }
                UILabel uBl1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_info/ui_main_btn_mail/ui_txt_unread", true);
                uBl1.text = (string)data["mail_count"];
                if (data["mail_count"].AsInt == 0)
                {
                    NGUITools.SetActive(uBl1.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(uBl1.gameObject, true);
                }
                break;
            case GameSendCommand.ECommand_MailDel://删除邮件
                // After a successful delete, command 12301 is sent with the user ID, and its reply
                // returns through this method.
                if (data["state"].AsInt == 1)
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SUCCESS_DELETE"]));

                    //==重新请求一下邮件列表
                    JSONNode tRequestMailList = new JSONClass();
                    tRequestMailList.Add("user_id", "" + userID);
                    SendCommand(12301, tRequestMailList.ToString());

                }
                else
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FAIL_DELETE"]));
                }
                break;
			
			
			
            case GameSendCommand.ECommand_SignList:
                {
                    AddGameState(GameViewState.BTN_SignList, data);
                }
                break;
            case GameSendCommand.ECommand_SignGetReward:
                {
                    // The sign-in reward is shown by OnShowReward_Anim with the whole reply.
                    StartCoroutine(OnShowReward_Anim(data));
                }
                break;
            default:
                {
                    // The same raw number is passed on, not the cast enum value.
                    SwitchCommond_New(acommond, data);
                }
                break;

        }
    }

    /// <summary>
    /// Waits one frame at a time until isMainMenuLoaded, so a recharge result that arrives during
    /// loading is applied only once the menu exists. It then animates diamonds from the saved total
    /// to d and stores d, bd and r. The header is refreshed before the VIP level and exp from the
    /// reply are applied through SetVIP and resetGamevipdata.
    /// </summary>
    private IEnumerator coCheckDown(JSONNode data)
    {
        while (!isMainMenuLoaded)
        {
            yield return null;
        }

        mAudioManager.Play("Mt/music/sound_charge", false);
        // The animation starts before the save is overwritten, so it begins from the old diamond
        // total.
        StartCoroutine(coAnimateDiamond(save_json["user"]["diamond"].AsInt, data["d"].AsInt));
        save_json["user"]["diamond"] = data["d"];
        save_json["user"]["buydiamond"] = data["bd"];
        save_json["user"]["reward"] = data["r"];
        UpdateMenuUser();
        StartCoroutine(coShowText(((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_REACH"])));
        GTools.DebugLog("ESendCommandCheckDown:" + data.ToString());
        int nCurrVipLevel = data["vip_level"].AsInt;
        int nVipExp=data["vip_exp"].AsInt;
        int nVipLevel= VIPLevel;
        SetVIP(nCurrVipLevel,nVipExp);
        resetGamevipdata(data);
    }
}
