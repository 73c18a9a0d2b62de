/*
 * Runs the game view's per-frame and timed logic: a swipe coroutine that turns the five-slot hero
 * carousel, demo page-list callbacks, and an Update that handles debug keys, the Android back key,
 * command timeouts, the energy countdown, battle lineup dragging and the rolling notice.
 * UpdateOneSecond loops every half second to refresh activity open and close countdowns, and
 * coGameState takes one queued state per frame. Network handlers store the task version and the
 * lineup order into record_json and save it. Much of this shares save_json, record_json,
 * task_json, lineupState, gCanDrop and the guide fields gIsInGuide, gGuideSection and gGuideStep.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using static FingerGestures;
using SimpleJSON;


using NordeTia;

/// <summary>
/// GameViewMt 类，游戏主类
/// 游戏入口类
/// </summary>
public partial class GameViewMt : MonoBehaviour
{
	#region 初始化
    /// <summary>
    /// Turns the hero carousel by nine steps of 8 degrees, or 72 degrees in all, which is one fifth
    /// of a turn for the five slots that curr_team_hero_index wraps over. It then refreshes the
    /// info panel from v2_teamlist_json and v2_cardlist_json. While isMyheros is set, a new call
    /// neither turns nor moves the index, but it still refreshes the panel.
    /// </summary>
    public IEnumerator coHandleSwipeDirection_MyHeros(GameObject gobjHeros, SwipeDirection direction)
    {
        // In guide section 1 every step except 10081 clears the target, so the swipe is ignored
        // completely.
        if (gIsInGuide && gGuideSection == 1 && gGuideStep != 10081)
        {
            gobjHeros = null;
        }
        if (gobjHeros != null)
        {
            GameObject gobjInfo = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "info");

            // Only left and right swipes hide the info panel and play the sound; up and down
            // swipes skip this and go on to the steps below.
            if (direction == SwipeDirection.Left || direction == SwipeDirection.Right)
            {
                if (gobjInfo != null)
                {
                    NGUITools.SetActive(gobjInfo, false);
                }

                mAudioManager.Play("Mt/music/sound_change");
                // At guide step 10081 a horizontal swipe marks the guide step ready, so the guide
                // can advance.
                if (gIsInGuide && gGuideSection == 1 && gGuideStep == 10081)
                {
                    GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                }
            }

            if (isMyheros == false)
            {
                int i = 0;
                int angle = 0; 
                // A left swipe lowers the index and turns +8 degrees per step; a right swipe does
                // the reverse. Any other direction leaves angle at 0, so the loop still waits nine
                // times without turning.
                if (direction == SwipeDirection.Left)
                {
                    curr_team_hero_index--;
                    angle = 8;
                }
                else if (direction == SwipeDirection.Right)
                {
                    curr_team_hero_index++;
                    angle = -8;
                }

                isMyheros = true;
                // Nine passes with a 0.01 s wait each spread the turn over several frames instead
                // of snapping it.
                while (i < 9)
                {
                    Vector3 rot = gobjHeros.transform.rotation.eulerAngles;
                    rot = new Vector3(rot.x, rot.y + angle, rot.z);
                    gobjHeros.transform.rotation = Quaternion.Euler(rot);

                    i++;
                    yield return new WaitForSeconds(0.01f);
                }
            }
            isMyheros = false;

            // Wraps the index into 0..4: a left swipe from 0 gives -1, which becomes 4, and a
            // right swipe from 4 gives 5, which becomes 0.
            if (curr_team_hero_index < 0)
            {
                curr_team_hero_index = 4;
            }
            else if (curr_team_hero_index > 4)
            {
                curr_team_hero_index = 0;
            }

            // The bounds check keeps a shorter team list from being indexed past its end. A team
            // id of -1 marks an empty slot.
            if (curr_team_hero_index < v2_teamlist_json.Count && gobjInfo != null)
            {
                int teamid = v2_teamlist_json[curr_team_hero_index].AsInt;
                if (teamid != -1)
                {
                    // Card data is looked up by the team id written as a string key.
                    CardData card = new CardData(v2_cardlist_json["" + teamid]);
                    NGUITools.SetActive(gobjInfo, true);
                    UILabel txt = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "level/txt_tip", true);
                    txt.text = "LV";
                    UILabel txtLevel = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "level/txt_num", true);
                    txtLevel.text = "" + card.cardlevel;
                    UILabel txtName = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "txt_name", true);
                    txtName.text = card.cardname;
                    // Slot 0 gets button action 200126 and every other filled slot gets 200127.
                    if (curr_team_hero_index == 0)
                    {
                        GTools.AddBtnAction(gobjInfo, EBtnType.BTN_TYPE_LOCAL, 200126);
                    }
                    else
                    {
                        GTools.AddBtnAction(gobjInfo, EBtnType.BTN_TYPE_LOCAL, 200127);
                    }
                }
                else
                {
                    // An empty slot still shows the panel, with blank labels and action 200127.
                    NGUITools.SetActive(gobjInfo, true);
                    UILabel txt = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "level/txt_tip", true);
                    txt.text = "";
                    UILabel txtLevel = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "level/txt_num", true);
                    txtLevel.text = "";
                    UILabel txtName = GTools.GetComponentInChildByPath<UILabel>(gobjInfo, "txt_name", true);
                    txtName.text = "";
                    GTools.AddBtnAction(gobjInfo, EBtnType.BTN_TYPE_LOCAL, 200127);
                }
            }
        }
    }

    /// <summary>
    /// 回调：添加项
    /// </summary>
    /// <param name="upl">项数组</param>
    private void OnPageUpDemo(UIPageList upl)
    {
        // When the page list asks for items, builds one list item for each slot of the current
        // page and labels it with the page index followed by the item index, so page 2, item 3
        // reads "23". The page is shown in either case.
        if (upl.IsNeedToAddAnsy())
        {
            for (int i = 0; i < upl.GetItemCountInCurPage(upl.GetCurPageIndex()); ++i)
            {
                GameObject gobjPage = GTools.AddNGUIChild(mUI_Second, "Mt/2DUI/GameNGUI/ListItem/upgradehero_newitem");
                UILabel txt = GTools.GetComponentInChildByPath<UILabel>(gobjPage, "Label", true);
                txt.text = upl.GetCurPageIndex().ToString() + i.ToString();
                upl.AddToCurPageAnsy(gobjPage);
            }
        }
        upl.ShowCurPageAnsy();
    }
    /// <summary>
    /// Same steps as the page-up handler: fill the current page if needed, then show it.
    /// </summary>
    private void OnPageDownDemo(UIPageList upl)
    {
        if (upl.IsNeedToAddAnsy())
        {
            for (int i = 0; i < upl.GetItemCountInCurPage(upl.GetCurPageIndex()); ++i)
            {
                GameObject gobjPage = GTools.AddNGUIChild(mUI_Second, "Mt/2DUI/GameNGUI/ListItem/upgradehero_newitem");
                UILabel txt = GTools.GetComponentInChildByPath<UILabel>(gobjPage, "Label", true);
                txt.text = upl.GetCurPageIndex().ToString() + i.ToString();
                upl.AddToCurPageAnsy(gobjPage);
            }
        }
        upl.ShowCurPageAnsy();
    }
    private void OnItemSelectDemo(GameObject gobjItem)
    {
        // Logs the label text of the selected item through the error log.
        UILabel txt = GTools.GetComponentInChildByPath<UILabel>(gobjItem, "Label", true);
        Debug.LogError(txt.text);
    }

    void OnGUI()
    {

    }
	#endregion

    //通用计时器
    void Update()
    {
        // F1 destroys the UI root, logo scene, dialog (its children first) and loading overlay,
        // then asks Unity to unload unused assets and runs a garbage collection.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            Destroy(sUI_Root);
            Destroy(m_cardui_logo_scene);
            DestroyObjectChild(mUI_Dialog);
            Destroy(mUI_Dialog);
            Destroy(ui_loading);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            // F3 logs the name of each loaded GameObject that carries an AudioListener.
            GameObject[] elist = FindObjectsOfType(typeof(GameObject)) as GameObject[];
            foreach (GameObject go in elist)
            {
                AudioListener l = go.GetComponent<AudioListener>();
                if (l != null)
                {
                    Debug.LogError(go.name);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            // F4 opens the number selector with fixed test arguments on the shop state.
            General_NumSelecter("测试", 1, 5, 1, 100, GameViewState.EGameViewStateShop);

        }
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the Escape key code is the system back button; releasing it quits the
            // app.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        // A command counts as timed out once more than 10 s of real time has passed since
        // gSendCommandTime. For example, a command sent at 100.0 trips at 110.01.
        // realtimeSinceStartup ignores Time.timeScale, so a paused game still times out. The
        // loading overlay is removed, the flag is cleared and the reconnect state is added.
        if (isSendCommand)
        {
            float fTime = Time.realtimeSinceStartup;
            if (fTime - gSendCommandTime > 10f)
            {
                if (ui_loading)
                {
                    Destroy(ui_loading);
                    ui_loading = null;
                }
                isSendCommand = false;
                AddGameState(GameViewState.EGameViewState_Reconnect);
            }
        }


        if (isMainMenuLoaded)
        {
            // Offline, the current timestamp comes from the local clock. Online, it is
            // extrapolated as the server time gSeverTime plus the whole seconds of real time since
            // the reading stored in gFps.
            int currentTime = (int)Time.realtimeSinceStartup;
            int timeDis;
            if (isUseNet == false)
            {
                timeDis = gkUtility.timeStamp(System.DateTime.Now);
            }
            else
            {
                timeDis = gSeverTime + (currentTime - gFps);
            }

            // The countdown runs only while the user's tl value is below 120; otherwise the timer
            // object is hidden.
            if (save_json["user"]["tl"].AsInt < 120)
            {
                // timeDis is in whole seconds, so comparing it with preTime refreshes the label at
                // most once per second.
                if (timeDis > preTime)
                {
                    int pastTime = timeDis - save_json["user"]["time"].AsInt;
                    gObjTime = GTools.GetGameObjectInChildByPathSimple(mUI_Main, "main_head/power_time");
                    UILabel txtTime = gObjTime.transform.FindChild("txt").GetComponent<UILabel>();

                    // Clamping pastTime keeps the remaining seconds s at zero or above. s = 225
                    // reads "03:45", and s = 185 takes the padded branch and reads "03:05".
                    if (pastTime >= ENERGY_RECOVER_TIME)
                        pastTime = ENERGY_RECOVER_TIME;
                    int s = ENERGY_RECOVER_TIME - pastTime;
                    if (s % 60 >= 10)
                        txtTime.text = "0" + s / 60 + ":" + s % 60;
                    else
                        txtTime.text = "0" + s / 60 + ":" + "0" + s % 60;
                    // Once the full interval has passed and the socket is connected, sends command
                    // 999999 with the user ID. While the condition holds, it is sent again on each
                    // later second.
                    if (pastTime >= ENERGY_RECOVER_TIME && SocketTools.isConnected)
                    {
                        JSONNode jn1 = new JSONClass();
                        jn1.Add("ID", "" + userID);
                        SendCommand(999999, jn1.ToString(), "");
                    }
                    preTime = timeDis;
                }
            }
            else
            {
                // Hides the timer object that an earlier pass found and stored in gObjTime.
                gkUtility.ActiveGameObject(gObjTime, false);
            }
        }
        // Runs every frame; BattleMoveCard checks its own conditions for the camera, the arrow and
        // the lineup state.
        BattleMoveCard();

        // Shows queued notices one at a time. A new roll-text dialog is built only on the home
        // page, outside the guide, while gobjRolltxt is null. The first RollInfo is then taken
        // from the front of mArray_rolltxt.
        if (IsInUISecond(GameViewState.EGameViewStateHomePage) && gIsInGuide == false &&
            mArray_rolltxt.Count > 0 && gobjRolltxt == null)
        {
            gobjRolltxt = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/cardui_rolltxt");
            gobjRolltxt.name = "cardui_rolltxt";
            UIRollText rt = gobjRolltxt.GetComponent<UIRollText>();
            RollInfo ri = (RollInfo)mArray_rolltxt[0];
            UILabel txt = GTools.GetComponentInChildByPath<UILabel>(gobjRolltxt, "txt", true);
            // The leading spaces place the start of the text away from the label's left edge
            // before it rolls.
            txt.text = "              " + ri.INFO + "";
            rt.rollnum = ri.NUM;
            mArray_rolltxt.RemoveAt(0);
        }
    }

    IEnumerator UpdateOneSecond()
    {
        // Repeats every 0.5 s for the object's whole life. ctime is the server activity time plus
        // the real seconds since gActRelativeTime; wday is the whole-day count and hour is the
        // hour within that day. For example, ctime 200000 gives wday 2 and hour 7.
        while (true)
        {
            if (isMainMenuLoaded)
            {
                int ctime = save_json["user"]["acttime"].AsInt + (int)Time.realtimeSinceStartup - gActRelativeTime;
                int wday = ctime / 86400;
                int hour = (ctime % 86400) / 3600;
                // Refreshes only while gRefreshActivity is set and the FB screen is showing. A
                // missing tab page clears the flag, which stops refreshes until something sets it
                // again.
                if (gRefreshActivity && mUI_Second != null && IsInUISecond(GameViewState.EGameViewStateFB))
                {
                    int dtime = 0;
                    UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
                    if (tabRoot != null && tabRoot.GetCurPage() != null)
                    {
                        GameObject gobjContent = tabRoot.GetCurPage().content;
                        if (gobjContent != null)
                        {
                            // Grid item i is paired with task_json activity entry i. Items 0, 1
                            // and 2 are gated behind user levels 15, 5 and 10.
                            UICheckboxRoot chr = GTools.GetComponentInChildByPath<UICheckboxRoot>(gobjContent, "listview/grid", true);
                            int userlevel = save_json["user"]["level"].AsInt;
                            for (int i = 0; i < chr.GetCount(); ++i)
                            {
                                GameObject gobjItem = chr.GetItem(i);
                                UILabel txtTime = GTools.GetComponentInChildByPath<UILabel>(gobjItem, "time/txt_time", true);
                                JSONNode actjson = task_json["activity"][i]["acttime"];
                                GameObject gobjBg = GTools.GetGameObjectInChildByPathSimple(gobjItem, "bg");
                                BoxCollider collider = gobjItem.GetComponent<BoxCollider>();
                                // A locked item shows its level message in red and gets action
                                // 200197, with the item index passed as "script".
                                if (i == 0 && userlevel < 15)
                                {
                                    txtTime.color = Color.red;
                                    txtTime.text = STRINGS_GLUE_JSON["GLUE_LEVEL15_OPEN"];
                                    JSONNode jd = new JSONClass();
                                    jd["script"].AsInt = i;
                                    GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, 200197, jd.ToString());
                                }
                                else if (i == 1 && userlevel < 5)
                                {
                                    txtTime.color = Color.red;
                                    txtTime.text = STRINGS_GLUE_JSON["GLUE_LEVEL5_OPEN"];
                                    JSONNode jd = new JSONClass();
                                    jd["script"].AsInt = i;
                                    GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, 200197, jd.ToString());
                                }
                                else if (i == 2 && userlevel < 10)
                                {
                                    txtTime.color = Color.red;
                                    txtTime.text = STRINGS_GLUE_JSON["GLUE_LEVEL10_OPEN"];
                                    JSONNode jd = new JSONClass();
                                    jd["script"].AsInt = i;
                                    GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, 200197, jd.ToString());
                                }
                                else
                                {
                                    txtTime.color = Color.white;
                                    // actjson keyed by the day number holds an [open, close) hour
                                    // pair. Inside the window, the background is turned on and
                                    // action 200196 is attached only when the background was off,
                                    // so this happens once per opening. The label counts down to
                                    // today's close hour.
                                    if (hour >= actjson["" + wday][0].AsInt && hour < actjson["" + wday][1].AsInt)
                                    {
                                        if (!gobjBg.activeSelf)
                                        {
                                            gobjBg.SetActive(true);
                                            JSONNode jd = new JSONClass();
                                            jd["script"].AsInt = i;
                                            GTools.AddBtnAction(gobjItem, EBtnType.BTN_TYPE_LOCAL, 200196, jd.ToString());
                                        }
                                        txtTime.color = Color.green;
                                        // Example: wday 2 with a window of [8, 20) and ctime
                                        // 208800 (hour 10) gives 172800 + 72000 - 208800 = 36000
                                        // s, or ten hours.
                                        dtime = wday * 86400 + 3600 * (actjson["" + wday][1].AsInt) - ctime;
                                        txtTime.text = "" + const_json["gameinfotxt"][7] + gkUtility.formatTime(dtime);
                                    }
                                    else
                                    {
                                        // Outside the window, the background is turned off and the
                                        // action removed only on the change from on to off. The
                                        // collider is disabled on every pass.
                                        if (gobjBg.activeSelf)
                                        {
                                            gobjBg.SetActive(false);
                                            GTools.RemoveBtnAction(gobjItem);
                                        }
                                        txtTime.color = Color.red;
                                        collider.enabled = false;
                                        int nday = wday + 1;
                                        int curdaytime = wday * 86400 + 3600 * (actjson["" + wday][0].AsInt);
                                        // Before today's open hour the countdown runs to that
                                        // hour. Example: ctime 198000 with open hour 8 gives 3600
                                        // s. Later than that, it runs to the next day's open hour,
                                        // so actjson needs an entry keyed by wday + 1.
                                        if (ctime <= curdaytime)
                                        {
                                            dtime = curdaytime - ctime;
                                        }
                                        else
                                        {
                                            dtime = nday * 86400 + 3600 * actjson["" + nday][0].AsInt - ctime;
                                        }
                                        txtTime.text = "" + const_json["gameinfotxt"][6] + gkUtility.formatTime(dtime);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        gRefreshActivity = false;
                    }
                }
            }
            // The half-second wait keeps the whole-second countdown labels close to the clock.
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Reads and writes pass straight through to _gCanDrop.
    /// </summary>
    bool gCanDrop
    {
        get { return _gCanDrop; }
        set
        {
            _gCanDrop = value;
        }
    }

    /// <summary>
    /// Handles battle input each frame. A release on the arrow starts the battle. When dragging is
    /// allowed, a press on a card slot starts a drag (ELineupMove), and the lineup icon follows the
    /// pointer while the button is held. On release, the lineup entries of the two slots are
    /// swapped and saved, or, on a dead hero's own slot, the revive dialog opens.
    /// </summary>
    void BattleMoveCard()
    {
        //开始战斗摄影机动画后拖动卡牌
        if (garrow != null && Input.GetMouseButtonUp(0) && gBattle3DCamera != null)
        {
            Ray ray = gBattle3DCamera.ScreenPointToRay(Input.mousePosition);
            // A hit on any of these UI layers means the click belongs to the interface, so the
            // battle view ignores it.
            int sceneMask = (1 << LayerMask.NameToLayer("NGUI")) |
                            (1 << LayerMask.NameToLayer("Info2D")) |
                            (1 << LayerMask.NameToLayer("MainUI")) |
                            (1 << LayerMask.NameToLayer("UIDialog"));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, sceneMask))
            {
                Debug.Log("Raycast NGUI");
                return;
            }
            else
            {
                //只有箭头点中后才能点击其他地方，停止战斗
                BoxCollider cube = garrow.GetComponentInChildren<BoxCollider>();
                // Starts the battle only when the arrow's collider is hit, no drag is in progress
                // and no dialog is open. Clearing gCanDrop first blocks lineup input in this
                // method.
                if (cube != null && cube.Raycast(ray, out hit, 100000000.0f) && lineupState != LineupState.ELineupMove
                    && mUI_Dialog == null)
                {
                    gCanDrop = false;
                    ToStateBattle();
                }
            }
        }

        // Lineup edits are allowed when the battle is not continuing, when gYBTaskIndex is
        // nonzero, or in guide section 1 at steps 21, 24 or 26. Because && binds tighter than ||,
        // the inner terms read as (section 1 and step 21 or 26) or (section 1 and step 24).
        if (gbattleContinue == false || gYBTaskIndex != 0
            || (gGuideSection == 1 && (gGuideStep == 21 || gGuideStep == 26) || (gGuideSection == 1 && gGuideStep == 24)))
        {

            if (gCanDrop)
            {
                if (lineupState == LineupState.ELineupNormal)
                {
                    if (Input.GetMouseButtonDown(0) && gBattle3DCamera != null)
                    {


                        //防止点到NGUI插入异常
                        if (gBattleStep != 0 && gYBTaskIndex == -1 && record_json["auto"].AsInt == 1 && mBattleState == BattleState.EBS_Left)
                            return;
                        //防止第一回合卡牌上阵界面没有消失又再次进来卡牌升级信息
                        if (IsInUIDialog(GameViewState.BTN_Pvp_Ok))
                            return;

                        // Checks the UI layers first, as in the release case above, so a press on
                        // the interface never starts a drag.
                        Ray ray = gBattle3DCamera.ScreenPointToRay(Input.mousePosition);
                        int sceneMask = (1 << LayerMask.NameToLayer("NGUI")) |
                                        (1 << LayerMask.NameToLayer("Info2D")) |
                                        (1 << LayerMask.NameToLayer("MainUI")) |
                                        (1 << LayerMask.NameToLayer("UIDialog"));
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, sceneMask))
                        {
                            Debug.Log("Raycast NGUI");
                            return;
                        }
                        else
                        {
                            //只有箭头点中后才能点击其他地方，停止战斗
                            BoxCollider cube;
                            // A press on the arrow does nothing here; the arrow is acted on at
                            // release, at the top of this method.
                            if (garrow != null)
                            {
                                cube = garrow.GetComponentInChildren<BoxCollider>();
                                if (cube != null && cube.Raycast(ray, out hit, 100000000.0f))
                                {
                                    return;
                                }
                            }

                            // Tests the six colliders card_btk1 to card_btk6; k counts from zero
                            // while the names count from one. The loop does not stop at a hit, so
                            // if colliders overlap, the last one hit wins.
                            for (int k = 0; k < 6; k++)
                            {

                                Transform member_obj_cur = aniObj.transform.FindChild("battle_cardk");
                                if (member_obj_cur == null) continue;
                                Transform member_obj_curt = member_obj_cur.FindChild("card_btk" + (k + 1));
                                cube = member_obj_curt.GetComponent<BoxCollider>();
                                if (cube != null && cube.Raycast(ray, out hit, 100000000.0f))
                                {
                                    // In the guide only the taught slot can be picked up: slot 0
                                    // at step 24, slot 1 at step 21 and slot 0 at step 26. Outside
                                    // the guide any slot can.
                                    if ((gIsInGuide && gGuideSection == 1 && gGuideStep == 24 && k == 0)
                                            || (gGuideStep == 21 && k == 1)
                                            || (gGuideStep == 26 && k == 0 || !gIsInGuide))
                                    {
                                        lineupState = LineupState.ELineupMove;
                                        lineupitemidx = k;
                                        // Stores the pointer's hit point on the horizontal plane
                                        // at gBattleModelY and the slot's start position; the drag
                                        // branch below moves the icon by the difference.
                                        lineupclickpos = gkUtility.CameraIntersectWithPlaneY(gBattle3DCamera, Input.mousePosition, gBattleModelY);
                                        lineupitempos = member_obj_curt.transform.position;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (lineupState == LineupState.ELineupMove)
                {
                    // On release, the card model and its lineup icon are first put back at the
                    // stored start position, at model height, and then the ray is tested against
                    // every slot.
                    if (Input.GetMouseButtonUp(0) && gBattle3DCamera != null)
                    {
                        Ray ray = gBattle3DCamera.ScreenPointToRay(Input.mousePosition);
                        BoxCollider cube;
                        RaycastHit hit;
                        Transform member_obj_cur = aniObj.transform.FindChild("battle_cardk").FindChild("card_btk" + (lineupitemidx + 1));
                        member_obj_cur.transform.position = new Vector3(lineupitempos.x, gBattleModelY, lineupitempos.z);

                        Transform lineup_member_sel = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (lineupitemidx + 1));
                        lineup_member_sel.transform.position = new Vector3(lineupitempos.x, gBattleModelY, lineupitempos.z);

                        for (int k = 0; k < 6; k++)
                        {
                            Transform member_obj_curt = aniObj.transform.FindChild("battle_cardk").FindChild("card_btk" + (k + 1));
                            cube = member_obj_curt.GetComponent<BoxCollider>();
                            //在交换位置时只能与指定位置进行交换，而不能和其他位置进行交换
                            if (gIsInGuide == true)
                            {
                                if (gGuideStep == 21 && k != 1 && k !=4)
                                {
                                    gkUtility.ActiveBoxCollider(cube.gameObject, false);
                                }
                                else if (gGuideStep == 24 && k != 0)
                                {
                                    gkUtility.ActiveBoxCollider(cube.gameObject, false);
                                }
                                else if (gGuideStep == 26 && k != 0 && k != 5)
                                {
                                    gkUtility.ActiveBoxCollider(cube.gameObject, false);
                                }
                            }
                            if (cube != null && cube.Raycast(ray, out hit, 100000000.0f))
                            {
                                //交换
                                if (k != lineupitemidx)
                                {
                                    // The same two indices are exchanged in five parallel arrays
                                    // and in record_json lineuporder, which keeps them aligned,
                                    // and the record is then saved. Example: dragging slot 1 onto
                                    // slot 4 swaps entry 1 with entry 4 in each.
                                    int temp = lineupteam[k];
                                    lineupteam[k] = lineupteam[lineupitemidx];
                                    lineupteam[lineupitemidx] = temp;

                                    temp = linesup[k];
                                    linesup[k] = linesup[lineupitemidx];
                                    linesup[lineupitemidx] = temp;

                                    temp = lineslevel[k];
                                    lineslevel[k] = lineslevel[lineupitemidx];
                                    lineslevel[lineupitemidx] = temp;

                                    bool temp1 = gIsHeroDeaths[k];
                                    gIsHeroDeaths[k] = gIsHeroDeaths[lineupitemidx];
                                    gIsHeroDeaths[lineupitemidx] = temp1;

                                    temp = linesskilllevel[k];
                                    linesskilllevel[k] = linesskilllevel[lineupitemidx];
                                    linesskilllevel[lineupitemidx] = temp;

                                    temp = record_json["lineuporder"][k].AsInt;
                                    record_json["lineuporder"][k].AsInt = record_json["lineuporder"][lineupitemidx].AsInt;
                                    record_json["lineuporder"][lineupitemidx].AsInt = temp;
                                    RecordSave();

                                    //交换选中的数据和选中对象
                                    Transform lineup_member_cur = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (lineupitemidx + 1));
                                    Transform lineup_member_curt = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (k + 1));

                                    // Revive effects are named "reborn" plus the zero-based slot
                                    // index. Each effect is renamed to the other slot's index
                                    // before SwapChild exchanges the children of the two slots.
                                    Transform reborn_member_cur = lineup_member_cur.FindChild("reborn" + lineupitemidx);
                                    Transform reborn_member_curt = lineup_member_curt.FindChild("reborn" + k);

                                    Transform cardk_member_cur = aniObj.transform.FindChild("battle_cardk").FindChild("card_btk" + (lineupitemidx + 1));
                                    Transform cardk_member_curt = aniObj.transform.FindChild("battle_cardk").FindChild("card_btk" + (k + 1));

                                    //复活特效
                                    if (reborn_member_curt != null)
                                        reborn_member_curt.name = "reborn" + lineupitemidx;
                                    if (reborn_member_cur != null)
                                        reborn_member_cur.name = "reborn" + k;

                                    SwapChild(lineup_member_curt, lineup_member_cur);
                                    SwapChild(cardk_member_curt, cardk_member_cur);
                                    // Turns the revive effects back on; the drag branch hid them.
                                    for (int l = 0; l < 6; l++)
                                    {
                                        Transform lineup_member_tempt;
                                        lineup_member_tempt = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (l + 1));
                                        reborn_member_curt = lineup_member_tempt.FindChild("reborn" + l);
                                        if (reborn_member_curt != null)
                                            gkUtility.ActiveGameObject(reborn_member_curt.gameObject, true);
                                    }

                                    // Guide step 21 is finished by dropping slot 1 onto slot 4 in
                                    // battle step 0.
                                    if (k == 4 && lineupitemidx == 1 && gBattleStep == 0 && gIsInGuide == true && gGuideSection == 1 && gGuideStep == 21)
                                    {
                                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                                    }

                                    //史莱姆替换苦力怪引导操作
                                    if (k == 5 && lineupitemidx == 0 && gBattleStep == 1 && gIsInGuide == true && gGuideSection == 1 && gGuideStep == 26)
                                    {
                                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                                    }
                                }
                                else
                                {
                                    //点击复活卡牌
                                    if (gIsHeroDeaths[k] == true)
                                    {
                                        if (gIsDownBtnUse)
                                        {
                                            
                                            gReliveIndex = k;
                                            gStr_btn_name = "reborn" + k;
                                            gCanDrop = false;
                                            General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_battle/cardui_buyrelivedlg");

                                            utm = mUI_Dialog.transform.FindChild("title").GetComponent<UILabel>();
                                            utm.text = "" + const_json["uitext"][134];
                                            utm = mUI_Dialog.transform.FindChild("des").GetComponent<UILabel>();
                                            utm.text = "" + const_json["uitext"][135];
                                            //OK
                                            Transform tf_reliveok = mUI_Dialog.transform.FindChild("btn_reliveok");
                                            utm = tf_reliveok.FindChild("TextMesh").GetComponent<UILabel>();
                                            utm.text = "" + const_json["uitext"][3];
                                            GTools.AddBtnAction(tf_reliveok.gameObject, EBtnType.BTN_TYPE_LOCAL, 200161);
                                            //CANCEL
                                            Transform tf_reliveno = mUI_Dialog.transform.FindChild("btn_reliveno");
                                            utm = tf_reliveno.FindChild("TextMesh").GetComponent<UILabel>();
                                            utm.text = "" + const_json["uitext"][14];
                                            GTools.AddBtnAction(tf_reliveno.gameObject, EBtnType.BTN_TYPE_LOCAL, 200162);

                                            utm = mUI_Dialog.transform.FindChild("value").GetComponent<UILabel>();
                                            // The shown price is gReliveCount * 1000, so a count
                                            // of 2 shows 2000.
                                            utm.text = "" + gReliveCount * 1000;

                                            // In guide section 1 the cancel button is disabled and
                                            // a finger hint is animated over OK, so the player
                                            // must confirm.
                                            if (gIsInGuide == true && gGuideSection == 1)
                                            {
                                                NGuiSetButtonDisable(GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_reliveno"));
                                                gIsFingerFade = true;

                                                if (mUiGuideHint != null)
                                                {
                                                    NGUITools.SetActive(mUiGuideHint, false);
                                                }
                                                gkUtility.ActiveBoxCollider(GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_reliveok"), true);
                                                NGUITools.SetActive(GTools.GetGameObjectInChild(mUI_Guide, "Child"), false);
                                                StartCoroutine(coShowFingerDown(GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_reliveok")));
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For each slot the ray misses, all six revive effects are
                                // switched back on.
                                for (int l = 0; l < 6; l++)
                                {
                                    Transform lineup_member_tempt;
                                    lineup_member_tempt = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (l + 1));
                                    Transform reborn_member_curt = lineup_member_tempt.FindChild("reborn" + l);
                                    if (reborn_member_curt != null)
                                        gkUtility.ActiveGameObject(reborn_member_curt.gameObject, true);
                                }
                            }
                        }

                        // The state returns to normal after every release, whatever the outcome.
                        lineupState = LineupState.ELineupNormal;
                    }
                    else
                    {
                        // While the button is held, the dragged icon moves to its start position
                        // plus the pointer's travel on the plane. Example: start x = 2, click x =
                        // 3 and pointer x = 5 give x = 4. Revive effects stay hidden during the
                        // drag.
                        Transform lineup_member_cur = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (lineupitemidx + 1));

                        Vector3 nowPosition = gkUtility.CameraIntersectWithPlaneY(gBattle3DCamera, Input.mousePosition, gBattleModelY);

                        Vector3 preLineupitempos = lineupitempos;
                        lineup_member_cur.transform.position = new Vector3(nowPosition.x - lineupclickpos.x + preLineupitempos.x, gBattleModelY, nowPosition.z - lineupclickpos.z + preLineupitempos.z);

                        Transform lineup_member_tempt;

                        for (int l = 0; l < 6; l++)
                        {
                            lineup_member_tempt = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (l + 1));
                            Transform reborn_member_curi = lineup_member_tempt.FindChild("reborn" + l);
                            if (reborn_member_curi != null)
                                gkUtility.ActiveGameObject(reborn_member_curi.gameObject, false);
                        }
                    }
                }
            }
        }
    }

    IEnumerator coGetBase()
    {
        // Sends command 11000 with the locally stored TaskVersion, then ends after one yield.
        JSONNode jn = new JSONClass();
        jn["TaskVersion"].AsInt = record_json["TaskVersion"].AsInt;
        SendCommand(11000, jn.ToString());
        yield return 0;
    }


    //特定界面状态动作
    protected IEnumerator coGameState()
    {
        // Takes at most one state per frame, so states queued in the same frame are handled on
        // later frames in first-in, first-out order.
        while (true)
        {
            if (gameStateQueue.Count > 0)
            {
                GameStateObj mObj = gameStateQueue.Dequeue();
                Switch_Local_GameState(mObj);
            }

            yield return 0;
        }
    }


    public void Switch_Net(int acommond, JSONNode data)
    {
        // Hands the server command id and its data to SwitchCommond unchanged.
        SwitchCommond(acommond, data);
    }

    private void ActionTaskVersion(JSONNode data)
    {
        // A newer server version replaces task_json with the server's task data. Otherwise the
        // cached task file is parsed from disk. For example, local version 3 against server 4
        // takes the server tasks, and server 3 uses the file. Both branches store the server
        // version and save the record and task files.
        if (data["TaskVersion"].AsInt > record_json["TaskVersion"].AsInt)
        {
            task_json = data["task"];
            record_json["TaskVersion"] = data["TaskVersion"];
            RecordSave();
            TaskSave();
        }
        else
        {
            string taskstr = ZoFileTools.ReadStringFromFile(taskFile, false);
            task_json = JSONNode.Parse(taskstr);
            record_json["TaskVersion"] = data["TaskVersion"];
            RecordSave();
            TaskSave();
        }
    }

    private void ActionLineupOrder(JSONNode data)
    {
        // The lineup order may arrive as a JSON string that holds array text. ToString then
        // includes the outer quotes, so they are stripped before parsing; for example
        // "\"[0,1,2]\"" becomes "[0,1,2]". ToString must return at least one character for the
        // first-character test.
        string lineuporderstr = data["user"]["lineuporder"].ToString();
        if (lineuporderstr.Substring(0,1) == "\"")
        {
            lineuporderstr = lineuporderstr.Substring(1,lineuporderstr.Length-2);
        }
        record_json["lineuporder"] = JSONNode.Parse(lineuporderstr);
        RecordSave();
    }

	/// <summary>
	/// 判断任务是否为全局任务
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	private bool IsMemTask(JSONNode data)
	{
        // Apart from the null check, the content of data is not read; the result depends only on
        // whether the user's memtask list has any entries.
        if (data == null)
            return false;
        else if (save_json["user"]["memtask"].Count == 0)
            return false;
		else
			return true;
	}

	/// <summary>
	/// 判断是否为最后一关最后一个任务
	/// </summary>
	/// <returns></returns>
	private bool IfLastTask()
	{
		// script[2] picks the task line: 0 uses taskscript[0] and tasks, 1 uses taskscript[1] and
		// tasksj, and any other value returns false. The result is true when the progress pointer
		// equals the script position and its subtask is the last one of that task. Example: task 3
		// has five subtasks, taskscript is [3,4] and script is [3,4,0], so the result is true.
		if(save_json["user"]["script"][2].AsInt == 0)
		{
			int taskitem = save_json["user"]["taskscript"][0][0].AsInt;
			int subtaskitem = save_json["user"]["taskscript"][0][1].AsInt;
			JSONNode taskjson = task_json["tasks"];
            if (taskitem == save_json["user"]["script"][0].AsInt && subtaskitem == save_json["user"]["script"][1].AsInt && subtaskitem == taskjson[taskitem]["subtask"].Count - 1)
			{
				return true;
			}
		}
		else if(save_json["user"]["script"][2].AsInt == 1)
		{
			int taskitemj = save_json["user"]["taskscript"][1][0].AsInt;
			int subtaskitemj = save_json["user"]["taskscript"][1][1].AsInt;
			JSONNode taskjsonj = task_json["tasksj"];
            if (taskitemj == save_json["user"]["script"][0].AsInt && subtaskitemj == save_json["user"]["script"][1].AsInt && subtaskitemj == taskjsonj[taskitemj]["subtask"].Count - 1)
			{
				return true;
			}
		}
		return false;
	}
}
