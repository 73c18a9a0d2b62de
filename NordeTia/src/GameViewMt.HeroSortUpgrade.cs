/*
 * Builds the sorted hero list for the selection screens, handles the server replies for server
 * time and gift codes, sends the upgrade, eat, sell and evolution requests, and plays the level-up
 * effects, builds the main menu and drives the loading bar. SetHeroOrder rebuilds mCardList from
 * v2_cardlist_json and fills gHeroIfList, which SellHeroExe later indexes by the position of each
 * selected item. eat_json is shared by the upgrade code: entry 0 holds the target card id and the
 * entries after it hold the chosen material cards. ToEatHero cuts eat_json back to the target
 * alone, and CoAnimationLevelUp clears the material slots once its effect has played.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.Collections.Generic;

public partial class GameViewMt : MonoBehaviour
{
    #region 排序相关
    /// <summary>
    /// Fills gHeroIfList in two passes and then sorts it. The first pass adds team cards in team
    /// order, filtered by hot. The second pass adds every card not in the team, with its own filter
    /// per mode. The EHeroNoAddTeam and EHeroNoAddTeamAndEat modes have no branch in the first
    /// pass, so team cards never enter the list in those modes. isUpOrder only affects
    /// EHeroNoAddTeam and the general comparison at the end.
    /// </summary>
    private void SetHeroOrder(THeroOrderType hot, bool isUpOrder = true)
    {
        // 初始化相关数据
        gHeroIfList.Clear();
        mCardList.Clear();
        
        // 更新数据
        for (int i = 0; i < v2_cardlist_json.Count; i++)
        {
            CardData cd = new CardData(v2_cardlist_json[i]);
            // The JSON key of each entry is the card id, and mCardList is keyed by that id, so the
            // later lookups by cid depend on it.
            int k = v2_cardlist_json.KeyAsInt(i);
            mCardList.Add(k, cd);
        }

        // 将队伍中的卡片添加进入列表
        for (int j = 0; j < v2_teamlist_json.Count; j++)
        {
            int cid = v2_teamlist_json[j].AsInt;    //当前队伍中卡片的id,
            // A value of -1 marks an empty team slot.
            if (cid != -1)
            {
                // Each team id must also be a key in v2_cardlist_json, or this lookup has no
                // entry.
                CardData cd = mCardList[cid];   //得到卡片数据
                if (hot == THeroOrderType.EHeroOrderAddTeam) //无排序情况
                {
                    // 将卡片的id添加进列表中（这里添加的是队伍中已经存在的）
                    gHeroIfList.Add(cid);
                }
                else if (hot == THeroOrderType.EHeroOrderAddTeamNoEaten) // 排除已经选中的卡片的情况
                {
                    gHeroIfList.Add(cid);
                }
                else if (hot == THeroOrderType.EHeroAddTeamAndCardProtected) // 排除卡片保护的情况
                {
                    if (cd.cardprotected == 0)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
                else if (hot == THeroOrderType.EHeroAddTeamAndCPAndRovo)    // 英雄进化
                {
                    if (cd.isCanRovolute)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
            }
        }

        // 队伍中的卡片id列表
        ArrayList tmpList = new ArrayList();
        for (int j = 0; j < v2_teamlist_json.Count; j++)
        {
            tmpList.Add(v2_teamlist_json[j].AsInt);
        }

        // 队伍中的卡片数量
        int num = gHeroIfList.Count;   
   
        // 这里是排除队伍中的卡片，然后加入要显示的卡片列表
        for (int i = 0; i < v2_cardlist_json.Count; i++)
        {
            int cid = v2_cardlist_json.KeyAsInt(i); // 卡片id     
            if (!tmpList.Contains(cid))
            {
                CardData cd = mCardList[cid];   // 当前卡片数据
                if (hot == THeroOrderType.EHeroNoAddTeamAndEat) // 无顺序并且排除已经吃掉的卡片
                {
                    // eat_json[0] is the upgrade target, so the card being fed is never offered as
                    // its own material. Protected cards are also left out.
                    if (cid != eat_json[0].AsInt && cd.cardprotected == 0)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
                else if (hot == THeroOrderType.EHeroOrderAddTeamNoEaten)    // 排序，并且排除已经选中的
                {
                    bool isIn = false;
                    // The loop starts at 1 because index 0 is the target. Only cards already
                    // chosen as materials are skipped here.
                    for (int l = 1; l < eat_json.Count; l++)
                    {
                        if (eat_json[l].AsInt == cid)
                        {
                            isIn = true;
                            break;
                        }
                    }
                    if (isIn == false)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
                else if (hot == THeroOrderType.EHeroOrderAddTeam) // 无排序
                {
                    gHeroIfList.Add(cid);
                }
                else if (hot == THeroOrderType.EHeroAddTeamAndCardProtected)   // 排除卡片保护
                {
                    if (cd.cardprotected == 0)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
                else if (hot == THeroOrderType.EHeroAddTeamAndCPAndRovo)    // 排除队伍中的卡片并且卡片可以进化
                {
                    if (cd.isCanRovolute)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
                else
                {
                    if (cd.cardprotected == 0)
                    {
                        gHeroIfList.Add(cid);
                    }
                }
            }
        }

        // In evolution mode the team cards are sorted together with the rest instead of staying
        // pinned at the front.
        if (hot == THeroOrderType.EHeroAddTeamAndCPAndRovo)
        {
            num = 0;
        }

        // 更新排序
        int[] valList = new int[gHeroIfList.Count];
        {
            // Caches the isRovoluteReady value of each entry so the sort does not call it again
            // for every pair. Slots below num stay 0, but they are only read in evolution mode,
            // where num is 0.
            for (int j = num; j < gHeroIfList.Count; j++)
            {
                valList[j] = isRovoluteReady((int)(gHeroIfList[j]));
            }
        }

        // This is an exchange sort. For each position j, every later entry n is compared with it
        // and swapped in whenever isOk says n should come first, so after the inner loop position
        // j holds the front-most remaining card. valList is swapped in step so it stays aligned
        // with the ids.
        for (int j = num; j < gHeroIfList.Count; j++)
        {
            for (int n = j + 1; n < gHeroIfList.Count; n++)
            {
                CardData cd1 = mCardList[(int)(gHeroIfList[j])];
                CardData cd2 = mCardList[(int)(gHeroIfList[n])];
                bool isOk = false;

                if (hot == THeroOrderType.EHeroAddTeamAndCPAndRovo)
                {
                    int tmp1 = valList[j];
                    int tmp2 = valList[n];
                    // A card whose value is 0 moves ahead of one with a negative value. All
                    // negative values count as one group. For example, tmp1 = -1 and tmp2 = 0
                    // swaps, while tmp1 = 0 and tmp2 = -2 does not. Within a group, cards are
                    // ordered by higher nstar, then higher cardlevel, then higher cardid.
                    if (tmp2 == 0 && tmp1 < 0)
                    {
                        isOk = true;
                    }
                    else if (tmp1 == tmp2 || (tmp1 < 0 && tmp2 < 0))
                    {
                        if (cd2.nstar > cd1.nstar)
                        {
                            isOk = true;
                        }
                        else if (cd2.nstar == cd1.nstar && cd1.cardlevel < cd2.cardlevel)
                        {
                            isOk = true;
                        }
                        else if (cd2.nstar == cd1.nstar && cd1.cardlevel == cd2.cardlevel && cd2.cardid > cd1.cardid)
                        {
                            isOk = true;
                        }
                    }
                }
                else
                {
                    int c1star = cd1.nstar;
                    int c2star = cd2.nstar;
                    if (hot == THeroOrderType.EHeroNoAddTeam)
                    {
                        // Stars are negated for ids of 214 and above. In ascending-flag order
                        // (isUpOrder), which sorts by descending star, those cards drop behind
                        // every normal card. For example, id 10 with 1 star (1) comes before id
                        // 214 with 3 stars (-3). With !isUpOrder, which sorts by ascending star,
                        // they come first instead.
                        if (cd1.cardid >= 214)
                        {
                            c1star = -c1star;
                        }
                        if (cd2.cardid >= 214)
                        {
                            c2star = -c2star;
                        }

                        // On equal stars both directions put the higher cardid first. On equal
                        // stars and id, isUpOrder puts the higher level first and !isUpOrder puts
                        // the lower level first.
                        if (
                            (isUpOrder && (c2star > c1star || (c2star == c1star && cd1.cardid < cd2.cardid) || (c2star == c1star && cd1.cardid == cd2.cardid && cd2.cardlevel > cd1.cardlevel))) ||
                            (!isUpOrder && (c2star < c1star || ((c2star == c1star && cd1.cardid < cd2.cardid) || (c2star == c1star && cd1.cardid == cd2.cardid && cd2.cardlevel < cd1.cardlevel))))
                            )
                        {
                            isOk = true;
                        }
                    }
                    else if (hot == THeroOrderType.EHeroNoAddTeamAndEat)
                    {
                        // Ids 212 and 213 get negated stars. This order is ascending by star, so
                        // those two come first. Ties go to the lower cardid and then the lower
                        // level.
                        if (cd1.cardid == 212 || cd1.cardid == 213)
                        {
                            c1star = -c1star;
                        }
                        if (cd2.cardid == 212 || cd2.cardid == 213)
                        {
                            c2star = -c2star;
                        }

                        if (
                            (c2star < c1star || (c2star == c1star && cd1.cardid > cd2.cardid) || (c2star == c1star && cd1.cardid == cd2.cardid && cd2.cardlevel < cd1.cardlevel))
                            )
                        {
                            isOk = true;
                        }
                    }
                    else if (
                        (isUpOrder && (c2star > c1star || (c2star == c1star && cd2.cardlevel > cd1.cardlevel) || (c2star == c1star && cd1.cardid > cd2.cardid && cd2.cardlevel == cd1.cardlevel))) ||
                        (!isUpOrder && (c2star < c1star || ((c2star == c1star && cd2.cardlevel < cd1.cardlevel) || (c2star == c1star && cd1.cardid < cd2.cardid && cd2.cardlevel == cd1.cardlevel))))
                        )
                    {
                        isOk = true;
                    }
                }

                //------------------------
                if (isOk)
                {
                    int tmp = (int)(gHeroIfList[j]);
                    gHeroIfList[j] = (int)(gHeroIfList[n]);
                    gHeroIfList[n] = tmp;

                    tmp = valList[j];
                    valList[j] = valList[n];
                    valList[n] = tmp;
                }
            }
        }
    }
    #endregion

    private void DoServerTime(JSONNode data)
    {
        // Stores the local clock in whole seconds next to the server time, so later code can
        // measure time elapsed since gSeverTime was received.
        gFps = (int)Time.realtimeSinceStartup;
        gActRelativeTime = (int)Time.realtimeSinceStartup;
        gSeverTime = data["time"].AsInt;
		int dType = data["type"].AsInt;
		// Only type 1 replies carry ntime. It is written into the saved user time before
		// ChangeTL(1) runs.
		if (1 == dType) {
			save_json ["user"] ["time"].AsInt = data ["ntime"].AsInt;//变化的时间
			ChangeTL (1);
		}
    }

    /// <summary>
    /// Handles the gift-code reply. State 1 grants the rewards, states 2 to 4 show a failure text,
    /// and any other state does nothing.
    /// </summary>
    public void Response_JiHuoMa(JSONNode data)
    {
        int state = data["state"].AsInt;
        if (state == 1)
        {
            //cash，diamond,friendpoint(只有这几个)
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

            int gift_id = data["gift_id"].AsInt;

            JSONNode _v2_cardlist_json = data["herolist_json"];
            // The card list is replaced only when the reply carries a non-empty herolist_json, so
            // a reply without it keeps the current cards.
            if (_v2_cardlist_json != null && !string.IsNullOrEmpty(_v2_cardlist_json.ToString()))
            {
                v2_cardlist_json = data["herolist_json"];
            }

            // suititems is parsed from its string value. save_json stores the raw node, while
            // setitems_json holds the parsed result.
            JSONNode _setItems = JSONNode.Parse(data["suititems"]);
            if (_setItems != null && !string.IsNullOrEmpty(_setItems.ToString()))
            {
                setitems_json = _setItems;
                save_json["user"]["setitems"] = data["suititems"];
            }


            // Looks up the gift bag by gift_id and passes each of its sub-items to UIMallAddItem.
            // Sub-items that are neither cards nor suits get their subId and name from their own
            // mall entry. The collected list is then shown by CoMallGiftGetGoods.
            NordeTia.MallItemBaseData mallItem = GameResources.GetMallItemBaseData(gift_id);
            ArrayList subMallItem = new ArrayList();
            for (int i = 0; i < mallItem.items.Count; i++)
            {
                NordeTia.MallGiftBagSubItem it = mallItem.items[i] as NordeTia.MallGiftBagSubItem;
                UIMallAddItem(it.type, it.id, it.count);
                if (it.type != NordeTia.EMallItemType.Card && it.type != NordeTia.EMallItemType.Suit)
                {
                    NordeTia.MallItemBaseData subdata = GameResources.GetMallItemBaseData(it.id);
                    it.subId = subdata.idSubtype;
                    it.name = subdata.name;
                }
                subMallItem.Add(it);
            }
            StartCoroutine(CoMallGiftGetGoods(subMallItem));
        }
        else if (state == 2)
        {
            GeneralFloatText((string)(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CODE_FAIL"]));
        }
        else if (state == 3)
        {
            GeneralFloatText((string)(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CODE_TIME_OUT"]));
        }
        else if (state == 4)
        {
            GeneralFloatText((string)(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_HAD_GET_BAG"]));
        }

    }

    private IEnumerator Hero_JiHuoMa(JSONNode data)
    {
        yield return new WaitForSeconds(0.5f);
    }

    private void ShowHeroScript()
    {
    }

    #region 升级相关
    /// <summary>
    /// Swaps the names and world positions of two transforms. The first position is copied before
    /// being overwritten, so neither value is lost.
    /// </summary>
    private void SwapChild(Transform ts1, Transform ts2)
    {
        String tname = ts1.name;
        ts1.name = ts2.name;
        ts2.name = tname;

        Vector3 pos = new Vector3(ts1.position.x, ts1.position.y, ts1.position.z);
        ts1.position = new Vector3(ts2.position.x, ts2.position.y, ts2.position.z);
        ts2.position = pos;
    }

    /// <summary>
    /// Sends command 5 with the user id and the whole eat_json (the target followed by the
    /// materials), then removes the guide overlay.
    /// </summary>
    private void ToUpgradeExe()
    {
        JSONNode dt = new JSONClass();
        dt.Add("ID", "" + userID);
        dt.Add("eat_json", eat_json);
        SendCommand(5, dt.ToString());
        DestroyGuideBlack();
    }

    /// <summary>
    /// Plays the start of the level-up effect over about 5 seconds and shows the pre-upgrade level
    /// from the card stored under key 0 in mCardList. The star effect is parented to gobjUpgradeBg
    /// and moved to the 3DTop layer so it draws above the scene.
    /// </summary>
    private IEnumerator CoAnimationLevelUpStart()
    {
        isGradeLevelHint = false;
        CardData cardold = mCardList[0].Clone();
        CardData cardnew = new CardData(v2_cardlist_json["" + eat_json[0].AsInt]);
        UILabel txt_level_tip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "probar/txt_level_tip");
        txt_level_tip.text = "" + cardold.cardlevel;

        gobjLevelUp_Star1 = GTools.LoadResourcesGameObject("Mt/Effect/new/levelup_star");
        gobjLevelUp_Star1.transform.parent = gobjUpgradeBg.transform;
        gobjLevelUp_Star1.transform.localScale = Vector3.one;
        GTools.ChangeLayersRecursively(gobjLevelUp_Star1, "3DTop");
        GameObject gobjLevelUp_Star = gobjLevelUp_Star1.transform.FindChild("levelup_star").FindChild("levelup_star").gameObject;
        // One iteration runs per material, starting at index 1. Star slots are lit from 6 downward
        // (i = 1 lights levelup_star_6, i = 2 lights levelup_star_5). Each material's plate gets a
        // tween that moves its first child to z 0.2 after a 0.5 s delay.
        for (int i = 1; i < eat_json.Count; i++)
        {
            GameObject gobjLevelUpStar = GTools.GetGameObjectInChildByPathSimple(gobjLevelUp_Star, "levelup_star_" + (7 - i));
            gobjLevelUpStar.SetActive(true);

            GameObject gobjYunaPan = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "levelupscence/levelupscence_thing/levelupscence_yunapan_" + i);
            TweenPosition mTweenPosition = gobjYunaPan.transform.GetChild(0).gameObject.AddComponent<TweenPosition>();
            mTweenPosition.from = Vector3.zero;
            mTweenPosition.to = new Vector3(0, 0, 0.2f);
            mTweenPosition.delay = 0.5f;
        }
        yield return new WaitForSeconds(1f);
        // After 1 s the tweened child of each plate is destroyed. This uses the same index range
        // as the first loop, so eat_json must not change in between.
        for (int i = 1; i < eat_json.Count; i++)
        {
            GameObject gobjYunaPan = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "levelupscence/levelupscence_thing/levelupscence_yunapan_" + i);
            Destroy(gobjYunaPan.transform.GetChild(0).gameObject);
        }
        yield return new WaitForSeconds(4f);
        Destroy(gobjLevelUp_Star1);
        gobjLevelUp_Star1 = null;
    }

    /// <summary>
    /// Waits 4 s and then compares the old level (the key 0 entry in mCardList) with the new level
    /// read from v2_cardlist_json under the target id. For example, 5 then 8 gives a count of 3.
    /// </summary>
    private IEnumerator CoAnimationLevelUp()
    {
        yield return new WaitForSeconds(4f);
        CardData cardold = mCardList[0].Clone();
        CardData cardnew = new CardData(v2_cardlist_json["" + eat_json[0].AsInt]);

        int oldlevel = cardold.cardlevel;
        int newlevel = cardnew.cardlevel;
        int count = newlevel - oldlevel;

        GameObject gobjLevelUp = null;
        // The level-up effect and its idle coroutine start only when the level actually rose.
        // coUpgradeHeroPro always runs.
        if (count > 0)
        {
            gobjLevelUp = GTools.LoadResourcesGameObject("Mt/Effect/new/levelup");
            GTools.ChangeLayersRecursively(gobjLevelUp, "3DTop");
            StartCoroutine(SetLevelUpIdle());
        }
        StartCoroutine(coUpgradeHeroPro());
        yield return new WaitForSeconds(2f);

        // After 2 more seconds the material slots are set to null. The length of eat_json and the
        // target at index 0 are kept, and the multi-choice indexes are cleared along with them.
        for (int i = 1; i < eat_json.Count; i++) eat_json[i] = null;
        mutiChooseIndex.Clear();

        Destroy(gobjLevelUp);
    }

    /// <summary>
    /// When the hero is at max level or fully maxed, this shows a confirm dialog whose buttons post
    /// the Sure or Cancel view state. Otherwise it sends the upgrade at once. The buttons are wired
    /// only if the dialog actually opened.
    /// </summary>
    private void CheckHeroMaxAndUpgrade()
    {
        if (gUpgradeHeroState == TUpgradeHeroState.EUpgradeHeroMaxLevel)
        {
            if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_nguimaxleveldlg"))
            {
                SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                SetUILabel(mUI_Dialog, "txt", "GLOBAL_TIP_UPGRADE_MAX_LEVEL");
                SetUILabel(mUI_Dialog, "lbl_title", "GLOBAL_BUTTON_UPGRADE");

                GameObject btnok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
                GTools.AddBtnAction(btnok, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.EGameViewStateSureUpgrade);
                GameObject btnono = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
                GTools.AddBtnAction(btnono, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.EGameViewStateCancelUpgrade);
            }
        }
        else if (gUpgradeHeroState == TUpgradeHeroState.EUpgradeHeroMaxAll)
        {
            if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_nguimaxalldlg"))
            {
                SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                SetUILabel(mUI_Dialog, "txt", "GLOBAL_TIP_LEVEL_MAX");

                GameObject btnok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
                GTools.AddBtnAction(btnok, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.EGameViewStateSureUpgradePow);
                GameObject btnono = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
                GTools.AddBtnAction(btnono, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.EGameViewStateCancelUpgradePow);
            }
        }
        else
        {
            ToUpgradeExe();
        }
    }
    #endregion

    #region 一键吃卡
    /// <summary>
    /// Loads the main UI prefab and, only when that succeeds, fills the head labels from
    /// strings_global_json. Both anchors are bound to the 2D camera, and each menu button gets a
    /// local BtnAction carrying its GameViewState. UpdateMenuUser then refreshes the user data
    /// shown.
    /// </summary>
    private void ShowUIMain_Main()
    {
        if (General_ShowView_UIMian("Mt/2DUI/GameNGUI/Ui/ui_main/ui_main"))
        {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/fighting/leadership_txt").text = (string)strings_global_json["GLOBAL_LABEL_FIGHTING_POWER"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/leadership/leadership_txt").text = (string)strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/teamskill/leadership_txt").text = (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Main, "main_head/power_time/shengyu").text = (string)strings_global_json["GLOBAL_LABEL_REMAIN"];

            UIAnchor ui_menu_btns = GTools.GetComponentInChildByPath<UIAnchor>(mUI_Main, "ui_menu_btns");
            ui_menu_btns.uiCamera = mNGUI_2DCamera;

            UIAnchor main_head = GTools.GetComponentInChildByPath<UIAnchor>(mUI_Main, "main_head");
            main_head.uiCamera = mNGUI_2DCamera;

            UIBtnAction btn = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_home");
			BtnAction ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuHome);
			BtnRequset brb1 = GTools.CreateBtnRequset (ba);
			btn.SetBtnRequset (brb1);

            UIBtnAction btn1 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_fuben");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuFuben);
			BtnRequset brb2 = GTools.CreateBtnRequset (ba);
			btn1.SetBtnRequset (brb2);

            UIBtnAction btn2 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_friend");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuFriend);
			BtnRequset brb3 = GTools.CreateBtnRequset (ba);
			btn2.SetBtnRequset (brb3);

			UIBtnAction btn3 = GTools.GetComponentInChildByPath<UIBtnAction> (mUI_Main, "ui_menu_btns/ui_main_btn_shop");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.EGameViewStateShop);
			BtnRequset brb4 = GTools.CreateBtnRequset (ba);
			btn3.SetBtnRequset (brb4);

            UIBtnAction btn4 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_guides");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuGuides);
			BtnRequset brb5 = GTools.CreateBtnRequset (ba);
			btn4.SetBtnRequset (brb5);

            UIBtnAction btn5 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_reward");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuReward);
			BtnRequset brb6 = GTools.CreateBtnRequset (ba);
			btn5.SetBtnRequset (brb6);

            UIBtnAction btn9 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_pvp");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_Pvp);
			BtnRequset brb7 = GTools.CreateBtnRequset (ba);
			btn9.SetBtnRequset (brb7);

            UIBtnAction btn10 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Main, "ui_menu_btns/ui_main_btn_mercenary");
            GameObject mercenary = GTools.GetGameObjectInChildByPathSimple(mUI_Main, "ui_menu_btns/ui_main_btn_mercenary");
			ba = new BtnAction (EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuMercenary);
			BtnRequset brb8 = GTools.CreateBtnRequset (ba);
			btn10.SetBtnRequset (brb8);
            UpdateMenuUser();
        }
    }

    private void HideUIMain()
    {
        if (mUI_Main != null) mUI_Main.SetActive(false);
    }

    /// <summary>
    /// Reuses the existing main UI and reactivates the button bar if it was hidden. The UI is built
    /// only when none exists yet.
    /// </summary>
    private void ShowUIMain()
    {
        if (mUI_Main != null)
        {
            mUI_Main.SetActive(true);
            GameObject ui_menu_btns = mUI_Main.transform.FindChild("ui_menu_btns").gameObject;
            if (!ui_menu_btns.activeSelf)
            {
                ui_menu_btns.SetActive(true);
            }
        }
        else
        {
            ShowUIMain_Main();
        }
    }

    /// <summary>
    /// Needs at least gEatMoney coins. Otherwise it shows entry 3 of gameinfotxt and nothing
    /// changes.
    /// </summary>
    private void ToEatHero()
    {
        int oldmoney = save_json["user"]["money"].AsInt;
        if (oldmoney >= gEatMoney)
        {
            // The material count is taken before eat_json is cut back to only the target id,
            // because coEatHero still needs it.
            int ecnt = eat_json.Count - 1;
            eat_json = JSONNode.Parse("[" + eat_json[0].AsInt + "]");
            SaveRecord();

            StartCoroutine(coEatHero(ecnt));
            StartCoroutine(coAnimateMoney(save_json["user"]["money"].AsInt, oldmoney));
            // The cost is deducted from save_json after both coroutines were started.
            save_json["user"]["money"].AsInt = oldmoney - gEatMoney;

            AddGameState(NordeTia.GameViewState.EGameViewStateUpgradeHero);
        }
        else
        {
            StartCoroutine(coShowText((string)const_json["gameinfotxt"][3]));
        }
    }

    /// <summary>
    /// Builds the sell request from the items currently selected in the page list. si.posid indexes
    /// gHeroIfList, so the list must still match the page being shown.
    /// </summary>
    private void SellHeroExe()
    {
        JSONNode dt = new JSONClass();
        dt.Add("ID", "" + userID);
        JSONNode c = JSONNode.Parse("[]");
        bool ishotSell = false;
        UIPageList uipl = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist");
        ArrayList pl = uipl.GetCurSelectMulti();
        for (int i = 0; i < pl.Count; i++)
        {
            GameObject mutigo = pl[i] as GameObject;
            DataCache dc = mutigo.GetComponent<DataCache>();
            NordeTia.SellHero_Item si = dc.data as NordeTia.SellHero_Item;
            c.Add("" + gHeroIfList[si.posid]);

            int index = si.heroid;
            // If any selected hero has heroattr[1] of 4 or more, the request is parked in gSendStr
            // and a confirm dialog is opened instead of sending command 24 right away.
            if (hero_json["heros"][index]["heroattr"][1].AsInt >= 4)
            {
                ishotSell = true;
            }
        }
        dt.Add("V", c);
        gSendStr = dt.ToString();
        if (ishotSell)
            AddGameState(NordeTia.GameViewState.ShowDlgUI_SellHero_4star_Comfirm);
        else
            SendCommand(24, dt.ToString());
    }

    /// <summary>
    /// Sends evolution command 21 with the hero id in hi. The material list is added only when
    /// cailiaolist has entries, and each entry is converted through ToString and int.Parse.
    /// cailiaolist is always cleared, and btnCurrent and isEvolutionAfter are set before the send.
    /// </summary>
    private void ToRExe()
    {
        JSONNode dt = new JSONClass();
        dt.Add("ID", "" + userID);
        dt.Add("hi", "" + grovoluteheroid);
        if (cailiaolist.Count != 0)
        {
            JSONNode c = JSONNode.Parse("[]");
            for (int i = 0; i < cailiaolist.Count; i++)
            {
                c.Add("" + int.Parse(cailiaolist[i].ToString()));
            }
            dt.Add("list", c);
        }
        cailiaolist.Clear();
        btnCurrent = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_rovolutehero_btn").gameObject;
        isEvolutionAfter = true;
        SendCommand(21, dt.ToString());
    }

    #endregion

    #region 加载
    /// <summary>
    /// percent is the fill fraction used as the bar's x scale. Each call adds a new TweenScale from
    /// the current x scale to percent.
    /// </summary>
    public void LoadingToPercent(float percent)
    {
        if (mUI_Dialog != null)
        {
            GameObject Loading_Bar = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "Loading_blood_X");
            if (Loading_Bar != null)
            {
                TweenScale tw = Loading_Bar.AddComponent<TweenScale>();
                tw.from.x = Loading_Bar.transform.localScale.x;
                tw.to.x = percent;
                tw.Play();

                // The check is an exact comparison with 1. When a bar exists, OnLoadingFinish is
                // called by name after the tween finishes. Without a dialog or bar, it is called
                // at once.
                if (percent == 1)
                {
                    tw.onFinished.Add(new EventDelegate(this, "OnLoadingFinish"));
                }
            }
            else
            {
                if (percent == 1)
                {
                    OnLoadingFinish();
                }
            }
        }
        else
        {
            if (percent == 1)
            {
                OnLoadingFinish();
            }   
        }
    }
    #endregion

}
