/*
 * Builds the secondary screens for learning a captain skill, picking a team leader, picking team
 * members, picking heroes to consume and creating a starting hero, and copies the current team
 * into the lineup arrays used for battle. Each screen opens through General_ShowView_UISecond and
 * fills its labels and buttons only when that call returns true; buttons get numeric action ids
 * through GTools.AddBtnAction. The list screens first run SetHeroOrder to fill gHeroIfList, size a
 * UIPageList from its count, then build the current page through an AddItem_ method and build
 * further pages from the page-change callbacks. Member selection shares gTotalLeaderShip,
 * gLevelLeaderShip and gMemberCountCur between the item builder, the select callback and the lock
 * check, and the skill screen caches its label text in strSkill and strSkillnew across openings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour
{
    public void OnShowUISencond_StudyTeamSkill()//升级技能创建
    {
        // The 3D skill scene is created once and kept in gobjUpgradeBg, so later openings reuse it
        // and skip the scale and camera setup below.
        if (gobjUpgradeBg == null) //添加UI
        {
            gobjUpgradeBg = GTools.AddNGUIChild(_UIPanel_Second, "Mt/Gamescenes/Prefab/skillscence");

            gobjUpgradeBg.transform.localScale = new Vector3(400, 400, 400);

            // Only a width/height ratio in (1.33, 1.34] moves the scene camera; for example
            // 1024x768 gives 1.3333 and takes the branch, while 1280x720 gives 1.78 and keeps the
            // prefab's camera position.
            float aspectRatioRemember = (Screen.width * 1.0f) / Screen.height;
            if (aspectRatioRemember <= 1.34f && aspectRatioRemember > 1.33f)
            {
                Transform go = gobjUpgradeBg.transform.FindChild("skillscence").FindChild("Camera");
                go.localPosition = new Vector3(-0.5f,1.4f,-3);
            }
            GamePerformanceOptimization(gobjUpgradeBg);
        }

        bool right = General_ShowView_UISecond(@"Mt/2DUI/GameNGUI/Ui/cardui_jineng");

        if (right)
        {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt").text = strings_global_json["GLOBAL_BUTTON_BACK"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "teamskill_hero/Label").text = strings_global_json["GLOBAL_BUTTON_SELECT_HERO"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "teamskill_new").text = strings_global_json["GLOBAL_LABEL_LEARN_CAPTAIN_SKILL"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_teamskill_study_btn/Label").text = strings_global_json["GLOBAL_BUTTON_CONFIRM_LEARN"];

            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_teamskill_reset_btn/Label").text = strings_global_json["GLOBAL_LABEL_SKILL_RESET"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_teamskill_reset_btn/reset_txt").text = strings_global_json["GLOBAL_LABEL_FREE"];

            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "teamskill_old").text = strings_global_json["GLOBAL_LABEL_CURRENT_CAPTAIN_SKILL"];

            // Hides the main screen's menu buttons while this screen is shown.
            mUI_Main.transform.FindChild("ui_menu_btns").gameObject.SetActive(false);

            // Positions the 2D labels over the 3D scene's objects: each label is placed from the
            // position of a 3D object as seen by the scene camera, mapped into the NGUI 2D camera,
            // with a small offset.
            GTools.SetUIPosBy3DGameObj(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "teamskill_hero/Label"), GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "gameobject"), gobjUpgradeBg.transform.Find("skillscence").FindChild("Camera").camera, mNGUI_2DCamera, new Vector3(0, 0.2f, 0));
            GTools.SetUIPosBy3DGameObj(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "teamskill_new"), GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "gameobject_book"), gobjUpgradeBg.transform.Find("skillscence").FindChild("Camera").camera, mNGUI_2DCamera, new Vector3(0.1f, 0.1f, 0));

            GameObject btn_resetTeamskill = mUI_Second.transform.FindChild("ui_teamskill_reset_btn").gameObject;
            GameObject btn_study = mUI_Second.transform.FindChild("ui_teamskill_study_btn").gameObject;
            GameObject btn_choosehero = mUI_Second.transform.FindChild("teamskill_hero").gameObject;

            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            // The cancel button's anchor is given the NGUI 2D camera so it anchors against that
            // camera.
            UIAnchor ua = GTools.GetComponentInChildByPath<UIAnchor>(mUI_Second, "btn_cancel");
            ua.uiCamera = mNGUI_2DCamera;

            // Action id 200123 is the same one the leader and member screens give their cancel
            // buttons.
            GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, 200123);

            GameObject hero_text1 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "teamskill_hero/Label");

            hero_text1.SetActive(true);


            GTools.AddBtnAction(btn_resetTeamskill, EBtnType.BTN_TYPE_LOCAL, 200167);
            GTools.AddBtnAction(btn_study, EBtnType.BTN_TYPE_LOCAL, 200168);
            GTools.AddBtnAction(btn_choosehero, EBtnType.BTN_TYPE_LOCAL, 200055);


            // With srtimes at zero the reset label shows a price of 25 followed by the diamond
            // label; otherwise it shows the free label with the srtimes value in parentheses, both
            // using NGUI color tags.
            if (save_json["user"]["srtimes"].AsInt == 0)
            {
                UILabel reset_txt = btn_resetTeamskill.transform.FindChild("reset_txt").GetComponent<UILabel>();
                reset_txt.text = "[00ffff]25[-]" + strings_global_json["GLOBAL_LABEL_DIAMOND"];
            }
            else
            {
                UILabel reset_txt = btn_resetTeamskill.transform.FindChild("reset_txt").GetComponent<UILabel>();
                reset_txt.text = STRINGS_GLUE_JSON["GLOBAL_LABEL_FREE"] + "[00ffff](" + save_json["user"]["srtimes"].AsInt + ")[-]";
            }

            // A studyteamheroid of -1 means no hero is chosen; otherwise the prompt label is
            // hidden and the chosen card is drawn in its place from v2_cardlist_json, keyed by
            // that id as a string.
            if (studyteamheroid != -1)
            {
                hero_text1.SetActive(false);
                CardData cdata = new CardData(v2_cardlist_json[studyteamheroid.ToString()]);
                GameObject Manager = null;

                Manager = GTools.AddNGUIChild(mUI_Second, "Mt/2DUI/GameNGUI/ListItem/upgradechoosehero_item");
                Manager.transform.localPosition = new Vector3(-390, 220, 175);
                Manager.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

                NGUISetHeroCardBase(cdata.cardid, Manager, "3DTop");
                Manager.transform.FindChild("DiZuo").localScale = new Vector3(300, 300, 300);
                Manager.transform.FindChild("DiZuo").localPosition = new Vector3(0, -123, 0);

                JSONNode hi = hero_json["heros"][cdata.cardid];
                // The model is turned by the negated rotateY from the hero's hero_json entry.
                float desirerotate = -hi["rotateY"].AsFloat;
                GameObject model = GTools.GetGameObjectInChildByPathSimple(Manager, "model");
                model.transform.localEulerAngles = new Vector3(0, desirerotate, 0);

                NGuiSetLevelText(Manager, cdata.cardid, cdata.cardlevel, cdata.cardsublevel, false, false);

                UILabel teamskill_old = mUI_Second.transform.FindChild("teamskill_old").FindChild("content").GetComponent<UILabel>();

                // The hero's current captain skill id indexes mSkills, where entry 0 is the name
                // and entry 1 the description.
                int sid = cdata.cardteamskill;
                // On a first study the old-skill text is built now and cached in strSkill; on
                // later openings the cached text is shown at once and SetFont replaces it after
                // its delay.
                if (isFirstStudy == true)
                {
                    // The comparison is against the serialized form of a single space in quotes,
                    // so a skill whose name is a single space is shown as the none label instead
                    // of a name and description.
                    if (mSkills[sid][0].ToString().Equals("\" \""))
                    {
                        strSkill = "\n[ffffff]       " + strings_global_json["GLOBAL_LABEL_NONE"] + "[-]";
                        teamskill_old.text = strSkill;
                    }
                    else
                    {
                        // The color comes from const_json skillcolors at sid % 5, so skill ids
                        // cycle through five entries; for example sid 12 uses entry 2.
                        strSkill = "[" + const_json["skillcolors"][(sid % 5)] + "]" + mSkills[sid][0] + "\n[-][ffffff]" + mSkills[sid][1] + "[-]";
                        teamskill_old.text = "[" + const_json["skillcolors"][(sid % 5)] + "]" + mSkills[sid][0] + "\n[-][ffffff]" + mSkills[sid][1] + "[-]";
                    }
                }
                else
                {
                    teamskill_old.text = strSkill;
                    StartCoroutine(SetFont(teamskill_old, sid, mSkills[sid][0], mSkills[sid][1]));
                }
            }

            // The study button stays visible only when both a new skill and a hero have been
            // chosen.
            if (newteamskill == -1 || studyteamheroid == -1)
            {
                NGUITools.SetActive(btn_study, false);
            }
            // Without a new skill the choose-hero button is hidden too; with one, the new-skill
            // label is filled below.
            if (newteamskill == -1)
            {
                NGUITools.SetActive(btn_choosehero, false);
            }
            else
            {
                UILabel teamskill_new = mUI_Second.transform.FindChild("teamskill_new").FindChild("content").GetComponent<UILabel>();
                if (newteamskill != -1)
                {
                    // Same caching as the old skill: a first study writes strSkillnew now, later
                    // openings let SetFontNew write it after a short delay.
                    if (isFirstStudynew == true)
                    {
                        strSkillnew = "[" + const_json["skillcolors"][(newteamskill % 5)] + "]" + mSkills[newteamskill][0] + "\n[-][ffffff]" + mSkills[newteamskill][1] + "[-]";
                        teamskill_new.text = "[" + const_json["skillcolors"][(newteamskill % 5)] + "]" + mSkills[newteamskill][0] + "\n[-][ffffff]" + mSkills[newteamskill][1] + "[-]";
                        // When the new skill's name is the blank single-space value, the
                        // hero-choice control is hidden; otherwise it is shown.
                        if (mSkills[newteamskill][0].ToString().Equals("\" \""))
                        {
                            mUI_Second.transform.FindChild("teamskill_hero").gameObject.SetActive(false);
                        }
                        else
                        {
                            mUI_Second.transform.FindChild("teamskill_hero").gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        StartCoroutine(SetFontNew(teamskill_new, newteamskill, mSkills[newteamskill][0], mSkills[newteamskill][1]));
                    }
                }
                else
                {
                    teamskill_new.text = string.Empty;
                    if (studyteamheroid == -1)
                    {
                        NGUITools.SetActive(btn_study, false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Waits 2 seconds, blanks the label for 0.2 seconds, then writes the colored name and
    /// description and stores the same text in strSkill for the next opening; the label and text
    /// passed in are captured when the coroutine starts.
    /// </summary>
    IEnumerator SetFont(UILabel uilabel, int i, string s1, string s2)
    {
        yield return new WaitForSeconds(2);
        uilabel.text = string.Empty;
        yield return new WaitForSeconds(0.2f);
        uilabel.text = "[" + const_json["skillcolors"][(i % 5)] + "]" + s1 + "\n[-][ffffff]" + s2 + "[-]";
        strSkill = "[" + const_json["skillcolors"][(i % 5)] + "]" + s1 + "\n[-][ffffff]" + s2 + "[-]";
    }
    /// <summary>
    /// Writes the new skill's colored text after 0.85 seconds and caches it in strSkillnew; unlike
    /// SetFont it does not blank the label first.
    /// </summary>
    IEnumerator SetFontNew(UILabel uilabel, int i, string s1, string s2)
    {
        yield return new WaitForSeconds(0.85f);
        uilabel.text = "[" + const_json["skillcolors"][(i % 5)] + "]" + s1 + "\n[-][ffffff]" + s2 + "[-]";
        strSkillnew = "[" + const_json["skillcolors"][(i % 5)] + "]" + s1 + "\n[-][ffffff]" + s2 + "[-]";
    }



    public void OnShowUISencond_SelectTeamLeader()//    选择队长   
    {
        bool right = General_ShowView_UISecond(@"Mt/2DUI/GameNGUI/Ui/cardui_chooseteamleader");
        if (right)
        {
            SetUILabel(mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");
            SetUILabel(mUI_Second, "ui_title/txt_tip", "GLOBAL_LABEL_CHOOSE_LEADER");

            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");           

            GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, 200123);

            // The current leader's leadership value is stored in gLeaderShipTeamLeader before the
            // list is built.
            CardData teamLeader = GetTeamLeader();
            gLeaderShipTeamLeader = teamLeader.cardleader;
            isGradeBtnChooseHint = false;
            // SetHeroOrder must run before Init_Ansy because the page list is sized from
            // gHeroIfList.Count.
            SetHeroOrder(THeroOrderType.EHeroOrderAddTeam, true);

            GameObject gobjpage = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");//选择队长翻页
            UIPageList gobjpagelist = gobjpage.GetComponent<UIPageList>();
            int gHeroIfListcount = gHeroIfList.Count;

            // Six items per page across gHeroIfList.Count heroes; all four page-turn callbacks go
            // to the same handler.
            gobjpagelist.Init_Ansy(6, gHeroIfListcount, 200);
            gobjpagelist.OnPageUpAnsy = OnPageChangeSelectTeamLeader;
            gobjpagelist.OnPageDownAnsy = OnPageChangeSelectTeamLeader;
            gobjpagelist.OnPageUpQuickAnsy = OnPageChangeSelectTeamLeader;
            gobjpagelist.OnPageDownQuickAnsy = OnPageChangeSelectTeamLeader;
            gobjpagelist.OnItemChangeSelect = OnItemSelectChange_TeamLeader;

            // Only the first page is built here; the page-change handler builds later pages.
            AddItem_SelectTeamLeader(gobjpagelist);
            gobjpagelist.ShowCurPageAnsy();

            UILabel txt_tip001 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "leader/txt_tip");
            txt_tip001.text = strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
            UILabel txt_num001 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "leader/txt_num");
            // Shows the leadership total against the level limit, as "total/limit".
            txt_num001.text = string.Empty + gTotalLeaderShip + "/" + gLevelLeaderShip;
        }
    }

    public void OnShowUISencond_SelectTeamMember()//选择队员
    {
        bool right = General_ShowView_UISecond(@"Mt/2DUI/GameNGUI/Ui/ui_team_member/ui_select_member");
        if (right)
        {
            // The member count is rebuilt from v2_teamlist_json, counting every slot with a value
            // of zero or more, including slot 0.
            gMemberCountCur = 0;
            for (int i = 0; i < v2_teamlist_json.Count; ++i)
            {
                if (v2_teamlist_json[i].AsInt >= 0)
                {
                    ++gMemberCountCur;
                }
            }

            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            
            GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, 200123);

            SpitUserJson();
            SetHeroOrder(THeroOrderType.EHeroOrderAddTeam, true);

            int gHeroIfListcount = gHeroIfList.Count;
            UIPageList upl = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist");
            // Six heroes per page, with at most four items selectable at once.
            upl.Init_Ansy(6, gHeroIfListcount, 200);
            upl.maxSelect = 4;
            upl.callBackStartActive = false;
            upl.OnPageUpAnsy = OnPageUp_SelectMember;
            upl.OnPageDownAnsy = OnPageDown_SelectMember;
            upl.step = 5;
            upl.OnPageUpQuickAnsy = OnPageUpQuick_SelectMember;
            upl.OnPageDownQuickAnsy = OnPageDownQuick_SelectMember;

            // Builds the current page's items, each carrying a SelectMember_Item in a DataCache
            // that the select callback and the lock check read back.
            AddItem_SelectMember(upl);

            upl.OnItemChangeSelect = OnItemChangeSelect_SelectMember;

            upl.ShowCurPageAnsy();

            UILabel txt_tip001 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_tip");
            txt_tip001.text = const_json["uitext"][4];
            UILabel txt_num001 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_num");
            txt_num001.text = string.Empty + gTotalLeaderShip + "/" + gLevelLeaderShip;

            GameObject btn_confirm = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_confirm");            
            GTools.AddBtnAction(btn_confirm, EBtnType.BTN_TYPE_LOCAL, 200250);
        }
    }


    /// <summary>
    /// Runs when an item is toggled: selecting adds its leadership to the total, counts it as a
    /// member, plays the choice sound and starts ChangeDiZuo; deselecting reverses the total and
    /// count and starts ChangeCard. The displayed total and the lock state of the other items are
    /// then refreshed.
    /// </summary>
    void OnItemChangeSelect_SelectMember(UIPageList upl, GameObject gobjTarget, bool isSelect)
    {
        DataCache dc = gobjTarget.GetComponent<DataCache>();
        NordeTia.SelectMember_Item mi = dc.data as NordeTia.SelectMember_Item;
        if (isSelect)
        {
            gTotalLeaderShip += mi.leadership;
            ++gMemberCountCur;
            mi.isInTeam = true;
            mAudioManager.Play("Mt/music/sound_choice", false);
            StartCoroutine(ChangeDiZuo(gobjTarget));
        }
        else
        {
            --gMemberCountCur;
            gTotalLeaderShip -= mi.leadership;
            mi.isInTeam = false;
            mAudioManager.Play("Mt/music/sound_unchoice", false);
            StartCoroutine(ChangeCard(gobjTarget));
        }
        UILabel txt_num001 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_num");
        txt_num001.text = string.Empty + gTotalLeaderShip + "/" + gLevelLeaderShip;

        // Locks must be rechecked after every toggle because the member count and leadership total
        // both changed.
        UICheckLeaderShip(upl);

        // During guide section 1 step 82, a toggle marks that guide step ready to advance.
        if (gIsInGuide && gGuideSection == 1 && gGuideStep == 82)
        {
            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
        }
    }


    /// <summary>
    /// Recomputes the locks for items on the current page that are not in the team; items on other
    /// pages are not touched here.
    /// </summary>
    void UICheckLeaderShip(UIPageList upl)//重新校正队长力
    {
        foreach (GameObject go in upl.GetItemsGobjInCurPage())
        {
            DataCache dc = go.GetComponent<DataCache>();
            NordeTia.SelectMember_Item mi = dc.data as NordeTia.SelectMember_Item;
            if (mi.isInTeam == false)
            {
                UILabel txt_tip002 = GTools.GetComponentInChildByPath<UILabel>(go, "leader_power/txt_tip");
                GameObject gobj = GTools.GetGameObjectInChildByPathSimple(go, "lock_qizi");

                GameObject teamfull = GTools.GetGameObjectInChildByPathSimple(gobj, "teamfull");
                GameObject power = GTools.GetGameObjectInChildByPathSimple(gobj, "power");

                // A full team takes priority over the leadership limit: at five or more filled
                // slots every unselected item is locked with the team-full marker.
                if (gMemberCountCur >= 5)
                {
                    upl.SetIsLock(go, true);
                    gobj.SetActive(true);
                    teamfull.SetActive(true);
                    power.SetActive(false);
                }
                else if ((gTotalLeaderShip + mi.leadership) > gLevelLeaderShip)
                {
                    upl.SetIsLock(go, true);
                    gobj.SetActive(true);
                    power.SetActive(true);
                    teamfull.SetActive(false);
                }
                else
                {
                    // Items that fit are unlocked and their lock banner hidden.
                    upl.SetIsLock(go, false);
                    gobj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Builds one member item per hero on the current page, marking current team members as chosen,
    /// the leader as locked and others by the team-full and leadership rules.
    /// </summary>
    void AddItem_SelectMember(UIPageList upl)
    {
        // Collects the card ids of all filled team slots, where -1 marks an empty slot.
        ArrayList teamId = new ArrayList();


        for (int i = 0; i < v2_teamlist_json.Count; ++i)
        {
            if (v2_teamlist_json[i].AsInt != -1)
            {
                teamId.Add(v2_teamlist_json[i].AsInt);
            }
        }

        // The first index of the current page; page numbers start at 1, so page 3 with six per
        // page starts at index 12.
        int index0 = (upl.GetCurPageIndex() - 1) * upl.numPerPage;
        for (int i = index0; i < index0 + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); ++i)
        {
            GameObject go = GTools.AddNGUIChild(mUI_Second, @"Mt/2DUI/GameNGUI/Ui/ui_team_member/member_itemnew");
            // Appending the index gives each item a distinct name.
            go.name = go.name + i;

            GameObject heroitem = GTools.GetGameObjectInChildByPathSimple(go, "heroitem");

            // gHeroIfList holds card keys, read as ints and used as string keys into
            // v2_cardlist_json.
            CardData mi = new CardData(v2_cardlist_json[((int)gHeroIfList[i]).ToString()]);

            NGUISetHeroCard(mi.cardid, heroitem, "3DItem");

            UILabel txt_name001 = GTools.GetComponentInChildByPath<UILabel>(go, "name/txt");
            txt_name001.text = mi.cardname;
            UILabel txt_atk001 = GTools.GetComponentInChildByPath<UILabel>(go, "atk/txt");
            txt_atk001.text = string.Empty + mi.attack;
            UILabel txt_hp001 = GTools.GetComponentInChildByPath<UILabel>(go, "hp/txt");
            txt_hp001.text = string.Empty + mi.blood;
            UILabel txt_lv001 = GTools.GetComponentInChildByPath<UILabel>(go, "lv/txt");
            txt_lv001.text = mi.cardlevel.ToString();

            GameObject leader_power = GTools.GetGameObjectInChildByPathSimple(go, "leader_power");
            leader_power.SetActive(true);
            UILabel txt002 = GTools.GetComponentInChildByPath<UILabel>(leader_power, "txt");
            txt002.text = mi.cardleader.ToString();

            bool isChoosed = false;
            bool have_tip = false;
            bool have_lock = false;
            bool isTeamLeader = false;
            bool isTeamFull = false;
            bool isNotEnoughPower = false;

            // A hero already in the team is locked; the one in slot 0 is the leader and gets the
            // leader marker, the others are shown as chosen with ChangeDiZuo.
            if (teamId.Contains((int)gHeroIfList[i]))
            {
                have_lock = true;
                if (v2_teamlist_json[0].AsInt == (int)gHeroIfList[i])
                {
                    isTeamLeader = true;
                    have_tip = true;
                }
                else
                {
                    isChoosed = true;
                    StartCoroutine(ChangeDiZuo(go));
                }
            }
            // Heroes outside the team can get both the leadership and the team-full flags; the
            // display below shows only one, in the order leader, team full, not enough power.
            if (!have_lock)
            {

                if ((gTotalLeaderShip + mi.cardleader) > gLevelLeaderShip)
                {
                    isNotEnoughPower = true;
                    have_tip = true;
                }
                if (gMemberCountCur >= 5)
                {
                    isTeamFull = true;
                    have_tip = true;
                }
            }

            if (have_tip)
            {
                GameObject gobj = GTools.GetGameObjectInChildByPathSimple(go, "lock_qizi");
                gobj.SetActive(true);
                if (isTeamLeader)
                {
                    GameObject isleader = GTools.GetGameObjectInChildByPathSimple(gobj, "isleader");
                    isleader.SetActive(true);
                }
                else if (isTeamFull)
                {
                    GameObject teamfull = GTools.GetGameObjectInChildByPathSimple(gobj, "teamfull");
                    teamfull.SetActive(true);
                }
                else if (isNotEnoughPower)
                {
                    GameObject power = GTools.GetGameObjectInChildByPathSimple(gobj, "power");
                    power.SetActive(true);
                }
            }

            // The button data is a JSON object holding the item's index into gHeroIfList.
            JSONNode dataBtnCheck = new JSONClass();
            dataBtnCheck["i"].AsInt = i;
            GameObject check_btn = GTools.GetGameObjectInChildByPathSimple(go, "btn_check");
            // The check button is wired only outside the guide.
            if (!gIsInGuide)
            {
                GTools.AddBtnAction(check_btn, EBtnType.BTN_TYPE_LOCAL, 200253, dataBtnCheck.ToString());
            }

            // Passes whether the item starts chosen and whether it carries a lock banner.
            upl.AddToCurPageAnsy(go, isChoosed, have_tip);

            NordeTia.SelectMember_Item mi_item = new NordeTia.SelectMember_Item();
            mi_item.heroid = mi.cardid;
            mi_item.level = mi.cardlevel;
            mi_item.posid = i;
            mi_item.leadership = mi.cardleader;
            mi_item.isLeader = isTeamLeader;
            // isInTeam starts true for every hero already in the team, the leader included, so
            // UICheckLeaderShip skips them.
            mi_item.isInTeam = have_lock;
            DataCache dc = go.AddComponent<DataCache>();
            dc.data = mi_item;
        }
    }

    public void OnShowUISecond_UpgradeChooseHeroEaten()
    {
        bool right = General_ShowView_UISecond(@"Mt/2DUI/GameNGUI/Ui/cardui_upgradechooseheroeaten");
        if (right)
        {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt").text = strings_global_json["GLOBAL_BUTTON_BACK"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_ok/txt").text = strings_global_json["GLOBAL_BUTTON_CONFIRM"];

            // Earlier choices are kept between openings unless more than eight are stored, while
            // mutiChooseIndexAdd is always cleared.
            if (mutiChooseIndex.Count > 8)
            {
                mutiChooseIndex.Clear();
            }
            mutiChooseIndexAdd.Clear();
            // This ordering passes false where the team screens pass true, and its list allows up
            // to six selections.
            SetHeroOrder(THeroOrderType.EHeroNoAddTeamAndEat, false);

            GameObject gobjpage = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
            UIPageList gobjpagelist = gobjpage.GetComponent<UIPageList>();
            int gHeroIfListcount = gHeroIfList.Count;
            gobjpagelist.maxSelect = 6;
            gobjpagelist.Init_Ansy(6, gHeroIfListcount, 200);
            gobjpagelist.OnPageUpAnsy = OnPageChangeDemoHero;
            gobjpagelist.OnPageDownAnsy = OnPageChangeDemoHero;
            gobjpagelist.OnPageDownQuickAnsy = OnPageChangeDemoHero;
            gobjpagelist.OnPageUpQuickAnsy = OnPageChangeDemoHero;
            gobjpagelist.OnItemChangeSelect = OnItemChangeSelect_ChooseHeroEaten;

            AddItem_ChooseHeroEaten(gobjpagelist);
            gobjpagelist.ShowCurPageAnsy();

            GameObject gobj2 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
            
            GTools.AddBtnAction(gobj2, EBtnType.BTN_TYPE_LOCAL, 200228);

            GameObject gobj3 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");            
            GTools.AddBtnAction(gobj3, EBtnType.BTN_TYPE_LOCAL, 200207);
        }
    }

    void OnPageChangeSelectTeamSkillHero(UIPageList upl)//技能学习翻页
    {
        mAudioManager.Play("Mt/music/sound_nextpage", false);
        // Items are created only when IsNeedToAddAnsy reports true, then the current page is shown
        // in both cases.
        if (upl.IsNeedToAddAnsy())
        {
            AddItem_SelectTeamSkillHero(upl);
        }
        upl.ShowCurPageAnsy();
    }
    /// <summary>
    /// Builds one hero item per index on the current page, parented under the page list, showing
    /// attack, health, name and captain skill name.
    /// </summary>
    public void AddItem_SelectTeamSkillHero(UIPageList upl)
    {
        int index0 = (upl.GetCurPageIndex() - 1) * upl.numPerPage;

        for (int i = index0; i < index0 + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); ++i)
        {
            CardData ct = new CardData(v2_cardlist_json[((int)gHeroIfList[i]).ToString()]);
            GameObject gobjpage = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
            GameObject go = GTools.AddNGUIChild(gobjpage, "Mt/2DUI/GameNGUI/ListItem/upgradeskillhero_item");

            GameObject heroitem = GTools.GetGameObjectInChildByPathSimple(go, "heroitem");

            UILabel atk_txt = GTools.GetComponentInChildByPath<UILabel>(go, "atk/atk_txt");
            UILabel blood_txt = GTools.GetComponentInChildByPath<UILabel>(go, "blood/blood_txt");
            UILabel skillname_txt = GTools.GetComponentInChildByPath<UILabel>(go, "skillname/skillname_txt");

            atk_txt.text = ct.attack.ToString();
            blood_txt.text = ct.blood.ToString();

            int skillid = ct.cardteamskill;
            // A captain skill id of 0 is shown as the none label followed by the captain skill
            // label instead of a skill name.
            if (skillid == 0)
            {
                skillname_txt.text = strings_global_json["GLOBAL_LABEL_NONE"] + strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
            }
            else
            {
                skillname_txt.text = ct.cardteamskillname;
            }

            UILabel txt_heroname001 = GTools.GetComponentInChildByPath<UILabel>(go, "txt_heroname");
            txt_heroname001.text = ct.cardname;

            NGUISetHeroCard(ct.cardid, heroitem, "3DItem");

            // Both the item itself and its search button carry the item's gHeroIfList index as
            // JSON data, with different action ids.
            JSONNode m_dataBtn = new JSONClass();
            m_dataBtn["i"].AsInt = i;
            
            
            GTools.AddBtnAction(go, EBtnType.BTN_TYPE_LOCAL, 200241, m_dataBtn.ToString());

            GameObject btn_search = GTools.GetGameObjectInChildByPathSimple(go, "btn_search");           
            GTools.AddBtnAction(btn_search, EBtnType.BTN_TYPE_LOCAL, 200251, m_dataBtn.ToString());

            upl.AddToCurPageAnsy(go);
        }
    }


    public void OnShowUISecond_ChooseCreatHero()
    {
        bool right = General_ShowView_UISecond(@"Mt/2DUI/GameNGUI/Ui/cardui_selecthero");
        if (right)
        {

            SetUILabel(mUI_Second, "Bottom/cardui_btnstartguide/ui_btn_txt", "GLOBAL_BUTTON_CREATE_ROLE");
            SetUILabel(mUI_Second, "Bottom/ui_hero_info/info0", "GLOBAL_LABEL_SURVIVE");
            SetUILabel(mUI_Second, "Bottom/ui_hero_info/info1", "GLOBAL_LABEL_PATK");
            SetUILabel(mUI_Second, "Bottom/ui_hero_info/info2", "GLOBAL_LABEL_MATK");

            // gIsCreateHero stays true only while the three heroes are set up and the swipe
            // coroutine runs up to its first yield, then is cleared.
            gIsCreateHero = true;
            mUIInput_UserName = mUI_Second.transform.FindChild("Bottom/ui_nickname").GetComponent<UIInput>();



            GameObject newbtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "Bottom/cardui_btnstartguide");
            
            GTools.AddBtnAction(newbtn, EBtnType.BTN_TYPE_LOCAL, 200239);

            GameObject btn_left = GTools.GetGameObjectInChild(mUI_Second, "ui_arrow_left");
            
            GTools.AddBtnAction(btn_left, EBtnType.BTN_TYPE_LOCAL, 200128);

            GameObject btn_right = GTools.GetGameObjectInChild(mUI_Second, "ui_arrow_right");
            
            GTools.AddBtnAction(btn_right, EBtnType.BTN_TYPE_LOCAL, 200129);

            GameObject turnable = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "my_heros/turntable");


            gGuideHeroIndex = 0;

            // The turntable's children named 1 to 3 each get the hero with card id 0, 1 or 2.
            for (int index = 0; index < 3; ++index)
            {//创建英雄

                GameObject hero_item = GTools.GetGameObjectInChildByPathSimple(turnable, (index + 1).ToString());
                GameObject hero_target = GTools.GetGameObjectInChildByPathSimple(hero_item, "hero");

                NGUISetHeroCardBase(index, hero_target, "MainBG");

            }
            // The stored animation is cleared before the swipe coroutine starts with an upward
            // swipe.
            gChooseHeroAni = null;
            StartCoroutine(coHandleSwipeDirection_ChooseHero(turnable, FingerGestures.SwipeDirection.Up));
            gIsCreateHero = false;
        }
    }

    public void OnShowUISecond_ChooseTeamSkillHero()//选择学习技能的英雄
    {
        bool right = General_ShowView_UISecond(@"Mt/2DUI/GameNGUI/Ui/cardui_upgradeskillhero");
        if (right)
        {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt").text = strings_global_json["GLOBAL_BUTTON_BACK"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_title/txt_num").text = strings_global_json["GLOBAL_LABEL_SELECT_REPLACE_HERO"];

            // The hint flag is cleared and the team ordering applied before the page list is sized
            // from gHeroIfList.
            isGradeBtnChooseHint = false;
            SetHeroOrder(THeroOrderType.EHeroOrderAddTeam, true);

            GameObject gobjpage = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
            UIPageList gobjpagelist = gobjpage.GetComponent<UIPageList>();
            int gHeroIfListcount = gHeroIfList.Count;
            gobjpagelist.Init_Ansy(6, gHeroIfListcount, 200);
            gobjpagelist.OnPageUpAnsy = OnPageChangeSelectTeamSkillHero;
            gobjpagelist.OnPageDownAnsy = OnPageChangeSelectTeamSkillHero;
            gobjpagelist.OnPageDownQuickAnsy = OnPageChangeSelectTeamSkillHero;
            gobjpagelist.OnPageUpQuickAnsy = OnPageChangeSelectTeamSkillHero;

            AddItem_SelectTeamSkillHero(gobjpagelist);
            gobjpagelist.ShowCurPageAnsy();

            GameObject btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            // This screen's cancel uses action id 200025 rather than the 200123 used by the leader
            // and member screens.
            GTools.AddBtnAction(btn_cancel, EBtnType.BTN_TYPE_LOCAL, 200025);
        }
    }

    /// <summary>
    /// Copies each team slot into lineupteam, linesup, lineslevel and linesskilllevel from its card
    /// data. The first empty slot gets the friend hero, marked -2 with skill level 1; later empty
    /// slots are marked -1 with zero id and level. For example a team of 5, 9, -1, -1, 3 gives
    /// lineupteam 5, 9, -2, -1, 3.
    /// </summary>
    public void DoBattelCopyLineup()
    {
        bool isMakewayExist = false;

        CardData card;

        // The lineup arrays are indexed by team slot, so they must be at least as long as
        // v2_teamlist_json.
        for (int i = 0; i < v2_teamlist_json.Count; ++i)
        {
            int an = v2_teamlist_json[i].AsInt;
            if (an != -1)
            {
                card = new CardData(v2_cardlist_json[an.ToString()]);
                lineupteam[i] = an;
                linesup[i] = card.cardid;
                lineslevel[i] = card.cardlevel;
                linesskilllevel[i] = card.cardskilllevel;
            }
            else
            {
                // isMakewayExist makes sure the friend hero fills only one empty slot.
                if (!isMakewayExist)
                {
                    lineupteam[i] = -2;
                    linesup[i] = herofriendindex;
                    lineslevel[i] = herofriendlevel;
                    linesskilllevel[i] = 1;
                    isMakewayExist = true;
                }
                else
                {
                    lineupteam[i] = -1;
                    linesup[i] = 0;
                    lineslevel[i] = 0;
                    linesskilllevel[i] = 1;
                }
            }
        }
    }
}
