/*
 * Builds and fills the game's secondary UI windows: the settings panel, the loading screen, the
 * mall week-score and item dialogs, the mercenary buy-time, unlock, introduction, reset and
 * refresh prompts, the exit prompt, the full-bag prompt and a one-off content message. Most
 * methods pass a prefab path to General_ShowView_UIDialog (or General_ShowView_UISecond) and fill
 * it in only when that returns true. They then find children of mUI_Dialog or mUI_Second by
 * slash-separated path, set text from strings_global_json keys, and bind buttons with
 * GTools.AddBtnAction to GameViewState codes or numeric local codes, sometimes with serialized
 * JSON as the parameter. State is shared across calls through fields such as mUI_Dialog,
 * record_json, m_nBuyTime and content_json, so helpers like updateYbBuyTime work only while the
 * matching dialog is the open one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;

public partial class GameViewMt : MonoBehaviour
{
    /// <summary>
    /// Opens the settings panel and sets up four on/off rows. For each row it binds the buttons to
    /// handler methods and sets the toggles from slots 0 to 3 of record_json["Music"]. It also
    /// applies the saved values right away: slot 0 starts or stops the menu music, slot 1 sets the
    /// sound-effect flag, and slot 2 sets gCardModelPNum.
    /// </summary>
    public void OnShowUISencond_Setting()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_guides_setting"))
        {
            this.SetUILabel(this.mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");
            this.SetUILabel(this.mUI_Second, "choose_yinye/txt_title", "GLOBAL_LABEL_BACKGROUND_MUSIC");
            this.SetUILabel(this.mUI_Second, "choose_yinxiao/txt_title", "GLOBAL_LABEL_GAME_SOUND_EFFECT");
            this.SetUILabel(this.mUI_Second, "choose_noeffect/txt_title", "GLOBAL_LABEL_PERFORMANCE_OPTIMIZATION");
            this.SetUILabel(this.mUI_Second, "choose_speedup/txt_title", "GLOBAL_LABEL_QUICKEN_YON");
            this.SetUILabel(this.mUI_Second, "choose_yinye/on/txt", "GLOBAL_BUTTON_ON");
            this.SetUILabel(this.mUI_Second, "choose_yinye/off/txt", "GLOBAL_BUTTON_OFF");
            this.SetUILabel(this.mUI_Second, "choose_yinxiao/on/txt", "GLOBAL_BUTTON_ON");
            this.SetUILabel(this.mUI_Second, "choose_yinxiao/off/txt", "GLOBAL_BUTTON_OFF");
            this.SetUILabel(this.mUI_Second, "choose_noeffect/on/txt", "GLOBAL_BUTTON_ON");
            this.SetUILabel(this.mUI_Second, "choose_noeffect/off/txt", "GLOBAL_BUTTON_OFF");
            this.SetUILabel(this.mUI_Second, "choose_speedup/on/txt", "GLOBAL_BUTTON_ON");
            this.SetUILabel(this.mUI_Second, "choose_speedup/off/txt", "GLOBAL_BUTTON_OFF");
            GameObject game_resources = GTools.GetGameObjectInChildByPathSimple(this.mUI_Second, "btn_cancel");
            GTools.AddBtnAction(game_resources, EBtnType.BTN_TYPE_LOCAL, 200153, null);
            // The toggles are only read and written here to show the saved state; the clicks
            // themselves go to the UIButton handlers bound below.
            UIToggle togglebtn_off = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_yinye/off", true);
            UIToggle togglebtn_on = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_yinye/on", true);
            UIButton btn_off = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_yinye/off", true);
            // EventDelegate finds the handler by its method name string on this component, so
            // renaming OnDeActivateYinyue or its siblings breaks the binding without any compile
            // error.
            btn_off.onClick.Add(new EventDelegate(this, "OnDeActivateYinyue"));
            UIButton btn_on = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_yinye/on", true);
            btn_on.onClick.Add(new EventDelegate(this, "OnActivateYinyue"));
            // A stored 0 in a slot means off; any other value takes the "on" branch. In each pair
            // only one toggle is set to true, and the other keeps whatever state the prefab gives
            // it.
            if (this.record_json["Music"][0].AsInt == 0)
            {
                togglebtn_off.value = true;
                // Applying the saved music setting here means that opening the settings panel
                // itself starts or stops the menu music.
                this.mAudioManager.StopBG();
            }
            else
            {
                togglebtn_on.value = true;
                this.mAudioManager.PlayBG("Mt/music/menubg");
            }
            UIToggle toggle_off = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_yinxiao/off", true);
            UIToggle toggle_on = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_yinxiao/on", true);
            UIButton button_off = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_yinxiao/off", true);
            button_off.onClick.Add(new EventDelegate(this, "OnDeActivateYinxiao"));
            UIButton button_on = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_yinxiao/on", true);
            button_on.onClick.Add(new EventDelegate(this, "OnActivateYinxiao"));
            if (this.record_json["Music"][1].AsInt == 0)
            {
                toggle_off.value = true;
                // The sound-effect flag is true only when slot 1 holds exactly 1.
                this.mAudioManager.isYxOn = this.record_json["Music"][1].AsInt == 1 ? true : false;
            }
            else
            {
                toggle_on.value = true;
                this.mAudioManager.isYxOn = this.record_json["Music"][1].AsInt == 1 ? true : false;
            }
            UIToggle toggle_nopre_off = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_noeffect/off", true);
            UIToggle toggle_nopre_on = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_noeffect/on", true);
            UIButton button_nopre_off = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_noeffect/off", true);
            button_nopre_off.onClick.Add(new EventDelegate(this, "OnDeActivateNoeffect"));
            UIButton button_nopre_on = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_noeffect/on", true);
            button_nopre_on.onClick.Add(new EventDelegate(this, "OnActivateNoeffect"));
            if (this.record_json["Music"][2].AsInt == 0)
            {
                toggle_nopre_off.value = true;
                // Saved 0 gives 0.4 - 0 * 0.4 = 0.4, and saved 1 gives 0.4 - 1 * 0.4 = 0.0, so
                // switching the option on lowers gCardModelPNum to zero.
                this.gCardModelPNum = 0.4f - this.record_json["Music"][2].AsInt * 0.4f;
            }
            else
            {
                toggle_nopre_on.value = true;
                this.gCardModelPNum = 0.4f - this.record_json["Music"][2].AsInt * 0.4f;
            }
            UIToggle toggle_speedup_off = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_speedup/off", true);
            UIToggle toggle_speedup_on = GTools.GetComponentInChildByPath<UIToggle>(this.mUI_Second, "choose_speedup/on", true);
            UIButton button_speedup_off = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_speedup/off", true);
            button_speedup_off.onClick.Add(new EventDelegate(this, "OnDeActivateSpeedup"));
            UIButton button_speedup_on = GTools.GetComponentInChildByPath<UIButton>(this.mUI_Second, "choose_speedup/on", true);
            button_speedup_on.onClick.Add(new EventDelegate(this, "OnActivateSpeedup"));
            // The speed-up slot only drives its toggle here; no other state is changed for it in
            // this method.
            if (this.record_json["Music"][3].AsInt == 0)
            {
                toggle_speedup_off.value = true;
            }
            else
            {
                toggle_speedup_on.value = true;
            }
        }
    }

    /// <summary>
    /// Clears the current scene's leftovers and then opens the loading dialog. It removes the
    /// level-up star object, restores the menu music, sets white ambient light with no fog,
    /// destroys the logo scene, unloads unused assets and forces a GC. It then sets isInLoading,
    /// fills the tip text and shows a randomly chosen hero model playing its "run" animation.
    /// </summary>
    public void OnShowDialog_Loading()
    {
        // The null check plus clearing the field after Destroy keep a second call from acting on a
        // destroyed object.
        if (this.gobjLevelUp_Star1 != null)
        {
            UnityEngine.Object.Destroy(this.gobjLevelUp_Star1);
            this.gobjLevelUp_Star1 = null;
        }
        this.mAudioManager.PlayBG("Mt/music/menubg");
        RenderSettings.ambientLight = Color.white;
        RenderSettings.fog = false;
        UnityEngine.Object.DestroyObject(this.m_cardui_logo_scene);
        // Unloading unused assets and running a collection come before the loading dialog is
        // built, so memory from the previous scene can be released first.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/ui_loading/Loading");
        // isInLoading is set only after the dialog is shown; other code can test it to know the
        // loading screen is up.
        this.isInLoading = true;
        UILabel tishi = GTools.GetComponentInChildByPath<UILabel>(this.mUI_Dialog, "txt/tishi", true);
        // The tip is the GLOBAL_TIP_NOTICE text followed directly by whatever
        // GameResources.GetLodingTip returns, with no separator added.
        tishi.text = (string)this.strings_global_json["GLOBAL_TIP_NOTICE"] + GameResources.GetLodingTip();
        // These values are indices into hero_json["heros"], not hero ids; only these nine heroes
        // can appear on the loading screen.
        int[] heroIndex = new int[] { 0, 18, 42, 76, 83, 167, 200, 201, 202 };
        System.Random random = new System.Random();
        // Next(0, Length) excludes its upper bound, so heroIdx is 0 to 8 and always valid. For
        // example, heroIdx 3 picks heros[76].
        int heroIdx = random.Next(0, heroIndex.Length);
        JSONNode heroData = GameViewMt.hero_json["heros"][heroIndex [heroIdx]];
        GameObject card_pos = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "other/player/card_modle");
        // The prefab path is IPath3D_CardModel followed by the hero's "model" string, and the
        // model is created as a child of card_pos.
        GameObject card = GTools.LoadResourcesGameObject(GameViewMt.IPath3D_CardModel + (string)heroData["model"], card_pos);
        // The local transform is reset so the model sits exactly on the card_pos anchor, whatever
        // transform the prefab carries.
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        // Moves the model and all its children to the UIDialog layer so it is drawn together with
        // the dialog UI.
        GTools.ChangeLayersRecursively(card, "UIDialog");
        ParticleScaler ps = card.GetComponent<ParticleScaler>();
        if (ps != null)
        {
            // Particle effects are scaled to 0.4 only when the model has a ParticleScaler at its
            // root; other models keep their particle size.
            ps.particleScale = 0.4f;
            ps.changeScale = true;
        }
        Animation anim = null;
        // anim is overwritten on each pass, so it ends up as the Animation found under the last
        // direct child not named "effect". For example, with children [body, effect] it comes from
        // body, but with [body, weapon] and no Animation under weapon it ends up null.
        for (int i = 0; i < card.transform.GetChildCount(); i++)
        {
            Transform child = card.transform.GetChild(i);
            if (child.name != "effect")
            {
                anim = child.GetComponentInChildren<Animation>();
            }
        }
        if (anim != null)
        {
            anim.Play("run");
        }
        TrailRenderer[] trailRender = card.GetComponentsInChildren<TrailRenderer>();
        // Every TrailRenderer under the model is passed to ActiveTrailRenderer with false.
        this.ActiveTrailRenderer(trailRender, false);
    }

    /// <summary>
    /// Opens the weekly-score dialog. It shows MallWeekScore, fills one box slot per entry of
    /// dicMallWeedScoreConfig with its description, required score and a state sprite, and sets the
    /// progress bar to the week score divided by the highest required score.
    /// </summary>
    public void OnShowDialog_MallWeedScoreInfoShow()
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mallweekscore_info"))
        {
            // 设置文本
            SetUILabel(mUI_Dialog, "my_score/txt_tip", "GLOBAL_LABEL_WEEK_SCORE");
            SetUILabel(mUI_Dialog, "btn_close/Label", "GLOBAL_BUTTON_CLOSE");

            // 周分数
            int weekScore = MallWeekScore;
            UILabel lblWeekScore = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "my_score/txt_num", true);
            lblWeekScore.text = weekScore.ToString();

            // 宝箱计数和最大积分
            int count = 0;
            int maxScore = 0;
            // count is increased before use, so the first config entry fills box_1 and the Nth
            // fills box_N, in Dictionary enumeration order. The prefab needs a box_N child for
            // every entry.
            foreach (NordeTia.MallWeekScoreNode node in GameResources.dicMallWeedScoreConfig.Values)
            {
                count++;

                // 宝箱描述
                String desc = node.desc;
                UILabel lblDesc = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "boxs/box_" + count + "/txt_desc", true);
                lblDesc.text = desc;

                // 宝箱需要积分
                int score = node.needScore;
                UILabel lblNeedScore = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "boxs/box_" + count + "/txt_score", true);
                lblNeedScore.text = score.ToString();

                // 最大积分
                if (score > maxScore)
                {
                    maxScore = score;
                }

                // 宝箱状态
                String status = string.Empty;
                // 判断总积分是否大于等于 需要积分，如果大于，进一步判断是否可领取或已领取
                if (MallWeekScore >= score)
                {
                    // 宝箱可领取或已领取
                    if (IsAvailableRewards(node.id))
                    {
                        // 可领取
                        status = "icon_mall_box_available";
                    }
                    else
                    {
                        // 已领取
                        status = "icon_mall_box_has";
                    }
                }
                else
                {
                    // 不可领
                    status = "iocn_mall_box_unavailable";
                }

                // 设置宝箱状态
                UISprite img = GTools.GetComponentInChildByPath<UISprite>(mUI_Dialog, "boxs/box_" + count + "/icon", true);
                img.spriteName = status;
            }

            // 滑动条
            float progress = (float)MallWeekScore / (float)maxScore;
            UISlider pb = GTools.GetComponentInChildByPath<UISlider>(mUI_Dialog, "boxs/pb", true);
            pb.value = progress;

            GameObject btnClose = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_close");
            // The close button uses the shared BTN_CloseUIDialog code, so closing needs no
            // dialog-specific handler.
            GTools.AddBtnAction(btnClose, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_CloseUIDialog, null);
        }
    }

    /// <summary>
    /// Opens the buy-time dialog and resets the chosen amount m_nBuyTime to 1 each time it opens.
    /// It binds the no, ok, add and minus buttons to their GameViewState codes and draws the first
    /// count and price through updateYbBuyTime.
    /// </summary>
    public void OnShowDialog_MercenaryBuyTime()
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_buyYbTimeDlg"))
        {
            m_nBuyTime = 1;
            GameObject btnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
            GTools.AddBtnAction(btnCancel, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryBuyTimeNo, null);

            GameObject btnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
            GTools.AddBtnAction(btnOk, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryBuyTimeOk, null);
            
            GameObject btnAdd = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_add");
            GTools.AddBtnAction(btnAdd, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryBuyTimeAdd, null);

            GameObject btnMinus = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_minus");
            GTools.AddBtnAction(btnMinus, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryBuyTimemMinus, null);

            // updateYbBuyTime is called last because it reads labels from mUI_Dialog, which must
            // already hold this dialog's prefab.
            updateYbBuyTime();
        }
    }

    /// <summary>
    /// Redraws the amount and price labels from m_nBuyTime; call it after any change to m_nBuyTime
    /// while the buy-time dialog is open. The price is m_nBuyTime times mYBUserInfo.one_diamond, so
    /// 3 times a one_diamond of 20 shows 60.
    /// </summary>
    public void updateYbBuyTime()
    {
        UILabel Num = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Num", true);
        // Adding the int to string.Empty turns it into text through string concatenation.
        Num.text = string.Empty + m_nBuyTime;

        UILabel value = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "money/value", true);
        value.text = string.Empty + m_nBuyTime * mYBUserInfo.one_diamond;
    }

    /// <summary>
    /// lock_id is 1-based and -1 is treated as "no zone". Because &amp;&amp; evaluates its left
    /// side first, the dialog is still opened when lock_id is -1, but nothing is filled in or
    /// bound.
    /// </summary>
    public void OnShowDialog_MercenaryLock(int lock_id)
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_ybMapDlg") && lock_id != -1)
        {
            SetUILabel(mUI_Dialog, "Info/condition_1", "GLOBAL_LABEL_PLAYER_LEVEL");
            SetUILabel(mUI_Dialog, "Info/condition_1/Label", "GLOBAL_LABEL_LEVEL");
            SetUILabel(mUI_Dialog, "Info/condition_2", "GLOBAL_LABEL_MERCENARY_LEVEL_REACH");
            SetUILabel(mUI_Dialog, "Info/condition_2/Label", "GLOBAL_LABEL_LEVEL");
            SetUILabel(mUI_Dialog, "title", "GLOBAL_LABEL_UNLOCK_CONDITION");
            SetUILabel(mUI_Dialog, "ui_bg/txt_lock", "GLOBAL_LABEL_NOT_OPEN");

            // Converts to a 0-based index for mercenary_zone. For example, lock_id 3 reads zone 2
            // and loads the icon prefab "introduce_icon/2".
            int i = lock_id - 1;
            int developing = this.gMercenaryBase_json["mercenary_zone"][i]["developing"].AsInt;

            // When developing is 0 the two unlock requirements are shown as text. Any other value
            // hides the Info block and shows the "not open" label instead.
            if (developing == 0)
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Info/condition_1/level", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][i]["ul_level"];
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Info/condition_2/level", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][i]["ul_mlevel"];
            }
            else
            {
                GameObject Info = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "Info");
                NGUITools.SetActive(Info, false);

                GameObject UnOpen = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "ui_bg/txt_lock");
                NGUITools.SetActive(UnOpen, true);
            }

            GameObject icon_pos = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "icon");
            GTools.AddNGUIChild(icon_pos, "Mt/2DUI/GameNGUI/Ui/ui_yb/introduce_icon/" + i);

            // The zone name is followed by a fixed literal suffix, unlike the introduction dialog,
            // which builds its suffix from GLOBAL_LABEL_INTRODUCTION.
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_name", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][i]["name"] + "介绍：";
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_content", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][i]["unlock_desc"];

            GameObject btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "mask");
            // Tapping the mask sends BTN_MercenaryIntroduce, the same code the introduction
            // dialog's mask uses.
            GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryIntroduce, null);
        }
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine. It plays "ybUnLock" on the item's bg,
    /// waits 1.1 seconds of scaled time so that animation runs first, and then opens the
    /// introduction dialog for the zone. index is 0-based here, unlike lock_id in
    /// OnShowDialog_MercenaryLock.
    /// </summary>
    private IEnumerator OnShowDialog_MercenaryIntroduce(GameObject ItemBtn, int index)
    {
        GTools.GetComponentInChildByPath<Animation>(ItemBtn, "bg", true).Play("ybUnLock");
        yield return new WaitForSeconds(1.1f);
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_ybIntroduceDlg"))
        {
            SetUILabel(mUI_Dialog, "txt_diff/lbl_diff", "GLOBAL_LABEL_TASK_DIFFICULT");
            SetUILabel(mUI_Dialog, "txt_des/lbl_des", "GLOBAL_LABEL_PASS_CONDITION");

            GameObject icon_pos = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "icon");
            
            // The name label joins the zone name with the localized GLOBAL_LABEL_INTRODUCTION
            // text; txt_title shows the bare name.
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_name", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][index]["name"] + (string)this.strings_global_json["GLOBAL_LABEL_INTRODUCTION"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_title", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][index]["name"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_content", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][index]["unlock_desc"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_diff", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][index]["unlock_diff"];
            GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt_des", true).text = "" + (string)this.gMercenaryBase_json["mercenary_zone"][index]["des"];
            // The icon prefab is chosen by the same 0-based index, under the same introduce_icon
            // folder the lock dialog uses.
            GTools.AddNGUIChild(icon_pos, "Mt/2DUI/GameNGUI/Ui/ui_yb/introduce_icon/" + index);

            GameObject btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "mask");
            GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryIntroduce, null);
            // The mask's BoxCollider is switched on explicitly so the mask receives the tap bound
            // to it.
            btn.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Opens the map-reset prompt. When reset_task_diamond is 0 it shows the free-reset tip with an
    /// empty price; otherwise it shows the diamond price.
    /// </summary>
    public void OnShowDialog_MercenaryMapReset(JSONNode data)
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_ybMapResetDlg"))
        {
            int area = data["area"].AsInt;
            int diamond = data["reset_task_diamond"].AsInt;
            if (diamond == 0)
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content", true).text = strings_global_json["GLOBAL_TIP_RESET_TASK"];
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content/value", true).text = string.Empty;
            }
            else
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content/value", true).text = string.Empty + diamond;
            }

            GameObject btnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
            GTools.AddBtnAction(btnCancel, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryMapResetNo, null);

            GameObject btnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
            // The ok button carries the whole data node serialized with ToString, so the confirm
            // handler receives the same area and price fields as a string.
            GTools.AddBtnAction(btnOk, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryMapResetOk, data.ToString());
        }
    }

    /// <summary>
    /// Opens the same reset prompt prefab, reused for refreshing tasks, and picks the price display
    /// from two fields. A diamond price takes precedence: diamond 10 with money 500 shows 10 with
    /// the diamond icon. Only when diamond is 0 does a nonzero money price show with the cash label
    /// and icon, and when both are 0 the free-refresh tip is shown.
    /// </summary>
    public void OnShowDialog_MercenaryTaskRefresh(JSONNode data)
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_ybMapResetDlg"))
        {
            int area = data["area"].AsInt;
            int diamond = data["refresh_task_diamond"].AsInt;
            int money = data["refresh_task_money"].AsInt;
            if (diamond == 0)
            {
                if (money == 0)
                {
                    GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content", true).text = strings_global_json["GLOBAL_TIP_REFRESH_TASK"];
                    GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content/value", true).text = string.Empty;
                }
                else
                {
                    GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content/txt", true).text = strings_global_json["GLOBAL_LABEL_CASH"];
                    GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content/value", true).text = string.Empty + money;
                    UISprite icon = GTools.GetComponentInChildByPath<UISprite>(mUI_Dialog, "content/icon", true);
                    icon.spriteName = "ui_reward_icon_cash";
                    // The cash icon is forced to 48 by 48; the diamond branch leaves the icon at
                    // the prefab's size.
                    icon.width = 48;
                    icon.height = 48;
                }
            }
            else
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "content/value", true).text = string.Empty + diamond;
                UISprite icon = GTools.GetComponentInChildByPath<UISprite>(mUI_Dialog, "content/icon", true);
                icon.spriteName = "icon_diamond";
            }

            GameObject btnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
            // Cancel reuses BTN_MercenaryMapResetNo, so cancelling a refresh goes through the same
            // code as cancelling a reset.
            GTools.AddBtnAction(btnCancel, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryMapResetNo, null);

            GameObject btnOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
            // Only the ok button differs from the reset dialog: it sends BTN_MercenaryRefreshOk
            // with the serialized data node.
            GTools.AddBtnAction(btnOk, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_MercenaryRefreshOk, data.ToString());
        }
    }

    /// <summary>
    /// Opens the exit-confirmation dialog, binds its ok button to BTN_KillApplication and enables
    /// the dialog's box colliders.
    /// </summary>
    public void OnShowDialog_KillApplication()
    {
		if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_exit_game"))
		{
			SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM_EXIT");
			SetUILabel(mUI_Dialog, "txt", "GLOBAL_LABEL_EXIT_TIP");

            GameObject btn = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "btn_ok");
            GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_KillApplication, null);

            gkUtility.ActiveBoxCollider(this.mUI_Dialog, true);
            // During a guide the guide overlay is hidden so it does not sit over the exit dialog.
            // The mUI_Guide test uses Unity's object-to-bool check, which is false for a missing
            // or destroyed object.
            if (this.gIsInGuide && this.mUI_Guide)
			{
				NGUITools.SetActive(mUI_Guide, false);
			}
		}
	}

	/// <summary>
	/// Shows the full-bag prompt without going through General_ShowView_UIDialog. It creates the
	/// prefab under _UIPanel_Dialog and keeps it in canotGetAttDialog, sets the title from
	/// STRINGS_GLUE_JSON and binds four buttons to numeric local action codes.
	/// </summary>
	public void OnShowDialog_BagFull()
	{
		// The previous prompt is destroyed first, so repeated calls replace it rather than
		// stacking copies.
		UnityEngine.Object.DestroyObject(this.canotGetAttDialog);
		this.canotGetAttDialog = GTools.AddNGUIChild(this._UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");
		UILabel txt_title = GTools.GetComponentInChildByPath<UILabel>(this.canotGetAttDialog, "txt_title", true);
		txt_title.text = (string)this.STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_GET"];

        GameObject btn = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog, "btn_bagmaxherobag");
        GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, 200177, null);
        GameObject btn2 = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog, "btn_bagmaxherocancel");
        GTools.AddBtnAction(btn2, EBtnType.BTN_TYPE_LOCAL, 200261, null);
        GameObject btn3 = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog, "btn_bagmaxherosell");
        GTools.AddBtnAction(btn3, EBtnType.BTN_TYPE_LOCAL, 200014, null);
        GameObject btn4 = GTools.GetGameObjectInChildByPathSimple(this.canotGetAttDialog, "btn_bagmaxheroupgrade");
        GTools.AddBtnAction(btn4, EBtnType.BTN_TYPE_LOCAL, 200157, null);
    }

    /// <summary>
    /// Opens the gift-bag contents dialog. data is expected to be a JSON array; each element
    /// becomes one item under grid, with an icon, a "name x count" label and a description shown
    /// while the item is held down. After all items are added, checkbox_root.ReSet is called once.
    /// </summary>
    public void OnShowDialog_MallGiftBagCheck(JSONNode data)
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mallgiftbag_info"))
        {
            SetUILabel(mUI_Dialog, "btn_close/Label", "GLOBAL_BUTTON_CONFIRM");
            GameObject grid = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "grid");
            UICheckboxRoot checkbox_root = grid.GetComponent<UICheckboxRoot>();
            // With an empty array no items are created and the title label keeps its prefab text.
            for (int i = 0; i < data.Count; i++)
            {
                JSONNode node = data[i];
                int id = node["id"].AsInt;
                string icon_name = (string)node["icon_name"];
                int count = node["count"].AsInt;
                string name = (string)node["name"];
                string desc = (string)node["desc"];
                string title = (string)node["title"];
                var item_clone = GTools.AddNGUIChild(grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mallgiftbag_item");
                UISprite icon = GTools.GetComponentInChildByPath<UISprite>(item_clone, "icon", true);
                icon.spriteName = icon_name;
                // Icons whose sprite name contains "cardui_equip" are forced to 80 by 80; all
                // others take their sprite's native size.
                if (icon_name.Contains("cardui_equip"))
                {
                    icon.width = 80;
                    icon.height = 80;
                }
                else
                {
                    icon.MakePixelPerfect();
                }
                // For example, name "Potion" and count 5 give the label "Potionx5".
                string txt_name = name + "x" + count;
                UILabel item_name = GTools.GetComponentInChildByPath<UILabel>(item_clone, "name", true);
                item_name.text = txt_name;
                UILabel tiltle = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "title/txt", true);
                // The title is written again on every pass, so the dialog ends up showing the last
                // element's title.
                tiltle.text = title;
                // The description is wrapped in a new JSON object under "desc" and passed as text
                // to MallGiftShowDesc on press-down; press-up sends MallGiftCloseDesc with no
                // parameter.
                JSONNode param = new JSONClass();
                param["desc"] = desc;
                GTools.AddBtnActionPressDown(item_clone, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.MallGiftShowDesc, param.ToString());
                GTools.AddBtnActionPressUp(item_clone, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.MallGiftCloseDesc, null);
                checkbox_root.Add(item_clone);
            }
            checkbox_root.ReSet();
            GameObject btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_close");
            GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_CloseUIDialog, null);
        }
    }

    /// <summary>
    /// Opens the monthly card info dialog, filling name, desc_info and an icon sized to its sprite,
    /// with a confirm button that closes the dialog.
    /// </summary>
    public void OnShowDialog_MallMoonCardInfo(JSONNode data)
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mooncard_info"))
        {
            SetUILabel(mUI_Dialog, "btn_comfirm/Label", "GLOBAL_BUTTON_CONFIRM");
            string title = (string)data["name"];
            UILabel name = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "name/txt", true);
            name.text = title;
            string desc = (string)data["desc_info"];
            UILabel description = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "desc/txt", true);
            description.text = desc;
            string icon_name = (string)data["icon_name"];
            UISprite icon = GTools.GetComponentInChildByPath<UISprite>(mUI_Dialog, "icon", true);
            icon.spriteName = icon_name;
            icon.MakePixelPerfect();
            GameObject btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_comfirm");
            GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_CloseUIDialog, null);
        }
    }

    /// <summary>
    /// Opens the item detail dialog. The numeric type chooses which strings_global_json keys label
    /// the type and count lines. id 24 hides the count row, and fromGiftBag decides whether confirm
    /// returns to the gift-bag list or just closes.
    /// </summary>
    public void OnShowDialog_MallItemCheck(JSONNode data)
    {
        if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mallitem_info"))
        {
            SetUILabel(mUI_Dialog, "type/txt_tip", "GLOBAL_LABEL_TYPE");
            SetUILabel(mUI_Dialog, "btn_comfirm/Label", "GLOBAL_BUTTON_CONFIRM");
            int id = data["id"].AsInt;
            string title = (string)data["name"];
            string icon_name = (string)data["ename"];
            int type = data["type"].AsInt;
            int count = data["count"].AsInt;
            int countTen = data["count_ten"].AsInt;
            string desc = (string)data["desc"];
            // A missing or non-positive fromGiftBag counts as false, because SimpleJSON's AsInt
            // yields 0 when the field is absent.
            bool fromGiftBag = data["fromGiftBag"].AsInt> 0 ? true : false;

            string name = icon_name;
            GameObject icon = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "icon/icon");
            GTools.SetGameObjectSprite(icon, name);
            UILabel title1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "name/txt", true);
            title1.text = title;
            GameObject count1 = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "count");
            string count_text = string.Empty;
            string type_text = string.Empty;
            // Types other than 1, 2, 3 and 5 leave both texts empty, so the type label is blank
            // and the count label shows nothing.
            if (type == 1)
            {
                type_text = (string)this.strings_global_json["GLOBAL_BUTTON_TAKECARD"];
                // For type 1, a countTen of 0 or more gives two lines, one for single and one for
                // ten-draw counts. For example, count 2 and countTen 1 show both lines, while a
                // negative countTen shows only the single count.
                if (countTen >= 0)
                {
                    count_text = (string)this.strings_global_json["GLOBAL_LABEL_HAVE"] + (string)this.strings_global_json["GLOBAL_BUTTON_LOTTERY_ONE"] + "：" + count + "\n" + (string)this.strings_global_json["GLOBAL_LABEL_HAVE"] + (string)this.strings_global_json["GLOBAL_BUTTON_LOTTERY_TEN"] + ":" + countTen;
                }
                else
                {
                    count_text = (string)this.strings_global_json["GLOBAL_LABEL_HAVE"] + ":" + count;
                }
            }
            else if (type == 3)
            {
                type_text = (string)this.strings_global_json["GLOBAL_BUTTON_MOON_CARD"];
                count_text = (string)this.strings_global_json["GLOBAL_LEFT_TIME"] + ":" + count;
            }
            else if (type == 2)
            {
                type_text = (string)this.strings_global_json["GLOBAL_BUTTON_PROP"];
                count_text = (string)this.strings_global_json["GLOBAL_LABEL_HAVE"] + ":" + count;
            }
            else if (type == 5)
            {
                type_text = (string)this.strings_global_json["GLOBAL_WEALTH"];
                count_text = (string)this.strings_global_json["GLOBAL_CURRENT_VALUE"] + ":" + count;
            }
            UILabel description = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "type/txt", true);
            description.text = type_text;
            if (id == 24)
            {
                count1.SetActive(false);
            }
            else
            {
                UILabel value = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "count/txt", true);
                value.text = count_text;
            }
            UILabel value1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "desc/txt", true);
            value1.text = desc;
            GameObject btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_comfirm");
            if (fromGiftBag)
            {
                // When opened from the gift bag, confirm sends MallGiftBagCheck_Show with
                // mDataMallGiftBagItemList serialized, so the list dialog can be rebuilt from that
                // field.
                GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.MallGiftBagCheck_Show, mDataMallGiftBagItemList.ToString());
            }
            else
            {
                GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_CloseUIDialog, null);
            }
        }
    }

    /// <summary>
    /// Shows the pending text in content_json once, then clears it. If content_json is null or the
    /// dialog cannot be opened, nothing happens and the text stays stored.
    /// </summary>
    public void OnShowUIDialog_Content()
    {
        if (content_json != null)
        {
            if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_content"))
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "btn_contentok/txt", true).text = (string)strings_global_json["GLOBAL_BUTTON_CONFIRM"];
                UILabel label = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "info/txt", true);
                if (label != null)
                {
                    label.text = (string)content_json;
                    // Gives the label a collider sized to the widget, so the text itself can
                    // receive input.
                    NGUITools.AddWidgetCollider(label.gameObject, true);
                }

                // Turning off the main UI's box colliders stops taps from reaching the screen
                // behind the dialog.
                gkUtility.ActiveBoxCollider(mUI_Main, false);
                //在确定按钮上添加按下后的事件，EBtnType.BTN_TYPE_LOCAL类型的
                GameObject btn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_contentok");
                //通过按钮标识符idx指明是哪个按钮
                GTools.AddBtnAction(btn, EBtnType.BTN_TYPE_LOCAL, 200115, null);
                // Clearing content_json only after a successful open means each message is shown
                // exactly once.
                content_json = null;
            }
        }
    }

    /// <summary>
    /// Only starts the coFuBenAnim coroutine; the pass sequence itself runs there over later
    /// frames.
    /// </summary>
    public void OnShowUIDialog_BattleFuBenPass()
    {
        StartCoroutine(coFuBenAnim());
    }
}
