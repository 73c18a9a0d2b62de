/*
 * Runs the card-draw reward presentation, several looping model animations and helpers that grey
 * out or restore NGUI buttons. coAward plays a draw effect for three seconds (unless
 * gIsBackToState is set), then builds a one- or ten-card result dialog from heroawardresult_json
 * and wires its buttons, passing repeat counts derived from the saved diamond and friend-point
 * balances. SetGAwardList rebuilds gAwardList by joining saved reward progress with the "awrad"
 * config table. The model coroutines share one timing scheme: a cycle restarts every few seconds,
 * and inside it the model scales up, spins and scales back. The disable and enable helpers are
 * meant to be used in matching pairs, since each enable variant reverses what its disable variant
 * changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour
{
    /// <summary>
    /// Runs in two phases, the draw effect and then the result dialog, so the dialog only appears
    /// once the effect has been destroyed.
    /// </summary>
    IEnumerator coAward()
    {
        if (gIsInGuide)
        {
            gIsFingerFade = true;
        }

        // When returning to this state, the effect and its wait are skipped and the dialog is
        // built at once.
        if (!gIsBackToState)
        {
            HideUIMain();
            GameObject paticleobj = null;
            // Each draw type loads its own effect prefab; whichever is chosen is parented under
            // aniObj so it plays inside the animation area.
            if (gLuckyType == LuckyType.ELuckyD1)
            {
                paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/lottery_diamond_one");
            }
            if (gLuckyType == LuckyType.ELuckyF1)
            {
                paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/Lottery_friend_one");
            }
            if (gLuckyType == LuckyType.ELuckyD10)
            {
                paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/lottery_diamond_ten");
            }
            if (gLuckyType == LuckyType.ELuckyF10)
            {
                paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/Lottery_friend_ten");
            }
            paticleobj.transform.parent = aniObj.transform;
            // Counts frame time rather than frames, so the effect lasts about three seconds at any
            // frame rate, e.g. roughly 180 frames at 60 fps.
            float stime = 0;
            while (stime < 3)
            {
                stime += Time.deltaTime;
                yield return 0;
            }
            mAudioManager.Play("Mt/music/sound_drawcard2", false);
            UnityEngine.Object.DestroyObject(paticleobj);
            paticleobj = null;
        }
        // The result count picks the layout: exactly 1 uses the single-card dialog, exactly 10 the
        // ten-card grid, and any other count shows no dialog.
        if (heroawardresult_json.Count == 1)
        {
            // Setup only runs when the dialog was shown; the new dialog is then reached through
            // mUI_Second.
            if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Dlg/cardui_rewardresultdlg"))
            {
                SetUILabel(mUI_Second, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Second, "btn_again/txt", "GLOBAL_BUTTON_TRY_AGAIN");
                GameObject gobjBtnAgain = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_again");
                GameObject gobjBtnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
                GameObject gobjUIGrid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "grid");
                // Builds one result card: the item goes under the grid, the reward effect under
                // its model node, and NGUISetHeroCard fills it from the drawn hero id.
                GameObject gobjHeroItem = GTools.AddNGUIChild(gobjUIGrid, "Mt/2DUI/GameNGUI/ListItem/rewardhero_item");
                GameObject model = GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "heroitem/model");
                GTools.AddNGUIChild(model, "Mt/2DUI/GameNGUI/ListItem/rewardhero_Effect");
                GameObject gobjHeroItemModel = GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "heroitem");
                NGUISetHeroCard(heroawardresult_json[0].AsInt, gobjHeroItemModel, "3DItem", false);
                GTools.AddBtnAction(gobjHeroItem, EBtnType.BTN_TYPE_LOCAL, 200245, null);

                // Repeat counts use integer division of the saved balances, e.g. 1000 diamonds /
                // 260 gives 3 and 250 friend points / 100 gives 2; each count travels to its
                // repeat button as the JSON {"num":n}.
                int diamondNeedPerTimes = 260;
                JSONNode jd = new JSONClass();
                jd["num"].AsInt = save_json["user"]["diamond"].AsInt / diamondNeedPerTimes;
                JSONNode jdf = new JSONClass();
                jdf["num"].AsInt = save_json["user"]["friendpoint"].AsInt / 100;
                if (gLuckyType == LuckyType.ELuckyD1)
                {
                    // At guide section 1, step 69, the confirm button gets the guide action and
                    // the step is marked ready to advance; the repeat button gets no action in
                    // that case.
                    if (gIsInGuide && (gGuideSection == 1) && (gGuideStep == 69))
                    {
                        GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, 200018, null);
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                    else
                    {
                        GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, 200021, null);
                        GTools.AddBtnAction(gobjBtnAgain, EBtnType.BTN_TYPE_LOCAL, 200199, jd.ToString());
                    }
                }
                if (gLuckyType == LuckyType.ELuckyF1)
                {
                    // Same guide handling for the single friend-point draw, at section 1, step 75.
                    if (gIsInGuide && (gGuideSection == 1) && (gGuideStep == 75))
                    {
                        GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, 200029, null);
                        GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
                    }
                    else
                    {
                        GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, 200020, null);
                        GTools.AddBtnAction(gobjBtnAgain, EBtnType.BTN_TYPE_LOCAL, 200201, jdf.ToString());
                    }
                }

            }
        }
        else if (heroawardresult_json.Count == 10)
        {
            if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Dlg/cardui_rewardresulttendlg"))
            {
                SetUILabel(mUI_Second, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Second, "btn_again/txt", "GLOBAL_BUTTON_TRY_AGAIN");
                GameObject gobjBtnAgain = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_again");
                GameObject gobjBtnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
                GameObject gobjUIGrid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "grid");
                UIGrid grid = GTools.GetComponentInChildByPath<UIGrid>(mUI_Second, "grid", true);
                // Reads entries 0 to 9, which the Count == 10 check above guarantees exist.
                for (int i = 0; i < 10; i++)
                {
                    GameObject gobjHeroItem = GTools.AddNGUIChild(gobjUIGrid, "Mt/2DUI/GameNGUI/ListItem/rewardhero_item");
                    GameObject model = GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "heroitem/model");
                    GTools.AddNGUIChild(model, "Mt/2DUI/GameNGUI/ListItem/rewardhero_Effect");
                    GameObject gobjHeroItemModel = GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "heroitem");
                    NGUISetHeroCard(heroawardresult_json[i].AsInt, gobjHeroItemModel, "3DItem", false);
                    JSONNode jd = new JSONClass();
                    // Each card's click payload carries its position as {"i":i}, so the handler
                    // can tell which of the ten was pressed.
                    jd["i"].AsInt = i;
                    GTools.AddBtnAction(gobjHeroItem, EBtnType.BTN_TYPE_LOCAL, 200246, jd.ToString());
                }
                // Repositioning after all ten items are added lets the grid lay them out together.
                grid.Reposition();
                int diamondNeedPerTimes = 260;
                JSONNode jdn = new JSONClass();
                jdn["num"].AsInt = save_json["user"]["diamond"].AsInt / diamondNeedPerTimes;
                JSONNode jdf = new JSONClass();
                jdf["num"].AsInt = save_json["user"]["friendpoint"].AsInt / 100;
                if (gLuckyType == LuckyType.ELuckyD10)
                {
                    GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, 200021, null);
                    GTools.AddBtnAction(gobjBtnAgain, EBtnType.BTN_TYPE_LOCAL, 200200, jdn.ToString());
                }
                if (gLuckyType == LuckyType.ELuckyF10)
                {
                    GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, 200020, null);
                    GTools.AddBtnAction(gobjBtnAgain, EBtnType.BTN_TYPE_LOCAL, 200202, jdf.ToString());
                }
            }
            // gBtnScript is activated only for the ten-card result, not the single one.
            gkUtility.ActiveGameObject(gBtnScript, true);
        }
    }
	/// <summary>
	/// Always clears gAwardList first, so a missing "reward" entry leaves it empty. Saved slots 0,
	/// 1, 4, 9 and 10 are skipped. Slots below 7 (2, 3, 5, 6) are tiered: the saved value selects a
	/// tier in gamec_json["awrad"][i], e.g. value 2 reads tier 2, and once the value reaches the
	/// tier count a RewardClass(-1) placeholder is added instead. Later slots have a single config
	/// entry, and their saved value is passed where tiered slots pass the config type.
	/// </summary>
	private void SetGAwardList()
	{
		gAwardList.Clear();
		if (save_json ["user"] ["reward"] == null)
			return;
		RewardClass rc;
		for (int i = 0; i < save_json["user"]["reward"].Count; i++) {
			string strkey = save_json["user"]["reward"][i][0];
			int value = save_json["user"]["reward"][i][1].AsInt;
			int Onetime_index = 7;
			if(i == 0 || i == 1 || i == 4 || i == 9 || i == 10)
				continue;
			// Onetime_index splits the tiered slots from the single-entry slots.
			if (i < Onetime_index) {
				if (value >= gamec_json["awrad"][i].Count) {
					rc = new RewardClass (-1);
					gAwardList.Add (rc);
				} else {			
					int status = save_json["user"]["reward"][i][2].AsInt;
					int iffirst = 0;
					if(i == 0){
						iffirst = save_json["user"]["reward"][i][3].AsInt;
					}
					string suri = (string)gamec_json["awrad"][i][value][0];
					int type = gamec_json["awrad"][i][value][1].AsInt;
					string desc1 = (string)gamec_json["awrad"][i][value][2];
					int desc2 = gamec_json["awrad"][i][value][3].AsInt;

					// A saved status of 1 marks the reward "Done"; every other status gives
					// "Doing".
					if (status == 1) {
						rc = new RewardClass ("Done", suri, type, desc1, desc2);
					} else {
						rc = new RewardClass ("Doing", suri, type, desc1, desc2);
					}
					if(i == 0 && iffirst == 1){
						rc.iffirst = 1;
					}
					// Tiered entries keep their tier in nifvalue; every added entry keeps its
					// saved slot in rewardindex, since skipped slots make list positions differ
					// from slot numbers.
					rc.nifvalue = value;
					rc.rewardindex = i;
					gAwardList.Add (rc);
				}
				
				
			} else {
				string suri = (string)gamec_json["awrad"][i][0];
				int type = gamec_json["awrad"][i][1].AsInt;
				string desc1 = (string)gamec_json["awrad"][i][2];
				int desc2 = gamec_json["awrad"][i][3].AsInt;
				int status = save_json["user"]["reward"][i][2].AsInt;

				if (status == 1) {
					rc = new RewardClass ("Done", suri, value, desc1, desc2);
				} else {
					rc = new RewardClass ("Doing", suri, value, desc1, desc2);
				}
				rc.rewardindex = i;
				gAwardList.Add (rc);
			}
				
		}	
	}

    /// <summary>
    /// Returns the first child not named "effect", or null for a null model or when no such child
    /// exists. The animation coroutines rotate this child so that any attached effect does not turn
    /// with the model.
    /// </summary>
    GameObject getModel(GameObject model)
    {
        if (model == null)
        {
            return null;
        }
        for (int i = 0; i < model.transform.childCount; i++)
        {
            Transform child = model.transform.GetChild(i);
            if (child.name != "effect")
            {
                return child.gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Waits while gICardModelAni is positive and decrements it on exit. Loops while gCardModelAni
    /// stays true and mUI_Main exists, with each cycle lasting satime = 4 s. The first cycle
    /// animates model 0; every later cycle first restores the previous model's rotation, scale and
    /// position, then picks a random model and records its original scale and position.
    /// </summary>
    IEnumerator coMainCardModel()
    {
        while (gICardModelAni > 0)
        {
            yield return 0;
        }
        float stime = 0;
        float sntime = 2;
        float satime = 4;
        gCardModelAni = true;
        int nprentime = 0;
        // The model count is taken once at start and sets the random range, while the nmodel <
        // Count checks guard against the list shrinking afterwards.
        int gCardModelCount = gCardModelList.Count;
        int nmodel = 0;
        Vector3 oscale = Vector3.one;
        Vector3 opos = Vector3.one;
        GameObject obj;
        if (gCardModelCount != 0)
        {
            obj = (GameObject)gCardModelList[nmodel];
            oscale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
            opos = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
        }
        while (gCardModelAni && (gCardModelCount > 0))
        {
            if (mUI_Main == null)
            {
                break;
            }
            stime += Time.deltaTime;
            int ntime = (int)(stime / satime);
            if (ntime > nprentime)
            {
                if (nmodel < gCardModelList.Count)
                {
                    obj = (GameObject)gCardModelList[nmodel];
                    getModel(obj).transform.localEulerAngles = new Vector3(0, 180, 0);
                    obj.transform.localScale = oscale;
                    obj.transform.position = new Vector3(opos.x, opos.y, opos.z);
                }
                r = new System.Random(GetRandomSeed());
                // Yields an index from 0 to count - 1, e.g. with 3 models rvalue 2417 gives 2417 /
                // 1000 = 2. The shared field r is reseeded on every pick.
                int rvalue = r.Next() % (1000 * gCardModelCount);
                nmodel = rvalue / 1000;
                nprentime = ntime;
                if (nmodel < gCardModelList.Count)
                {
                    obj = (GameObject)gCardModelList[nmodel];
                    oscale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
                    opos = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
                }
            }
            if (nmodel < gCardModelList.Count)
            {
                obj = (GameObject)gCardModelList[nmodel];
                // rtime is the time within the current cycle. From 0 to 0.5 s the scale grows from
                // 1x to 1.8x, from 0.5 to 1.5 s the model spins one full turn at 360 degrees per
                // second while keeping that scale, and from 1.5 to 2 s it shrinks back; the rest
                // of the cycle is idle.
                float rtime = stime - satime * ntime;
                float mscale = 0;
                float bscale = 0.8f;
                if (rtime >= sntime * 0.25f && rtime < sntime * 0.75f)
                {
                    getModel(obj).transform.localEulerAngles = new Vector3(0, (rtime - sntime * 0.25f) * 360.0f + 180, 0);
                    // Moves the model to z = -15 while animating; its original position is only
                    // put back when the next cycle resets it.
                    obj.transform.position = new Vector3(opos.x, opos.y, -15);
                }
                else if (rtime < sntime * 0.25f)
                {
                    // Example: at rtime 0.25 the factor is 1 + 0.25 / 0.5 * 0.8 = 1.4 times the
                    // recorded scale.
                    mscale = 1 + rtime / (sntime * 0.25f) * bscale;
                    obj.transform.localScale = oscale * mscale;
                    obj.transform.position = new Vector3(opos.x, opos.y, -15);
                }
                else if (rtime >= sntime * 0.75f && rtime < sntime * 1.0f)
                {
                    mscale = 1 + (sntime - rtime) / (sntime * 0.25f) * bscale;
                    obj.transform.localScale = oscale * mscale;
                    obj.transform.position = new Vector3(opos.x, opos.y, -15);
                }
            }
            yield return 0;
        }
        gICardModelAni--;
    }
    /// <summary>
    /// Animates the single model gcardmodel while gIsHeroModel stays true. At each 4 s cycle
    /// boundary the rotation is reset and a coin flip chooses between the scale-and-spin animation
    /// and an attack played through coPlayNs. The first cycle always uses the scale-and-spin
    /// animation, since mstate starts at 0.
    /// </summary>
    IEnumerator coHeroModel()
    {
        gIsHeroModel = true;
        float stime = 0;
        float sntime = 2;
        float satime = 4;
        int nprentime = 0;
        int nmodel = 0;
        GameObject obj = gcardmodel;
        // oscale stays Vector3.one here, so the scale is set absolutely, e.g. 1 + 0.5 / 0.5 * 0.3
        // = 1.3 at the peak, rather than relative to the model's own scale.
        Vector3 oscale = Vector3.one;
        Vector3 opos = Vector3.one;
        opos = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);

        int mstate = 0;
        while (gIsHeroModel)
        {
            stime += Time.deltaTime;
            int ntime = (int)(stime / satime);
            if (ntime > nprentime)
            {
                obj = gcardmodel;
                getModel(obj).transform.localEulerAngles = new Vector3(0, 180, 0);
                r = new System.Random(GetRandomSeed());
                int rvalue = r.Next() % 1000;
                if (rvalue >= 500)
                {
                    mstate = 1;
                }
                else
                {
                    mstate = 0;
                }
                nprentime = ntime;
            }
            if (mstate == 0)
            {
                float rtime = stime - satime * ntime;
                float mscale = 0;
                float bscale = 0.3f;
                if (rtime >= sntime * 0.25f && rtime < sntime * 0.75f)
                {
                    getModel(obj).transform.localEulerAngles = new Vector3(0, (rtime - sntime * 0.25f) * 360.0f + 180, 0);
                    obj.transform.position = new Vector3(opos.x, opos.y, -10);
                }
                else if (rtime < sntime * 0.25f)
                {
                    mscale = 1 + rtime / (sntime * 0.25f) * bscale;
                    obj.transform.localScale = oscale * mscale;
                    obj.transform.position = new Vector3(opos.x, opos.y, -10);
                }
                else if (rtime >= sntime * 0.75f && rtime < sntime * 1.0f)
                {
                    mscale = 1 + (sntime - rtime) / (sntime * 0.25f) * bscale;
                    obj.transform.localScale = oscale * mscale;
                    obj.transform.position = new Vector3(opos.x, opos.y, -10);
                }
                else
                {
                    // Unlike the card version, the position is restored every frame after the 2 s
                    // animation, moving the model back from z = -10.
                    obj.transform.position = new Vector3(opos.x, opos.y, opos.z);
                }
            }
            else if (mstate == 1)
            {
                // Switching to state 2 at once ensures the attack coroutine starts only once per
                // cycle; state 2 then idles until the next cycle rolls again.
                mstate = 2;

                gIsNeedBig = false;
                base.StartCoroutine(coPlayNs(glinemember.transform, "attack"));

            }
            yield return 0;
        }
    }
    /// <summary>
    /// Guide variant that keeps replaying the guide hero from gCardModelList[gGuideHeroIndex] while
    /// gIsHeroModel is true. Every 3 s cycle starts coPlay on it once, using the same state 1 to
    /// state 2 latch as coHeroModel. The first play begins only after the first 3 s have passed,
    /// since mstate starts at 0.
    /// </summary>
    IEnumerator coGuildModel()
    {
        gIsHeroModel = true;
        float stime = 0;
        float sntime = 2;
        float satime = 3;
        int nprentime = 0;
        int nmodel = 0;
        GameObject obj = (GameObject)gCardModelList[gGuideHeroIndex];
        GTools.DebugLog("gGuideHeroIndex:" + gGuideHeroIndex);
        int mstate = 0;
        while (gIsHeroModel)
        {
            stime += Time.deltaTime;
            int ntime = (int)(stime / satime);
            if (ntime > nprentime)
            {
                obj = (GameObject)gCardModelList[gGuideHeroIndex];
                mstate = 1;
                nprentime = ntime;
            }
            if (mstate == 1)
            {
                mstate = 2;
                base.StartCoroutine(coPlay(obj.transform));
            }
            yield return 0;
        }
    }
    /// <summary>
    /// Fills the friend dialog in mUI_Second from gMyFriendJson[gFriendTLIndex]. The flags in its
    /// "D" array decide which buttons are disabled: D[7] of 0 or 2 disables the get button (2 also
    /// relabels it), D[6] of 1 disables the send button, and D[8] of 0 disables the battle button.
    /// Buttons are only disabled here, never re-enabled. The send and get times come from
    /// save_json.
    /// </summary>
    void UpdateMyFriend()
    {
        UILabel fname = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "fname", true);
        fname.text = gMyFriendJson[gFriendTLIndex]["name"];
        UILabel des = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "des", true);
        // Both branches clear the description, so D[7] has no effect on this label.
        if (gMyFriendJson[gFriendTLIndex]["D"][7].AsInt == 1 || gMyFriendJson[gFriendTLIndex]["D"][7].AsInt == 2)
        {
            des.text = string.Empty;
        }
        else
        {
            des.text = string.Empty;
        }
        if (gMyFriendJson[gFriendTLIndex]["D"][7].AsInt == 0)
        {
            UIBtnAction cardui_btn_gettl = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "cardui_btn_gettl", true);
            NGuiSetButtonDisable(cardui_btn_gettl.gameObject);
        }
        if(gMyFriendJson[gFriendTLIndex]["D"][7].AsInt == 2)
        {
            UIBtnAction cardui_btn_gettl = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "cardui_btn_gettl", true);
            UILabel gettl = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_gettl/Label", true);
            gettl.text = const_json["infotext"][15];
            NGuiSetButtonDisable(cardui_btn_gettl.gameObject);
        }
        if (gMyFriendJson[gFriendTLIndex]["D"][6].AsInt == 1)
        {
            UIBtnAction cardui_btn_sendtl = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "cardui_btn_sendtl", true);
            UILabel sendtl = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_sendtl/Label", true);
            sendtl.text = const_json["infotext"][20];
            NGuiSetButtonDisable(cardui_btn_sendtl.gameObject);
        }
        if (gMyFriendJson[gFriendTLIndex]["D"][8].AsInt == 0)
        {
            UIBtnAction cardui_btn_batfriend = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "cardui_btn_batfriend", true);
            UILabel batfriend = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_btn_batfriend/Label", true);
            batfriend.text = const_json["infotext"][69];
            NGuiSetButtonDisable(cardui_btn_batfriend.gameObject);
        }
        UILabel sendtlinfo_value = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "sendtlinfo/value", true);
        sendtlinfo_value.text = save_json["user"]["sendtltime"];
        UILabel gettlinfo_value = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "gettlinfo/value", true);
        gettlinfo_value.text = save_json["user"]["gettltime"];        
    }
    /// <summary>
    /// Sets isMainMenuLoaded to true as a side effect, so tinting depends only on gIsInGuide:
    /// outside the guide the root sprite becomes 0.4 grey, and the root plus all child labels and
    /// sprites drop to half alpha, because GetComponentsInChildren includes the object itself.
    /// Inside the guide nothing is tinted, but the button is still disabled. go must carry a
    /// UIBtnAction.
    /// </summary>
    void NGuiSetButtonDisable(GameObject go)
    {
        bool IsGray = false;
        isMainMenuLoaded = true;
        if (isMainMenuLoaded && !gIsInGuide)
        {
            IsGray = true;
        }
        UISprite sp = go.GetComponent<UISprite>();
        if (sp != null && IsGray)
        {
            sp.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
        }
        if (IsGray)
        {
            UILabel[]  spList = go.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < spList.Length; i++)
            {
                spList[i].color = new Color(spList[i].color.r, spList[i].color.g, spList[i].color.b, 0.5f);
            }
        }
        if (IsGray)
        {
            UISprite[] spList = go.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < spList.Length; i++)
            {
                spList[i].color = new Color(spList[i].color.r, spList[i].color.g, spList[i].color.b, 0.5f);
            }
        }
        go.GetComponent<UIBtnAction>().enabled = false;
        BoxCollider cc = go.GetComponent<BoxCollider>();
        if (cc != null)
        {
            go.GetComponent<BoxCollider>().enabled = false;
        }
        // The background is looked up under "Background" and then under "bg"; it is swapped only
        // if its sprite is exactly "ui_btn_bg", so calling this twice does no harm.
        UISprite bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "Background", false);
        if (bgsp == null)
        {
            bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "bg", false);
        }
        if (bgsp != null && bgsp.spriteName.Equals("ui_btn_bg"))//gray
        {
            bgsp.spriteName = "ui_btn_bg_gray";
        }
    }
    /// <summary>
    /// Disables the button and swaps its background to the grey sprite like NGuiSetButtonDisable,
    /// but changes no colours. go must carry a UIBtnAction.
    /// </summary>
    void NGuiSetButtonDisableMall(GameObject go)
    {
        go.GetComponent<UIBtnAction>().enabled = false;
        BoxCollider cc = go.GetComponent<BoxCollider>();
        if (cc != null)
        {
            go.GetComponent<BoxCollider>().enabled = false;
        }
        UISprite bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "Background", false);
        if (bgsp == null)
        {
            bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "bg", false);
        }
        if (bgsp != null && bgsp.spriteName.Equals("ui_btn_bg"))
        {
            bgsp.spriteName = "ui_btn_bg_gray";
        }
    }
    /// <summary>
    /// Applies the same grey tint as NGuiSetButtonDisable but leaves the collider and the action
    /// enabled, so the object stays clickable.
    /// </summary>
    void NGuiSetRPGgray(GameObject go)
    {
        bool IsGray = false;
        isMainMenuLoaded = true;
        if (isMainMenuLoaded && !gIsInGuide)
        {
            IsGray = true;
        }
        UISprite sp = go.GetComponent<UISprite>();
        if (sp != null && IsGray)
        {
            sp.color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
        }
        if (IsGray)
        {
            UILabel[] spList = go.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < spList.Length; i++)
            {
                spList[i].color = new Color(spList[i].color.r, spList[i].color.g, spList[i].color.b, 0.5f);
            }
        }
        if (IsGray)
        {
            UISprite[] spList = go.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < spList.Length; i++)
            {
                spList[i].color = new Color(spList[i].color.r, spList[i].color.g, spList[i].color.b, 0.5f);
            }
        }
    }
    /// <summary>
    /// Reverses NGuiSetButtonDisable: the root sprite goes back to white, and every label and
    /// sprite returns to full alpha with its RGB kept. The collider and UIBtnAction are re-enabled
    /// only if present, and the grey background sprite is swapped back.
    /// </summary>
    void NGuiSetButtonEnable(GameObject go)
    {
        UISprite sp = go.GetComponent<UISprite>();
        if (sp != null)
        {
            sp.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        BoxCollider cc = go.GetComponent<BoxCollider>();
        if (cc != null)
        {
            go.GetComponent<BoxCollider>().enabled = true;
        }
        UILabel[] spList = go.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < spList.Length; i++)
        {
            spList[i].color = new Color(spList[i].color.r, spList[i].color.g, spList[i].color.b, 1.0f);
        }
        UISprite[] spList1 = go.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < spList1.Length; i++)
        {
            spList1[i].color = new Color(spList1[i].color.r, spList1[i].color.g, spList1[i].color.b, 1.0f);
        }
        if (go.GetComponent<UIBtnAction>() != null)
        {
            go.GetComponent<UIBtnAction>().enabled = true;
        }
        UISprite bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "Background", false);
        if (bgsp == null)
        {
            bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "bg", false);
        }
        if (bgsp != null && bgsp.spriteName.Equals("ui_btn_bg_gray"))
        {
            bgsp.spriteName = "ui_btn_bg";
        }
    }
    /// <summary>
    /// Reverses NGuiSetButtonDisableMall and leaves colours untouched; unlike the disable variant,
    /// a missing UIBtnAction is tolerated here.
    /// </summary>
    void NGuiSetButtonEnableMall(GameObject go)
    {
        BoxCollider cc = go.GetComponent<BoxCollider>();
        if (cc != null)
        {
            cc.GetComponent<BoxCollider>().enabled = true;
        }
        if (go.GetComponent<UIBtnAction>() != null)
        {
            go.GetComponent<UIBtnAction>().enabled = true;
        }
        UISprite bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "Background", false);
        if (bgsp == null)
        {
            bgsp = GTools.GetComponentInChildByPath<UISprite>(go, "bg", false);
        }
        if (bgsp != null && bgsp.spriteName.Equals("ui_btn_bg_gray"))
        {
            bgsp.spriteName = "ui_btn_bg";
        }
    }
    /// <summary>
    /// Reverses NGuiSetRPGgray by resetting the root sprite to white and all alphas to 1, and it
    /// also re-enables a collider if one exists.
    /// </summary>
    void NGuiSetRPG(GameObject go)
    {
        UISprite sp = go.GetComponent<UISprite>();
        if (sp != null)
        {
            sp.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        BoxCollider cc = go.GetComponent<BoxCollider>();
        if (cc != null)
        {
            go.GetComponent<BoxCollider>().enabled = true;
        }
        UILabel[] spList = go.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < spList.Length; i++)
        {
            spList[i].color = new Color(spList[i].color.r, spList[i].color.g, spList[i].color.b, 1.0f);
        }
        UISprite[] spList1 = go.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < spList1.Length; i++)
        {
            spList1[i].color = new Color(spList1[i].color.r, spList1[i].color.g, spList1[i].color.b, 1.0f);
        }
    }
    public NordeTia.GameViewState gameViewState
    {
        get
        {
            return _gameViewState;
        }
        set
        {
            _gameViewState = value;
        }
    }
    /// <summary>
    /// Counts the team members after the leader in slot 0 whose card has the same team skill as the
    /// leader. Empty slots (-1) are not counted, and a leader skill of 0 always gives 0. Example:
    /// if the leader's skill is 5 and the other slots hold a card with skill 5, an empty slot and a
    /// card with skill 3, the result is 1.
    /// </summary>
    int GetTeamSkillLevel()
    {
        CardData cd0 = new CardData(v2_cardlist_json[string.Format("{0}", v2_teamlist_json[0].AsInt)]);
        int mcurrent_ts = cd0.cardteamskill;
        int mnum = 0;
        for (int i = 1; i < v2_teamlist_json.Count; i++)
        {
            CardData cd1 = new CardData(v2_cardlist_json[string.Format("{0}", v2_teamlist_json[i].AsInt)]);
            if (v2_teamlist_json[i].AsInt != -1 && cd1.cardteamskill == mcurrent_ts && mcurrent_ts != 0)
            {
                mnum++;
            }
        }
        return mnum;
    }
}
