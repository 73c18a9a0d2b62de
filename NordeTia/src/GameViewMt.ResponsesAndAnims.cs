/*
 * Handles server responses and timed UI effects for the game view. Response_VersionCheck compares
 * the locally saved table versions with the server's list. It then either sends the command of the
 * first outdated table or loads the cached mall, VIP and PVP base data and enters the base state.
 * Response_HeroList fills save_json. OnLoadingFinish later runs ProcessGameGuide on that data and
 * shows the main UI unless a remembered task or the choose-hero guide step takes over. Coroutines
 * play relive, eat and evolve effects by adding Time.deltaTime each frame, then move the view on
 * through AddGameState and the shared guide fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.IO;
using System;
using System.Xml.Serialization;

public partial class GameViewMt : MonoBehaviour {
    // ==========================================
    // "Response_"
    // ==========================================


    public void Response_VersionCheck(JSONNode data) {
        // The saved file holds a JSON array of version entries; if it is missing, every entry from
        // the server counts as outdated.
        string path = Application.persistentDataPath + "/Version";


        // Rebuilt on every call, so it only ever holds what the saved file contains.
        mVersionLocal = new Dictionary<string, NordeTia.Version>();
        Dictionary<string, NordeTia.Version> tempVersionLocal = new Dictionary<string, NordeTia.Version>();

        if (File.Exists(path)) {
            string str = ZoFileTools.ReadStringFromFile(path, false);
            JSONNode _node = JSONNode.Parse(str);
            for (int i = 0, maxi = _node.Count; i < maxi; i++) {
                NordeTia.Version version = NordeTia.Version.JsonToObject(_node[i]);
                // Dictionary.Add throws on a repeated tablename, both here and in the server loops
                // below.
                mVersionLocal.Add(version.tablename, version);
            }
            // The server list is parsed the same way in both branches; only the local side depends
            // on the file.
            for (int i = 0, maxi = data.Count; i < maxi; i++) {
                NordeTia.Version version = NordeTia.Version.JsonToObject(data[i]);
                tempVersionLocal.Add(version.tablename, version);
            }
        } else {
            for (int i = 0, maxi = data.Count; i < maxi; i++) {
                NordeTia.Version version = NordeTia.Version.JsonToObject(data[i]);
                tempVersionLocal.Add(version.tablename, version);
            }
        }

        // The previous update list is cleared and replaced, so earlier entries do not carry over.
        if (mResUpdateVersions != null) {
            mResUpdateVersions.Clear();
            mResUpdateVersions = null;
        }

        mResUpdateVersions = new List<NordeTia.Version>();
        // A table is queued when it has no local entry or its version differs, e.g. local {hero:3}
        // and server {hero:3, mall:1} queue only mall.
        foreach (var pair in tempVersionLocal) {

            string tablename = pair.Value.tablename;

            if (mVersionLocal.ContainsKey(tablename)) {
                NordeTia.Version version = mVersionLocal[tablename];
                if (pair.Value.version != version.version) {
                    mResUpdateVersions.Add(pair.Value);
                }
            } else {
                mResUpdateVersions.Add(pair.Value);
            }

        }

        // Only the first queued entry's command is sent here; InitBaseSystemData runs only when no
        // table is outdated.
        if (mResUpdateVersions.Count > 0) {
            SendCommand(mResUpdateVersions[0].command);
        } else {
            InitBaseSystemData();
        }
    }

    /// <summary>
    /// 访问各种base数据
    /// </summary>
    private void InitBaseSystemData() {

        //app商城 数据更 新 内存
        {
            // Each block skips a missing file silently and appends parsed entries to GameResources
            // in array order.
            string path = Application.persistentDataPath + "/MallBaseData";
            if (File.Exists(path)) {
                string str = ZoFileTools.ReadStringFromFile(path, false);
                JSONNode json = JSONNode.Parse(str);
                if (json != null) {
                    for (int i = 0, maxi = json.Count; i < maxi; i++) {
                        NordeTia.MallItemBaseData item = new NordeTia.MallItemBaseData(json[i]);
                        GameResources.AddMallItemBaseData(item);
                    }
                }
            }
        }

        {
            string path = Application.persistentDataPath + "/VIPBaseData";
            if (File.Exists(path)) {
                string str = ZoFileTools.ReadStringFromFile(path, false);
                JSONNode json = JSONNode.Parse(str);
                if (json != null) {
                    for (int i = 0, maxi = json.Count; i < maxi; i++) {
                        NordeTia.VIPBaseData item = new NordeTia.VIPBaseData(json[i]);
                        GameResources.AddVIPBaseData(item);
                    }
                }
            }
        }


        {
            string path = Application.persistentDataPath + "/PvpBaseData";
            if (File.Exists(path)) {
                string str = ZoFileTools.ReadStringFromFile(path, false);
                JSONNode json = JSONNode.Parse(str);
                if (json != null) {
                    for (int i = 0, maxi = json.Count; i < maxi; i++) {
                        NordeTia.PvpBaseData item = new NordeTia.PvpBaseData(json[i]);
                        GameResources.AddPvpBaseData(item);
                    }
                }
            }
        }

        // The base state is added whether or not any of the three files existed.
        AddGameState(NordeTia.GameViewState.EGameViewStateBase);
    }
    // process guide according the info sent from server.
    public TGameGuideState ProcessGameGuide() {
        // Reads guide progress from save_json, so Response_HeroList must have stored the user node
        // before this runs.
        mGuide_ServerJson = save_json["user"]["gameguide"];
        TGameGuideState result = TGameGuideState.EGameUIGuide;
        // go through all the sections of guide.
        for (int i = 0; i < mGuide_ServerJson.Count; i++) {
            // Keys of the server guide object are section ids; the matching finish_id is looked up
            // in guide_json by the same id as a string.
            int iSection = mGuide_ServerJson.KeyAsInt(i);
            int iFinish_id = guide_json["guide_base"]["" + iSection]["finish_id"].AsInt;
            int iStep = mGuide_ServerJson[i]["step"].AsInt;
            //check if the guide has been finished.
            if (iStep < iFinish_id && iStep != 0) {
                gGuideSection = iSection;
                gGuideStep = iStep;
                gIsInGuide = true;

                // Section 1 at step 1 is special: the local step jumps to 8 while 7 is written
                // back into the server JSON. Returning EGameGuideChooseHero makes OnLoadingFinish
                // skip the main UI.
                if (gGuideSection == 1 && iStep == 1) {
                    gGuideStep = 8;
                    gGuideSection = 1;
                    mGuide_ServerJson["" + gGuideSection]["step"].AsInt = 7;
                    AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
                    return TGameGuideState.EGameGuideChooseHero;
                }

                // The home page is shown here only when no remembered task exists in the hero-list
                // data.
                if (!IsMemTask(DataResponse_HeroList)) {
                    ShowUIMain();
                    AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
                }

                AddGameState(NordeTia.GameViewState.EGameViewStateGuideInit);
                return TGameGuideState.EGameUIGuide;
            }
        }
        // Reached when every section is finished, at step 0, or absent.
        return TGameGuideState.EGameNoGuide;
    }

    public void Response_ReliveHero(JSONNode data) {
        // State 1 means the relive was accepted; any other value re-shows the reborn buttons and
        // reports missing cash.
        if (data["state"].AsInt == 1) {
            StartCoroutine(coReliveHero());
        } else {
            IsShowBattle_ReliveHero(true);
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_RELIVEHERO_NOT_CASH"]);
        }
    }
    public void IsShowBattle_ReliveHero(bool isShow) {
        // Six lineup slots: slot "lineup_member1".."6" holds "reborn0".."5", so the child index is
        // one less than the slot number; only that last child is null-checked.
        for (int id = 0; id < 6; id++) {
            Transform t = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (id + 1)).FindChild("reborn" + id);
            if (t != null) {
                gkUtility.ActiveGameObject(t.gameObject, isShow);
            }
        }
    }
    IEnumerator coReliveHero() {
        // The counter and death flag are updated before the button search, even if no button
        // matches.
        gReliveCount++;
        gIsHeroDeaths[gReliveIndex] = false;
        General_CloseView_UIDialog();

        int i = 0;
        // Index loop with RemoveAt, which stops at the first button whose name matches
        // gStr_btn_name, so at most one button is removed.
        while (i < gRebornBtnList.Count) {
            GameObject go = (GameObject)gRebornBtnList[i];
            if (go.name == gStr_btn_name) {
                go.transform.parent = null;
                DestroyObject(go);
                go = null;
                gRebornBtnList.RemoveAt(i);
                gIsHeroDeaths[gReliveIndex] = false;

                Transform ts = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (gReliveIndex + 1));
                mAudioManager.Play("Mt/music/sound_relife");

                //复活时的动画
                GameObject animation = GTools.LoadResourcesGameObject("Mt/Effect/new/resurgence");
                animation.transform.parent = ts;
                animation.transform.localPosition = Vector3.zero;
                // The resurrection effect stays on the slot for 3 seconds before the idle
                // animation and card restore.
                yield return new WaitForSeconds(3f);
                DestroyObject(animation);

                //复活结果
                Animation a = GetAnimationByMember(ts);
                a.Play("idle");
                TrailList tl = ts.GetComponentInChildren<TrailList>();
                ReliveCard(ts);
                UISlider usl = tl.cardinfo.GetComponentInChildren<UISlider>();
                // Sets the card's slider back to full (value 1) after ReliveCard.
                usl.value = 1;
                break;
            }
            ++i;
        }

        // All reborn buttons are re-shown after the relive, including the ones hidden while the
        // request was pending.
        for (int id = 0; id < 6; id++) {
            Transform t = ui_battle.transform.FindChild("down").FindChild("lineup_member" + (id + 1)).FindChild("reborn" + id);
            if (t != null) {
                gkUtility.ActiveGameObject(t.gameObject, true);
            }
        }

        // In guide section 1 the current step is marked ready so the guide can advance.
        if (gGuideSection == 1) {
            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
        }

        yield return 0;
    }

    public void Response_HeroList(JSONNode data) {
        mIsFirstDayLogin = data["first_login"].AsInt;
        jsonDebug = data["Debug"];
        DataResponse_HeroList = data;
        save_json["user"] = data["user"];
        v2_teamlist_json = data["user"]["teamlist"];

        v2_cardlist_json = data["herolist_json"];
        gYBTaskIndex = data["user"]["gybtaskindex"].AsInt;
        SpitUserJson();

        // ToString on a string node includes its quotes, e.g. "\"[1,2]\"" becomes "[1,2]" after
        // stripping the first and last characters, so it can be re-parsed as JSON below.
        string tempTaskTimes = save_json["user"]["tasktimes"].ToString();
        if (tempTaskTimes.Length >= 2) {
            if (tempTaskTimes.Substring(0, 1) == "\"")
                tempTaskTimes = tempTaskTimes.Substring(1, tempTaskTimes.Length - 2);
        }
        

        if (data["user_yb"] != null) {        
            mYBUserInfo = new YBUserInfo(data["user_yb"]);            
        }

        // Replaces the string with the parsed node so later code reads tasktimes as structured
        // JSON.
        save_json["user"]["tasktimes"] = JSONNode.Parse(tempTaskTimes);

        // Whole seconds since startup, stored next to the server time read on the following line.
        gFps = (int)Time.realtimeSinceStartup;
        gSeverTime = data["ntime"].AsInt;

        // Runs after save_json and the card and team lists are filled, which these two calls read
        // from.
        ActionTaskVersion(data);
        ActionLineupOrder(data);
    }

    public void OnLoadingFinish() {
        
        
        isInLoading = false;
        General_CloseView_UIDialog();
        ShowUiMainTextureBG();
        // ProcessGameGuide runs before ActionMemTask and may itself show the home page; the &&
        // stops the home page here when a remembered task runs or the hero-choice guide step is
        // active.
        TGameGuideState gmstate = ProcessGameGuide();
        if (!ActionMemTask(DataResponse_HeroList) &&
            gmstate != TGameGuideState.EGameGuideChooseHero) {
            ShowUIMain();
            AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
        }
    }

    public void ShowUiMainTextureBG() {
        if (mUiMainTexture != null) {
            gkUtility.ActiveGameObject(mUiMainTexture.gameObject, true);
            GamePerformanceOptimization(mUiMainTexture.gameObject);
        }
    }

    private void LuckyAcitonNewMall(JSONNode data) {
        
    }

    void LuckyAciton(JSONNode data) {
        //  success
        if (data["s"].AsInt == 1) {
            General_CloseView_UISecond();
            mAudioManager.Play("Mt/music/sound_drawcard1");
            heroawardresult_json = data["ha"];

            v2_cardlist_json = data["herolist_json"];

            JSONNode jlevelcards = data["hl"];
            // gLevelCards is reallocated to the size of "hl" on every successful draw.
            gLevelCards = new int[jlevelcards.Count];
            for (int i = 0; i < jlevelcards.Count; i++) {
                gLevelCards[i] = jlevelcards[i].AsInt;
            }

            save_json["user"]["friendpoint"].AsInt = data["fp"].AsInt;


            // The coroutine receives the old diamond count before the next line overwrites it, so
            // this order lets it animate from old to new.
            StartCoroutine(coAnimateDiamond(save_json["user"]["diamond"].AsInt, data["curd"].AsInt));
            save_json["user"]["diamond"].AsInt = data["curd"].AsInt;

            UpdateMenuUser();

            gIsBackToState = false;
            // Clearing gIsBackToState before the award-result state is added.
            AddGameState(NordeTia.GameViewState.EGameViewStateAwardResultInfo);
        }
        else if (data["s"].AsInt == 2) {

            // The bag-full dialog offers four buttons: open the equipment UI, cancel, sell heroes,
            // or go to box unlock.
            General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");

            GameObject goBagMaxHeroBag = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherobag");
            GTools.AddBtnAction(goBagMaxHeroBag, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_CardUi_ShowUICardUiEquip);

            GameObject goBagMaxDialogCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherocancel");
            GTools.AddBtnAction(goBagMaxDialogCancel, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_CloseUI);

            GameObject goSell = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherosell");
            GTools.AddBtnAction(goSell, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_CardUi_UISelectUISelectDlgSellHero);

            GameObject goUpGrade = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxheroupgrade");
            GTools.AddBtnAction(goUpGrade, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_CardUi_GuideToBoxUnlockUI);

        } else {
            // Friendship-point draws (F1, F10) report missing friendship; every other draw type
            // reports missing diamonds.
            if (gLuckyType == LuckyType.ELuckyF10 || gLuckyType == LuckyType.ELuckyF1) {
                GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_FRIENDSHIP_NOT"]);
            } else {
                GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_DIAMOND_NOT"]);
            }
        }
    }

    IEnumerator coEatHero(int eatnum) {
        float stime = 0f;
        GameObject gef = new GameObject("eaten1");
        for (int i = 0; i < eatnum; i++) {
            GameObject go = GTools.LoadResourcesGameObject("Mt/Effect/new/levelup_star_fly");
            // Stars are placed three per column: i/3 picks the column and i%3 the row. For i=4
            // that gives x = 1·1.35 − 0.675 = 0.675 and y = 0.5 − 1·0.33 = 0.17.
            go.transform.position = new Vector3((i / 3) * 1.35F - 0.675F, 0.5f - (i % 3) * 0.33f, -4f);
            go.transform.parent = gef.transform;
        }
        yield return new WaitForSeconds(.5f);
        DestroyObject(gef);
        gef = null;
        GameObject gef2 = new GameObject("eaten2");
        stime = 0f;

        // Level-up animations start while the eaten cards are removed, after the first half-second
        // of stars.
        StartCoroutine(CoAnimationLevelUpStart());
        StartCoroutine(CoAnimationLevelUp());

        for (int i = 0; i < gEatenObjList.Count; i++) {
            GameObject eo = (GameObject)gEatenObjList[i];
            eo.transform.parent = null;
            DestroyObject(eo);
        }
        gEatenObjList.Clear();

        yield return new WaitForSeconds(.5f);
        stime = 0f;

        gIsNeedBig = false;
        ArrayList gflyList = new ArrayList();
        ArrayList gflyPos = new ArrayList();

        for (int i = 0; i < eatnum; i++) {
            GameObject go = GTools.LoadResourcesGameObject("Mt/Effect/new/levelup_star_fly");
            go.transform.parent = aniObj.transform;
            go.transform.position = new Vector3((i / 3) * 1.35F - 0.675F, 0.5f - (i % 3) * 0.33f, -4f);
            // The start position keeps x and y but moves z to −18, the same depth as the target.
            gflyPos.Add(new Vector3(go.transform.position.x, go.transform.position.y, -18f));
            gflyList.Add(go);
        }

        Vector3 tarpos = new Vector3(0, 0.3f, -18f);
        float flytime = 0.25f;
        // Linear move over 0.25 s; at stime 0.125, t is 0.5 and each star sits halfway between its
        // start and tarpos.
        while (stime < flytime) {
            stime += Time.deltaTime;

            for (int i = 0; i < gflyList.Count; i++) {
                GameObject gfly = (GameObject)gflyList[i];
                Vector3 gpos = (Vector3)gflyPos[i];
                float t = stime / flytime;
                gfly.transform.position = gpos * (1 - t) + tarpos * (t);
            }
            yield return 0;
        }

        for (int i = 0; i < gflyList.Count; i++) {
            GameObject gf = (GameObject)gflyList[i];
            DestroyObject(gf);
        }

        DestroyObject(gef);
        gef = null;
        DestroyObject(gef2);
        gef2 = null;

        yield return new WaitForSeconds(1);

        DestroyObject(gef);
        gef = null;

        // eat_json is reduced to a one-element array holding its first value.
        eat_json = JSONNode.Parse("[" + eat_json[0].AsInt + "]");
        eat_json = JSONNode.Parse("[" + eat_json[0].AsInt + "]");

    }

    /// <summary>
    /// Polls every frame and destroys oani once none of its Animation components is playing, or
    /// after time seconds. A time of 0 means no timeout, e.g. time=2 forces removal after 2 s.
    /// </summary>
    IEnumerator coWaitPlayAnis(GameObject oani, float time = 0) {
        Animation[] anis = oani.GetComponentsInChildren<Animation>();

        float stime = 0;

        while (true) {
            bool isaniend = true;
            for (int i = 0; i < anis.Length; i++) {
                if (anis[i].isPlaying) {
                    isaniend = false;
                }
            }
            stime += Time.deltaTime;
            if (time != 0 && stime >= time) {
                isaniend = true;
            }

            if (isaniend) {
                DestroyObject(oani);
                break;
            }
            yield return 0;
        }
    }



    IEnumerator coPlayAni_Sound() {
        float mtime = 0;
        bool f1 = true;
        bool f2 = true;
        // Runs for 6.8 s; f1 and f2 make each sound play at most once. The light sound plays only
        // if some frame falls between 0.9 and 1.67 s.
        while (mtime < 6.8f) {
            mtime += Time.deltaTime;
            if (mtime > 0.9f && mtime < 1.67f && f1) {
                f1 = false;
                mAudioManager.Play("Mt/music/sound_light");
            }
            if (mtime > 1.67f && f2) {
                mAudioManager.Play("Mt/music/sound_cardexp");
                f2 = false;
            }
            yield return 0;
        }
    }




    IEnumerator coRovolute() {

        // Colliders on both UI roots are disabled so input is blocked during the effect; they are
        // re-enabled near the end.
        gkUtility.ActiveBoxCollider(mUI_Main, false);
        gkUtility.ActiveBoxCollider(mUI_Second, false);
        // In guide section 1 the finger hint and black overlay are removed before the effect
        // starts.
        if (gIsInGuide && gGuideSection == 1) {
            gIsFingerFade = true;
            if (mUiGuideHint != null) {
                NGUITools.SetActive(mUiGuideHint, false);
            }
            DestroyGuideBlack();
        }
        NGuiSetButtonDisable(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_rovolutehero_btn"));

        SpitUserJson();

        gIsNeedBig = false;
        ArrayList anis = new ArrayList();
        ArrayList gitemobjs = new ArrayList();

        // The effect depends on star count and isHeroAdd; star counts other than 3, 4 or 5 keep
        // the white-green default.
        string effect_path = "effect_evolve_whitegreen";
        if (mRovoluteCard.nstar == 3) {
            effect_path = "effect_evolve_whitegreen";
            if (mRovoluteCard.isHeroAdd) {
                effect_path = "effect_evolve_greengold";
            }
        } else if (mRovoluteCard.nstar == 4) {
            effect_path = "effect_evolve_greenblue";
            if (mRovoluteCard.isHeroAdd) {
                effect_path = "effect_evolve_bluegold";
            }
        } else if (mRovoluteCard.nstar == 5) {
            effect_path = "effect_evolve_bluepurple";
            if (mRovoluteCard.isHeroAdd) {
                effect_path = "effect_evolve_purplegold";
            }
        }

        GameObject effect = GTools.LoadResourcesGameObject(IPath2DNEffect + effect_path);

        effect.transform.parent = gobjUpgradeBg.transform;
        effect.transform.localScale = Vector3.one;

        // Tails 1 to 5 are shown only when isCanEvolution is set.
        if (isCanEvolution) {
            for (int i = 1; i < 6; i++) {
                GameObject gitem = GTools.GetGameObjectInChild(effect, "effect_evolve/evolve_tail/evolve_tail_" + i);
                gitem.SetActive(true);
            }
        }

        // RovoluteItems+1 extra tails are shown, starting at tail 6 when RovoluteItems is 0 or 2
        // and at tail 7 otherwise, e.g. RovoluteItems=1 enables tails 7 and 8.
        for (int i = 0; i < RovoluteItems + 1; i++) {
            if (RovoluteItems == 0 || RovoluteItems == 2) {
                GameObject gitem = GTools.GetGameObjectInChild(effect, "effect_evolve/evolve_tail/evolve_tail_" + (6 + i));
                gitem.SetActive(true);
            } else {
                GameObject gitem = GTools.GetGameObjectInChild(effect, "effect_evolve/evolve_tail/evolve_tail_" + (7 + i));
                gitem.SetActive(true);
            }
        }

        float stime = 0f;
        bool flag = true;
        while (stime < 5.5f) {
            stime += Time.deltaTime;
            // This window repeats on every frame between 0.2 and 0.4 s, hiding the same lights,
            // halos and hero items each time.
            if (stime >= 0.2f && stime < 0.4f) {
                for (int i = 0; i < RovoluteItems + 1; i++) {
                    if (RovoluteItems == 0 || RovoluteItems == 2) {
                        gobjUpgradeBg.transform.FindChild("evolve").FindChild("evolve").FindChild("evolve_light_2_" + (i + 1)).gameObject.SetActive(false);
                        gobjUpgradeBg.transform.FindChild("evolve").FindChild("evolve").FindChild("evolve_halo_" + (i + 1)).gameObject.SetActive(false);
                        // Item slots use the same offset as the lights: counts 0 and 2 start at
                        // slot 1, others at slot 2.
                        mUI_Second.transform.FindChild("item_member/item_member" + (i + 1)).FindChild("heroitem").gameObject.SetActive(false);
                    } else {
                        gobjUpgradeBg.transform.FindChild("evolve").FindChild("evolve").FindChild("evolve_halo_" + (i + 2)).gameObject.SetActive(false);
                        gobjUpgradeBg.transform.FindChild("evolve").FindChild("evolve").FindChild("evolve_light_2_" + (i + 2)).gameObject.SetActive(false);
                        mUI_Second.transform.FindChild("item_member/item_member" + (i + 2)).FindChild("heroitem").gameObject.SetActive(false);
                    }
                }
                if (isCanEvolution) {
                    for (int i = 1; i < 6; i++) {
                        GameObject gobjItemMember = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member" + i);
                        gobjItemMember.SetActive(false);
                    }
                }
            }

            if (stime >= 0.8f && stime <= 1f) {
                mUI_Second.transform.FindChild("herolinfoframe").gameObject.SetActive(false);
            }

            // At 4.5 s the model poses once. Without an "attack" clip it chains attack_1..3,
            // waiting for each; stime does not advance during those waits, so the loop runs
            // longer.
            if (stime > 4.5f && flag) {
                mAudioManager.Play("Mt/music/sound_pose");
                flag = false;
                Animation a = GetAnimationByModel(gcardmodel);
                if (a != null) {
                    AnimationClip ac = a.GetClip("attack");
                    string clipName = "attack";
                    float anispeed = 1f;
                    if (ac == null)//播放三次攻击
                    {
                        if (a != null) {
                            a["attack_1"].speed = anispeed;
                            a.Play("attack_1");
                        }
                        while (a != null && a.isPlaying) {
                            yield return 0;
                        }
                        if (a != null) {
                            a["attack_2"].speed = anispeed;
                            a.Play("attack_2");
                        }
                        while (a != null && a.isPlaying) {
                            yield return 0;
                        }
                        if (a != null) {
                            a["attack_3"].speed = anispeed;
                            a.Play("attack_3");
                        }
                    } else {
                        a[clipName].speed = anispeed;
                        a.Play(clipName);
                    }
                } else {
                    Debug.Log(" ---not find Animation component---");
                }
            }
            yield return 0;
        }

        DestroyObject(effect);
        effect = null;
        Animation AEvolveLightfire = gobjEffectEvolveLightfire.transform.FindChild("evolve_light_1").GetComponent<Animation>();
        // The lingering light-fire object plays its fade clip and is destroyed half a second
        // later.
        AEvolveLightfire.Play("effect_evolve_lightfire_xiaoshi", PlayMode.StopAll);
        yield return new WaitForSeconds(.5f);
        UnityEngine.Object.Destroy(gobjEffectEvolveLightfire);

        // Resetting to −1 makes the tail loops above run zero times until a new value is set.
        RovoluteItems = -1;

        isCanEvolution = false;
        gkUtility.ActiveBoxCollider(mUI_Main, true);
        gkUtility.ActiveBoxCollider(mUI_Second, true);
        AddGameState(NordeTia.GameViewState.BTN_AfterRovoluteSelectHeroSearch);
        // The evolve button is re-enabled only after the whole sequence, including the new state.
        NGuiSetButtonEnable(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_rovolutehero_btn"));
        if (gIsInGuide && gGuideSection == 1) {
            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
        }
    }

    /// <summary>
    /// Keeps the level-up effect under aniObj for 1.5 s, then destroys it.
    /// </summary>
    IEnumerator coStartSkill() {
        GameObject gef = GTools.LoadResourcesGameObject("Mt/Effect/prefab/levelup");
        gef.transform.parent = aniObj.transform;
        float stime = 0f;
        while (stime < 1.5f) {
            stime += Time.deltaTime;
            yield return 0;
        }
        DestroyObject(gef);
        gef = null;
    }

    void GoToGameMain() {
        if (isUseNet) {
            // Online, energy is not recomputed here; the timer is hidden when energy is at or
            // above the cap of 120.
            if (save_json["user"]["tl"].AsInt >= 120) {
                gkUtility.ActiveGameObject(gObjTime, false);
            } else {
                gkUtility.ActiveGameObject(gObjTime, true);
            }
        } else {
            // Offline, energy is rebuilt from elapsed time: addeng = elapsed / ENERGY_RECOVER_TIME
            // using integer division.
            int now = save_json["user"]["time"].AsInt;//刷新能量预约时间
            int ttime = gkUtility.timeStamp(DateTime.Now);
            int stime = ttime - now;
            int addeng = stime / ENERGY_RECOVER_TIME;
            save_json["user"]["tl"].AsInt += addeng;
            if (save_json["user"]["tl"].AsInt >= 120) {
                save_json["user"]["tl"].AsInt = 120;
                gkUtility.ActiveGameObject(gObjTime, false);
            } else {
                gkUtility.ActiveGameObject(gObjTime, true);
            }
            // Time advances only by full intervals, so a remainder carries over. With 700 s
            // elapsed and an interval of 300, energy rises by 2, time moves 600 s and 100 s remain
            // toward the next point.
            now += addeng * ENERGY_RECOVER_TIME;
            save_json["user"]["time"].AsInt = now;
            SaveRecord();
        }

        ShowUIMain();
        AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
    }

    void ShowBuyDialog() {
        // Three buy types each open their own dialog; any other type shows nothing.
        if (gBuyItemType == TBuyItemType.EBuyMaxHero) {

            if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_buybackbag")) {
                SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt").text = string.Format(strings_global_json["GLOBAL_LABEL_BUY_BAG_TIP"], mGameChannel, 5);
                //btn
                GameObject go_ok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
                GameObject go_no = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");

                GTools.AddBtnAction(go_ok, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_BuyMaxBackPack);
                GTools.AddBtnAction(go_no, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_CloseUIDialog);
            }
        } else if (gBuyItemType == TBuyItemType.EBuyMaxFriend) {

            if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_buyfriend")) {
                SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt").text = string.Format(strings_global_json["GLOBAL_LABEL_BUY_FRIEND_TIP"], mGameChannel, 5);

                // The confirm button carries a JSON payload with the user id and the numeric buy
                // type.
                JSONNode data = new JSONClass();
                data.Add("ID", "" + userID);
                data.Add("V", "" + (int)gBuyItemType);

                GameObject go_ok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
                GameObject go_no = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
                GTools.AddBtnAction(go_ok, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_BuyMaxFriend, data.ToString());
                GTools.AddBtnAction(go_no, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_CloseUIDialog);

            }

        } else {
            if (gBuyItemType == TBuyItemType.EBuyTL) {
                if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_buytl")) {
                    SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                    SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
                    GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt").text = string.Format(strings_global_json["GLOBAL_LABEL_BUY_TL_TIP"], mGameChannel);

                    // At full energy both buttons only close the dialog and no purchase action is
                    // bound.
                    if (save_json["user"]["tl"].AsInt >= 120) {
                        UILabel text = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt");
                        text.text = STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TILT_HAS_FULL"];
                        //btn
                        GameObject go_ok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
                        GameObject go_no = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
                        GTools.AddBtnAction(go_ok, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_CloseUIDialog);
                        GTools.AddBtnAction(go_no, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_CloseUIDialog);

                        return;
                    }

                    // The price is relive × mGameChannel, and it replaces the tip text set a few
                    // lines above.
                    int diamond = save_json["user"]["relive"].AsInt * mGameChannel;
                    UILabel text1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt");
                    text1.text = string.Format(strings_global_json["GLOBAL_LABEL_BUY_TL_TIP"], diamond);

                    JSONNode data = new JSONClass();
                    data.Add("ID", "" + userID);
                    data.Add("V", "" + (int)gBuyItemType);

                    //btn
                    GameObject go_ok1 = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
                    GameObject go_no1 = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
                    GTools.AddBtnAction(go_ok1, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_GameCommon_OnBuyItem, data.ToString());
                    GTools.AddBtnAction(go_no1, EBtnType.BTN_TYPE_LOCAL, RequestID.EReq_Common_CloseUIDialog);
                }
            }
        }
    }

    public void Resumegame()//回到游戏
    {
        // Does nothing while the second-UI state is the logo; otherwise the game is reset before
        // the state and resume coroutines start.
        if (mGameViewState_UISecond != NordeTia.GameViewState.EGameViewStateLogo) {
            ResetGame();
            StartCoroutine(coGameState());
            StartCoroutine(coResumegame());
        }
    }
}
