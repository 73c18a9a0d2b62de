/*
 * Fills the battle lineup arrays (lineupteam, linesup, lineslevel, linesskilllevel) from the team
 * list and card list JSON, reorders them by record_json["lineuporder"], and opens several
 * second-layer screens in mUI_Second: the formation view, a paged hero picker for upgrades, the
 * two lottery shops and the home page. Each lineup builder walks v2_teamlist_json one slot at a
 * time. There, -1 marks an empty slot, and any other id is looked up in v2_cardlist_json under its
 * string form. OnShowUISecond_Lineup builds the arrays, reorders them, loads a formation prefab,
 * wires its buttons, calls UpdateLineUp and then writes the team skill texts. The screens bind
 * their buttons through GTools.AddBtnAction with a local or server code and an optional JSON
 * string payload, and they share scratch fields such as utm and heroawardresult_json.
 */
using SimpleJSON;
using UnityEngine;

public partial class GameViewMt : MonoBehaviour {

    /// <summary>
    /// Copies each filled slot's card id, level and skill level from its card data. The first empty
    /// slot gets a placeholder: -2 in lineupteam, the card gYongBingTask_json["npctarget"][0] at
    /// level 1. Later empty slots become -1 with card 0. Example: team list [5,-1,-1] gives slot 0
    /// card 5's data, slot 1 the placeholder and slot 2 empty. Only the lineup order is logged;
    /// nothing here reorders the slots.
    /// </summary>
    public void DoBattelYongBingLineup() {
        // Set once the placeholder is placed, so that only the first empty slot receives it.
        bool flag = false;
        GTools.DebugLog("...lineuporder:" + record_json["lineuporder"].ToString());
        for (int i = 0; i < v2_teamlist_json.Count; i++) {
            int id = v2_teamlist_json[i].AsInt;
            if (id != -1) {
                // The card list is keyed by string, so the numeric id is turned into a string key.
                var cd = new CardData(v2_cardlist_json["" + id]);
                lineupteam[i] = id;
                linesup[i] = cd.cardid;
                lineslevel[i] = cd.cardlevel;
                linesskilllevel[i] = cd.cardskilllevel;
            } else if (!flag) {
                lineupteam[i] = -2;
                linesup[i] = gYongBingTask_json["npctarget"][0].AsInt;
                lineslevel[i] = 1;
                linesskilllevel[i] = 1;
                flag = true;
            } else {
                lineupteam[i] = -1;
                linesup[i] = 0;
                lineslevel[i] = 0;
                linesskilllevel[i] = 1;
            }
        }
    }

    /// <summary>
    /// Same fill as the other builders, but with no placeholder. An empty slot gets linesup -1
    /// here, where the other builders put 0.
    /// </summary>
    public void DoBattleFriendLineup() {
        for (int i = 0; i < v2_teamlist_json.Count; i++) {
            int id = v2_teamlist_json[i].AsInt;
            if (id != -1) {
                var cd = new CardData(v2_cardlist_json["" + id]);
                lineupteam[i] = id;
                linesup[i] = cd.cardid;
                lineslevel[i] = cd.cardlevel;
                linesskilllevel[i] = cd.cardskilllevel;
            }
            else {
                lineupteam[i] = -1;
                linesup[i] = -1;
                lineslevel[i] = 0;
                linesskilllevel[i] = 1;
            }
        }
    }

    /// <summary>
    /// Reorders the lineup so new slot i takes old slot record_json["lineuporder"][i]. Example:
    /// order [2,0,1] gives new[0]=old[2], new[1]=old[0], new[2]=old[1]. Only the team, card and
    /// level arrays move; linesskilllevel keeps its old order. Slots at or past
    /// v2_teamlist_json.Count come out empty: -1 in the team, 0 in the card and level arrays.
    /// </summary>
    public void SetLineupOrder() {
        // lt starts at -1 so that slots the loop does not reach read as empty. ls and ll default
        // to 0.
        var lt = new int[] { -1, -1, -1, -1, -1, -1 };
        var ls = new int[6];
        var ll = new int[6];
        for (int i = 0; i < v2_teamlist_json.Count; i++) {
            int j = record_json["lineuporder"][i].AsInt;
            lt[i] = lineupteam[j];
            ls[i] = linesup[j];
            ll[i] = lineslevel[j];
        }
        // The results are built in fresh arrays and then swapped in. Copying in place would read
        // slots that had already been overwritten. With order [1,0], new[0]=old[1] would come
        // first, and then new[1] would read that new value rather than old[0].
        lineupteam = lt;
        linesup = ls;
        lineslevel = ll;
    }

    /// <summary>
    /// Builds the lineup, reorders it by lineuporder and opens the formation screen. The prefab,
    /// the label paths and the friend skill source all depend on whether mBattleState is IN_BATTLE.
    /// </summary>
    public void OnShowUISecond_Lineup() {
        // In battle, the first empty slot holds the friend hero as a -2 placeholder, using
        // herofriendindex and herofriendlevel. Outside battle, empty slots stay empty (-1, card
        // 0).
        if (mBattleState == NordeTia.BattleState.IN_BATTLE) {
            bool flag = false;
            for (int i = 0; i < v2_teamlist_json.Count; i++) {
                int id = v2_teamlist_json[i].AsInt;
                if (id != -1) {
                    var cd = new CardData(v2_cardlist_json["" + id]);
                    lineupteam[i] = id;
                    linesup[i] = cd.cardid;
                    lineslevel[i] = cd.cardlevel;
                    linesskilllevel[i] = cd.cardskilllevel;
                } else if (!flag) {
                    lineupteam[i] = -2;
                    linesup[i] = herofriendindex;
                    lineslevel[i] = herofriendlevel;
                    linesskilllevel[i] = 1;
                    flag = true;
                } else {
                    lineupteam[i] = -1;
                    linesup[i] = 0;
                    lineslevel[i] = 0;
                    linesskilllevel[i] = 1;
                }
            }
        } else {
            for (int i = 0; i < v2_teamlist_json.Count; i++) {
                int id = v2_teamlist_json[i].AsInt;
                if (id != -1) {
                    var cd = new CardData(v2_cardlist_json["" + id]);
                    lineupteam[i] = id;
                    linesup[i] = cd.cardid;
                    lineslevel[i] = cd.cardlevel;
                    linesskilllevel[i] = cd.cardskilllevel;
                } else {
                    lineupteam[i] = -1;
                    linesup[i] = 0;
                    lineslevel[i] = 0;
                    linesskilllevel[i] = 1;
                }
            }
        }
        // This is the same reorder as SetLineupOrder, but these arrays start all-zero. Slots past
        // the team count therefore come out 0 in lineupteam, not -1. linesskilllevel is again left
        // in its old order.
        var lineupteam_new = new int[6];
        var linesup_new = new int[6];
        var lineslevel_new = new int[6];
        // The reordered values go into new arrays, for the same reason as in SetLineupOrder:
        // reading lineupteam[j] must still see the old order.
        for (int i = 0; i < v2_teamlist_json.Count; i++) {
            int j = record_json["lineuporder"][i].AsInt;
            lineupteam_new[i] = lineupteam[j];
            linesup_new[i] = linesup[j];
            lineslevel_new[i] = lineslevel[j];
        }
        lineupteam = lineupteam_new;
        linesup = linesup_new;
        lineslevel = lineslevel_new;
        if (mBattleState == NordeTia.BattleState.IN_BATTLE) {
            // The battle prefab nests the skill labels under "lineskill/". The friend prefab at
            // the else branch keeps "tskill" and "tskillsub" at its root, so every path below
            // differs by branch.
            General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_fb/ui_formation");
            // These two tip labels are overwritten further down from const_json["uitext"], so the
            // uitext values are the ones left on screen.
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "lineskill/tskill/tip", true).text = (string) strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "lineskill/tskillsub/tip", true).text = (string)strings_global_json["GLOBAL_LABEL_FRIEND_CAPTAIN_SKILL"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Sprite/Label", true).text = (string)strings_global_json["GLOBAL_LABEL_FRONT_LINE"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_lineup_start_btn/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_START_FIGHTING"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_lineup_back_btn/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];
            HideUIMain();
            UISprite uis_bg = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "ui_bg", true);
            UISprite uis_title = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "ui_bg/ui_title", true);
            // The background and title tint follows the script state: one color for normal, one
            // for hard, and a third for anything else.
            if (gss == GameScriptState.EScriptNormal) {
                uis_bg.color = new Color(60, 255, 0);
                uis_title.color = new Color(60, 255, 0);
            } else if (gss == GameScriptState.EScriptHard) {
                uis_bg.color = new Color(255, 0, 239);
                uis_title.color = new Color(255, 0, 239);
            } else {
                uis_bg.color = new Color(0, 244, 255);
                uis_title.color = new Color(0, 244, 255);
            }
            UILabel txt_ls = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "lineskill/tskill/tip", true);
            txt_ls.text = (string)const_json["uitext"][87];
            UILabel txt_lsh = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "lineskill/tskillsub/tip", true);
            txt_lsh.text = (string)const_json["uitext"][103];
            // utm is a shared field that serves as the current label handle. It is reassigned many
            // times in this method.
            utm = mUI_Second.transform.FindChild("ui_lineup_start_btn").FindChild("Label").GetComponent<UILabel>();
            utm.text = (string)const_json["uitext"][104];
            GameObject _gL00 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_lineup_start_btn");
            // In both branches the start button sends local code 200160 and the back button
            // 200148, with no payload.
            GTools.AddBtnAction(_gL00, EBtnType.BTN_TYPE_LOCAL, 200160, null);
            GameObject _gCB = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_lineup_back_btn");
            GTools.AddBtnAction(_gCB, EBtnType.BTN_TYPE_LOCAL, 200148, null);
        } else {
            // In this branch the main UI is hidden before the prefab loads. The battle branch
            // hides it after setting the labels.
            HideUIMain();
            General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_fb/ui_formation_friend");
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "tskill/tip", true).text = (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "tskillsub/tip", true).text = (string)strings_global_json["GLOBAL_LABEL_FRIEND_CAPTAIN_SKILL"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Sprite/Label", true).text = (string)strings_global_json["GLOBAL_LABEL_FRONT_LINE"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_lineup_start_btn/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_START_FIGHTING"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_lineup_back_btn/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];
            UISprite uis_bg = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "bg", true);
            if (gss == GameScriptState.EScriptNormal) {
                uis_bg.color = new Color(60, 255, 0);
            } else if (gss == GameScriptState.EScriptHard) {
                uis_bg.color = new Color(255, 0, 239);
            } else {
                uis_bg.color = new Color(0, 244, 255);
            }
            UILabel txt_ls = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "tskill/tip", true);
            txt_ls.text = (string)const_json["uitext"][69];
            UILabel txt_lsh = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "tskillsub/tip", true);
            // Both skill tips in the friend screen get the same uitext entry.
            txt_lsh.text = (string)const_json["uitext"][69];

            // The back and start labels set from strings_global_json above are replaced here with
            // uitext entries.
            utm = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_lineup_back_btn/Label", true);
            utm.text = (string)const_json["uitext"][112];
            utm = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_lineup_start_btn/Label", true);
            utm.text = (string)const_json["uitext"][154];
            GameObject _gL00 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_lineup_start_btn");
            GTools.AddBtnAction(_gL00, EBtnType.BTN_TYPE_LOCAL, 200160, null);
            GameObject _gCB = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_lineup_back_btn");
            GTools.AddBtnAction(_gCB, EBtnType.BTN_TYPE_LOCAL, 200148, null);
        }
        // Cleared before UpdateLineUp. The loop at the end of this method then re-enables only the
        // colliders added after this point.
        gBCAvailList.Clear();

        gTssLeader = mUI_Second.transform.FindChild("cardui_leader_icon");
        gTssSubLeader = mUI_Second.transform.FindChild("cardui_subleader_icon");

        // Both icon transforms get the same name, "Leader_Icon".
        gTssLeader.name = "Leader_Icon";
        gTssSubLeader.name = "Leader_Icon";

        UpdateLineUp();
        if (mBattleState == NordeTia.BattleState.IN_BATTLE) {
            utm = mUI_Second.transform.FindChild("lineskill").FindChild("tskill").FindChild("des").GetComponent<UILabel>();
        } else {
            utm = mUI_Second.transform.FindChild("tskill").FindChild("des").GetComponent<UILabel>();
        }
        // The leader skill comes from the raw team list's slot 0, not from the reordered arrays.
        // Slot 0 must hold a card, since the id is used as a card list key.
        var hero = new CardData(v2_cardlist_json["" + v2_teamlist_json[0].AsInt]);
        int heroid = hero.cardid;
        int teamskillhero = hero.cardteamskill;
		utm.text = hero.cardteamskillname;
        // One "+" is appended per team skill level. Level 3 turns "Name" into "Name+++", and a
        // level of 0 or less appends nothing.
        int secskilllevel = GetTeamSkillLevel();
        for (int j = 0; j < secskilllevel; j++) {
            utm.text = utm.text + "+";
        }
        if (mBattleState == NordeTia.BattleState.IN_BATTLE) {
            utm = mUI_Second.transform.FindChild("lineskill").FindChild("tskill").FindChild("desc").GetComponent<UILabel>();
        } else {
            utm = mUI_Second.transform.FindChild("tskill").FindChild("desc").GetComponent<UILabel>();
        }
        // mSkills is indexed by skill id. Element 1 fills the "desc" labels, and element 0 fills
        // the friend's "des" label.
        utm.text = mSkills[teamskillhero][1];
        // The friend skill id comes from herofriendteamskill in battle and from
        // gFriendHeroData["teamskill"] otherwise.
        if (mBattleState == NordeTia.BattleState.IN_BATTLE) {
            utm = mUI_Second.transform.FindChild("lineskill").FindChild("tskillsub").FindChild("des").GetComponent<UILabel>();
            utm.text = mSkills[herofriendteamskill][0];
            utm = mUI_Second.transform.FindChild("lineskill").FindChild("tskillsub").FindChild("desc").GetComponent<UILabel>();
            utm.text = mSkills[herofriendteamskill][1];
        } else {
            utm = mUI_Second.transform.FindChild("tskillsub").FindChild("des").GetComponent<UILabel>();
            utm.text = mSkills[gFriendHeroData["teamskill"].AsInt][0];
            utm = mUI_Second.transform.FindChild("tskillsub").FindChild("desc").GetComponent<UILabel>();
            utm.text = mSkills[gFriendHeroData["teamskill"].AsInt][1];
        }
        
        // Enables each non-null collider in gBCAvailList once the screen and lineup are fully set
        // up.
        for (int i = 0; i < gBCAvailList.Count; i++) {
            BoxCollider tbc = (BoxCollider) gBCAvailList[i];
            if (tbc != null) {
                tbc.enabled = true;
            }
        }
    }

    /// <summary>
    /// Bound to all four page-turn callbacks. It plays the page sound, builds the new page's items
    /// only when the list reports they are still needed, and then shows the page.
    /// </summary>
    private void OnPageChangeSelectHero(UIPageList upl) {
        mAudioManager.Play("Mt/music/sound_nextpage", false);
        if (upl.IsNeedToAddAnsy()) {
            AddItem_SelectHero(upl);
        }
        upl.ShowCurPageAnsy();
    }

    public void AddItem_SelectHero(UIPageList upl) {
        // Page indexes start at 1. With six per page, page 3 starts at item 12, and if that page
        // holds 4 items the loop covers 12 to 15.
        int tstartindex = (upl.GetCurPageIndex() - 1) * upl.numPerPage;
        for (int i = tstartindex; i < tstartindex + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); i++) {
            // gHeroIfList holds card ids. Each one is cast to int and turned into a string key for
            // the card list.
            var cd = new CardData(v2_cardlist_json["" + (int)gHeroIfList[i]]);
            int heroid = cd.cardid;
            var curr_hero_json = hero_json["heros"][heroid];
            GameObject _g = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
            var new_herocardui = GTools.AddNGUIChild(_g, "Mt/2DUI/GameNGUI/ListItem/upgradehero_item");
            // Appending the list index gives each item a distinct name.
            new_herocardui.name = new_herocardui.name + i;

            GameObject _gh = GTools.GetGameObjectInChildByPathSimple(new_herocardui, "heroitem");

            var ui_hero_atk = GTools.GetComponentInChildByPath<UILabel>(new_herocardui, "atk/atk_txt", true);
            var ui_hero_blood = GTools.GetComponentInChildByPath<UILabel>(new_herocardui, "blood/blood_txt", true);
            var ui_hero_level = GTools.GetComponentInChildByPath<UILabel>(new_herocardui, "leader/leader_txt", true);

            ui_hero_atk.text = "" + cd.attack;
            ui_hero_blood.text = "" + cd.blood;
            ui_hero_level.text = "" + cd.cardlevel;

            var ui_hero_name = GTools.GetComponentInChildByPath<UILabel>(new_herocardui, "txt_heroname", true);
            ui_hero_name.text = cd.cardname;
            NGUISetHeroCard(cd.cardid, _gh, "3DItem", false);

            // The payload {"i": index} tells the selection handler (200214) and the search button
            // (200242) which gHeroIfList entry was tapped.
            var t_jsononst = new JSONClass();
            t_jsononst["i"].AsInt = i;
            // During the guide only the first item gets the selection action. The search button
            // below is wired for every item either way.
            if (gIsInGuide) {
                if (i == 0) {
                    GTools.AddBtnAction(new_herocardui, EBtnType.BTN_TYPE_LOCAL, 200214, t_jsononst.ToString());
                }
            } else {
                GTools.AddBtnAction(new_herocardui, EBtnType.BTN_TYPE_LOCAL, 200214, t_jsononst.ToString());
            }

            GameObject _gi = GTools.GetGameObjectInChildByPathSimple(new_herocardui, "btn_search");
            GTools.AddBtnAction(_gi, EBtnType.BTN_TYPE_LOCAL, 200242, t_jsononst.ToString());

            upl.AddToCurPageAnsy(new_herocardui);
        }
    }

    /// <summary>
    /// Opens the hero picker only if the prefab loads. It sorts the hero list, sets up paging and
    /// builds the first page at once.
    /// </summary>
    public void OnShowUISecond_UpgradeChooseHero() {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_upgradechoosehero")) {
            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt", true).text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];
            
            isGradeBtnChooseHint = false;

            // This call orders gHeroIfList, which the count, the paging and the item builder all
            // read next. It must run before them.
            SetHeroOrder(THeroOrderType.EHeroOrderAddTeamNoEaten, true);
            GameObject _g = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
            UIPageList upl = _g.GetComponent<UIPageList>();
            int gHeroCount = gHeroIfList.Count;
            // Six items per page, over all entries of gHeroIfList.
            upl.Init_Ansy(6, gHeroCount, 200);
            upl.OnPageUpAnsy = OnPageChangeSelectHero;
            upl.OnPageDownAnsy = OnPageChangeSelectHero;
            upl.OnPageDownQuickAnsy = OnPageChangeSelectHero;
            upl.OnPageUpQuickAnsy = OnPageChangeSelectHero;
            // Later pages are built on demand in OnPageChangeSelectHero.
            AddItem_SelectHero(upl);
            upl.ShowCurPageAnsy();
            GameObject _cb = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(_cb, EBtnType.BTN_TYPE_LOCAL, 200206, null);
        }
    }

    /// <summary>
    /// Shows the "not supported" floating text through a coroutine rather than opening a screen.
    /// </summary>
    public void OnShowUISencond_ShopChongZhi() {
        StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_SUPPORT"]));
    }

    /// <summary>
    /// Opens the friend-point lottery screen if its prefab loads. The number of draws shown is
    /// friendpoint / 100 with integer division, so 450 points gives 4.
    /// </summary>
    public void OnShowUISencond_ShopCash() {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_shopcash")) {
            SetUILabel(mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");
            SetUILabel(mUI_Second, "btn_one/tip", "GLOBAL_BUTTON_LOTTERY_ONE");
            SetUILabel(mUI_Second, "btn_ten/tip", "GLOBAL_BUTTON_LOTTERY_TEN");
            SetUILabel(mUI_Second, "info/txt_cashneed_head", "GLOBAL_LABEL_ONE_NEED");
            SetUILabel(mUI_Second, "info/txt_cashneed_tial", "GLOBAL_LABEL_ONE_NEED_TAIL");
            SetUILabel(mUI_Second, "info/txt_cashcur_tip", "GLOBAL_LABEL_CURRENT_FRIEND_POINT_TIP");
            SetUILabel(mUI_Second, "info/txt_cashnum_head", "GLOBAL_LABEL_CURRENT_POINT_CAN_DO");
            SetUILabel(mUI_Second, "info/txt_cashnum_tial", "GLOBAL_LABEL_LOTTERY_TAIL");

            // Resets the award result to an empty array before any draw from this screen.
            heroawardresult_json = JSONNode.Parse("[]");
            UILabel ui_c = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_cashcur", true);
            ui_c.text = "" + save_json["user"]["friendpoint"].AsInt;
            UILabel ui_n = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_cashnum", true);
            ui_n.text = "" + save_json["user"]["friendpoint"].AsInt / 100;
            JSONNode _j = new JSONClass();
            // Both lottery buttons carry the same {"num": count} payload and differ only in their
            // local codes, 200201 and 200202.
            _j["num"].AsInt = save_json["user"]["friendpoint"].AsInt / 100;
            GameObject _g01 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_one");
            GTools.AddBtnAction(_g01, EBtnType.BTN_TYPE_LOCAL, 200201, _j.ToString());
            GameObject _g10 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ten");
            GTools.AddBtnAction(_g10, EBtnType.BTN_TYPE_LOCAL, 200202, _j.ToString());

            GameObject _gCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(_gCancel, EBtnType.BTN_TYPE_LOCAL, 200018, null);
        }
    }

    /// <summary>
    /// Closes the current second view and shows the main UI before loading the diamond shop.
    /// </summary>
    public void OnShowUISencond_ShopDiamond() {
        General_CloseView_UISecond();
        ShowUIMain();
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_shopdiamond")) {
            SetUILabel(mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");
            SetUILabel(mUI_Second, "btn_one/tip", "GLOBAL_BUTTON_LOTTERY_ONE");
            SetUILabel(mUI_Second, "btn_ten/tip", "GLOBAL_BUTTON_LOTTERY_TEN");
            SetUILabel(mUI_Second, "info/txt_tip", "GLOBAL_LABEL_MUST_APPEAR");
            SetUILabel(mUI_Second, "info/txt_diamondneed_head", "GLOBAL_LABEL_ONE_NEED");
            SetUILabel(mUI_Second, "info/txt_diamondneed_tial", "GLOBAL_LABEL_ONE_NEED_DIAMOND");
            SetUILabel(mUI_Second, "info/txt_diamondcur_tip", "GLOBAL_LABEL_CURRENT_DIAMOND_TIP");
            SetUILabel(mUI_Second, "info/txt_diamondnum_head", "GLOBAL_LABEL_CURRENT_DIAMOND_CAN_DO");
            SetUILabel(mUI_Second, "info/txt_diamondnum_tial", "GLOBAL_LABEL_LOTTERY_TAIL");
            SetUILabel(mUI_Second, "info/txt_diamondten_head", "GLOBAL_LABEL_LOTTERY_TEN_NEED");
            SetUILabel(mUI_Second, "info/txt_diamondten_tial", "GLOBAL_LABEL_ONE_NEED_DIAMOND");

            heroawardresult_json = JSONNode.Parse("[]");
            // The price shown, 260, is also the divisor for the draw count. With 1000 diamonds,
            // 1000 / 260 gives 3.
            int _t = 260;
            UILabel ui_c = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_diamondneed", true);
            ui_c.text = _t.ToString();

            GameObject _gc = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "info/txt_diamondcur");
            UILabel ui_c2 = _gc.GetComponent<UILabel>();
            ui_c2.text = "" + save_json["user"]["diamond"].AsInt;

            GameObject _gn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "info/txt_diamondnum");
            UILabel ui_n = _gn.GetComponent<UILabel>();
            ui_n.text = "" + save_json["user"]["diamond"].AsInt / _t;
            JSONNode _j = new JSONClass();
            _j["num"].AsInt = save_json["user"]["diamond"].AsInt / _t;
            GameObject _g01 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_one");
            GTools.AddBtnAction(_g01, EBtnType.BTN_TYPE_LOCAL, 200199, _j.ToString());
            GameObject _g10 = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ten");
            GTools.AddBtnAction(_g10, EBtnType.BTN_TYPE_LOCAL, 200200, _j.ToString());
            
            GameObject _gCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(_gCancel, EBtnType.BTN_TYPE_LOCAL, 200018, null);
        }
    }

    /// <summary>
    /// On a first-day login outside the guide, it sends server command 12700 and draws nothing.
    /// Otherwise it builds the home page, then refreshes the user info, the mail button and the
    /// dialog.
    /// </summary>
    public void ShowUISecond_HomePage() {
        if (!gIsInGuide && mIsFirstDayLogin == 1) {
            SendCommand(12700, null, "");
            return;
        }
        // The page is built only when the home page is not already showing and the prefab loads.
        // The mail and dialog code below runs in either case.
        if (!IsInUISecond(NordeTia.GameViewState.EGameViewStateHomePage) && General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_homepage")) {
            var ok = GTools.GetComponentInChildByPath<UISprite>(mUI_Second, "ui_main_btn_skill/ui_main_btn_skill", true);
            if (ok != null) {
                // The skill button sprite switches to its "_hui" variant for users below level 25.
                if (save_json["user"]["level"].AsInt >= 25) {
                    ok.spriteName = "ui_main_btn_skill";
                } else {
                    ok.spriteName = "ui_main_btn_skill_hui";
                }
            }
            // Each menu and arrow button gets a request built from a local BtnAction for its
            // GameViewState. bta1 and btr1 are reused for each one.
            UIBtnAction ua1 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_main_btn_evolution", true);
            BtnAction bta1 = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuEvolution);
            BtnRequset btr1 = GTools.CreateBtnRequset(bta1);
            ua1.SetBtnRequset(btr1);
            UIBtnAction ua2 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_main_btn_hero", true);
            bta1 = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuHero);
            btr1 = GTools.CreateBtnRequset(bta1);
            ua2.SetBtnRequset(btr1);
            UIBtnAction ua3 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_main_btn_skill", true);
            bta1 = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuSkill);
            btr1 = GTools.CreateBtnRequset(bta1);
            ua3.SetBtnRequset(btr1);
            UIBtnAction ua4 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_main_btn_upgrade", true);
            bta1 = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_MenuUpgrade);
            btr1 = GTools.CreateBtnRequset(bta1);
            ua4.SetBtnRequset(btr1);
            UIBtnAction ua5 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_arrow_left", true);
            bta1 = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_HomePage_Left);
            btr1 = GTools.CreateBtnRequset(bta1);
            ua5.SetBtnRequset(btr1);
            UIBtnAction ua6 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_arrow_right", true);
            bta1 = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_HomePage_Right);
            btr1 = GTools.CreateBtnRequset(bta1);
            ua6.SetBtnRequset(btr1);
            UIBtnAction ua7 = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "hero_info/ui_main_btn_pub", true);
            // The pub button is hidden, and the sign button gets server code 12700, the same
            // command sent on a first-day login.
            NGUITools.SetActive(ua7.gameObject, false);
            GameObject _gh = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "hero_info/ui_main_btn_sign");
            GTools.AddBtnAction(_gh, EBtnType.BTN_TYPE_SERVER, 12700, null);

            curr_team_hero_index = 0;

            int i, id;
            int j = 0;
            int att = 0;
            int blo = 0;
            int leadergrade = 0;
            int teamcount = 0;
            // The card model list is emptied here, and nothing below fills it.
            gCardModelList.Clear();
            GameObject _gTurnTable = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "my_heros/turntable");

            // Turntable children are named by slot index + 1. Filled slots get a hero card, add to
            // the team count and the attack, blood and leader-grade totals, and face the
            // background camera.
            for (i = 0; i < v2_teamlist_json.Count; i++) {
                id = v2_teamlist_json[i].AsInt;
                if (id != -1) {
                    ++teamcount;
                    var cd = new CardData(v2_cardlist_json["" + id]);
                    // The leader grade of each filled slot is added to leadergrade, from the card
                    // id and its sublevel.
                    int t_hero_grade = GetLeaderByHeroId(cd.cardid, cd.cardsublevel);
                    leadergrade += t_hero_grade;
                    int tc = i + 1;
                    GameObject _gs = GTools.GetGameObjectInChildByPathSimple(_gTurnTable, "" + tc);
                    GameObject _ghi = GTools.GetGameObjectInChildByPathSimple(_gs, "hero/heroitem");

                    var ld = _gs.GetComponentInChildren<gkLookRotation>();
                    ld.target = m2D_Camera_BG.transform;
                    var heroname = cd.cardname;

                    if (j == 0) {
                        NGUISetHeroCardBase(cd.cardid, _ghi, "MainBG");
                    } else {
                        NGUISetHeroCardBase(cd.cardid, _ghi, "MainBG");
                    }
                    blo += cd.blood;
                    att += cd.attack;
                    ++j;
                } else {
                    // Only empty slots with index below 5 get a black pedestal loaded under their
                    // "hero" node. An empty slot at index 5 or above stays blank.
                    if (i < 5) {
                        int tc = i + 1;
                        GameObject _gs = GTools.GetGameObjectInChildByPathSimple(_gTurnTable, "" + tc);
                        GameObject _ghi = GTools.GetGameObjectInChildByPathSimple(_gs, "hero");
                        var ld = _gs.GetComponentInChildren<gkLookRotation>();
                        ld.target = m2D_Camera_BG.transform;

                        GameObject _t = GTools.LoadResourcesGameObject("Mt/2DUI/CardHero/new/card_black_dizuo", _ghi);
                        GTools.ChangeLayersRecursively(_t, "MainBG");

                        // The pedestal is placed at its parent's origin at unit scale and turned
                        // 180 degrees about Y.
                        _t.transform.localScale = Vector3.one;
                        _t.transform.localPosition = new Vector3(0, 0, 0);
                        _t.transform.localEulerAngles = new Vector3(0, 180, 0);
                    }
                }
            }
            // curr_team_hero_index was just set to 0, so the info panel shows slot 0. If that slot
            // is empty, the panel is not activated here.
            id = v2_teamlist_json[curr_team_hero_index].AsInt;
            if (id != -1) {
                var cd = new CardData(v2_cardlist_json["" + id]);
                GameObject _gi = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "info");
                NGUITools.SetActive(_gi, true);
                UILabel ui_hero_level = GTools.GetComponentInChildByPath<UILabel>(_gi, "level/txt_tip", true);
                ui_hero_level.text = "LV";
                ui_hero_level = GTools.GetComponentInChildByPath<UILabel>(_gi, "level/txt_num", true);
                ui_hero_level.text = "" + cd.cardlevel;
                UILabel ui_hero_name = GTools.GetComponentInChildByPath<UILabel>(_gi, "txt_name", true);
                ui_hero_name.text = cd.cardname;
                // Only when the shown hero is slot 0 does tapping the info panel send local code
                // 200126.
                if (curr_team_hero_index == 0) {
                    GTools.AddBtnAction(_gi, EBtnType.BTN_TYPE_LOCAL, 200126, null);
                }
            }
            // The award state is reset and rebuilt, and then the menu is flagged as loaded.
            ResetAward();
            SetGAwardList();
            isMainMenuLoaded = true;
        }
        // From here on the code runs even when the page was already showing, so the user info and
        // the mail badge are refreshed on every call.
        UpdateMenuUser();
        // The mail button sends server code 12301 with {"user_id": userID} as a string.
        JSONNode _j = new JSONClass();
        _j.Add("user_id", "" + userID);
        GameObject _gm = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "hero_info/ui_main_btn_mail");
        GTools.AddBtnAction(_gm, EBtnType.BTN_TYPE_SERVER, 12301, _j.ToString());
        UILabel ul_mail_unreadtxt = GTools.GetComponentInChildByPath<UILabel>(_gm, "ui_txt_unread", true);
        if (ul_mail_unreadtxt != null) {
            // The unread badge is hidden at zero. Otherwise it shows the count.
            if (gMailUnreadCount == 0) {
                NGUITools.SetActive(ul_mail_unreadtxt.gameObject, false);
            } else {
                NGUITools.SetActive(ul_mail_unreadtxt.gameObject, true);
                ul_mail_unreadtxt.text = "" + gMailUnreadCount;
            }
        }
        // The content dialog opens outside the guide. A first-day login outside the guide already
        // returned at the top, so in practice only the guide check matters here.
        if (!gIsInGuide && mIsFirstDayLogin != 1) {
            OnShowUIDialog_Content();
        }
    }

    public void ShowUISecond_HomePageV2() { }

}
