/*
 * Builds the mercenary screens of the second-level UI: the area map, the task list of one area,
 * the mercenary room with its reward and exchange tabs, and the dungeon tab screen. Each
 * OnShowUISecond_ method loads a prefab through General_ShowView_UISecond and fills it only when
 * that call returns true; all later path lookups start from mUI_Second. Labels are filled from
 * mYBUserInfo, config JSON or server JSON, and buttons are bound to local action codes with JSON
 * string payloads. g_curr_unlock, m_nMercenaryAreaId, isLvUp and gss are fields that carry state
 * between calls, and the guide fields change what is shown and mark guide steps ready. In the
 * room, OnTabItemChange_YBRoom sends command 12500 for tab 0 until ShowYbRewardItem sets the
 * current page's isInitedFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour {

    public void OnShowUISecond_Mercenary()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_mercenary"))//僱傭兵地圖
        {
            //常量
            SetUILabel(mUI_Second, "ui_bg/Biaoti/Label", "GLOBAL_LABEL_MERCENARY_MAP");
            SetUILabel(mUI_Second, "ybtasktimes/lbl", "GLOBAL_LABEL_TODAY_TASK_TIMES");
            SetUILabel(mUI_Second, "yblevel/lbl", "GLOBAL_LABEL_MERCENARY_LEVEL");
            SetUILabel(mUI_Second, "btn_ybroom/Label", "GLOBAL_BUTTON_MERCENARY_UNION");

            GameObject uigrid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "content/listview/grid");
            // One map item is instantiated; its children named "0", "1" and so on are the area
            // slots, and the fire marker below is found again under the name ui_ybMap_item(Clone).
            GameObject item = GTools.AddNGUIChild(uigrid, "Mt/2DUI/GameNGUI/Ui/ui_yb/ui_ybMap_item");

            // Replaces the text set just above with entry 80 of the infotext array in const_json.
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybtasktimes/lbl").text = (string)const_json["infotext"][80];

            UILabel lb = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybtasktimes/txt_count");
            // Shown as "available/limit", for example todayavbtasknum 3 and limit 10 give "3/10".
            lb.text = "" + mYBUserInfo.todayavbtasknum + "/" + mYBUserInfo.todaytasknumlimit;

            UILabel lb2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "yblevel/txt_count");
            lb2.text = "" + mYBUserInfo.mercenary_level;

            UISlider vv = GTools.GetComponentInChildByPath<UISlider>(mUI_Second, "ybprogress");
            // Float division gives the bar's fraction, for example 40 of 200 gives 0.2; with
            // mercenary_max_exp 0 the result is not a finite number.
            vv.value = mYBUserInfo.mercenary_curr_exp * 1.0f / (mYBUserInfo.mercenary_max_exp * 1.0f);

            UILabel lb3 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybprogress/txt_progress");
            lb3.text = "" + mYBUserInfo.mercenary_curr_exp + "/" + mYBUserInfo.mercenary_max_exp;

            UILabel lb4 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybmark/txt_count");
            lb4.text = "" + mYBUserInfo.mercenary_emblem_count;

            GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ybroom"), EBtnType.BTN_TYPE_LOCAL, 200284);

            #region 地区
            JSONNode area = mYBUserInfo.area;
            // At most ten areas are shown, in slots 0 to 9. The name comes from mercenary_zone at
            // the same position i, not from the area id, so the two lists must be in the same
            // order.
            for (int i = 0; i < area.Count && i < 10; i++)
            {
                int ID = area[i]["id"].AsInt;
                int unlock = area[i]["unlock"].AsInt;
                int passstar = area[i]["pass_star"].AsInt;

                JSONNode jntmp = new JSONClass();
                jntmp.Add("areaid", "" + ID);

                GameObject child = GTools.GetGameObjectInChildByPathSimple(item, "" + i);
                NGUITools.SetActive(child, true);

                GameObject ybbtn = GTools.GetGameObjectInChildByPathSimple(child, "btn");

                GTools.GetComponentInChildByPath<UILabel>(ybbtn, "name").text = (string)gMercenaryBase_json["mercenary_zone"][i]["name"];

                // Unlocked areas bind action 200268 and locked ones 200269; both handlers receive
                // the same areaid payload.
                if (unlock == 1)
                {
                    GTools.AddBtnAction(ybbtn, EBtnType.BTN_TYPE_LOCAL, 200268, jntmp.ToString());

                    // During guide step 15 the first area opens the introduction dialog for area
                    // 0. After a level-up the area whose index equals m_nMercenaryAreaId gets the
                    // dialog once, because isLvUp is cleared here. In both of these cases the bg
                    // and bg_unlock switch below is skipped.
                    if (gIsInGuide && gGuideStep == 15 && i == 0)
                    {
                        StartCoroutine(OnShowDialog_MercenaryIntroduce(ybbtn, 0));
                    }
                    else if (isLvUp && i == m_nMercenaryAreaId)
                    {
                        isLvUp = false;
                        StartCoroutine(OnShowDialog_MercenaryIntroduce(ybbtn, m_nMercenaryAreaId));
                    }
                    else
                    {
                        NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(ybbtn, "bg"), false);
                        NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(ybbtn, "bg_unlock"), true);
                    }

                    // With m_nMercenaryAreaId at -1, each unlocked slot overwrites the value, so
                    // the last unlocked index wins: unlock flags 1,1,0 give 1. Otherwise the value
                    // is m_nMercenaryAreaId - 1 whatever i is. If no area is unlocked, the value
                    // kept from earlier is used.
                    if (m_nMercenaryAreaId == -1)
                    {
                        g_curr_unlock = i;
                    }
                    else
                    {
                        g_curr_unlock = m_nMercenaryAreaId - 1;
                    }
                }
                else
                {
                    GTools.AddBtnAction(ybbtn, EBtnType.BTN_TYPE_LOCAL, 200269, jntmp.ToString());

                    // The star loop below still runs for locked areas, on the hidden star group.
                    NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(ybbtn, "ui_star"), false);
                }

                //星星
                GameObject ui_star = GTools.GetGameObjectInChildByPathSimple(ybbtn, "ui_star");
                // Greys stars from child 2 down to passstar. A passstar of 1 greys children 2 and
                // 1 and leaves child 0 lit, 3 greys none, and 0 greys all three.
                for (int j = 2; j >= passstar; j--)
                {
                    UISprite sss = ui_star.transform.GetChild(j).GetComponent<UISprite>();
                    sss.spriteName = "ui_yobi_xingxing_hui";
                }

                GTools.GetComponentInChildByPath<UILabel>(ybbtn, "txt_num").text = "" + ID;
            }
            #endregion
            // The fire marker is shown on the slot chosen by g_curr_unlock.
            GameObject currmap = GTools.GetGameObjectInChildByPathSimple(
                mUI_Second, "content/listview/grid/ui_ybMap_item(Clone)/" + g_curr_unlock + "/btn/fuben_fire");
            NGUITools.SetActive(currmap, true);

            GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_add"), EBtnType.BTN_TYPE_LOCAL, 200270);

            #region 新手指导：             
            // At guide section 8 step 1 the marker is hidden again right after it is shown.
            if (gIsInGuide && gGuideSection == 8 && gGuideStep == 1)
            {
                NGUITools.SetActive(currmap, false);
            }
            #endregion

        }
    }

    /// <summary>
    /// Fills the task screen of one area from datae, which holds the area id, title, pass
    /// description, refresh costs, remaining count and task_list.
    /// </summary>
    public void OnShowUISecond_MercenaryChild(JSONNode datae)
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_mercenary_child"))//僱傭兵地圖
        {
            //常量
            SetUILabel(mUI_Second, "btn_back/Label", "GLOBAL_BUTTON_BACK");
            SetUILabel(mUI_Second, "ybtasktimes/lbl", "GLOBAL_LABEL_TODAY_TASK_TIMES");
            SetUILabel(mUI_Second, "btn_refresh/Label", "GLOBAL_BUTTON_REFRESH");

            SetUILabel(mUI_Second, "finished/btn_reset/Label", "GLOBAL_BUTTON_RESET");
            SetUILabel(mUI_Second, "finished/txt_message", "GLOBAL_BUTTON_RESET_YON");

            int areaid = datae["area"].AsInt;
            string title = (string)datae["task_title"];
            string req_star_str = (string)datae["task_pass_desc"];
            int reset_task_diamond = datae["refresh_task_diamond"].AsInt;
            int refresh_task_money = datae["refresh_task_money"].AsInt;
            int left_cnt = datae["remaining_complete_num"].AsInt;

            UILabel lb = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ybtasktimes/txt_count");
            lb.text = "" + mYBUserInfo.todayavbtasknum + "/" + mYBUserInfo.todaytasknumlimit;

            UILabel lb2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_condition/value");
            lb2.text = "" + req_star_str;

            // The condition name is blanked; only the value text is shown.
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_condition/name").text = "";

            GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_add"), EBtnType.BTN_TYPE_LOCAL, 200270);

            GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_back"), EBtnType.BTN_TYPE_LOCAL, 200267);

            UILabel lb111 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_title/name");
            lb111.text = "" + title;

            GameObject ui_star = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_star");
            // Stars are greyed as on the map, using the area record found by id; when none is
            // found the stars stay as the prefab has them.
            JSONNode area0 = mYBUserInfo.GetAreaInfoByAreaId(areaid);
            if (area0 != null)
            {
                int pass_star = area0["pass_star"].AsInt;
                for (int j = 2; j >= pass_star; j--)
                {
                    UISprite sss = ui_star.transform.GetChild(j).GetComponent<UISprite>();
                    sss.spriteName = "ui_yobi_xingxing_hui";
                }
            }

            JSONNode child_items = datae["task_list"];
            // Maps each difficulty character to its sprite. A character not in this table makes
            // the indexer throw KeyNotFoundException.
            Dictionary<string, string> diffimg = new Dictionary<string, string>();
            diffimg.Add("A", "ui_yb_diff_a");
            diffimg.Add("B", "ui_yb_diff_b");
            diffimg.Add("C", "ui_yb_diff_c");
            diffimg.Add("D", "ui_yb_diff_d");
            diffimg.Add("E", "ui_yb_diff_e");
            diffimg.Add("F", "ui_yb_diff_f");
            diffimg.Add("S", "ui_yb_diff_s");
            diffimg.Add("+", "ui_yb_diff_add");
            diffimg.Add("-", "ui_yb_diff_minus");

            GameObject child_refresh = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_refresh");
            if (child_items != null)
            {
                int cnt_items = child_items.Count;
                if (cnt_items > 0)
                {
                    // Task i fills the prefab slot item_i, and its description is entry i of ybdes
                    // in const_json, not a field of the task.
                    for (int i = 0; i < cnt_items; i++)
                    {
                        JSONNode it = child_items[i];
                        string diff = (string)it["diff"];

                        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "content/item_" + i + "/txt_title").text = (string)it["type"];
                        UISprite sp0 = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "content/item_" + i + "/difficult");
                        UISprite sp1 = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "content/item_" + i + "/difficult2");
                        UISprite sp2 = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "content/item_" + i + "/difficult3");

                        UILabel lbdesc = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "content/item_" + i + "/des");
                        lbdesc.text = (string)const_json["ybdes"][i];
                        // One character sets one sprite. Two characters show a letter and a
                        // modifier shifted by 70,30, for example "B+" gives diff_b and diff_add;
                        // if the first character is S, two S sprites are shown whatever the second
                        // is. Three characters always show three S sprites.
                        if (diff.Length == 1)
                        {
                            sp0.spriteName = diffimg[diff];
                            sp1.enabled = false;
                            sp2.enabled = false;
                        }
                        else if (diff.Length == 2)
                        {
                            string diff0 = diff.Substring(0, 1);
                            string diff1 = diff.Substring(1, 1);
                            if (diff0 != "S")
                            {
                                sp0.spriteName = diffimg[diff0];
                                sp1.spriteName = diffimg[diff1];
                                sp1.transform.localPosition += new Vector3(70f, 30f, 0f);
                                sp1.MakePixelPerfect();
                            }
                            else
                            {
                                sp0.spriteName = diffimg["S"];
                                sp1.spriteName = diffimg["S"];
                            }
                            sp2.enabled = false;
                        }
                        else if (diff.Length == 3)
                        {
                            sp0.spriteName = diffimg["S"];
                            sp1.spriteName = diffimg["S"];
                            sp2.spriteName = diffimg["S"];
                        }

                        UISprite sp3 = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "content/item_" + i + "/get_star_icon");
                        int get_star = it["get_star"].AsInt;
                        // The earned-star icon is hidden when get_star is 0; the null check covers
                        // items that have no such child.
                        if (sp3 != null && get_star == 0)
                        {
                            NGUITools.SetActive(sp3.gameObject, false);
                        }

                        GameObject its = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "content/item_" + i + "/rewardicons");
                        GTools.GetComponentInChildByPath<UILabel>(its, "icon1/txt_count").text = (string)it["exp"];
                        // Reward icons 2 and 3 always show the global "random" text; only icon 1
                        // shows the task's exp.
                        GTools.GetComponentInChildByPath<UILabel>(its, "icon2/txt_count").text = (string)strings_global_json["GLOBAL_LABEL_RANDOM"];
                        GTools.GetComponentInChildByPath<UILabel>(its, "icon3/txt_count").text = (string)strings_global_json["GLOBAL_LABEL_RANDOM"];

                        // At guide step 4 the first task gets no click action unless its type
                        // equals the literal compared here. The display above is already filled,
                        // so the item only becomes unclickable.
                        if (gIsInGuide && gGuideStep == 4 && i == 0 && it["type"] != "护送")
                        {
                            continue;
                        }
                        // The payload carries the index, the task node and the whole datae, so the
                        // handler of 200277 has the full screen context.
                        JSONNode jn = new JSONClass();
                        jn.Add("task_index", "" + i);
                        jn.Add("item", it);
                        jn.Add("mc_data", datae);
                        GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "content/item_" + i), EBtnType.BTN_TYPE_LOCAL, 200277, jn.ToString());
                    }

                    // The key refresh_task_diamond holds the value read from datae's
                    // refresh_task_diamond, which is kept in the variable named
                    // reset_task_diamond.
                    JSONNode jn2 = new JSONClass();
                    jn2.Add("area", "" + areaid);
                    jn2.Add("refresh_task_diamond", "" + reset_task_diamond);
                    jn2.Add("refresh_task_money", "" + refresh_task_money);

                    GTools.AddBtnAction(child_refresh, EBtnType.BTN_TYPE_LOCAL, 200276, jn2.ToString());
                }
                else
                {
                    // An empty task list swaps the content for the finished panel. Its reset
                    // button sends 200275 with datae's reset_task_diamond, and the refresh button
                    // is hidden. When task_list is absent, neither branch runs and no action is
                    // bound to the refresh button.
                    GameObject ui_content0 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "content");
                    NGUITools.SetActive(ui_content0, false);

                    GameObject ui_finished0 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "finished");
                    NGUITools.SetActive(ui_finished0, true);

                    GameObject ui_btn_reset = GTools.GetGameObjectInChildByPathSimple(ui_finished0, "btn_reset");
                    JSONNode jntmp = new JSONClass();
                    jntmp.Add("area", "" + areaid);
                    jntmp.Add("reset_task_diamond", datae["reset_task_diamond"]);

                    GTools.AddBtnAction(ui_btn_reset, EBtnType.BTN_TYPE_LOCAL, 200275, jntmp.ToString());
                    NGUITools.SetActive(child_refresh, false);
                }
            }

            // Even with a delay of 0, WaitForSeconds resumes the coroutine no earlier than a later
            // frame, so the guide check runs after this screen has been built.
            StartCoroutine(coWaitForShowGuide(0.0f));

        }
    }
    /// <summary>
    /// Marks guide section 8 step 2 or step 10 ready to move on, once the task screen is up.
    /// </summary>
    IEnumerator coWaitForShowGuide(float ft)
    {
        yield return new WaitForSeconds(ft);
        if (gIsInGuide && gGuideSection == 8 && gGuideStep == 2)
        {
            ////////新手指导：解禁刷新按钮
            GetGuideInfo(8, 2).is_readytonext = 1;
        }

        if (gIsInGuide && gGuideSection == 8 && gGuideStep == 10)
        {
            ////////新手指导：解禁刷新按钮
            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
        }
    }

    /// <summary>
    /// Calls NGUITools.AdjustDepth on obj and then, through recursion, on every descendant, each
    /// parent before its children.
    /// </summary>
    public void AdjustDepthRecursively(GameObject obj, int adjust)
    {
        NGUITools.AdjustDepth(obj, adjust);
        foreach (Transform child in obj.transform)
        {
            AdjustDepthRecursively(child.gameObject, adjust);
        }
    }

    /// <summary>
    /// Opens the mercenary room with tab 0 selected; what each tab loads is decided by
    /// OnTabItemChange_YBRoom.
    /// </summary>
    public void OnShowUISecond_MercenaryRoom()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_ybReward"))
        {
            //常量
            SetUILabel(mUI_Second, "ui_title", "GLOBAL_LABEL_MERCENARY_ROOM");
            SetUILabel(mUI_Second, "tab_root/btn_exchange/toggle/lbl", "GLOBAL_BUTTON_EXCHANGE_VERTICAL");
            SetUILabel(mUI_Second, "tab_root/btn_reward/toggle/lbl", "GLOBAL_BUTTON_REWARD_VERTICAL");
            SetUILabel(mUI_Second, "btn_back/Label", "GLOBAL_BUTTON_BACK");

            UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            tabRoot.defaultIndex = 0;
            tabRoot.OnTabChange = OnTabItemChange_YBRoom;
        }
    }

    /// <summary>
    /// Only a page whose isInitedFinish is false loads data. Tab 0 sends command 12500, and tab 1
    /// loads nothing here. The back button is bound again on every tab change.
    /// </summary>
    public void OnTabItemChange_YBRoom(UITabPage tabPage)
    {
        if (!tabPage.isInitedFinish)
        {
            switch (tabPage.index)
            {
                case 0:
                    {
                        SendCommand(12500);
                        break;
                    }
                case 1:
                    {
                        break;
                    }
                default:
                    break;
            }

        }
        GTools.AddBtnAction(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_back"), EBtnType.BTN_TYPE_LOCAL, 200267);
    }

    /// <summary>
    /// Adds one reward row per entry of data to the reward grid.
    /// </summary>
    public void ShowYbRewardItem(JSONNode data)
    {
        GameObject gridParArent = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "tab_root/btn_reward/content/listview/grid");
        int count = data.Count;

        //新手指导: 
        if (gIsInGuide && gGuideSection == 8 && gGuideStep == 12)
        {
            // At guide section 8 step 12 only the first entry is considered, and it is still
            // skipped if its id is 0.
            count = 1;
        }

        for (int i = 0; i < count; i++)
        {
            JSONNode jn = data[i];
            // Entries with id 0 produce no row.
            if (jn["id"].AsInt == 0)
            {
                continue;
            }
            GameObject child = GTools.AddNGUIChild(gridParArent, "Mt/2DUI/GameNGUI/Ui/ui_yb/ybReward_item");

            SetUILabel(child, "btn_getReward/Label", "GLOBAL_BUTTON_GET");

            GameObject item = GTools.GetGameObjectInChildByPathSimple(child, "item");
            GameObject icon_zs = GTools.GetGameObjectInChildByPathSimple(item, "icon_zs");
            GameObject icon_money = GTools.GetGameObjectInChildByPathSimple(item, "icon_money");
            GameObject icon_tl = GTools.GetGameObjectInChildByPathSimple(item, "icon_tl");
            GameObject icon_hz = GTools.GetGameObjectInChildByPathSimple(item, "icon_hz");
            UILabel lbName = GTools.GetComponentInChildByPath<UILabel>(item, "txt_count");

            UILabel txt_remark = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "yb_remark/txt_count");
            // The emblem count sits outside the row and is written again on every pass with the
            // same value.
            txt_remark.text = "" + mYBUserInfo.mercenary_emblem_count;

            UILabel label1 = GTools.GetComponentInChildByPath<UILabel>(child, "txt_tiltle");
            label1.text = "" + (string)jn["title"];

            UILabel label2 = GTools.GetComponentInChildByPath<UILabel>(child, "dess");
            label2.text = "" + (string)jn["desc"];

            UISlider sliderPro = GTools.GetComponentInChildByPath<UISlider>(child, "pro");
            // Progress is curcond/cond, for example 3 of 5 gives 0.6; a cond of 0 gives a value
            // that is not finite.
            sliderPro.value = jn["curcond"].AsInt * 1.0f / (jn["cond"].AsInt * 1.0f);

            UILabel label3 = GTools.GetComponentInChildByPath<UILabel>(child, "pro/txt_progress");
            label3.text = "" + (string)jn["curcond"] + "/" + (string)jn["cond"];

            // awdtype selects which icon is shown: 1 and 2 show the value with their icons, 3
            // shows a hero card, and 4 and 5 show the value with the tl and hz icons. Any other
            // type shows no icon. The value is read from the key adwval.
            switch (jn["awdtype"].AsInt)
            {
                case 1:
                    NGUITools.SetActive(icon_zs, true);
                    lbName.text = "" + (string)jn["adwval"];
                    break;
                case 2:
                    NGUITools.SetActive(icon_money, true);
                    lbName.text = "" + (string)jn["adwval"]; ;
                    break;
                case 3:
                    {
                        int heroID = jn["adwval"].AsInt;
                        int cardid = 1;
                        int heroAttr = hero_json["heros"][heroID]["heroattr"][1].AsInt;
                        // The hero's second heroattr entry picks the card frame: 1 or 2 give card
                        // 1, 3 gives 2, 4 gives 3, 5 gives 4, and any other value keeps 1.
                        if (heroAttr == 1 || heroAttr == 2) { cardid = 1; }; if (heroAttr == 3) { cardid = 2; }; if (heroAttr == 4) { cardid = 3; }; if (heroAttr == 5) { cardid = 4; };

                        GameObject icon0 = GTools.GetGameObjectInChildByPathSimple(item, "icon_card_" + cardid);
                        NGUITools.SetActive(icon0, true);
                        lbName.text = (string)hero_json["heros"][heroID]["heroname"];
                        break;
                    }
                case 4:
                    NGUITools.SetActive(icon_tl, true);
                    lbName.text = (string)jn["adwval"];
                    break;
                case 5:
                    NGUITools.SetActive(icon_hz, true);
                    lbName.text = (string)jn["adwval"];
                    break;
                default:
                    break;
            }

            GameObject btn_getReward = child.transform.FindChild("btn_getReward").gameObject;
            // Status 0 makes the button claimable: action 200286 with the entry's smid, plus a
            // collider. Any other status only greys the background and binds no action here.
            if (jn["status"].AsInt == 0)
            {
                JSONNode jntmp = new JSONClass();
                jntmp.Add("smid", data[i]["smid"]);
                GTools.AddBtnAction(btn_getReward, EBtnType.BTN_TYPE_LOCAL, 200286, jntmp.ToString());
                NGUITools.AddWidgetCollider(btn_getReward, true);
            }
            else
            {
                UISprite bgsprite = GTools.GetComponentInChildByPath<UISprite>(btn_getReward, "Background");
                bgsprite.spriteName = "ui_btn_bg_gray";
            }
        }

        UIGrid ss = gridParArent.GetComponent<UIGrid>();
        // Reposition runs once, after all rows have been added, so the grid lays them out
        // together.
        ss.Reposition();

        UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
        UITabPage tabPage = tabRoot.GetCurPage();
        // Marks the page that is current now as loaded; OnTabItemChange_YBRoom checks this flag so
        // that the command is not sent again.
        tabPage.isInitedFinish = true;

        //新手指导：显示完成
        if (gIsInGuide && gGuideSection == 8 && gGuideStep == 12)
        {
            // The guide steps 12 and 13 of section 8 are marked ready only after the rows exist.
            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
        }

        if (gIsInGuide && gGuideSection == 8 && gGuideStep == 13)
        {
            GetGuideInfo(8, 13).is_readytonext = 1;
        }
    }

    /// <summary>
    /// Adds one blank exchange item for each entry of the saved ybReward list. Only the items are
    /// created here; no data is written into them.
    /// </summary>
    public void ShowYbExchangeItem()
    {
        JSONNode ybReward = save_json["user"]["ybReward"];
        GameObject parent0 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "tab_root/btn_exchange/content/listview/uigridVetical1");
        GameObject parent1 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "tab_root/btn_exchange/content/listview/uigridVetical2");

        for (int i = 0; i < ybReward.Count; i++)
        {
            // Even indices go to the second column and odd ones to the first, so 5 entries put 3
            // items in uigridVetical2 and 2 in uigridVetical1.
            if (i % 2 == 0)
            {
                GameObject childs = GTools.AddNGUIChild(parent1, "Mt/2DUI/GameNGUI/Ui/ui_yb/yb_exchange_item");
            }
            else
            {
                GameObject childs = GTools.AddNGUIChild(parent0, "Mt/2DUI/GameNGUI/Ui/ui_yb/yb_exchange_item");
            }
        }

        UIGrid ss0 = parent0.GetComponent<UIGrid>();
        ss0.Reposition();

        UIGrid ss1 = parent1.GetComponent<UIGrid>();
        ss1.Reposition();


    }

    public void OnShowUISencond_Fuben()
    {
        // Builds the dungeon screen only when it is not already shown and the prefab loads.
        if (!IsInUISecond(NordeTia.GameViewState.EGameViewStateFB) && General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_fb/ui_fb"))//还没有加载数据
        {
            UITabRoot label = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            label.OnTabChange = OnTabItemChange_FB;

            int indxe = 0;

            ///////////////////////////////////////////////序章
            if (gIsInGuide)
            {
                // In the guide, section 5 forces the hard state and section 6 the activity state.
                // gss keeps that value after this call.
                if (gGuideSection == 5)
                {
                    //hard
                    gss = GameScriptState.EScriptHard;
                }

                if (gGuideSection == 6)
                {
                    //活动
                    gss = GameScriptState.EScriptActivity;
                }
            }
            ///////////////////////////////////////////////序章

            if (gss == GameScriptState.EScriptActivity) { indxe = 2; }
            else if (gss == GameScriptState.EScriptHard) { indxe = 0; }
            else if (gss == GameScriptState.EScriptNormal) { indxe = 1; }

            // Activity opens tab 2, hard opens tab 0 and normal opens tab 1; any other state keeps
            // 0.
            label.defaultIndex = indxe;
        }
    }
}
