/*
 * Builds the pub (hero recruiting) screens, the friend list, friend-request and friend-detail
 * screens, and the gate into a sub-script stage. Every screen is loaded into the secondary UI
 * layer by General_ShowView_UISecond from a prefab path, and the builders run only when that call
 * returns true. Data comes from JSON nodes kept on the class (Pub_json, PubHeroList_json,
 * gMyFriendJson, gMyAddFriendJson, save_json) or from a passed response node. Each button is bound
 * through GTools.AddBtnAction to a GameViewState plus a small JSON payload string, so the state
 * handlers do the actual recruiting, confirming and friend actions. Friend lists are paged six per
 * page: the show method initialises the UIPageList and builds the first page, and the page-change
 * callbacks build later pages on demand before showing them.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Security.Cryptography;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{
    //酒馆
    public void OnShowUISecond_Pub()
    {
        // The main UI's box colliders are switched on before the pub view is loaded, whether or
        // not loading succeeds.
        gkUtility.ActiveBoxCollider(mUI_Main, true);
        if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_pub/cardui_pub"))
        {
            // Exactly three pub slots are built, item1..item3. Slot N reads its data from
            // Pub_json["pub_N"].
            for(int pubIndex = 1; pubIndex <= 3; pubIndex++)
            {
                string itemPath = "pageview/pagelist/item" + pubIndex;
                GameObject gobj_HeroItem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, itemPath + "/info_center/heroitem");
                // Each slot shows a fixed hero id on its card, not a value taken from Pub_json.
                if(pubIndex == 1)
                {
                    NGUISetHeroCard(194, gobj_HeroItem, "3DItem", false);
                }
                if(pubIndex == 2)
                {
                    NGUISetHeroCard(45, gobj_HeroItem, "3DItem", false);
                }
                if(pubIndex == 3)
                {
                    NGUISetHeroCard(96, gobj_HeroItem, "3DItem", false);
                }

                UILabel uiLb_num        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, itemPath + "/info_up/txt_num", true);
                GameObject gobj_num     = GTools.GetGameObjectInChildByPathSimple(mUI_Second, itemPath + "/info_up/txt_num");
                GameObject gobj_info    = GTools.GetGameObjectInChildByPathSimple(mUI_Second, itemPath + "/info_up/info");
                UITimeText uiTime       = GTools.GetComponentInChildByPath<UITimeText>(mUI_Second, itemPath + "/info_up/info/txt_time", true);
                UILabel uiLb_tip = null;
                // Only slots 2 and 3 look up a tip label, so uiLb_tip stays null for slot 1 and
                // the tip text further down is skipped for it.
                if(pubIndex == 2 || pubIndex == 3)
                {
                    uiLb_tip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, itemPath + "/info_up/info/txt_tip", true);
                }
                // This path always points at item1's counter, whatever pubIndex is. It is written
                // only when pubIndex is 1.
                UILabel uiLb_freeCount  = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "pageview/pagelist/item1/info_up/info/txt_num", true);
                GameObject btnRecruit   = GTools.GetGameObjectInChildByPathSimple(mUI_Second, itemPath + "/button_recruit");
                GameObject gobj_txt     = GTools.GetGameObjectInChildByPathSimple(btnRecruit, "txt");
                GameObject gobj_money   = GTools.GetGameObjectInChildByPathSimple(btnRecruit, "txt_money");
                UILabel uiLb_money      = gobj_money.GetComponent<UILabel>();

                JSONNode pubInfo    = Pub_json["pub_" + pubIndex];
                int recruitDiamond  = pubInfo["recruit_diamond"].AsInt;
                int recruitCount    = pubInfo["recruit_count"].AsInt;
                int recruitMax      = pubInfo["recruit_max"].AsInt;
                int timeLeft        = pubInfo["time_left"].AsInt;
                int pubType         = pubInfo["pub_type"].AsInt;

                // A recruit_diamond of 0 is treated as a free recruit. Only the counter label
                // changes, and the info block and money label are left as the prefab has them.
                if(recruitDiamond == 0)
                {
                    if(uiLb_num != null)
                    {
                        if(pubIndex == 1)
                        {
                            // The text is built as the bracketed NGUI colour markup plus
                            // "count/max". For example, recruit_count 2 and recruit_max 5 end in
                            // "2/5".
                            uiLb_num.text = "[ffffff]今日免费次数[-]" + recruitCount + "/" + recruitMax;
                        }
                        else
                        {
                            uiLb_num.text = "尚有1次免费机会";
                        }
                    }
                }
                else if(gobj_info != null)
                {
                    // In the paid branch, the info block replaces the plain counter. The
                    // free-count text for slot 1 moves into the info block's own label.
                    gobj_info.SetActive(true);
                    gobj_num.SetActive(false);
                    if(pubIndex == 1)
                    {
                        uiLb_freeCount.text = "[ffffff]今日免费次数[-]" + recruitCount + "/" + recruitMax;
                    }
                    // A non-zero time_left starts a countdown on UITimeText from that value.
                    // isIncrease false makes it count down, and OnTimeEndFun fires when it
                    // finishes. The button then shows the diamond price instead of its plain
                    // caption.
                    if(timeLeft != 0)
                    {
                        uiTime.curTime = timeLeft;
                        uiTime.isIncrease = false;
                        uiTime.StartTime();
                        uiTime.OnTimeEnd = OnTimeEndFun;
                        if(uiLb_tip != null)
                        {
                            uiLb_tip.text = "后再次抽卡";
                        }
                        gobj_money.SetActive(true);
                        gobj_txt.SetActive(false);
                        uiLb_money.text = "" + recruitDiamond;
                    }
                    else
                    {
                        // With no time left, the price and the timer objects are hidden. Each is
                        // null-checked because the prefab might not contain them.
                        GameObject gobj_time = GTools.GetGameObjectInChildByPathSimple(gobj_info, "txt_time");
                        if(gobj_money != null)
                        {
                            gobj_money.SetActive(false);
                        }
                        if(gobj_time != null)
                        {
                            gobj_time.SetActive(false);
                        }
                    }
                }

                // The slot's pub_type is attached to the info object through a DataCache
                // component. This line runs for every slot, whichever branch was taken above.
                DataCache dataCache = gobj_info.AddComponent<DataCache>();
                Pub pubData = new Pub();
                pubData.pub_type = pubType;
                dataCache.data = pubData;

                // The recruit payload carries pub_type and recruit_diamond. The buy-hero screen's
                // "again" button sends the same two keys to the same state, so one handler serves
                // both buttons.
                JSONNode recruitJson = new JSONClass();
                recruitJson["pub_type"].AsInt = pubType;
                recruitJson["recruit_diamond"].AsInt = recruitDiamond;
                GTools.AddBtnAction(btnRecruit, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubRecruit, recruitJson.ToString());
            }
            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            // Cancel passes no payload and returns to the home menu state.
            GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuHome, null);
        }
    }

    /// <summary>
    /// Timer callback for the pub slots: when a countdown reaches its end, it queues the BTN_Pub
    /// state again.
    /// </summary>
    public void OnTimeEndFun(UITimeText time)
    {
        AddGameState(NordeTia.GameViewState.BTN_Pub, null);
    }

    public void OnShowUISecond_PubHeroList()
    {
        // The flag is cleared before loading and set only after the choose-hero prefab has loaded.
        // It therefore stays false if the view fails to open.
        IsPubHeroList = false;
        if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_pub/cardui_pub_choosehero"))
        {
            IsPubHeroList = true;
            int pubType = PubHeroList_json["pub_type"].AsInt;
            // Three cards are always read, so PubHeroList_json["card_list"] must have at least
            // three entries.
            for(int i = 1; i <= 3; i++)
            {
                GameObject gobj_Item        = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist/item" + i);
                GameObject obj_PubHeroItem  = GTools.AddNGUIChild(gobj_Item, "Mt/2DUI/GameNGUI/Ui/ui_pub/pubhero_item");
                GameObject gobj_HeroItem    = GTools.GetGameObjectInChildByPathSimple(obj_PubHeroItem, "heroitem");

                // Each card entry is read as an array: [0] is the card position id sent back on
                // confirm, and [1] is the hero id used to draw the card.
                JSONNode card   = PubHeroList_json["card_list"][i - 1];
                int cardPosId   = card[0].AsInt;
                int hero_id     = card[1].AsInt;

                NGUISetHeroAperture(hero_id, gobj_HeroItem, "3DItem");
                NGUISetHeroCard(hero_id, gobj_HeroItem, "3DItem", false);
                // ChangeDiZuo runs as a coroutine after the aperture and card are set up, so it
                // works on the item once they are in place.
                StartCoroutine(ChangeDiZuo(obj_PubHeroItem, "3DItem"));

                JSONNode confirmJson = new JSONClass();
                confirmJson["pub_type"].AsInt = pubType;
                confirmJson["card_pos_id"].AsInt = cardPosId;
                // Picking a hero on this screen costs nothing, so diamondneed is always 0 in the
                // payload. The buy-hero screen sends the card's real price instead.
                confirmJson["diamondneed"].AsInt = 0;
                GameObject btn_confirm = GTools.GetGameObjectInChildByPathSimple(obj_PubHeroItem, "btn_confirm");
                GTools.AddBtnAction(btn_confirm, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubConfirm, confirmJson.ToString());

                JSONNode heroJson = new JSONClass();
                heroJson["hero_id"].AsInt = hero_id;
                // The whole item is also a button. It opens hero detail with just the hero_id,
                // separate from the confirm button inside the item.
                GTools.AddBtnAction(obj_PubHeroItem, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubHeroDetail, heroJson.ToString());
            }
        }
    }

    /// <summary>
    /// Builds the buy-hero screen from a response node. The node holds hero_list, pub_type,
    /// again_recruit_diamond, and card_list with one entry per offered card.
    /// </summary>
    public void Response_OnShowPubChooseHero(JSONNode data)
    {
        if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_pub/cardui_pub_buyhero"))
        {
            // hero_list is kept in v2_cardlist_json so other code can use it after this method
            // returns.
            v2_cardlist_json = data["hero_list"];
            int pubType = data["pub_type"].AsInt;
            int againDiamond = data["again_recruit_diamond"].AsInt;
            // Slots are numbered from 1 to match the item1.. item paths, so card_list[i - 1] fills
            // item i.
            for(int i = 1; i <= data["card_list"].Count; i++)
            {
                GameObject gobj_Item        = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist/item" + i);
                GameObject obj_BuyHeroItem  = GTools.AddNGUIChild(gobj_Item, "Mt/2DUI/GameNGUI/Ui/ui_pub/pubbuyhero_item");
                GameObject gobj_HeroItem    = GTools.GetGameObjectInChildByPathSimple(obj_BuyHeroItem, "heroitem");
                UILabel uiLb_diamond        = GTools.GetComponentInChildByPath<UILabel>(obj_BuyHeroItem, "btn_confirm/diamond/txt", true);

                JSONNode card   = data["card_list"][i - 1];
                int cardPosId   = card[0].AsInt;
                int hero_id     = card[1].AsInt;
                // Card entries here have a third field, [2], which is the diamond price shown on
                // that card's confirm button.
                int diamondNeed = card[2].AsInt;

                uiLb_diamond.text = "" + diamondNeed;
                NGUISetHeroAperture(hero_id, gobj_HeroItem, "3DItem");
                NGUISetHeroCard(hero_id, gobj_HeroItem, "3DItem", false);
                StartCoroutine(ChangeDiZuo(obj_BuyHeroItem, "3DItem"));

                JSONNode confirmJson = new JSONClass();
                confirmJson["pub_type"].AsInt = pubType;
                confirmJson["card_pos_id"].AsInt = cardPosId;
                confirmJson["diamondneed"].AsInt = diamondNeed;
                GameObject btn_confirm = GTools.GetGameObjectInChildByPathSimple(obj_BuyHeroItem, "btn_confirm");
                // When exactly one card is offered, confirm goes to BTN_PubConfirmOne. With two or
                // more cards it goes to BTN_PubConfirm, the state the choose-hero screen uses.
                if(data["card_list"].Count == 1)
                {
                    GTools.AddBtnAction(btn_confirm, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubConfirmOne, confirmJson.ToString());
                }
                else
                {
                    GTools.AddBtnAction(btn_confirm, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubConfirm, confirmJson.ToString());
                }

                JSONNode heroJson = new JSONClass();
                heroJson["hero_id"].AsInt = hero_id;
                GTools.AddBtnAction(obj_BuyHeroItem, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubHeroDetail, heroJson.ToString());
            }

            // The countdown always sits under item3 and starts from ENERGY_RECOVER_TIME, not from
            // a value in the response. When it ends, OnTimeEndBuyHero leaves the screen.
            UITimeText uiTime = GTools.GetComponentInChildByPath<UITimeText>(mUI_Second, "pageview/pagelist/item3/txt_time", true);
            uiTime.curTime = ENERGY_RECOVER_TIME;
            uiTime.isIncrease = false;
            uiTime.StartTime();
            uiTime.OnTimeEnd = OnTimeEndBuyHero;

            UILabel uiLb_againDiamond = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_again/diamond/txt", true);
            uiLb_againDiamond.text = "" + againDiamond;

            // The "again" payload uses the same keys as the pub recruit button, so pressing it
            // runs another recruit through BTN_PubRecruit at again_recruit_diamond.
            JSONNode againJson = new JSONClass();
            againJson["recruit_diamond"].AsInt = againDiamond;
            againJson["pub_type"].AsInt = pubType;
            GameObject btn_again = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_again");
            GTools.AddBtnAction(btn_again, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubRecruit, againJson.ToString());

            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PubCancel, null);
        }
    }
 
    /// <summary>
    /// When the buy-hero countdown ends, the same state as the cancel button is queued.
    /// </summary>
    public void OnTimeEndBuyHero(UITimeText time)
    {
        AddGameState(NordeTia.GameViewState.BTN_PubCancel);

    }

 

    /// <summary>
    /// Chooses a script stage. In hard mode the chosen stage is blocked until the normal-mode
    /// progress is past it.
    /// </summary>
    public void OnShowUISecond_SunFuBen(JSONNode data)
    {
        if(gss == GameScriptState.EScriptHard)
        {
            //检查是否通关普通
            int normal_CheckPoint = save_json["user"]["taskscript"][0][0].AsInt;
            // The check compares normal progress with the requested script number. With progress
            // 5, requesting 5 is blocked and requesting 4 is allowed, so hard stage N needs
            // progress greater than N.
            int check_Point = data["script"].AsInt;
            if (normal_CheckPoint <= check_Point)
            {
                // When blocked, only a message is shown, using the description of that stage from
                // task_json. save_json is left unchanged.
                StartCoroutine(coShowText("必须先通过普通副本:" + task_json["tasks"][check_Point]["des"]));
            }
            else
            {
                // The chosen script is written into save_json before the sub-script state is
                // queued, so that state can read it.
                save_json["user"]["script"][0].AsInt = data["script"].AsInt;
                this.AddGameState(NordeTia.GameViewState.EGameViewStateSubScript);
            }
            
            
        }
        else
        {
            // Outside hard mode there is no check. The script number is stored and the state is
            // queued in the same order as the allowed hard-mode branch.
            save_json["user"]["script"][0].AsInt = data["script"].AsInt;
            this.AddGameState(NordeTia.GameViewState.EGameViewStateSubScript);
        }

    }



    /// <summary>
    /// Page-change callback for the friend list. A page's items are created only the first time it
    /// needs them, and this always happens before the page is shown.
    /// </summary>
    public void OnPageChange_Friend(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");
		if (upl.IsNeedToAddAnsy())
		{
			AddItem_Freind(upl);
		}
        //先把当前页显示出来
		upl.ShowCurPageAnsy();
    }


    public void AddItem_Freind(UIPageList upl)
    {
		// Index of the first friend on the current page, counting pages from 1. On page 3 with
		// numPerPage 6, start is 12, and the loop covers as many positions as that page holds.
		int start = (upl.GetCurPageIndex() - 1) * upl.numPerPage;
		for (int i = start; i < start + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); i++)
        {
            GameObject obj_MyFriendItem = GTools.AddNGUIChild(mUI_Second,"Mt/2DUI/GameNGUI/ListItem/myfriend_item");

            // gHeroIfList maps a display position to an index in gMyFriendJson. That index is used
            // to read the record and in the detail payload.
            int actualIndex = (int)gHeroIfList[i];

            //info
            int hero_id = gMyFriendJson[actualIndex]["D"][1].AsInt;

            // While guide step 3 is still below its finish_id, the friend whose D[13] equals
            // 10000002 has its item object renamed to "myfriend_item".
            int finishId = (int)guide_json["guide_base"]["3"]["finish_id"].AsInt;
            if((int)mGuide_ServerJson["3"]["step"].AsInt < finishId)
            {
                if((int)gMyFriendJson[actualIndex]["D"][13].AsInt == 10000002)
                {
                    obj_MyFriendItem.name = "myfriend_item";
                }
            }

            UILabel uiLb_name = GTools.GetComponentInChildByPath<UILabel>(obj_MyFriendItem, "name", true);
            uiLb_name.text 		= gMyFriendJson[actualIndex]["name"];
            //level
            UILabel uiLb_LV 		= GTools.GetComponentInChildByPath<UILabel>(obj_MyFriendItem, "LV", true);
            // The "D" array fields are read by position: D[2] goes to LV and D[0] to LV_1, D[1] is
            // the hero id, and D[5] is the captain skill id.
            uiLb_LV.text		= gMyFriendJson[actualIndex]["D"][2];
            UILabel uiLb_LV_1		= GTools.GetComponentInChildByPath<UILabel>(obj_MyFriendItem, "LV_1", true);
            uiLb_LV_1.text		= gMyFriendJson[actualIndex]["D"][0];
            //details
            UILabel uiLb_info		= GTools.GetComponentInChildByPath<UILabel>(obj_MyFriendItem, "info", true);
            UILabel uiLb_infojineng	= GTools.GetComponentInChildByPath<UILabel>(obj_MyFriendItem, "infojineng", true);
            // A skill id of 0 shows the "none" text joined to the captain-skill label. Any other
            // id is looked up in mSkills, and that entry's first element is shown.
            if(gMyFriendJson[actualIndex]["D"][5].AsInt ==0)
            {
            	uiLb_infojineng.text	= strings_global_json["GLOBAL_LABEL_NONE"] + strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
            }
            else
            {
            	uiLb_infojineng.text	= mSkills[gMyFriendJson[actualIndex]["D"][5].AsInt][0];
            }
            UILabel uiLb_infotili	= GTools.GetComponentInChildByPath<UILabel>(obj_MyFriendItem, "infotili", true);
            // For D[7], 0 clears the label and 2 shows infotext[15]. Any other value leaves the
            // label as the prefab has it.
            if(gMyFriendJson[actualIndex]["D"][7].AsInt ==0)
            {
            	uiLb_infotili.text		= "";
            }
            else if(gMyFriendJson[actualIndex]["D"][7].AsInt ==2)
            {
            	uiLb_infotili.text		= (string)const_json["infotext"][15];
            }
            //查看
            JSONNode otherfriend = new JSONClass();
            // The detail button carries actualIndex, the record index. The search button below
            // carries i, the display position, so their handlers receive different kinds of index.
            otherfriend["index"].AsInt = actualIndex;
            GameObject btnDetail = GTools.GetGameObjectInChildByPathSimple(obj_MyFriendItem, "btnDetail");
            GTools.AddBtnAction(btnDetail,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_OtherFriendDetail,otherfriend.ToString());

            // Battles are wins plus losses, D[9] + D[10], and the second figure is D[11] + D[12].
            // For example, D[9..12] = 7, 3, 2, 1 gives "10", infotext[55], "7", infotext[57], then
            // " 3", infotext[56], "2", infotext[57].
            int total 		= gMyFriendJson[actualIndex]["D"][9].AsInt + gMyFriendJson[actualIndex]["D"][10].AsInt;
            int win_total   = gMyFriendJson[actualIndex]["D"][9].AsInt;

            int lwtl		= gMyFriendJson[actualIndex]["D"][11].AsInt;
            int lostTL		= gMyFriendJson[actualIndex]["D"][12].AsInt;
            int nulltili    = lwtl + lostTL;
            //战斗次数&体力
            uiLb_info.text	= string.Empty + total 		   + (string)const_json["infotext"][55] + win_total + (string)const_json["infotext"][57] + " "
                                           + nulltili      + (string)const_json["infotext"][56] + lwtl      + (string)const_json["infotext"][57];
            
            GameObject gobj_HeroItem = GTools.GetGameObjectInChildByPathSimple(obj_MyFriendItem, "heroitem");
            NGUISetHeroCard(hero_id, gobj_HeroItem, "3DItem", false);

            // The last item on the page hides its separator line. With start 12 and 4 items on the
            // page, that is i == 15.
            if(i == start + (upl.GetItemCountInCurPage(upl.GetCurPageIndex()) - 1))
            {
            	GameObject myfriend_item_line = GTools.GetGameObjectInChildByPathSimple(obj_MyFriendItem, "line");
            	myfriend_item_line.SetActive(false);
            }
            JSONNode hero_send = new JSONClass();
            hero_send["i"].AsInt = i;
            GameObject btnSearch = GTools.GetGameObjectInChildByPathSimple(obj_MyFriendItem, "btnSearch");
            GTools.AddBtnAction(btnSearch,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyFriendSearch,hero_send.ToString());
            // Each item is handed to the page list after it is fully set up. It then shows up when
            // ShowCurPageAnsy runs.
            upl.AddToCurPageAnsy(obj_MyFriendItem);
        }


    }

    public void OnShowUISecond_Friend()
    {
        if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_myfriend"))
        {
            UILabel labelj 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Label", true);
            labelj.text = strings_global_json["GLOBAL_LABEL_FRIEND_UP_LIMTE"];
            UILabel labelk		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_add/Label", true);
            labelk.text = strings_global_json["GLOBAL_LABEL_ADD"];
            // The system friend's page defaults to 1 and is only changed by the guide search
            // below.
            _systemFriendInPage = 1;
            mUI_Main.SetActive(true);
            Component addBtn =GTools.GetComponentInChildByPath<Component>(mUI_Second,"btn_add", true);
            GTools.AddBtnAction(addBtn.gameObject,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyFriendAdd,null);
            UILabel uilb_myfriendlimit 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_limitLabel", true);
            // The limit label reads as friend count over save_json's maxfriend. For example, 8
            // friends and a maximum of 20 show "8/20".
            uilb_myfriendlimit.text = "" + gMyFriendJson.Count + "/" + save_json["user"]["maxfriend"].AsInt;

            UILabel uiLb_txt_tip 	= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_tip", true);
            // With no friends, only the empty tip is shown, and the page list is never initialised
            // or filled.
            if(gMyFriendJson.Count == 0)
            {
                uiLb_txt_tip.text		= STRINGS_GLUE_JSON["GLUE_TIP_NONE_FRIEND"];
                uiLb_txt_tip.gameObject.SetActive(true);
            }
            else
            {
                UIPageList myfriend_pagelist 	= GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist", true);

                //考虑到性能，让好友只显示6个
				myfriend_pagelist.Init_Ansy(6, gHeroIfList.Count, 200);

				myfriend_pagelist.OnPageUpAnsy 			= OnPageChange_Friend;
				myfriend_pagelist.OnPageDownAnsy 		= OnPageChange_Friend;
				myfriend_pagelist.OnPageUpQuickAnsy 	= OnPageChange_Friend;
				myfriend_pagelist.OnPageDownQuickAnsy 	= OnPageChange_Friend;


                // During guide step 3, the page holding the friend with D[13] 10000002 is
                // selected. For example, display position 13 gives page 13 / 6 + 1 = 3. If several
                // match, the last one wins. The loop assumes gHeroIfList has at least
                // gMyFriendJson.Count entries.
                int finishId = (int)guide_json["guide_base"]["3"]["finish_id"].AsInt;
                if((int)mGuide_ServerJson["3"]["step"].AsInt < finishId)
                {
                    for(int i = 0;i < gMyFriendJson.Count;i++)
                    {
                        int actualIndex = (int)gHeroIfList[i];
                        if((int)gMyFriendJson[actualIndex]["D"][13].AsInt == 10000002)
                        {
                            _systemFriendInPage = i / 6 + 1;
                            myfriend_pagelist.SetPageIndex(_systemFriendInPage);
                        }
                    }
                }

				// The page index must be chosen before items are added, because AddItem_Freind
				// builds whichever page is current.
				AddItem_Freind(myfriend_pagelist);
				myfriend_pagelist.ShowCurPageAnsy();
            }
        }
    }

    /// <summary>
    /// Page-change callback for the friend-request list. It follows the same order as the friend
    /// list: create the page's items if needed, then show the page.
    /// </summary>
    public void OnPageChange_FriendAdd(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");
		if (upl.IsNeedToAddAnsy())
		{
			AddItem_friendAdd(upl);
		}
        //先把当前页显示出来
		upl.ShowCurPageAnsy();
    }

    public void AddItem_friendAdd(UIPageList upl)
    {
		// Same paging as AddItem_Freind, except that requests are read straight from
		// gMyAddFriendJson[i] with no display-order mapping.
		int start = (upl.GetCurPageIndex() - 1) * upl.numPerPage;
		for (int i = start; i < start + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); i++)
        {
            GameObject obj_AddFriendItem = GTools.AddNGUIChild(mUI_Second,"Mt/2DUI/GameNGUI/ListItem/addfriend_item");

            SetUILabel(obj_AddFriendItem,"btnEnsure/Label","GLOBAL_BUTTON_AGREE");
            SetUILabel(obj_AddFriendItem,"btnRejuct/Label","GLOBAL_BUTTON_REFUSE");

            //info
            int hero_id = gMyAddFriendJson[i]["D"][1].AsInt;

            UILabel uiLb_name = GTools.GetComponentInChildByPath<UILabel>(obj_AddFriendItem, "name", true);
            uiLb_name.text 		= gMyAddFriendJson[i]["name"];
            //level
            UILabel uiLb_LV 		= GTools.GetComponentInChildByPath<UILabel>(obj_AddFriendItem, "LV", true);
            // Here D[0] is shown with an "LV " prefix on the item, and D[2] goes to the level
            // label inside the hero card further down.
            uiLb_LV.text		= "LV " + gMyAddFriendJson[i]["D"][0];
            //details
            UILabel uiLb_jineng	= GTools.GetComponentInChildByPath<UILabel>(obj_AddFriendItem, "jineng", true);
			if(gMyAddFriendJson[i]["D"][5].AsInt ==0)
            {
            	uiLb_jineng.text	= strings_global_json["GLOBAL_LABEL_NONE"] + strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
            }
            else
            {
            	uiLb_jineng.text	= mSkills[gMyAddFriendJson[i]["D"][5].AsInt][0];
            }
            //信息
            JSONNode addfriendJson = new JSONClass();
            // The reject, accept and search buttons all carry the same request index i.
            addfriendJson["index"].AsInt = i;
            GameObject btnRejuct = GTools.GetComponentInChildByPath<Component>(obj_AddFriendItem, "btnRejuct", true).gameObject;
			GTools.AddBtnAction(btnRejuct,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyFriendAddDeny,addfriendJson.ToString());
            GameObject btnEnsure = GTools.GetComponentInChildByPath<Component>(obj_AddFriendItem, "btnEnsure", true).gameObject;
			GTools.AddBtnAction(btnEnsure,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyFriendAddYes,addfriendJson.ToString());
            GameObject btnSearch = GTools.GetGameObjectInChildByPathSimple(obj_AddFriendItem, "btnSearch");
            GTools.AddBtnAction(btnSearch,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MyFriendAddSearch,addfriendJson.ToString());
			GameObject gobj_HeroItem = GTools.GetGameObjectInChildByPathSimple(obj_AddFriendItem, "heroitem");
            NGUISetHeroCard(hero_id, gobj_HeroItem, "3DItem", false);
            UILabel heroLevel =  GTools.GetComponentInChildByPath<UILabel>(gobj_HeroItem, "level/txt_num", true);
            heroLevel.text = gMyAddFriendJson[i]["D"][2];
            // As in the friend list, only the last request on the current page hides its separator
            // line.
            if(i == start + (upl.GetItemCountInCurPage(upl.GetCurPageIndex()) - 1))
            {
				GameObject myfriend_item_line = GTools.GetGameObjectInChildByPathSimple(obj_AddFriendItem, "line");
            	myfriend_item_line.SetActive(false);
            }
            upl.AddToCurPageAnsy(obj_AddFriendItem);
        }
    }

    public void OnShowUISecond_FriendAdd()
    {


        // Builds the add-friend screen: the captions, the friend limit, the search button, the
        // list of pending requests and the player's own id.
        if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_myfriend_add"))
        {
            UILabel labelj 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt", true);
            labelj.text = strings_global_json["GLOBAL_BUTTON_BACK"];
            UILabel labelk 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_search/Label", true);
            labelk.text = strings_global_json["GLOBAL_LABEL_SEND"];
            UILabel labell 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Input/InputLabel", true);
            labell.text  = strings_global_json["GLOBAL_LABEL_FRIEND_ID"];
            UILabel labelm 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Label", true);
            labelm.text = strings_global_json["GLOBAL_LABEL_ADD_FRIEND"];
            UILabel labeln		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "LimitLabel/Label", true);
            labeln.text = strings_global_json["GLOBAL_LABEL_FRIEND_UP_LIMTE"];
            UILabel labelo 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_ID/Label", true);
            labelo.text = strings_global_json["GLOBAL_LABEL_YOUR_ID"];

            UILabel uilb_myfriendlimit	= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "LimitLabel", true);
            uilb_myfriendlimit.text = "" + gMyFriendJson.Count + "/" + save_json["user"]["maxfriend"].AsInt;

            Component btn_search 			= GTools.GetComponentInChildByPath<Component>(mUI_Second, "btn_search", true);
            GTools.AddBtnAction(btn_search.gameObject,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_SearchFriend);

            UIPageList myfriend_pagelist = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist", true);
			//考虑到性能，让好友只显示6个
			myfriend_pagelist.Init_Ansy(6, gMyAddFriendJson.Count, 200);
			myfriend_pagelist.OnPageUpAnsy = OnPageChange_FriendAdd;
			myfriend_pagelist.OnPageDownAnsy = OnPageChange_FriendAdd;
			myfriend_pagelist.OnPageDownQuickAnsy = OnPageChange_FriendAdd;
			myfriend_pagelist.OnPageUpQuickAnsy = OnPageChange_FriendAdd;

			AddItem_friendAdd(myfriend_pagelist);
			myfriend_pagelist.ShowCurPageAnsy();

            UILabel uiLb_ui_ID		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_ID", true);
            // userID is shown so the player can give it to others. Back goes to PRE_BTN_MyFriend.
            uiLb_ui_ID.text = ""+userID;

            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(btn_cancel,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.PRE_BTN_MyFriend);
        }
    }
 

    /// <summary>
    /// Builds the detail screen for the friend at gFriendTLIndex, which must already be a valid
    /// index into gMyFriendJson.
    /// </summary>
    public void OnShowUISecond_FriendDetail()
    {
        if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_myfriend_vs2"))
        {
            UILabel labelj 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btnBack/Label", true);
            labelj.text = strings_global_json["GLOBAL_BUTTON_BACK"];
            UILabel labelk 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_batfriend/Label", true);
            labelk.text = strings_global_json["GLOBAL_BUTTON_SEND_CHALLENGE"];
            UILabel labell 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_delfriend/Label", true);
            labell.text  = strings_global_json["GLOBAL_BUTTON_DELETE_FRIEND"];
            UILabel labelm 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_gettl/Label", true);
            labelm.text = strings_global_json["GLOBAL_BUTTON_GET_TILI"];
            UILabel labeln 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_sendtl/Label", true);
            labeln.text = strings_global_json["GLOBAL_BUTTON_SEND_TILI"];
            UILabel labelo 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "dzLabel", true);
            labelo.text = strings_global_json["GLOBAL_LABEL_BATTLE_RECORD"];
            UILabel labelp 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "gettlinfo", true);
            labelp.text = strings_global_json["GLOBAL_LABEL_GET_LEFE_TIMES"];
            UILabel labelq 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "sendtlinfo", true);
            labelq.text = strings_global_json["GLOBAL_LABEL_SEND_LEFE_TIMES"];
            UILabel labelr 		= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "listview/Label", true);
            labelr.text = strings_global_json["GLOBAL_LABEL_NONE_RECORD"];

            UILabel uiLb_sendtlinfo 	= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "sendtlinfo/value", true);

            Component uiBtn_btn_batfriend = GTools.GetComponentInChildByPath<Component>(mUI_Second, "cardui_btn_batfriend", true);
			GTools.AddBtnAction(uiBtn_btn_batfriend.gameObject,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_FriendDetailFight);
            Component uiBtn_btn_delfriend 	= GTools.GetComponentInChildByPath<Component>(mUI_Second, "cardui_btn_delfriend", true);
			GTools.AddBtnAction(uiBtn_btn_delfriend.gameObject,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_FriendDetailDel);
            Component uiBtn_btn_gettl 	= GTools.GetComponentInChildByPath<Component>(mUI_Second, "cardui_btn_gettl", true);
            GTools.AddBtnAction(uiBtn_btn_gettl.gameObject,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_FriendDetailGetTL);
            Component uiBtn_btn_sendtl 	= GTools.GetComponentInChildByPath<Component>(mUI_Second, "cardui_btn_sendtl", true);
            // During the guide, the send-stamina button uses a separate guide state. The other
            // buttons do not change.
            if(gIsInGuide)
            {
                GTools.AddBtnAction(uiBtn_btn_sendtl.gameObject,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_FriendDetailSendTLGuide);
            }
            else
            {
                GTools.AddBtnAction(uiBtn_btn_sendtl.gameObject,EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_FriendDetailSendTL);
            }

            // The send and receive counters are taken as raw strings from save_json["user"].
            uiLb_sendtlinfo.text	= save_json["user"]["sendtltime"];
            UILabel uiLb_gettlinfo	= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "gettlinfo/value", true);
            uiLb_gettlinfo.text = save_json["user"]["gettltime"];
            // These assignments run after the strings_global_json captions above and replace them.
            // Gettl, sendtl, batfriend, delfriend, dzLabel and btnBack end up with const_json
            // uitext 107 through 112, in that order. One variable is reused for all six labels.
            UILabel uiLb_btn_gettl 	= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_gettl/Label", true);
            uiLb_btn_gettl.text 		= const_json["uitext"][107];
            uiLb_btn_gettl 			= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_sendtl/Label", true);
            uiLb_btn_gettl.text 		= const_json["uitext"][108];
            uiLb_btn_gettl 			= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_batfriend/Label", true);
            uiLb_btn_gettl.text 		= const_json["uitext"][109];
            uiLb_btn_gettl 			= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_delfriend/Label", true);
            uiLb_btn_gettl.text 		= const_json["uitext"][110];
            uiLb_btn_gettl 			= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "dzLabel", true);
            uiLb_btn_gettl.text 		= const_json["uitext"][111];
            uiLb_btn_gettl 			= GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btnBack/Label", true);
            uiLb_btn_gettl.text 		= const_json["uitext"][112];

            Component uiBtn_btn_back = GTools.GetComponentInChildByPath<Component>(mUI_Second, "btnBack", true);
            GTools.AddBtnAction(uiBtn_btn_back.gameObject,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.PRE_BTN_MyFriend);
            //英雄头像
            int hero_id = gMyFriendJson[gFriendTLIndex]["D"][1].AsInt;

            GameObject gobj_HeroItem = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"heroitem");
            NGUISetHeroCard(hero_id, gobj_HeroItem, "3DItem", false);
            // UpdateMyFriend and ShowBattleRecord run last, after every label, button and the hero
            // card are set up.
            UpdateMyFriend();
            ShowBattleRecord();
        }
    }
}
