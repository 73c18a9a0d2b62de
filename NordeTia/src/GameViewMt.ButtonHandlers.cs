/*
 * Button and dialog handlers for the game view turn UI clicks into state changes, server commands
 * and on-screen messages. Most handlers read their arguments from a JSONNode built by the clicked
 * button. They check local conditions such as VIP level, currency, stock or progress, and show a
 * floating text when a check fails. When a check passes they either send a numbered command, queue
 * a GameViewState through AddGameState, or open a confirm dialog. That dialog later calls one of
 * the *_Comfirm handlers with the same JSON, serialized by data.ToString(). Progress and settings
 * live in save_json and record_json, and RecordSave persists the record.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{

	public void BtnDown_StartBattle()
    {
        // Both panels are cleared before the battle state is queued, so no menu stays on top of
        // the battle.
        General_CloseView_UISecond();
        
        HideUIMain();
        gBattleStep = 0;

        gIsFingerFade = true;

        if (mUiGuideHint != null)
        {
            NGUITools.SetActive(mUiGuideHint, false);
        }

        // Resets the death flags of all six hero slots, so no hero killed in an earlier fight
        // starts this one dead.
        for (int i = 0; i < 6; i++)
        {
            gIsHeroDeaths[i] = false;
        }

        // Re-parses the "itemsnull" template from its string form, so items_json becomes a
        // separate empty node and not a reference into gamec_json.
        items_json = JSONNode.Parse(gamec_json["itemsnull"].ToString());

        AddGameState(GameViewState.EGameViewStateBattle);
    }

    public void MallTakeCard_Comfirm(JSONNode data)
    {
        // Only s_id, T, V and typesub are forwarded, and the other fields are read but not sent.
        int times = data["times"].AsInt;
        int paytype = data["T"].AsInt;
        int price = data["price"].AsInt;
        int s_id = data["s_id"].AsInt;
        int vip_need = data["V"].AsInt;
        int type_sub = data["typesub"].AsInt;

        SendCommand_Mall_TakeCard(s_id, paytype, vip_need, type_sub);
    }

    public void MallTakeCardComfirm(JSONNode data)
    {
        int s_id = data["s_id"].AsInt;
        int paytype = data["T"].AsInt;
        int vip_need = data["V"].AsInt;
        int type_sub = data["typesub"].AsInt;

        SendCommand_Mall_TakeCard(s_id, paytype, vip_need, type_sub);
    }

    /// <summary>
    /// Closes the dialog first, then forwards the whole JSON payload unchanged as command 607.
    /// </summary>
    public void BTN_MallTiLiConfirm(JSONNode data)
    {
        General_CloseView_UIDialog();
        SendCommand(607, data.ToString());
    }

    public void MallPropBuyUse_Comfirm(JSONNode data)
    {
        General_CloseView_UIDialog();

        int mathType = data["id"].AsInt;
        // The first argument, 0 here and 1 in MallPropUseMoonCard_Comfirm, is the only difference
        // between the two paths to SendCommand_MallPropBuyUse.
        SendCommand_MallPropBuyUse(0, mathType);
    }

    public void MallPropUseMoonCard_Comfirm(JSONNode data)
    {
        General_CloseView_UIDialog();

        int mathType = data["id"].AsInt;
        SendCommand_MallPropBuyUse(1, mathType);
    }

    public void MallRechargeBack()
    {
        // Hides the recharge panel and brings the tab root back, so the mall returns to its tab
        // view.
        GameObject ins_t = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "recharge");
        ins_t.SetActive(false);

        GameObject ins_tab = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "tab_root");
        ins_tab.SetActive(true);
    }


    public void MallGiftBagShowDesc(JSONNode data)
    {
        // is  holding  then destroy it first!
        if (gGobjHoldDlg != null)
            GameObject.DestroyObject(gGobjHoldDlg);

        gGobjHoldDlg = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Ui/ui_mall/ui_hold_dlg");

        string desc = (string)data["desc"];

        UILabel uiLabel = GTools.GetComponentInChildByPath<UILabel>(gGobjHoldDlg, "txt");

        uiLabel.text = desc;

        // adjust the position
        Vector3 mousePos = mNGUi_DialogCamera.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        gGobjHoldDlg.transform.position = mousePos;


        // Raises the popup 80 local units above the touch point, so a touch at local y 200 puts
        // the popup at y 280 and the finger doesn't hide it.
        Vector3 lPos = gGobjHoldDlg.transform.localPosition;
        lPos.y += 80;

        gGobjHoldDlg.transform.localPosition = lPos;
    }
    public void MallGiftBagCloseDesc()
    {
        if (gGobjHoldDlg != null)
            GameObject.DestroyObject(gGobjHoldDlg);
    }


    public void MallMooncardGetRewardStart()
    {
        SendCommand_Mall_MoonCardGetReward();
    }

    public void MallTakeCard_Start(JSONNode data)
    {
        int times = data["times"].AsInt;
        int paytype = data["T"].AsInt;
        int price = data["price"].AsInt;
        int s_id = data["s_id"].AsInt;
        int vip_need = data["V"].AsInt;
        int type_sub = data["typesub"].AsInt;
        // The VIP gate uses the "vip_need" field, while the "V" field read above is only passed on
        // to the server.
        int vipneed = data["vip_need"].AsInt;


        // Only a times value of 0 goes through the VIP and currency checks; any other value sends
        // the draw at once.
        if (times == 0)
        {
            if (VIPLevel >= vipneed)
            {

                // Paytype 0 is paid with friend points and is checked locally; paytypes 1 and 2 go
                // through the diamond confirm dialog, which calls MallTakeCardComfirm; any other
                // paytype does nothing.
                if (paytype == 0)
                {
                    if (FriendPoint < price)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FRIENDSHIP_NOT"]);
                        return;
                    }

                    SendCommand_Mall_TakeCard(s_id, paytype, vip_need, type_sub);
                }
                else if (paytype == 1 || paytype == 2)
                {
                    General_UseDiamod(price, GameViewState.MallTakeCardComfirm, data.ToString());
                }
            }
            else
            {
                GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_VIP_LEVEL_NOT"]);
            }
        }
        else
        {
            SendCommand_Mall_TakeCard(s_id, paytype, vip_need, type_sub);
        }
    }

    public void MallMoonCardBuy_Start(JSONNode data)
    {
        int mathid = data["id"].AsInt;
        int diamond = data["diamond"].AsInt;
        int RMB = data["cash"].AsInt;
        int vipneed = data["vipneed"].AsInt;


        if (VIPLevel < vipneed)
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_VIP_LEVEL_NOT"]);
        }
        else
        {
            // Asks before replacing only when a different moon card is already active; with no
            // card (0) or the same id it goes straight to the replace-confirm state with the same
            // data.
            if (MoonCardId > 0 && MoonCardId != mathid)
            {
                General_AskDlg((string)strings_global_json["GLOBAL_BUY_WILL_REPLACE"], GameViewState.MallMoonCardBuyComfirmReplace, data.ToString());
            }
            else
            {
                AddGameState(GameViewState.MallMoonCardBuyComfirmReplace, data);
            }
        }
    }
    public void MallVIPGiftBagBuy_Start(JSONNode data)
    {
        int mathid = data["id"].AsInt;
        int diamond = data["diamond"].AsInt;
        int vipneed = data["vipneed"].AsInt;


        if (VIPLevel < vipneed)
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_VIP_LEVEL_NOT"]);
        }
        else
        {
            General_UseDiamod(diamond, GameViewState.MallVIPGiftBagBuy_Comfirm, data.ToString());
        }
    }

    public void MallVIPGiftBagBuy_Comfirm(JSONNode data)
    {
        General_CloseView_UIDialog();

        int mathId = data["id"].AsInt;
        SendCommand_Mall_VIPGiftBag(mathId);

    }

    public void MallWeekScoreRewadGetStart()
    {
        // Sends the id of the first reward node that GetMallWeekScoreFirstAvailableRewardsNode
        // returns; that node is dereferenced without a null check.
        MallWeekScoreNode node = GetMallWeekScoreFirstAvailableRewardsNode();

        int mathId = node.id;

        SendCommand_MallWeekScoreRewardGet(mathId);
    }

    public void MallGiftBagItemCheck_Start(JSONNode data)
    {
        int mathid = data["id"].AsInt;

        SendCommand_Mall_GiftBagItemInfo(mathid);
    }

    public void MallGiftBagBuy_Comfirm(JSONNode data)
    {
        General_CloseView_UIDialog();

        int mathid = data["id"].AsInt;

        SendCommand_Mall_GiftBag_Buy(mathid);
    }

    public void MallGiftBagBuy_Start(JSONNode data)
    {
        int mathid = data["id"].AsInt;

        // The item's data is taken from the grid row of the current tab page, a child named after
        // the item id, through its DataCache component.
        UITabRoot tab_t = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");

        GameObject bag_node = GTools.GetGameObjectInChildByPathSimple(tab_t.GetCurPage().content, "listview/grid");

        GameObject _uiingame = GTools.GetGameObjectInChildByPathSimple(bag_node, mathid.ToString());

        // 获取数据
        DataCache dataCache = _uiingame.GetComponent<DataCache>();

        MallItemGiftBag bag = dataCache.data as MallItemGiftBag;

        int timesCurr = bag.timesLeft;
        int vipneed = bag.vipNeed;
        int price = bag.price;
        MallPriceType priceType = bag.priceType;

        // The purchase-limit check runs before the VIP check, so an exhausted limited bag reports
        // the limit even to a player below the VIP requirement.
        if (bag.hasLimit && timesCurr <= 0)
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_LIMIT"]);
        }
        else if (VIPLevel < vipneed)
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_VIP_LEVEL_NOT"]);
        }
        else
        {
            // For both diamond and cash a price of 0 buys at once. A diamond price otherwise goes
            // through the diamond-use confirm, and a cash price opens the confirm state only after
            // Cash covers it.
            if (priceType == MallPriceType.Diamond)
            {
                // 免费
                if (price == 0)
                {
                    SendCommand_Mall_GiftBag_Buy(mathid);
                }
                else
                {
                    General_UseDiamod(price, GameViewState.MallGiftBagBuy_Comfirm, data.ToString());
                }
            }
            else if (priceType == MallPriceType.Cash)
            {
                if (Cash >= price)
                {
                    // 免费
                    if (price == 0)
                    {
                        SendCommand_Mall_GiftBag_Buy(mathid);
                    }
                    else
                    {
                        AddGameState(GameViewState.MallGiftBagBuy_Comfirm, data);
                    }
                }
                else
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MONEY_NOT"]);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Error!");
            }

        }
    }

    public void MallMoonCardBuy_Comfirm(JSONNode data)
    {
        General_CloseView_UIDialog();

        int mathid = data["id"].AsInt;

        SendCommand_MallMoonCardBuy(mathid);
    }


    public void MallPropUseBuy_Start(JSONNode data)
    {
        int mathid = data["id"].AsInt;

        // Item id 5 is refused when TiLi is already 120 or more, before any UI lookup is done.
        if (mathid == 5)
        {
            if (TiLi >= 120)
            {
                GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TILT_HAS_FULL"]);
                return;
            }
        }

        UITabRoot tab_t = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");

        GameObject bag_node = GTools.GetGameObjectInChildByPathSimple(tab_t.GetCurPage().content, "listview/grid");

        GameObject _uiingame = GTools.GetGameObjectInChildByPathSimple(bag_node, mathid.ToString());

        // 获取数据
        DataCache dataCache = _uiingame.GetComponent<DataCache>();

        MallItemProp prop = dataCache.data as MallItemProp;

        int timesCurr = prop.times;
        int diamond = prop.diamond;

        MallItemBaseData mallItemBaseData = GameResources.GetMallItemBaseData(mathid);

        // The item's type comes from GameResources by id, while the owned count and diamond cost
        // come from the grid row's cached MallItemProp.
        if (mallItemBaseData.type == EMallItemType.Prop)
        {
            // Owned copies are used first (mode 1); buying with diamonds is offered only when none
            // are left.
            if (timesCurr > 0)
            {
                SendCommand_MallPropBuyUse(1, mathid);
            }
            else
            {
                // A times_today of 0 means no purchases are left today, so only a limit message is
                // shown; ids 5, 6 and 7 have their own messages, and other ids show nothing.
                if (prop.times_today == 0)
                {
                    if (mathid == 5)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TODAY_TILI_BUY_FULL"]);
                    }
                    if (mathid == 6 || mathid == 7)
                    {
                        GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_LIMIT"]);
                    }
                }
                else
                {
                    if (mathid == 6 || mathid == 7)
                    {
                        // Ids 6 and 7 use General_UseDiamod1, which also gets an item-specific
                        // limit text and today_limit_times1 or today_limit_times2.
                        if (mathid == 6)
                        {
                            General_UseDiamod1(diamond, GameViewState.MallPropUseBuy_Comfirm, (string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FRIEND_UP_LIMIT_COUNT"], data.ToString(), today_limit_times1);
                        }
                        else
                        {
                            General_UseDiamod1(diamond, GameViewState.MallPropUseBuy_Comfirm, (string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_UP_LIMIT_COUNT"], data.ToString(), today_limit_times2);
                        }
                    }
                    else
                    {
                        General_UseDiamod(diamond, GameViewState.MallPropUseBuy_Comfirm, data.ToString());
                    }
                }
            }
        }
        else if (mallItemBaseData.type == EMallItemType.MoonCard)
        {
            // GetMoonCardId maps the mall item id to a moon card type, which is then compared with
            // the active MoonCardId to decide whether to ask before replacing.
            int moonCardType = GetMoonCardId(mathid);
            if (MoonCardId != 0 && MoonCardId != moonCardType)
            {
                General_AskDlg((string)strings_global_json["GLOBAL_USE_WILL_REPLACE"],
                    GameViewState.MallMoonCardUseComfirmReplace, data.ToString());
            }
            else
            {
                AddGameState(GameViewState.MallMoonCardUseComfirmReplace,data);
            }
        }
    }

    public void BtnDown_Hero_DropToFuben(JSONNode data)
    {
        GameScriptState stateNext = (GameScriptState)(data["gss"].AsInt);

        int iCurNeedScriptI = data["task"].AsInt;
        int iCurNeedScriptJ = data["subtask"].AsInt;

        // Two progress pointers are stored as (task, subtask) pairs: taskscript[0] for copy
        // scripts and taskscript[1] for all other script states.
        int iCurScriptI = save_json["user"]["taskscript"][0][0].AsInt;
        int iCurScriptJ = save_json["user"]["taskscript"][0][1].AsInt;

        int iCurActionI = save_json["user"]["taskscript"][1][0].AsInt;
        int iCurActionJ = save_json["user"]["taskscript"][1][1].AsInt;

        bool bIsCanEnter = false;
        if (stateNext == GameScriptState.EScriptCopy)
        {
            // Compares (task, subtask) in dictionary order. A need of (3,2) against a current
            // (3,5) may enter, and a need of (4,0) against (3,9) may not.
            if (iCurNeedScriptI < iCurScriptI || (iCurNeedScriptI == iCurScriptI && iCurNeedScriptJ <= iCurScriptJ))
            {
                bIsCanEnter = true;
            }
        }
        else
        {
            if (iCurNeedScriptI < iCurActionI || (iCurNeedScriptI == iCurActionI && iCurNeedScriptJ <= iCurActionJ))
            {
                bIsCanEnter = true;
            }
        }

        if (bIsCanEnter)
        {
            General_CloseView_UIDialog();
            General_CloseView_Thrid();
            // On entry the chosen task, subtask and script state are written into save_json
            // script[0..2], which the sub-script state then reads.
            gss = (GameScriptState)(data["gss"].AsInt);
            save_json["user"]["script"][0].AsInt = iCurNeedScriptI;
            save_json["user"]["script"][1].AsInt = iCurNeedScriptJ;
            save_json["user"]["script"][2].AsInt = (int)gss;
            AddGameState(GameViewState.EGameViewStateSubScript);
        }
        else
        {
            General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_fnotdlg");
            SetUILabel(mUI_Dialog, "ui_btn_close/Label", "GLOBAL_BUTTON_CLOSE");
            UILabel text = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Label");
            text.text = (string)strings_global_json["GLOBAL_LABEL_FUBEN_NOT_OPEN"];
            GameObject ui_comfirm_btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "ui_btn_close");
            // The close button of the not-open dialog is wired to FUBEN_NOT_OPEN_BACK_ID.
            GTools.AddBtnAction(ui_comfirm_btn, EBtnType.BTN_TYPE_LOCAL, (int)IDefine.FUBEN_NOT_OPEN_BACK_ID);
        }
    }

    void FuBenFriend_Back()
    {
        AddGameState(GameViewState.EGameViewStateSubScript);
    }

    void SellMyHero_Cancel()
    {
        General_CloseView_UIDialog();
    }

    void SellMyHero_Comfirm()
    {
        General_CloseView_UIDialog();
        SellHeroExe();
    }

    void SellMyHeroStart()
    {
        // The body runs only when the confirm dialog opens; its confirm and cancel buttons are
        // wired below to SELLMYHERO_COMFIRM/CANCEL ids, which lead to SellMyHero_Comfirm and
        // SellMyHero_Cancel.
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_myhero/ui_sellmyhero_comfirm"))
        {
            UILabel comfirm_label = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "btn_comfirm/Label");
            comfirm_label.text = (string)strings_global_json["GLOBAL_BUTTON_CONFIRM"];

            UILabel cancel_label = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "btn_cancel/Label");
            cancel_label.text = (string)strings_global_json["GLOBAL_BUTTON_CANCEL"];

            // 新手期间取消
            if (gIsInGuide)
            {
                SellHeroExe();
            }
            else
            {
                // 统计出现的数量
                mSellHeros.Clear();

                UIPageList uiPageList = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist");

                ArrayList selectedList = uiPageList.GetCurSelectMulti();
                for (int i = 0; i < selectedList.Count; i++)
                {
                    GameObject selgo = selectedList[i] as GameObject;

                    DataCache dataCahce = selgo.GetComponent<DataCache>();

                    SellHero_Item data = dataCahce.data as SellHero_Item;

                    int curr_hid = (int)data.heroid;

                    if (mSellHeros.ContainsKey(curr_hid))
                    {
                        mSellHeros[curr_hid] += 1;
                    }
                    else
                    {
                        mSellHeros.Add(curr_hid, 1);
                    }
                }
                int nCount = 0;
                string allHeros = string.Empty;

                foreach (KeyValuePair<int, int> kvp in mSellHeros)
                {
                    // The hero's attribute at index 1 selects a color from const_json skillcolors;
                    // the index is shifted by 1, so attribute 1 picks color 0.
                    int skin_heroid = hero_json["heros"][kvp.Key]["heroattr"][1].AsInt;
                    // Each entry becomes NGUI color-tagged text such as "[color]Name X 3[-],", and
                    // all entries are joined into one label.
                    string sText = "[" + (string)const_json["skillcolors"][skin_heroid - 1] + "]" + (string)hero_json["heros"][kvp.Key]["heroname"] + " X " + kvp.Value + "[-],";
                    allHeros += sText;
                    nCount++;
                }

                UILabel strToSell = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "heros_tosell/txt");
                strToSell.text = allHeros;
                NGUITools.AddWidgetCollider(strToSell.gameObject);

                UILabel strPriceInfo = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_priceinfo");
                // The price line puts gSellCardNum and gSellCardMoney, both set outside this
                // method, between three info-text fragments.
                strPriceInfo.text = (string)const_json["infotext"][45] + "[00ff00]" + gSellCardNum + "[-]" + (string)const_json["infotext"][46] + "[00ff00]" + gSellCardMoney + "[-]"
                + (string)const_json["infotext"][47]; ;

                GameObject ui_cancel_btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_cancel");
                GTools.AddBtnAction(ui_cancel_btn, EBtnType.BTN_TYPE_LOCAL, (int)IDefine.SELLMYHERO_CANCEL_GAME_BACK_ID);

                GameObject ui_comfirm_btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_comfirm");
                GTools.AddBtnAction(ui_comfirm_btn, EBtnType.BTN_TYPE_LOCAL, (int)IDefine.SELLMYHERO_COMFIRM_GAME_BACK_ID);
            }
        }
    }
    public void BtnDown_Battle_AniSpeed(JSONNode data)
    {

        int iTemp = data["ani_speed"].AsInt;
        // The button sends the current speed index (0, 1 or 2), and the code moves to the next
        // one: index 1 asks for 2x and index 2 asks for 3x.
        switch (iTemp)
        {
            case 1:
                if ((save_json["user"]["level"].AsInt < 10) && (VIPLevel == 0))
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_2X_SPEED"]);
                    // A blocked 2x request returns before any change is made, so the speed stays
                    // as it was.
                    return;
                }
                break;
            case 2:
                if (VIPLevel == 0)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_3X_SPEED"]);                    
                    // A blocked 3x request is not dropped: iTemp becomes 0, so the speed falls
                    // back to 1 and is still saved.
                    iTemp = 0;
                }
                break;
        }

        
        gAniSpeed = iTemp + 1;
        // Wraps past the last speed, so index 3 gives 4, which becomes 1; the valid range is 1 to
        // 3.
        if (gAniSpeed > 3)
        {
            gAniSpeed = 1;
        }

        record_json["AniSpeed"].AsInt = gAniSpeed;
        RecordSave();

        // gAniScale holds one time scale per speed, indexed from 0, and only the indicator
        // matching gAniSpeed stays visible.
        Time.timeScale = gAniScale[gAniSpeed - 1];

        for (int i = 0; i < 3; ++i)
        {
            if (gAniSpeed == (i + 1))
            {
                gkUtility.ActiveGameObject(ui_aniSpeed[i], true);
            }
            else
            {
                gkUtility.ActiveGameObject(ui_aniSpeed[i], false);
            }
        }
    }

    void BtnDown_SubFuBen_Back()
    {
        // Where the back button leads depends on how the hero-info screen was entered, as recorded
        // in gHeroInfoBackState.
        if (gHeroInfoBackState == THeroInfoBackState.EBackNone)
        {
            AddGameState(GameViewState.EGameViewStateFB);
        }
        else if (gHeroInfoBackState == THeroInfoBackState.EBackRovolute)
        {
            gameViewState = GameViewState.EGameViewStateRovolute;
        }
        else
        {
            // For any other back state the view is set directly, either hero or strategy hero
            // info, and then the hero script view is redrawn.
            if (nordeTiaHeroInfo == GameHeroInfo.EGameHeroInfo)
            {
                gameViewState = GameViewState.EGameViewStateHero;
            }
            else
            {
                gameViewState = GameViewState.EGameViewStateStrategyHeroInfo;
            }

            ShowHeroScript();
        }

    }

    public void DeleteObjList(ArrayList alist)
    {
        for (int i = 0; i < alist.Count; i++)
        {
            GameObject.DestroyObject((GameObject)alist[i]);
        }
        // Clearing the list after destroying drops the references to the destroyed objects, so
        // later passes can't touch them.
        alist.Clear();
    }
    public void BtnDown_Battle_Auto()
    {
        if (!gIsDownBtnAuto)
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_AUTO"]);
            return;
        }

        // Toggles the stored flag between 0 and 1, and the label text is taken from uitext 163 or
        // 164 to match.
        record_json["auto"].AsInt = 1 - record_json["auto"].AsInt;
        utm = _UIPanel_Second.transform.FindChild("title").FindChild("autobtn").GetComponent<UILabel>();
        utm.text = (string)const_json["uitext"][163 + record_json["auto"].AsInt];
        // Turning auto on outside a running battle and outside the guide starts the battle at
        // once.
        if (record_json["auto"].AsInt == 1 && !gbattleContinue)
        {
            if (!gIsInGuide)
                ToStateBattle();
        }
        RecordSave();
    }

    public void BtnDown_SecletCreateHero()
    {
        string nickname = mUIInput_UserName.label.text;

        // Names containing any of these words, in any letter case, are rejected below.
        string[] arrStr = new string[] { "钓鱼岛", "尖阁列岛" };

        if (nickname == String.Empty)
        {
            StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NICKNAME_EMPTY"]));
        }
        else
        {
            bool bPass = true;

            Regex regAlpha = new Regex(@"^[a-zA-Z0-9]+$");

            Regex regNormal = new Regex(@"^[一-龥]+$");

            Regex regOnlyNormalAlpha = new Regex(@"^[a-zA-Z0-9-\u4e00-\u9fa5]+$");

            // The whitelist check returns at once; the length and word checks after it don't
            // return, so each may show its own message.
            if (!regOnlyNormalAlpha.IsMatch(nickname))
            {
                StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NICKNAME_NOT"]));
                return;
            }

            int strCurrLength = 0;

            // Characters in the same CJK range as the whitelist count 2 and all others count 1.
            // "ab" plus two CJK characters counts 2 + 4 = 6, inside the allowed range of 4 to 10.
            foreach (char temp in nickname)
            {
                if (regNormal.IsMatch("" + temp))
                {
                    strCurrLength += 2;
                }
                else if (regAlpha.IsMatch("" + temp))
                {
                    strCurrLength += 1;
                }
                else
                {
                    strCurrLength += 1;
                }
            }

            int nLimitLengthMin = 4;
            int nLimitLengthMax = 10;
            if (strCurrLength < nLimitLengthMin || strCurrLength > nLimitLengthMax)
            {
                StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_LENGTH_LIMIT"]));
                bPass = false;
            }


            foreach (string sTemp in arrStr)
            {
                Regex reg = new Regex(sTemp,RegexOptions.IgnoreCase);

                if (reg.IsMatch(nickname))
                {
                    bPass = false;
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NICKNAME_EMPTY"]));
                }
            }


            if (bPass)
            {
                // "SH" carries the index of the hero chosen in the guide, and the name is stored
                // in save_json before command 25 is sent.
                JSONNode data = new JSONClass();
                data.Add("SH", "" + gGuideHeroIndex);
                data.Add("nickname", "" + nickname);
                data.Add("device_model", mDeviceModel);
                save_json["user"]["name"] = nickname;

                SendCommand(25, data.ToString());
            }
        }
    }

    public void BtnDown_MenuLoginOK()
    {
        // The server endpoint comes from the globals that BtnDown_ServerList set, and the network
        // engine is reset before the username is checked.
        GameNetEngineMt.GAME_SERVER_URL = CURR_SEVER_IP;
        GameNetEngineMt.GAME_SERVER_PORT = CURR_SEVER_PORT;

        mGameNetEngine.Init();

        JSONNode data = new JSONClass();
        string sUserTemp = mUIInput_UserName.label.text;
        if (sUserTemp.Length == 0)
        {
            StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_EMPTY_NAME"]));
            return;
        }

        General_CloseView_UISecond_UIDialog();

        // User and password are kept in record_json, persisted by RecordSave and copied to gUser
        // and gPas, then sent as command 41 while the loading state is shown.
        data.Add("User", "" + sUserTemp);
        record_json["User"] = sUserTemp;
        gUser = sUserTemp;
        sUserTemp = mUIInput_Password.label.text;
        data.Add("Password", "" + sUserTemp);
        record_json["Password"] = sUserTemp;
        gPas = sUserTemp;
        RecordSave();

        SendCommand(41, data.ToString());

        AddGameState(GameViewState.LoadingShow);
    }

    public void OnFBFrindClick(JSONNode data)
    {
        // The friend's index chooses a row of hero_friendlist_json, whose hero id, levels and team
        // skill become the helper hero for the copy battle.
        int iTemp = data["i"].AsInt;
        mBattleState = BattleState.EBattleCopy;
        herofriendid = iTemp;
        herofriendlevel = hero_friendlist_json[iTemp]["level"].AsInt;
        herofriendindex = hero_friendlist_json[iTemp]["heroid"].AsInt;
        herofriendsublevel = hero_friendlist_json[iTemp]["sublevel"].AsInt;
        herofriendteamskill = hero_friendlist_json[iTemp]["teamskill"].AsInt;

        AddGameState(GameViewState.EGameViewStateLineup);
    }

    private void SellHero_4star_Comfirm()
    {
        General_CloseView_UIDialog();

        SendCommand(24, gSendStr);
    }

    private void SellHero_4star_Cancel()
    {
        General_CloseView_UIDialog();
    }

    public void OnSubFBClick(JSONNode data)
    {
        // Same steps as BtnDown_FubenChildListItem: store the sub-script, reset the back state
        // and, for activity scripts, load the energy cost before the friend request.
        int iTemp = data["script"].AsInt;
        save_json["user"]["script"][1].AsInt = iTemp;

        gHeroInfoBackState = THeroInfoBackState.EBackNone;

        gSubScript = iTemp;

        if (gss == GameScriptState.EScriptActivity)
        {
            int iMainScript = save_json["user"]["script"][0].AsInt;
            JSONNode scriptj = task_json["activity"][iMainScript]["subtask"];
            gScriptTl = scriptj[iTemp]["energy"].AsInt;
        }

        ToExeGetFriend();
    }

    public void BtnDown_StartGame()
    {
        if (isUseNet)
        {
            Resources.UnloadUnusedAssets();

            // Server states 1, 4 and 5 only show the server's status description and don't log in.
            switch (CURR_SEVER_STATE)
            {
                case 1:
                case 4:
                case 5:
                    StartCoroutine(coShowText((string)curr_jsonsever["status_des_cont"]));
                    break;
                default:
                    // With WIN_DEBUG set, login uses the saved record credentials. Otherwise it
                    // uses gUser, or asks ZentenexLib with message 1011 when no user is known yet.
                    if (ZentenexLib.WIN_DEBUG)
                    {
                        CheckLoginUser(((string)record_json["User"]), ((string)record_json["Password"]));
                    }
                    else
                    {
                        if (gUser == null)
                        {
                            ZentenexLib.SendMessageZentenexLib(1011);
                        }
                        else
                        {
                            CheckLoginUser(gUser, "");
                        }
                    }
                    break;
            }
        }
        else
        {
            GoToGameMain();
        }
    }

    public void BtnDown_MemberSelect_Start()
    {
        JSONNode data = new JSONClass();
        data.Add("ID", "" + userID);

        UIPageList uiPageList = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist");

        ArrayList alist = uiPageList.GetCurSelectMulti();

        int nTotal = alist.Count;

        // "M" is an array of strings whose first element is the count, followed by hero ids;
        // selecting two rows gives ["2", id, id].
        JSONNode bp = JSONNode.Parse("[]");

        bp.Add("" + nTotal);
        for (int i = 0; i < alist.Count; i++)
        {
            GameObject selgo = alist[i] as GameObject;

            DataCache dataCahce = selgo.GetComponent<DataCache>();

            SelectMember_Item data1 = dataCahce.data as SelectMember_Item;

            int curr_pos = (int)data1.posid;

            // The row's posid indexes gHeroIfList, so the ids sent are those of the hero list.
            bp.Add(("" + gHeroIfList[curr_pos]));
        }

        data.Add("M", bp);

        SendCommand(11, data.ToString());
    }


    public void BtnDown_Reconnect()
    {
        StartCoroutine(coBtnDown_Reconnect());
    }

    IEnumerator coBtnDown_Reconnect()
    {
        General_CloseView_UIDialog();

        // 中断网络
        mGameNetEngine.CloseSocket();
        mGameNetEngine.Init();

        // 重新连接
        yield return new WaitForSeconds(1.0f);


        if (SocketTools.isConnected)
        {
            if (gIsInGuide && mUI_Guide)
            {
                NGUITools.SetActive(mUI_Guide, true);
            }

            // Outside the logo screen the session is restored with command 10002 and a fresh GUID.
            // After another second, the last recorded command is sent again unless its command is
            // -1.
            if (mGameViewState_UISecond != GameViewState.EGameViewStateLogo)
            {
                JSONNode reconnect = new JSONClass();

                reconnect["ID"].AsInt = userID;
                GameNetEngineMt.SendCommand(10002, reconnect.ToString(), GTools.GetGUID());

                yield return new WaitForSeconds(1.0f);

                if (gReCommond.command != -1)
                {
                    GameNetEngineMt.SendCommand(gReCommond.command, gReCommond.data, gReCommond.packagekey);
                }

                

            }

            else
            {
                // On the logo screen gUser is cleared, so BtnDown_StartGame starts a full login
                // again.
                gUser = null;
                BtnDown_StartGame();
            }
        }
        else
        {
            // Still not connected after the wait: the reconnect state is queued.
            AddGameState(GameViewState.EGameViewState_Reconnect);
        }

        yield return 0;
    }


    public void BtnDown_FubenListItem(JSONNode data)
    {
        int iTemp = data["fuben_id"].AsInt;
        // Selecting a main copy writes only script[0]; the sub-script stays as it was until a
        // child item is clicked.
        save_json["user"]["script"][0].AsInt = iTemp;

        AddGameState(GameViewState.EGameViewStateSubScript);
    }


    public void BtnDown_FubenChildListItem(JSONNode data)
    {
        int iTemp = data["fuben_id"].AsInt;
        save_json["user"]["script"][1].AsInt = iTemp;

        gHeroInfoBackState = THeroInfoBackState.EBackNone;

        gSubScript = iTemp;

        if (gss == GameScriptState.EScriptActivity)
        {
            int iMainScript = save_json["user"]["script"][0].AsInt;
            JSONNode scriptj = task_json["activity"][iMainScript]["subtask"];
            gScriptTl = scriptj[iTemp]["energy"].AsInt;
        }

        ToExeGetFriend();
    }

    public void BtnDown_ServerList(JSONNode data)
    {
        General_CloseView_UIDialog();

        // The chosen server id is saved in PlayerPrefs under key_sever_id.
        PlayerPrefs.SetInt("key_sever_id", data["id"].AsInt);

        int iTemp = data["status"].AsInt;
        string strColor = "008000";
        // Each status from 1 to 4 gets its own color tag for the label; any other status keeps the
        // default color.
        switch (iTemp)
        {
            case 1:
                strColor = "808080";
                break;
            case 2:
                strColor = "33FF33";
                break;
            case 3:
                strColor = "FFFF00";
                break;
            case 4:
                strColor = "FF0000";
                break;
        }

        curr_jsonsever = data;
        // The IP and port stored here are what BtnDown_MenuLoginOK later assigns to
        // GameNetEngineMt.
        CURR_SEVER_IP = (string)curr_jsonsever["ip"];
        CURR_SEVER_PORT = curr_jsonsever["port"].AsInt;

        UILabel ulabel = mUI_Second.transform.FindChild("server_sel/severname").GetComponent<UILabel>();
        if (ulabel != null)
        {
            ulabel.text = "[FFFF00]" + (string)curr_jsonsever["area_name"] + "[-] [" + strColor + "]" + (string)curr_jsonsever["status_desc"] + "[-]";
            NGUITools.AddWidgetCollider(ulabel.gameObject);
        }
    }

    private void ToChooseEaten()
    {
        if (eat_json.Count > 0)
        {
            mutiChooseIndex.Clear();

            // 要吃掉的卡，不显示列表
            SetHeroOrder(THeroOrderType.EHeroNoAddTeamAndEat, false);

            for (int i = 0; i < gHeroIfList.Count; i++)
            {
                bool isEat = false;

                // eat_json is read from index 1, so element 0 is never compared with a hero id.
                for (int j = 1; j < eat_json.Count; j++)
                {
                    if (eat_json[j].AsInt == (int)gHeroIfList[i])
                    {
                        isEat = true;
                    }
                }

                // mutiChooseIndex is built parallel to gHeroIfList: entry i is 1 when hero i is to
                // be eaten and 0 otherwise.
                if (isEat)
                {
                    mutiChooseIndex.Add(1);
                }
                else
                {
                    mutiChooseIndex.Add(0);
                }
            }

            gameViewState = GameViewState.EGameViewStateUpgradeHeroChooseEaten;
        }

    }

    private int GetPosOfHeroIfList(int hid)
    {
        // Returns the index of the first entry equal to hid, or -1 when no entry matches.
        for (int i = 0; i < gHeroIfList.Count; i++)
        {
            if ((int)gHeroIfList[i] == hid)
            {
                return i;
            }
        }

        return -1;
    }
}
