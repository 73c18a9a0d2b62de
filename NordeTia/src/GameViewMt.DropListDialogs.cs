/*
 * Builds and wires the game view's pop-up dialogs: a post-clear reward dialog run as a coroutine,
 * friend-point prompts after a battle, login and server-list screens, and lists of the stages
 * where an item or hero drops. It also builds a sell confirmation, a reconnect prompt, mail
 * details and a card info pop-up, and stores incoming vip data. Each dialog method loads a prefab
 * through General_ShowView_UIDialog or General_ShowView_UISecond, which makes it the current
 * mUI_Dialog or mUI_Second root. It then fills labels from the shared JSON tables
 * (strings_global_json, const_json, task_json, hero_json) and binds buttons to GameViewState
 * values. Those values carry the user's choice back as local button actions, in some cases with a
 * JSON payload string. Most methods set up only the dialog whose prefab load succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{
    #region [General]
    // 副本动画
    IEnumerator coFuBenAnim()
    {
        // The overlay sits in front of mUI_Second and blocks input to it while the animation
        // plays; DestroyGuideBlack below removes it.
        CreateGuideBlackOnGameObjectFront(mUI_Second);
        GameObject gobj = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/cardui_battle_fuben_pass");
        yield return new WaitForSeconds(1.2f);

        // The animation object is destroyed explicitly because it was added as a child of the
        // dialog panel and would otherwise stay on screen under the reward dialog.
        GameObject.DestroyObject(gobj);

        DestroyGuideBlack();

        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_battle_fuben_passDlg"))
        {
            SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_GET_REWARD");
            SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CLOSE");

            UILabel ui_title = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "ui_title");
            UILabel pass_txt = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "pass_txt");

            string title = string.Empty;
            // The title and reward text depend on the current script state; for any state other
            // than normal or hard, the title stays empty and pass_txt keeps whatever text the
            // prefab had.
            if (gss == GameScriptState.EScriptNormal)
            {
                title = strings_global_json["GLOBAL_LABEL_NORMAL_TRANSCRIPT"] + strings_global_json["GLOBAL_LABEL_PASS_REWARD"];
                // The reward amount is a fixed literal in the text, for example the label, then
                // "：50", then the diamond label; the hard branch below uses 60.
                pass_txt.text = strings_global_json["GLOBAL_LABEL_PASS_REWARD"] + "：50" + strings_global_json["GLOBAL_LABEL_DIAMOND"];
            }
            else if (gss == GameScriptState.EScriptHard)
            {
                title = strings_global_json["GLOBAL_LABEL_ELITE_TRANSCRIPT"] + strings_global_json["GLOBAL_LABEL_PASS_REWARD"];
                pass_txt.text = strings_global_json["GLOBAL_LABEL_PASS_REWARD"] + "：60" + strings_global_json["GLOBAL_LABEL_DIAMOND"];
            }
            ui_title.text = title;

            GameObject gobjBtnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
            // OK claims the reward through BTN_FuBenPassReward, while the second button only
            // closes the dialog without claiming.
            GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_FuBenPassReward);

            GameObject gobjBtnNo = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
            GTools.AddBtnAction(gobjBtnNo, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_CloseUIDialog);
        }//end if
    }//end fun
    #endregion

    #region [OnShowUIDialog]
    /// <summary>
    /// Shows the after-battle prompt for the helper hero in gBattleData["FH"], with its name, hero
    /// card, level, current friend points and the points to be gained, and binds send and cancel
    /// buttons.
    /// </summary>
    public void OnShowUIDialog_BattleAddFriend()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Dlg/cardui_battle_addfriend_noyet"))
        {
            SetUILabel(mUI_Second, "txt_getfd_tip", "GLOBAL_LABEL_GET_FRIEND_POINT");
            SetUILabel(mUI_Second, "txt_curfd_tip", "GLOBAL_LABEL_CURRENT_FRIEND_POINT");
            SetUILabel(mUI_Second, "btn_ok/txt", "GLOBAL_LABEL_SEND");
            SetUILabel(mUI_Second, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");

            //friend info
            UILabel utm2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_fdname");
            // gBattleData["FH"] holds the helper's nickname, heroid and level, all read in this
            // method.
            utm2.text = gBattleData["FH"]["nickname"];

            // These two assignments run after the SetUILabel calls above on the same two labels,
            // so the const_json uitext entries are the text that finally shows.
            utm = mUI_Second.transform.FindChild("txt_getfd_tip").GetComponent<UILabel>();
            utm.text = const_json["uitext"][123];
            utm = mUI_Second.transform.FindChild("txt_curfd_tip").GetComponent<UILabel>();
            utm.text = const_json["uitext"][124];

            GameObject gobj = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "friend_hero_item");
            GameObject gobjHeroItem = GTools.GetGameObjectInChildByPathSimple(gobj, "heroitem");
            NGUISetHeroCard(gBattleData["FH"]["heroid"].AsInt, gobjHeroItem, "3DItem", false);
            // Started as a coroutine, so the base under the hero card is changed after this method
            // returns, not before.
            StartCoroutine(ChangeDiZuo(gobj, "3DItem"));    //好友底座

            //friend point
            utm2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_curfd");
            utm2.text = gBattleData["FP"];
            utm2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_getfd");
            // Points gained are isF * 5 + 5: isF 0 gives "5", isF 1 gives "10". The empty string
            // prefix turns the int into text.
            utm2.text = "" + (gBattleData["isF"].AsInt*5+5);

            utm2 = GTools.GetComponentInChildByPath<UILabel>(gobjHeroItem, "level/txt_num");
            utm2.text = gBattleData["FH"]["level"];

            GameObject gobjBtnOK = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
            GTools.AddBtnAction(gobjBtnOK, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_BattleAddFriend);

            GameObject gobjBtnNO = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_no");
            // Cancel goes to BTN_BattleNoAddFriend, the same state the single button of the
            // friend-point dialog below uses.
            GTools.AddBtnAction(gobjBtnNO, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_BattleNoAddFriend);
        }//end if


    }//end fun
    /// <summary>
    /// Variant of the add-friend prompt with only a confirm button: shows the helper's name, hero
    /// card, level and friend points, and its OK dispatches the decline state,
    /// BTN_BattleNoAddFriend.
    /// </summary>
    public void OnShowUIDialog_AddFriendPoint()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Dlg/cardui_battle_friendptr"))
        {
            SetUILabel(mUI_Second, "getfd", "GLOBAL_LABEL_GET_FRIEND_POINT");
            SetUILabel(mUI_Second, "curfd", "GLOBAL_LABEL_CURRENT_FRIEND_POINT");
            SetUILabel(mUI_Second, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
            SetUILabel(mUI_Second, "ui_title", "GLOBAL_LABEL_FRIEND");

            //friend info
            UILabel utm2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_fdname");
            utm2.text = gBattleData["FH"]["nickname"];

            //friend point
            utm2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "curfd/value");
            utm2.text = gBattleData["FP"];
            utm2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "getfd/value");
            // Same formula as the add-friend prompt: isF * 5 + 5, so isF 1 shows 10.
            utm2.text = "" + (gBattleData["isF"].AsInt * 5 + 5);

            GameObject gobjOK = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
            GTools.AddBtnAction(gobjOK, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_BattleNoAddFriend);

            GameObject gobj = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "heromodel");
            GameObject gobjHeroItem = GTools.GetGameObjectInChildByPathSimple(gobj, "heroitem");
            NGUISetHeroCard(gBattleData["FH"]["heroid"].AsInt, gobjHeroItem, "3DItem", false);
            StartCoroutine(ChangeDiZuo(gobj, "3DItem"));    //好友底座

            utm2 = GTools.GetComponentInChildByPath<UILabel>(gobjHeroItem, "level/txt_num");
            utm2.text = gBattleData["FH"]["level"];
        }//end if
    }//end fun

    // 登录页面UI
    public void OnShowUIDialog_Accounts()
    {
        General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/cardui_login");
        SetUILabel(mUI_Dialog, "ui_loginuser_btn/Label", "GLOBAL_BUTTON_CONFIRM");
        SetUILabel(mUI_Dialog, "ui_password/lbl", "GLOBAL_LABEL_PASSWORD");
        SetUILabel(mUI_Dialog, "ui_username/lbl", "GLOBAL_LABEL_USER_NAME");
        mUIInput_UserName = mUI_Dialog.transform.FindChild("ui_username").GetComponent<UIInput>();
        mUIInput_Password = mUI_Dialog.transform.FindChild("ui_password").GetComponent<UIInput>();

        UIBtnAction btn_login = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Dialog, "ui_loginuser_btn");
        // The login button gets its request built from a BtnAction directly, not through
        // GTools.AddBtnAction; either way the click dispatches BTN_MenuLoginOK as a local action.
        BtnAction ba = new BtnAction(EBtnType.BTN_TYPE_LOCAL, GameViewState.BTN_MenuLoginOK);
        BtnRequset br = GTools.CreateBtnRequset(ba);
        btn_login.SetBtnRequset(br);
    }

    /// <summary>
    /// Shows a one-button notice dialog whose only button closes it.
    /// </summary>
    public void OnShowUIDialog_Developing()
    {
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_develop"))
        {
            SetUILabel(mUI_Dialog, "btn_close/txt", "GLOBAL_BUTTON_CONFIRM");
            SetUILabel(mUI_Dialog, "txt", "GLOBAL_LABEL_DEVELOPING");

            GameObject gobjBtnClose = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_close");
            GTools.AddBtnAction(gobjBtnClose, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_CloseUIDialog);
        }
    }
    /// <summary>
    /// Confirm and cancel dialog for selling; confirm dispatches BTN_HeroSellComplete, cancel
    /// dispatches BTN_HeroSellCancel.
    /// </summary>
    private void OnShowDlg_SellHero_4Star_Comfirm()
    {
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_myhero/ui_sellhero_4star_comfirm"))
        {
            GameObject gobjBtnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_comfirm");
            GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_HeroSellComplete);
            GameObject gobjBtnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_cancel");
            GTools.AddBtnAction(gobjBtnCancel, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_HeroSellCancel);
        }
    }

    /// <summary>
    /// Lists every normal and elite stage whose drop entry matches gItemId. Each match becomes a
    /// clickable list row whose payload names the stage, for example
    /// {"gss":0,"task":2,"subtask":3}.
    /// </summary>
    public void OnShowUIDialog_Equipment_DropList()
    {
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_herohelp"))
        {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Label").text = strings_global_json["GLOBAL_LABEL_HERO_CAST_FUBEN"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "ui_btn_close/Label").text = strings_global_json["GLOBAL_BUTTON_CLOSE"];

            GameObject gobjCloseBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "ui_btn_close");
            GTools.AddBtnAction(gobjCloseBtn, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_CloseUIDialog);

            // If the prefab has no grid at listview/uigrid, the dialog still shows, but with an
            // empty list.
            UIGrid lstitems = GTools.GetComponentInChildByPath<UIGrid>(mUI_Dialog, "listview/uigrid");
            if (lstitems != null)
            {
                //任务
                JSONNode j_sj = task_json["tasks"];
                for (int i = 0; i < j_sj.Count; i++)
                {
                    for (int j = 0; j < j_sj[i]["subtask"].Count; j++)
                    {
                        // In the normal tasks, the first sub-task of the first task is never
                        // listed, even when its drop matches; the elite loop below has no such
                        // skip.
                        if(i==0 && j==0)
                            continue;   //跳过任务1
                        // The match reads element [2][2] of each sub-task's "drop" array as an int
                        // and compares it with gItemId; sub-tasks whose drop array is shorter read
                        // as a non-matching value through SimpleJSON.
                        if (j_sj[i]["subtask"][j]["drop"][2][2].AsInt == gItemId)
                        {
                            string uiitempath = "Mt/2DUI/GameNGUI/ListItem/herodrop_item";
                            GameObject gobjItem = GTools.LoadResourcesGameObject(uiitempath);
                            if (gobjItem != null)
                            {
                                // Setting transform.parent keeps the world scale, so localScale is
                                // reset to 1 to make the row match the grid's scale.
                                gobjItem.transform.parent = lstitems.gameObject.transform;
                                gobjItem.transform.localScale = new Vector3(1, 1, 1);
                                // The row prefab's own UIPanel is removed so the row is drawn by
                                // the list's panel and clipped with it.
                                GameObject.DestroyObject(gobjItem.GetComponent<UIPanel>());

                                gobjItem.AddComponent<UIButtonScale>();
                                // UIDragPanelContents lets a drag that starts on a row scroll the
                                // list instead of being taken only as a click.
                                gobjItem.AddComponent<UIDragPanelContents>();

                                UILabel taskLB = gobjItem.GetComponentInChildren<UILabel>();
                                // Row text is an infotext prefix, then "[task des-subtask des]";
                                // the elite loop uses infotext entry 61 instead of 60.
                                taskLB.text = const_json["infotext"][60] + "  [" + j_sj[i]["des"] + "-" + j_sj[i]["subtask"][j]["des"]+"]\n";

                                // The collider is sized from the row's widgets so the whole row
                                // can be clicked; UIBtnAction then carries the click to
                                // AddBtnAction's handler.
                                NGUITools.AddWidgetCollider(gobjItem);
                                gobjItem.AddComponent<UIBtnAction>();

                                JSONNode node = new JSONClass();
                                node["gss"].AsInt = 0;              //0--剧情副本，1--精英副本
                                node["task"].AsInt = i;
                                node["subtask"].AsInt = j;
                                // The payload is the JSON string built above;
                                // BTN_DropInfoItemClick receives gss to know whether task and
                                // subtask index "tasks" or "tasksj".
                                GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_DropInfoItemClick, node.ToString());
                            }
                        }
                    }//end for j
                }//end for i

                //精英任务
                j_sj = task_json["tasksj"];
                for (int i = 0; i < j_sj.Count; i++)
                {
                    for (int j = 0; j < j_sj[i]["subtask"].Count; j++)
                    {
                        if (j_sj[i]["subtask"][j]["drop"][2][2].AsInt == gItemId)
                        {
                            string uiitempath = "Mt/2DUI/GameNGUI/ListItem/herodrop_item";
                            GameObject gobjItem = GTools.LoadResourcesGameObject(uiitempath);
                            if (gobjItem != null)
                            {
                                gobjItem.transform.parent = lstitems.gameObject.transform;
                                gobjItem.transform.localScale = new Vector3(1, 1, 1);
                                GameObject.DestroyObject(gobjItem.GetComponent<UIPanel>());

                                gobjItem.AddComponent<UIButtonScale>();
                                gobjItem.AddComponent<UIDragPanelContents>();

                                UILabel taskLB = gobjItem.GetComponentInChildren<UILabel>();
                                taskLB.text = const_json["infotext"][61]+"  [" + j_sj[i]["des"] + "-" + j_sj[i]["subtask"][j]["des"]+"]\n";

                                NGUITools.AddWidgetCollider(gobjItem);
                                gobjItem.AddComponent<UIBtnAction>();

                                JSONNode node = new JSONClass();
                                node["gss"].AsInt = 1;              //0--剧情副本，1--精英副本
                                node["task"].AsInt = i;
                                node["subtask"].AsInt = j;
                                GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_DropInfoItemClick, node.ToString());
                            }
                        }
                    }//end for j
                }//end for i
            }
        }//end if
    }

    /// <summary>
    /// Lists every normal and elite stage that can give the hero gHeroInfoID. A stage matches when
    /// its "hero" list or the second element of any "special" entry holds the hero's id or its
    /// paired id.
    /// </summary>
    public void OnShowUIDialog_Hero_DropList()
    {
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_herohelp"))
        {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Label").text = strings_global_json["GLOBAL_LABEL_HERO_CAST_FUBEN"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "ui_btn_close/Label").text = strings_global_json["GLOBAL_BUTTON_CLOSE"];

            GameObject gobjCloseBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "ui_btn_close");
            GTools.AddBtnAction(gobjCloseBtn, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_CloseUIDialog);

            int heroinfoid = gHeroInfoID;
            JSONNode task_tasks = task_json["tasks"];
            JSONNode hero_hero = hero_json["heros"][heroinfoid];
            string heroname = hero_hero["heroname"];
            // A hero whose name contains "+" counts as special; its pair is the id just below,
            // while a plain hero's pair is the id just above.
            bool isspecial = heroname.Contains("+");    //特殊卡

            UIGrid lstitems = GTools.GetComponentInChildByPath<UIGrid>(mUI_Dialog, "listview/uigrid");
            if (lstitems != null)
            {
                //任务
                for (int i = 0; i < task_tasks.Count; i++)
                {
                    for (int j = 0; j < task_tasks[i]["subtask"].Count; j++)
                    {
                        // As in the equipment list, the first sub-task of the first normal task is
                        // skipped.
                        if (i == 0 && j == 0)
                            continue;           //跳过任务1
                        JSONNode hJson = task_tasks[i]["subtask"][j]["hero"];
                        JSONNode speJson = task_tasks[i]["subtask"][j]["special"];

                        bool flag = false;  //是否找到
                        for (int k = 0; k < hJson.Count; k++)
                        {
                            int heroid = hJson[k].AsInt;
                            // Example: plain hero 40 matches ids 40 or 41; special hero 41 matches
                            // 41 or 40, so both cards of a pair list the same stages.
                            if((!isspecial && (heroid == heroinfoid || heroid == heroinfoid+1)) ||
                                (isspecial && (heroid == heroinfoid || heroid == heroinfoid-1)))
                            {
                                flag = true;
                            }
                        }
                        // The "special" list is scanned only when the "hero" list had no match;
                        // each special entry is an array whose element [1] is the hero id.
                        if (!flag)
                        {
                            for (int k = 0; k < speJson.Count; k++)
                            {
                                int heroid = speJson[k][1].AsInt;
                                if ((!isspecial && (heroid == heroinfoid || heroid == heroinfoid + 1)) ||
                                    (isspecial && (heroid == heroinfoid || heroid == heroinfoid - 1)))
                                {
                                    flag = true;
                                }
                            }
                        }

                        // A sub-task adds at most one row however many entries matched, because
                        // flag only gates the row creation after both scans.
                        if (flag)
                        {
                            string uiitempath = "Mt/2DUI/GameNGUI/ListItem/herodrop_item";
                            GameObject gobjItem = GTools.LoadResourcesGameObject(uiitempath);
                            if (gobjItem != null)
                            {
                                gobjItem.transform.parent = lstitems.gameObject.transform;
                                gobjItem.transform.localScale = new Vector3(1, 1, 1);
                                GameObject.DestroyObject(gobjItem.GetComponent<UIPanel>());

                                gobjItem.AddComponent<UIButtonScale>();
                                gobjItem.AddComponent<UIDragPanelContents>();
                                UILabel taskLB = gobjItem.GetComponentInChildren<UILabel>();
                                taskLB.text = const_json["infotext"][60] + "  [" + task_tasks[i]["des"] + "-" + task_tasks[i]["subtask"][j]["des"]+"]\n";

                                NGUITools.AddWidgetCollider(gobjItem);
                                gobjItem.AddComponent<UIBtnAction>();

                                JSONNode node = new JSONClass();
                                node["gss"].AsInt = 0;              //0--剧情副本，1--精英副本
                                node["task"].AsInt = i;
                                node["subtask"].AsInt = j;
                                GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_DropInfoItemClick, node.ToString());
                            }
                        }
                    }//end for j
                }//end for i

                //精英任务
                task_tasks = task_json["tasksj"];
                for (int i = 0; i < task_tasks.Count; i++)
                {
                    for (int j = 0; j < task_tasks[i]["subtask"].Count; j++)
                    {
                        JSONNode hJson = task_tasks[i]["subtask"][j]["hero"];
                        JSONNode speJson = task_tasks[i]["subtask"][j]["special"];

                        bool flag = false;  //是否找到
                        for (int k = 0; k < hJson.Count; k++)
                        {
                            int heroid = hJson[k].AsInt;
                            if ((!isspecial && (heroid == heroinfoid || heroid == heroinfoid + 1)) ||
                                (isspecial && (heroid == heroinfoid || heroid == heroinfoid - 1)))
                            {
                                flag = true;
                            }
                        }
                        if (!flag)
                        {
                            for (int k = 0; k < speJson.Count; k++)
                            {
                                int heroid = speJson[k][1].AsInt;
                                if ((!isspecial && (heroid == heroinfoid || heroid == heroinfoid + 1)) ||
                                    (isspecial && (heroid == heroinfoid || heroid == heroinfoid - 1)))
                                {
                                    flag = true;
                                }
                            }
                        }

                        if (flag)
                        {
                            string uiitempath = "Mt/2DUI/GameNGUI/ListItem/herodrop_item";
                            GameObject gobjItem = GTools.LoadResourcesGameObject(uiitempath);
                            if (gobjItem != null)
                            {
                                gobjItem.transform.parent = lstitems.gameObject.transform;
                                gobjItem.transform.localScale = new Vector3(1, 1, 1);
                                GameObject.DestroyObject(gobjItem.GetComponent<UIPanel>());

                                gobjItem.AddComponent<UIButtonScale>();
                                gobjItem.AddComponent<UIDragPanelContents>();
                                UILabel taskLB = gobjItem.GetComponentInChildren<UILabel>();
                                taskLB.text = const_json["infotext"][61] + "  [" + task_tasks[i]["des"] + "-" + task_tasks[i]["subtask"][j]["des"]+"]\n";

                                NGUITools.AddWidgetCollider(gobjItem);
                                gobjItem.AddComponent<UIBtnAction>();

                                JSONNode node = new JSONClass();
                                node["gss"].AsInt = 1;              //0--剧情副本，1--精英副本
                                node["task"].AsInt = i;
                                node["subtask"].AsInt = j;
                                GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_DropInfoItemClick, node.ToString());
                            }
                        }
                    }//end for j
                }//end for i
                // Asks the grid to lay out all the rows added above on its next update, instead of
                // once per row.
                lstitems.repositionNow = true;
            }
        }
    }

    /// <summary>
    /// Reconnect prompt: "exit" dispatches BTN_ReConnectExitGame and "reconnect" dispatches
    /// BTN_ReConnectOK.
    /// </summary>
    public void OnShowUIDialog_Reconnect()
    {
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_reconnect"))
        {
            SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_EXIT");
            SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_RECONNECT");
            SetUILabel(mUI_Dialog, "txt", "GLOBAL_TIP_RECONNECT");

            GameObject gobjNo = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
            GTools.AddBtnAction(gobjNo, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_ReConnectExitGame);
            GameObject gobjOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
            GTools.AddBtnAction(gobjOk, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_ReConnectOK);

            // Turns on the dialog's box colliders so its buttons can take clicks.
            gkUtility.ActiveBoxCollider(mUI_Dialog, true);

            // 删除新手指引
            if (gIsInGuide && mUI_Guide)
            {
                NGUITools.SetActive(mUI_Guide, false);
            }
        }//end if
    }

    /// <summary>
    /// Fills a scrolling list with one row per entry of sever_json, showing its area_name. Clicking
    /// a row sends that whole server entry as a JSON string with BTN_ServerListItem.
    /// </summary>
    public void OnShowUIDialog_SeverList()
    {
        General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_sever");
        SetUILabel(mUI_Dialog, "Label", "GLOBAL_LABEL_SERVER_LIST");
        SetUILabel(mUI_Dialog, "ui_server_btn_close/Label", "GLOBAL_BUTTON_CLOSE");
        UIBtnAction account_submit = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Dialog, "ui_server_btn_close");
        BtnAction ba = new BtnAction(EBtnType.BTN_TYPE_LOCAL, GameViewState.BTN_CloseUIDialog);
        BtnRequset br = GTools.CreateBtnRequset(ba);
        account_submit.SetBtnRequset(br);

        UIGrid lstitems = GTools.GetComponentInChildByPath<UIGrid>(mUI_Dialog, "listview/uigrid");
        if (lstitems != null)
        {
            // With an empty sever_json, no rows are made and the list only gets repositioned.
            int count = sever_json.Count;
            for (int i = 0; i < count; i++)
            {
                string uiitempath = "Mt/2DUI/GameNGUI/ListItem/sever_item";
                GameObject gobjItem = GTools.LoadResourcesGameObject(uiitempath);
                if (gobjItem != null)
                {
                    gobjItem.transform.parent = lstitems.gameObject.transform;
                    gobjItem.transform.localScale = new Vector3(1, 1, 1);

                    gobjItem.AddComponent<UIButtonScale>();
                    gobjItem.AddComponent<UIDragPanelContents>();

                    // As with the drop rows, the row's own UIPanel is removed so the list panel
                    // draws and clips it.
                    GameObject.DestroyObject(gobjItem.GetComponent<UIPanel>());
                    UILabel mailLB = gobjItem.GetComponentInChildren<UILabel>();
                    // The empty string prefix turns the JSON node into its text value for the
                    // label.
                    mailLB.text = "" + sever_json[i]["area_name"];

                    NGUITools.AddWidgetCollider(gobjItem);
                    UIBtnAction btn_item = gobjItem.AddComponent<UIBtnAction>();
                    JSONNode severNode = new JSONClass();
                    // The node now refers to the server entry itself, so the payload below is that
                    // entry serialized with all its fields.
                    severNode = sever_json[i];
                    BtnAction baitem = new BtnAction(EBtnType.BTN_TYPE_LOCAL, GameViewState.BTN_ServerListItem, severNode.ToString());
                    BtnRequset bitem = GTools.CreateBtnRequset(baitem);
                    btn_item.SetBtnRequset(bitem);
                }
            }
            lstitems.repositionNow = true;
        }
    }

    /// <summary>
    /// Shows one mail from gData: title, body, send time and attachment. It binds "get" to
    /// BTN_MailGetAttachment with the mail as payload, disables "get" when there is nothing to
    /// take, and reports a first read to the server.
    /// </summary>
    public void OnShowUIDialog_MailDetail(JSONNode gData)
    {
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_mail/mail_dlg"))
        {
            SetUILabel(mUI_Dialog, "lbl_sendtime", "GLOBAL_LABEL_SEND_TIME");
            SetUILabel(mUI_Dialog, "lbl_attachment", "GLOBAL_LABEL_ATTACHMENT");
            SetUILabel(mUI_Dialog, "btn_get/txt_get", "GLOBAL_BUTTON_RECEIVE");
            SetUILabel(mUI_Dialog, "btn_close/txt_close", "GLOBAL_BUTTON_CLOSE");

            UILabel lbl_title = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "lbl_title");
            // ToString on a SimpleJSON string value returns it quoted, so the quotes are stripped;
            // the body below also turns literal \r and \n sequences into real line breaks.
            lbl_title.text = gData["title"].ToString().Replace("\"", string.Empty);
            UILabel lbl_content = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "mailcontent/uigrid/content");
            lbl_content.text = gData["desc"].ToString().Replace("\"", string.Empty).Replace("\\r", "\r").Replace("\\n", "\n");
            NGUITools.AddWidgetCollider(lbl_content.gameObject);

            string sinitTime = gkUtility.timeStampToString(gData["sendtime"].AsInt);
            // The formatted timestamp has its "/" separators shown as "-".
            sinitTime = sinitTime.Replace("/", "-");
            UILabel lbl_sendtime = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "sendtimetxt");
            lbl_sendtime.text = sinitTime;

            GameObject gobj_icon_attachment = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "icon_attachment");

            // With no attachment, the icon is hidden and the name reads the GLOBAL_LABEL_NONE
            // text; otherwise one child icon is turned on by mail_type.
            if (gData["is_attachment"].AsInt == 0)
            {
                gobj_icon_attachment.SetActive(false);
                UILabel lbl_attachname = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "attachnametxt");
                lbl_attachname.text = strings_global_json["GLOBAL_LABEL_NONE"];
            }
            else
            {
                gobj_icon_attachment.SetActive(true);
                switch (gData["mail_type"].AsInt)
                {
                    case 1:
                        {
                            NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_mail").gameObject, true);
                            break;
                        }
                    case 2:
                        {
                            NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_cash").gameObject, true);
                            break;
                        }
                    case 3:
                        {
                            NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_diamond").gameObject, true);
                            break;
                        }
                    // For type 4, att_count holds a hero id. It is rewritten in gData to a count
                    // of 1 with att_name set to that hero's name. This happens before gData is
                    // serialized for the get button, so the payload carries the rewritten fields.
                    case 4:
                        {
                            int id = gData["att_count"].AsInt;
                            string heroname = hero_json["heros"][id]["heroname"];
                            gData["att_count"].AsInt = 1;
                            gData["att_name"] = heroname;

                            // The card icon follows the hero's heroattr[1] value: 1 or 2 use
                            // icon_card_1, and 3, 4 and 5 use icon_card_2 to icon_card_4; any
                            // other value turns on no card icon.
                            int attr = hero_json["heros"][id]["heroattr"][1].AsInt;
                            if (attr == 1 || attr == 2)
                            {
                                NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_card_1").gameObject, true);
                            }
                            if (attr == 3)
                            {
                                NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_card_2").gameObject, true);
                            }
                            if (attr == 4)
                            {
                                NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_card_3").gameObject, true);
                            }
                            if (attr == 5)
                            {
                                NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_card_4").gameObject, true);
                            }
                            break;
                        }
                    default:
                        {
                            NGUITools.SetActive(gobj_icon_attachment.transform.FindChild("icon_mail").gameObject, true);
                            break;
                        }
                }
                UILabel lbl_attachname = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "attachnametxt");
                // The attachment reads as name, then "X", then count; for example, a type-4 mail
                // shows the hero name followed by "X1".
                lbl_attachname.text = gData["att_name"].ToString().Replace("\"", string.Empty) + "X" + gData["att_count"];
            }

            GameObject gobjbtn_get = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_get");
            GTools.AddBtnAction(gobjbtn_get, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_MailGetAttachment, gData.ToString());
            GameObject gobjbtn_close = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_close");
            GTools.AddBtnAction(gobjbtn_close, EBtnType.BTN_TYPE_LOCAL, (int)GameViewState.BTN_CloseUIDialog2);

            // Finds this mail's position in the cached mailList by mail_id; the read-state checks
            // below index mailList with it.
            int mail_index = -1;
            for (int i = 0; i < mailList["mail_num"].AsInt; i++)
            {
                if (mailList["mail_list"][i]["mail_id"].AsInt == gData["mail_id"].AsInt)
                {
                    mail_index = i;
                    break;
                }
            }
            // "Get" is disabled when the mail has no attachment or its read state is 2; state 2
            // also relabels the button with the GLOBAL_HAD_GET text.
            if (gData["is_attachment"].AsInt == 0 || mailList["mail_list"][mail_index]["mail_is_read"].AsInt == 2)
            {
                if (mailList["mail_list"][mail_index]["mail_is_read"].AsInt == 2)
                {
                    gobjbtn_get.transform.FindChild("txt_get").GetComponent<UILabel>().text = strings_global_json["GLOBAL_HAD_GET"];
                }//end if
                NGuiSetButtonDisable(gobjbtn_get);
            }
            // Only read state 0 sends ECMD_MAIL_READ. The cache is then set to 1 at once, so
            // opening the same mail again does not send it twice.
            if (mailList["mail_list"][mail_index]["mail_is_read"].AsInt == 0)
            {
                JSONClass readmail = new JSONClass();
                readmail.Add("user_id", "" + this.userID);
                readmail.Add("mail_id", gData["mail_id"]);
                SendCommand((int)ECmdType.ECMD_MAIL_READ, readmail.ToString(), string.Empty);
                mailList["mail_list"][mail_index]["mail_is_read"].AsInt = 1;
            }//end if
        }//end if
    }

    /// <summary>
    /// Copies the vipdata fields from a server reply into save_json["user"]. When the shop screen
    /// is open and its point page is built, it also refreshes the today count shown on shop row "5"
    /// and in that row's cached MallItemProp. Replies without vipdata change nothing.
    /// </summary>
    void resetGamevipdata(JSONNode data)
    {
        if (data["vipdata"] != (object)null)
        {
            //当前可挑战次数
            string sID = data["vipdata"]["tasktimes"].ToString();
            // tasktimes may arrive as a quoted string holding JSON. The outer quotes are removed
            // before parsing, so "\"[1,2]\"" becomes [1,2]; a value shorter than two characters or
            // not starting with a quote is parsed as is.
            if (sID.Length >= 2 && sID.Substring(0, 1) == "\"")
            {
                sID = sID.Substring(1, sID.Length - 2);
            }//end if
            
            save_json["user"]["tasktimes"] = JSONNode.Parse(sID);
            
            save_json["user"]["gettltime"] = data["vipdata"]["gettltime"];       //最后更新时间
            save_json["user"]["hexpaddp"] = data["vipdata"]["hexpaddp"];          //当前英雄附加经验
            save_json["user"]["fexpaddp"] = data["vipdata"]["fexpaddp"];          //当前友军附加经验
            save_json["user"]["vips0"]= data["vipdata"]["vips0"];          //是否购买挑战名额
            save_json["user"]["vips1"]= data["vipdata"]["vips1"];

            JSONNode json = data["vipdata"];
            // The on-screen update only happens while the shop is the current second-level view;
            // save_json is updated either way.
            if (IsInUISecond(GameViewState.EGameViewStateShop))
            {
                JSONNode args = json["times_today"];
                // An absent or empty times_today leaves the shop row as it was.
                if (args != (object)null && !string.IsNullOrEmpty(args.ToString()))
                {
                    int times = args.AsInt;
                    UITabRoot root = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
                    UITabPage page2 = root.GetPage((int)ShopPageType.EShopPoint);
                    // The row is only touched once the page has been built; before that, the grid
                    // row may not exist yet.
                    if (page2.isInitedFinish)
                    {
                        GameObject goCzGrid = GTools.GetGameObjectInChildByPathSimple(page2.content, "listview/grid");
                        // The row is looked up by the child name "5" in the point page's grid.
                        GameObject npcGridItem_5 = GTools.GetGameObjectInChildByPathSimple(goCzGrid, 5 + "");
                        UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(npcGridItem_5, "times_today/txt");
                        txt_num.text = times.ToString();

                        MallItemProp currentItemProp = this.GeneralGetDataCache<MallItemProp>(npcGridItem_5);
                        // The cached item data is updated together with the label so later reads
                        // of this row see the same count.
                        currentItemProp.times_today = times;
                    }//end if
                }//end if
            }// end if
        }//end if
    }//end fun

    /// <summary>
    /// Shows a small card pop-up naming the hero in data["heroid"] with a color-rank prefix and
    /// "x1", placed near the pointer.
    /// </summary>
    private void OnShowDialog_SignCardInfo(JSONNode data)
    {
        int heroid = data["heroid"].AsInt;
        if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_registration/card_info"))
        {
            UILabel txtName = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_name");
            string sNameEx = (string)hero_json["heros"][heroid]["heroname"] + "x" + 1;

            int heroattr = hero_json["heros"][heroid]["heroattr"][1].AsInt;
            // The prefix follows heroattr[1]: 1 or 2 give the white-card label and 3 to 5 the
            // green, blue and purple labels; any other value leaves the name label as the prefab
            // set it.
            if (heroattr == 1 || heroattr == 2) txtName.text = strings_global_json["GLOBAL_LABEL_WHITE_CARD"] + sNameEx;
            if (heroattr == 3) txtName.text = strings_global_json["GLOBAL_LABEL_GREEN_CARD"] + sNameEx;
            if (heroattr == 4) txtName.text = strings_global_json["GLOBAL_LABEL_BLUE_CARD"] + sNameEx;
            if (heroattr == 5) txtName.text = strings_global_json["GLOBAL_LABEL_PURPLE_CARD"] + sNameEx;

            // The pointer position is turned into a world point with the dialog camera, and z is
            // set to 0 so the dialog stays on the UI plane.
            Vector3 mPosition = mNGUi_DialogCamera.ScreenToWorldPoint(Input.mousePosition);
            mPosition.z = 0;
            mUI_Dialog.transform.position = mPosition;
            Vector3 localp = mUI_Dialog.transform.localPosition;
            // The 100-unit shift is applied in local space after the world placement, so the
            // pop-up sits up and to the right of the pointer, not under it.
            localp.y += 100;
            localp.x += 100;
            mUI_Dialog.transform.localPosition = localp;
        }//end if
    }//end fun
    #endregion
}// end class
