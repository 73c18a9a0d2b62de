/*
 * Builds and tears down the NGUI view layers of the game screen (main, second, third, dialog, list
 * view and guide), each held in a field and instantiated under its own panel. Opening a layer
 * usually closes or hides the views it displaces and turns off box colliders on the layers
 * beneath, so that only the top view takes input; closing restores those colliders and unloads
 * unused assets. The tutorial driver reads a GuideInfo for the current section and step, opens the
 * guide prefab, finds the target button inside one of the layers, optionally dims behind it and
 * shows a finger, then places the text box and loads a 3D hero model. The diamond-spend dialogs
 * check the balance, then wire the confirm button to a view state chosen by the caller. The
 * quantity dialog keeps its count in the shared fields nums, price, totalPrices and limits, which
 * OnAdd and OnMinus update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{
    /// <summary>
    /// Opens the single-purchase confirmation only when the Diamond balance covers diamondNeed;
    /// otherwise it shows the GLUE_FLOAT_TXT_DIAMOND_NOT float text and opens nothing. The confirm
    /// button dispatches gameViewState with request as its payload, so the caller decides what the
    /// purchase does; the cancel button always dispatches BTN_WindowDialog_Cancel.
    /// </summary>
    public void General_UseDiamod(int diamondNeed, NordeTia.GameViewState gameViewState, string request=null)
    {
        if (Diamond >= diamondNeed)
        {
            string path = "Mt/2DUI/GameNGUI/Dlg/ui_general_use_diamond";
            // General_ShowView_UIDialog replaces any open dialog, so the labels and buttons below
            // belong to the fresh mUI_Dialog; if the prefab fails to load, nothing is wired.
            if (General_ShowView_UIDialog(path))
            {
                SetUILabel(mUI_Dialog, "tip/txt_tip", "GLOBAL_LABEL_SURE_SPEND");
                SetUILabel(mUI_Dialog, "tip/txt_tip2", "GLOBAL_BUTTON_BUY");
                SetUILabel(mUI_Dialog, "btn_comfirm/Label", "GLOBAL_BUTTON_CONFIRM");
                SetUILabel(mUI_Dialog, "btn_cancel/Label", "GLOBAL_BUTTON_CANCEL");
                UILabel labNum = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/txt_num", true);
                labNum.text = diamondNeed.ToString();
                GameObject goBtnCfm = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_comfirm");
                GTools.AddBtnAction(goBtnCfm, EBtnType.BTN_TYPE_LOCAL, (int)gameViewState, request);
                GameObject goBtnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_cancel");
                GTools.AddBtnAction(goBtnCancel, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_WindowDialog_Cancel);
            }
        }
        else
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
        }
    }

    /// <summary>
    /// Quantity variant of the purchase dialog: it opens at a count of 1 and lets the player step
    /// the count with the add and minus buttons. nums and totalPrices are seeded before the dialog
    /// opens, while price and limits are set only once it has loaded. A limit of -1 means OnAdd
    /// applies no upper bound. Example: diamondNeed 50 and limit 3 give the labels "1" and "50".
    /// </summary>
    public void General_UseDiamod1(int diamondNeed, NordeTia.GameViewState gameViewState, string type, string request = null, int limit=-1)
    {
        if (Diamond >= diamondNeed)//钻石从总界面获取，而不是每次累计
        {
            nums = 1;
            totalPrices = diamondNeed;
            string path = "Mt/2DUI/GameNGUI/Ui/ui_mall/ui_general_use_diamond";
            if (General_ShowView_UIDialog(path))
            {
                limits = limit;
                price = diamondNeed;
                UILabel job = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/num", true);
                job.text = "" + 1;
                UILabel job2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/value", true);
                job2.text = "" + diamondNeed;
                UILabel txt = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/txt_tip4", true);
                txt.text = type;
                
                // NGUI EventDelegate resolves the target by method name on this component, so
                // renaming OnMinus or OnAdd would silently break these buttons.
                UIButton minus = GTools.GetComponentInChildByPath<UIButton>(mUI_Dialog, "btn_minus", true);
                minus.onClick.Add(new EventDelegate(this, "OnMinus"));
                UIButton add = GTools.GetComponentInChildByPath<UIButton>(mUI_Dialog, "btn_add", true);
                add.onClick.Add(new EventDelegate(this, "OnAdd"));
                // The chosen count is not passed on the button; it stays in the nums and
                // totalPrices fields, and only request travels with the action.
                GameObject goBtnCfm = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_comfirm");
                GTools.AddBtnAction(goBtnCfm, EBtnType.BTN_TYPE_LOCAL, (int)gameViewState, request);
                GameObject goBtnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_cancel");
                GTools.AddBtnAction(goBtnCancel, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_WindowDialog_Cancel);
            }
        }
        else
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
        }
    }

    /// <summary>
    /// Floors the count at 1: at nums 1 a press does nothing and shows no message. Otherwise it
    /// recomputes the total from the unit price and refreshes both labels; for example, price 50
    /// and nums 3 become nums 2 and total 100.
    /// </summary>
    public void OnMinus()
    {
        if (nums > 1)
        {
            nums--;

            totalPrices = nums * price;

            // The labels are looked up again from mUI_Dialog on every press, so this relies on the
            // quantity dialog still being the open dialog.
            UILabel job1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/num", true);
            UILabel job2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/value", true);
            job1.text = nums.ToString();
            job2.text = ""+totalPrices;
        }
    }

    /// <summary>
    /// With limits at -1 the cap is skipped. Otherwise, once nums has reached limits, the press
    /// shows the buy-limit float text and leaves the count unchanged. Example with limit 3 and
    /// price 50: a press at 2 gives nums 3 and total 150, and the next press shows the text.
    /// </summary>
    public void OnAdd()
    {
        if (limits != -1 && nums >= limits)
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_LIMIT"]);
            return;
        }

        nums++;
        totalPrices = nums * price;

        UILabel job1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/num", true);
        UILabel job2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "tip/value", true);
        job1.text = nums.ToString();
        job2.text = "" + totalPrices;
    }

    /// <summary>
    /// Returns the DataCache payload of gobj, cast with "as". The result is null when the object
    /// has no DataCache, when the payload is null, or when it is not a T, so callers must check for
    /// null. gobj itself must not be null, because GetComponent is called on it directly.
    /// </summary>
    public T GeneralGetDataCache<T>(GameObject gobj) where T : class
    {
        object data = null;
        DataCache dc = gobj.GetComponent<DataCache>();
        if (dc != null)
        {
            data = dc.data;
        }
        return data as T;
    }

    /// <summary>
    /// Each call spawns a new float-text object under the third-layer panel. When its TweenAlpha
    /// finishes, NGUI invokes UIFloatTxt.OnFinish by name on the component added here.
    /// </summary>
    public void General_ShowFloatText(string txt)
    {
        GameObject goTip = GTools.AddNGUIChild(_UIPanel_Thrid, "Mt/2DUI/GameNGUI/Ui/ui_float_txt");
        UIFloatTxt ufTxt = goTip.AddComponent<UIFloatTxt>();
        UILabel lab = GTools.GetComponentInChildByPath<UILabel>(goTip, "txt", true);
        lab.text = txt;
        TweenAlpha ta = goTip.AddComponent<TweenAlpha>();
        ta.onFinished.Add(new EventDelegate(ufTxt, "OnFinish"));
    }

    ///<summary>
    /// 显示界面2----如：单个卡牌
    ///</summary>
    public bool General_ShowView_UISecond(string path)
    {
        // Closes the dialog, the third view and the current second view, in that order, before
        // loading the new one, so only one second-layer view exists and nothing stacked above it
        // survives. Returns false and leaves mUI_Second null when the prefab does not load. During
        // a guide, colliders on every other layer, including the new view, are turned off so that
        // only the guide takes input.
        isGradeLevelHint = false;
        bool isFinish = false;

        if (mUI_Dialog != null)
            General_CloseView_UIDialog();
        if (mUI_Thrid != null)
            General_CloseView_Thrid();
        if (mUI_Second != null)
            General_CloseView_UISecond();

        mUI_Second = GTools.AddNGUIChild(_UIPanel_Second, path);

        if (mUI_Second != null)
        {
            isFinish = true;
        }
        if (gIsInGuide)
        {
            GuideSetOtherLayerActiveBoxCollider(false);
        }
        return isFinish;

    }

    public bool General_ShowView_UISecondSign(string path)
    {
        // Same as General_ShowView_UISecond except that an open third-layer view is left in place.
        isGradeLevelHint = false;
        bool isFinish = false;

        if (mUI_Dialog != null)
            General_CloseView_UIDialog();
       
        if (mUI_Second != null)
            General_CloseView_UISecond();

        mUI_Second = GTools.AddNGUIChild(_UIPanel_Second, path);

        if (mUI_Second != null)
        {
            isFinish = true;
        }
        if (gIsInGuide)
        {
            GuideSetOtherLayerActiveBoxCollider(false);
        }
        return isFinish;

    }

    /// <summary>
    /// 显示界面Thrid
    /// </summary>
    public bool General_ShowView_Thrid(string path)
    {
        // Replaces any existing third view. If the new one loads, the second view and the dialog
        // are hidden with SetActive(false) rather than destroyed, so General_CloseView_Thrid can
        // bring them back. If the load fails, the lower views stay visible and the method returns
        // false.
        bool isFinish = false;
        if (mUI_Thrid != null)
        {
            // Deactivating before the destroy takes the old view out of sight and out of input at
            // once, before its destruction completes.
            NGUITools.SetActive(mUI_Thrid, false);
            NGUITools.Destroy(mUI_Thrid);
        }
        mUI_Thrid = GTools.AddNGUIChild(_UIPanel_Thrid, path);

        if (mUI_Thrid != null)
        {
            isFinish = true;
            if (mUI_Second != null)
            {
                gkUtility.ActiveBoxCollider(mUI_Second, false);
                mUI_Second.SetActive(false);
            }
            if (mUI_Dialog != null)
            {
                mUI_Dialog.SetActive(false);
            }
        }
        if (gIsInGuide)
        {
            GuideSetOtherLayerActiveBoxCollider(false);
        }
        return isFinish;
    }

    public bool General_ShowView_Guide(string path)
    {
        // Replaces the previous guide view. On success it always blocks input on the other layers,
        // so only the guide can be tapped.
        bool isFinish = false;
        if (mUI_Guide != null)
        {
            NGUITools.Destroy(mUI_Guide);
        }
        mUI_Guide = GTools.AddNGUIChild(_UIPanel_Guide, path);

        if (mUI_Guide != null)
        {
            GuideSetOtherLayerActiveBoxCollider(false);
            isFinish = true;
        }
        return isFinish;
    }

    public bool General_ShowView_Guide(string path, int otherLayerActive)
    {
        // An otherLayerActive of 1 leaves the other layers clickable; any other value blocks them.
        // The step-driven guide passes guideInfo.parent_active here, while the scenario guide
        // always passes 0.
        bool isFinish = false;
        if (mUI_Guide != null)
        {
            NGUITools.Destroy(mUI_Guide);
        }
        mUI_Guide = GTools.AddNGUIChild(_UIPanel_Guide, path);

        if (mUI_Guide != null)
        {
            if (otherLayerActive == 1)
            {
                GuideSetOtherLayerActiveBoxCollider(true);
            }
            else
            {
                GuideSetOtherLayerActiveBoxCollider(false);
            }
            isFinish = true;
        }
        return isFinish;
    }

    IEnumerator coShowGuideHint(Vector3 pos)
    {
        // Waits 0.1 s, then shows the hint at the world position pos. Because Unity's == null is
        // true for destroyed objects, a hint destroyed together with an earlier guide view is
        // created anew under the current mUI_Guide instead of being reactivated.
        yield return new WaitForSeconds(0.1f);
        if (mUiGuideHint == null)
        {
            mUiGuideHint = GTools.AddNGUIChild(mUI_Guide, "Mt/2DUI/GameNGUI/Ui_Guide/cardui_guide_hint");
        }
        else
        {
            NGUITools.SetActive(mUiGuideHint, true);
        }
        mUiGuideHint.transform.position = pos;
    }

    public void DestroyGuideBlack()
    {
        if (mUiGuideBlack != null)
        {
            // Clearing the field makes the next CreateGuideBlackOnParent instantiate a new overlay
            // rather than reparent a dead one.
            DestroyObject(mUiGuideBlack);
            mUiGuideBlack = null;
        }
    }
   
    public void CreateGuideBlackOnGameObjectBack(GameObject go)
    {
        // An offset of -99 pushes the dimming overlay's widget depths below the parent's own
        // widgets; the Front variant uses +99 to place it above them.
        CreateGuideBlackOnParent(go, -99);
    }
    public void CreateGuideBlackOnGameObjectFront(GameObject go)
    {
        CreateGuideBlackOnParent(go, 99);
    }

    /// <summary>
    /// Keeps a single dimming overlay. An existing one is moved under Parent and given Parent's
    /// layer, so it renders with that view; otherwise a new one is instantiated there.
    /// NGUITools.AdjustDepth shifts depths relative to their current values, so repeated calls on
    /// the same overlay add up (two Front calls give +198).
    /// </summary>
    public void CreateGuideBlackOnParent(GameObject Parent, int depth)
    {
        if (mUiGuideBlack != null)
        {
            mUiGuideBlack.transform.parent = Parent.transform;
            mUiGuideBlack.layer = Parent.layer;
        }
        else
        {
            mUiGuideBlack = GTools.AddNGUIChild(Parent, "Mt/2DUI/GameNGUI/Ui_Guide/cardui_guide_black");
        }
        NGUITools.AdjustDepth(mUiGuideBlack, depth);
    }

    public void General_ShowView_Guide()
    {
        // Input on the other layers is cut first; later the target button's own collider is
        // re-enabled, which leaves it the only clickable control outside the guide.
        GuideSetOtherLayerActiveBoxCollider(false);
        if (mUiGuideHint != null)
        {
            NGUITools.SetActive(mUiGuideHint, false);
        }
        gIsFingerFade = true;//每次都要关闭手指
        // Guide data is keyed by the current section and step; the prefab path is
        // IPathNGUI_2DUiGuide plus guideInfo.prefab.
        GuideInfo guideInfo = GetGuideInfo(gGuideSection, gGuideStep);
        if (General_ShowView_Guide(IPathNGUI_2DUiGuide + guideInfo.prefab, guideInfo.parent_active))
        {
            GameObject goParent = null;
            ///按钮 且添加手指
            if (guideInfo.btn_parent != 0 && !string.IsNullOrEmpty(guideInfo.btn_path))
            {
                // btn_parent selects which layer field holds the target button; LAYER_6 points at
                // GGobjMallTakeCardResult, and any other value leaves goParent null.
                switch ((NordeTia.GUI_LAYER_ID)guideInfo.btn_parent)
                {
                    case NordeTia.GUI_LAYER_ID.LAYER_1:
                        goParent = mUI_Main;
                        break;
                    case NordeTia.GUI_LAYER_ID.LAYER_2:
                        goParent = mUI_Second;
                        break;
                    case NordeTia.GUI_LAYER_ID.LAYER_3:
                        goParent = mUI_Thrid;
                        break;
                    case NordeTia.GUI_LAYER_ID.LAYER_4:
                        goParent = mUI_Dialog;
                        break;
                    case NordeTia.GUI_LAYER_ID.LAYER_5:
                        goParent = mUI_ListView;
                        break;
                    case NordeTia.GUI_LAYER_ID.LAYER_6:
                        //特殊
                        goParent = GGobjMallTakeCardResult;
                        break;
                    default:
                        break;
                }

                // When no child matches btn_path, the step gets no highlight and no finger, and
                // gGuideBtnName keeps its previous value.
                GameObject gobj = GTools.GetGameObjectInChild(goParent, guideInfo.btn_path);
                if (gobj != null)
                {
                    // With dimming on, the overlay goes in front of the parent layer's widgets and
                    // the button is raised by 999 so it sits above the overlay; with dimming off,
                    // any overlay left from an earlier step is removed.
                    if (guideInfo.is_show_black == 1)
                    {
                        CreateGuideBlackOnGameObjectFront(goParent);
                        NGUITools.AdjustDepth(gobj, 999);
                    }
                    else
                    {
                        DestroyGuideBlack();
                    }
                    // gGuideBtnName records the name of the button the player is expected to
                    // press.
                    gGuideBtnName = gobj.name;
                    gkUtility.ActiveBoxCollider(gobj.gameObject, true);
                    if (guideInfo.is_show_hand == 1)
                    {
                        gIsFingerFade = true;
                        StartCoroutine(coShowFingerDown(gobj));
                    }
                    else
                    {
                        gIsFingerFade = true;//不显示消失
                    }
                }
            }
            else
            {
                // With no target button, the dimming overlay is placed behind the guide view's own
                // widgets.
                if (guideInfo.is_show_black == 1)
                {
                    CreateGuideBlackOnGameObjectBack(mUI_Guide);
                }
            }

            GameObject gobjChild = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child");
            GameObject gobjDialog = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/ui_content");
            UILabel txtLabel = GTools.GetComponentInChildByPath<UILabel>(gobjDialog, "Label", true);

            // An unknown position hides the guide and ends setup here, so the text, background and
            // hero are left unconfigured.
            if (!setGuidePosition((NordeTia.eGuidePosition)guideInfo.position, gobjChild))
            {
                return;
            }

            // Text is shown only when is_show_txt is 1. Background, dialogue button and arrow are
            // hidden only when their flags are 0, so they stay visible unless turned off.
            if (guideInfo.is_show_txt == 1)
            {
                UILabel objLabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Guide, "Child/ui_content/Label", true);
                objLabel.alpha = 0;
                // The literal "player" in the content is replaced with the saved nickname. The
                // label starts at alpha 0 before GuideLabelWrite is attached.
                objLabel.text = string.Empty + guideInfo.content.Replace("player", (string)save_json["user"]["nickname"]);
                objLabel.gameObject.AddComponent<GuideLabelWrite>();
            }

            if (guideInfo.is_show_bg == 0)
            {
                GameObject goDialogBg = GTools.GetGameObjectInChild(mUI_Guide, "Child/bg");
                NGUITools.SetActive(goDialogBg, false);
            }

            if (guideInfo.is_dialogue == 0)//是否对话
            {
                GameObject dialog = GTools.GetGameObjectInChild(mUI_Guide, "ui_btn_guide");
                NGUITools.SetActive(dialog, false);
            }

            if (guideInfo.is_shou_triangle == 0)
            {
                NGUITools.SetActive(GTools.GetGameObjectInChild(mUI_Guide, "Child/bg/arrow"), false);
            }

            ///发牌赋值
            if (!string.IsNullOrEmpty(guideInfo.hero_model) && !string.IsNullOrEmpty(guideInfo.hero))
            {
                GameObject gobjItem = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/hero/hero_3ditem/model");
                // "hero1" stands for the player's initial hero: the model and name come from
                // hero_json at init_heroid and are written back into guideInfo, so the later
                // checks see the resolved model name.
                if (guideInfo.hero_model.Equals("hero1"))
                {
                    JSONNode card = hero_json["heros"][save_json["user"]["init_heroid"].AsInt];
                    guideInfo.hero_model = card["model"];
                    guideInfo.hero = card["heroname"];
                }
                // The loaded model gets an identity local transform under the model node and is
                // moved to the Guide3D layer so it renders with the guide's 3D content.
                GameObject gobjL1 = GTools.LoadResourcesGameObject(IPath3D_CardModel + guideInfo.hero_model, gobjItem);
                if (gobjL1 != null)
                {
                    gobjL1.transform.localScale = Vector3.one;
                    gobjL1.transform.localPosition = new Vector3(0, 0, 0);
                    gobjL1.transform.localEulerAngles = Vector3.zero;
                    GTools.ChangeLayersRecursively(gobjL1, "Guide3D");
                }
                UILabel lb = GTools.GetComponentInChildByPath<UILabel>(mUI_Guide, "Child/ui_txt", true);
                lb.text = guideInfo.hero;

                GameObject gobjModelL1 = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/hero/hero_3ditem");
                // This check runs after the "hero1" resolution, so an initial hero whose model is
                // archangel_1 also gets the 400 scale; every other model gets 300.
                if (guideInfo.hero_model.Equals("archangel_1"))//天使太矮了
                {
                    gobjModelL1.transform.localScale = new Vector3(400, 400, 400);
                }
                else
                {
                    gobjModelL1.transform.localScale = new Vector3(300, 300, 300);
                }
            }

            // Only guide id 9 in section 1 renames the dialogue button and rewires it to
            // BTN_GuideChooseHero.
            if (guideInfo.id == 9 && gGuideSection == 1)//第一个升至20级后，准备跳到第二本秘法书
            {
                GameObject btn9 = GTools.GetGameObjectInChild(mUI_Guide, "ui_btn_guide");
                btn9.name = "kengdie";
                GTools.AddBtnAction(btn9, EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_GuideChooseHero);
            }
        }
                
    }

    public bool setGuidePosition(eGuidePosition pos, GameObject gobItem)
    {
        // Multiplying by 1f forces float division; otherwise the integer ratio would truncate
        // (1920x1080 would give 1 instead of about 1.78).
        float ratio = Screen.width * 1f / Screen.height;//分辨率

        // Positions are fixed local offsets. Only the three bottom cases depend on the ratio:
        // above 1.52 (1920x1080, about 1.78) y is -200, otherwise (1024x768, about 1.33) y is
        // -300. An unrecognised value hides mUI_Guide and returns false.
        switch (pos)
        {
            case eGuidePosition.eGCenter:
                gobItem.transform.localPosition = Vector3.zero;
                break;
            case eGuidePosition.eGTopLeft:
                gobItem.transform.localPosition = new Vector3(-250, 130, 0);
                break;
            case eGuidePosition.eGTopRight:
                gobItem.transform.localPosition = new Vector3(300, 130, 0);
                break;
            case eGuidePosition.eGCenterLeft:
                gobItem.transform.localPosition = new Vector3(-250, 0, 0);
                break;
            case eGuidePosition.eGCenterRight:
                gobItem.transform.localPosition = new Vector3(300, 0, 0);
                break;
            case eGuidePosition.eGBottomLeft:
                if (ratio > 1.52f)//ipad
                    gobItem.transform.localPosition = new Vector3(-250, -200, 0);
                else
                    gobItem.transform.localPosition = new Vector3(-250, -300, 0);
                break;
            case eGuidePosition.eGBottomRight:
                if (ratio > 1.52f)//ipad
                    gobItem.transform.localPosition = new Vector3(300, -200, 0);
                else
                    gobItem.transform.localPosition = new Vector3(300, -300, 0);
                break;
            case eGuidePosition.eGBottomCenter:
                if (ratio > 1.52f)//ipad
                    gobItem.transform.localPosition = new Vector3(100, -200, 0);
                else
                    gobItem.transform.localPosition = new Vector3(100, -300, 0);
                break;
            default:
                mUI_Guide.SetActive(false);
                return false;
        }
        return true;
    }

    public void General_ShowView_Guide_Fuben()
    {
        // Scenario guide: data_name picks a table in guide_scenario_json, and the current step
        // number, converted to a string, is the key inside it. Other layers are always blocked.
        string name = (string)curr_guide_scenario_base["data_name"];
        JSONNode j = guide_scenario_json[name]["" + guide_scenario_step];
        currGuideFubenScenario = new GuideFubenScenario(j);
        if (General_ShowView_Guide(IPathNGUI_2DUiGuide + currGuideFubenScenario.prefab, 0))
        {
            GameObject gobjChild = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child");
            GameObject gobjDialog = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/ui_content");
            UILabel txtLabel = GTools.GetComponentInChildByPath<UILabel>(gobjDialog, "Label", true);
            txtLabel.text = currGuideFubenScenario.content;
            txtLabel.alpha = 0;
            // In this content the placeholder is "UserName", unlike "player" in the step-driven
            // guide.
            txtLabel.text = string.Empty + currGuideFubenScenario.content.Replace("UserName", (string)save_json["user"]["nickname"]);
            txtLabel.gameObject.AddComponent<GuideLabelWrite>();

            // Returning here also skips the step advance at the end, so guide_scenario_step keeps
            // pointing at the same entry.
            if (!setGuidePosition((NordeTia.eGuidePosition)currGuideFubenScenario.position, gobjChild))
            {
                return;
            }

            ///发牌赋值
            if (!string.IsNullOrEmpty(currGuideFubenScenario.hero_model) && !string.IsNullOrEmpty(currGuideFubenScenario.hero))
            {
                GameObject gobjItem = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/hero/hero_3ditem/model");
                if (currGuideFubenScenario.hero_model.Equals("hero1"))
                {
                    JSONNode card = hero_json["heros"][save_json["user"]["init_heroid"].AsInt];
                    currGuideFubenScenario.hero_model = card["model"];
                    currGuideFubenScenario.hero = card["heroname"];
                }
                GameObject gobjL1 = GTools.LoadResourcesGameObject(IPath3D_CardModel + currGuideFubenScenario.hero_model, gobjItem);
                if (gobjL1 != null)
                {
                    gobjL1.transform.localScale = Vector3.one;
                    gobjL1.transform.localPosition = new Vector3(0, 0, 0);
                    gobjL1.transform.localEulerAngles = Vector3.zero;
                    GTools.ChangeLayersRecursively(gobjL1, "Guide3D");
                }
                UILabel lb = GTools.GetComponentInChildByPath<UILabel>(mUI_Guide, "Child/ui_txt", true);

                GameObject gobjModelL1 = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/hero/hero_3ditem");

                lb.text = currGuideFubenScenario.hero;
                if (currGuideFubenScenario.hero_model.Equals("archangel_1"))//天使太矮了
                {
                    gobjModelL1.transform.localScale = new Vector3(400, 400, 400);
                }
                else
                {
                    gobjModelL1.transform.localScale = new Vector3(300, 300, 300);
                }
            }
            // The step advances only after a successful setup; the next call then shows
            // next_step_id.
            guide_scenario_step = currGuideFubenScenario.next_step_id;
        }
    }

    public void General_CloseView_Thrid()
    {
        // Undoes the hiding done by General_ShowView_Thrid. The dialog is preferred over the
        // second view, and only one of them is reactivated with its colliders on. Inside a guide,
        // the other layers are blocked again afterwards.
        if (mUI_Thrid != null)
        {
            NGUITools.SetActive(mUI_Thrid, false);
            NGUITools.Destroy(mUI_Thrid);
        }
        if (mUI_Dialog != null)
        {
            mUI_Dialog.SetActive(true);
            gkUtility.ActiveBoxCollider(mUI_Dialog, true);
        }
        else if (mUI_Second != null)
        {
            mUI_Second.SetActive(true);
            gkUtility.ActiveBoxCollider(mUI_Second, true);
        }
        if (gIsInGuide)
        {
            GuideSetOtherLayerActiveBoxCollider(false);
        }
    }

    ///<summary>
    /// 显示主界面（注：只有1层）
    ///</summary>
    public bool General_ShowView_UIMian(string path)
    {
        bool isFinish = false;
        // Nothing is closed first; mUI_Main is simply set to the new instance, and the method
        // returns whether it loaded.
        mUI_Main = GTools.AddNGUIChild(_UIPanel_Main, path);

        if (mUI_Main != null)
        {
            isFinish = true;
        }
        return isFinish;
    }

    ///<summary>
    /// 显示对话界面3 (例如退出游戏额弹出条)
    ///</summary>
    public bool General_ShowView_UIDialog(string path)
    {
        // Replaces any open dialog, then turns off colliders on the second and third views so the
        // dialog takes the input; main's colliders are not changed here. A failed load is logged
        // with its path. The asset unload and forced GC run on every call, failed or not.
        bool isFinish = false;
        if (mUI_Dialog != null)
        {
            General_CloseView_UIDialog();
        }
        mUI_Dialog = GTools.AddNGUIChild(_UIPanel_Dialog, path);
        if (mUI_Dialog != null)
        {
            isFinish = true;
            if (mUI_Second != null)
            {
                gkUtility.ActiveBoxCollider(mUI_Second, false);
            }
            if (mUI_Thrid != null)
            {
                gkUtility.ActiveBoxCollider(mUI_Thrid, false);
            }
        }
        else
        {
            Debug.LogError("General_ShowView_UIDialog Error By Path:" + path);
        }
        if (gIsInGuide)
        {
            GuideSetOtherLayerActiveBoxCollider(false);
        }

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        return isFinish;
    }

    ///<summary>
    /// 关闭第二界面
    ///</summary>
    public void General_CloseView_UISecond()
    {
        // Also destroys the list view, which closes with the second layer, and resets
        // GVS_UISecond. Colliders on the remaining layers are left as they are.
        if (mUI_Second != null)
        {
            NGUITools.SetActive(mUI_Second, false);
            NGUITools.Destroy(mUI_Second);
        }
        if (mUI_ListView != null)
        {
            NGUITools.SetActive(mUI_ListView, false);
            NGUITools.Destroy(mUI_ListView);
        }
        GVS_UISecond = NordeTia.GameViewState.EGameViewStateNull;

        Resources.UnloadUnusedAssets();
    }

    ///<summary>
    /// 关闭对话框UI界面
    ///</summary>
    public void General_CloseView_UIDialog()
    {
        if (mUI_Dialog != null)
        {
            NGUITools.SetActive(mUI_Dialog, false);
            NGUITools.Destroy(mUI_Dialog);
        }
        // Outside a guide, closing the dialog returns input to second, main and third; during a
        // guide they stay blocked so the guide keeps exclusive input.
        if (mUI_Second != null && !gIsInGuide)
            gkUtility.ActiveBoxCollider(mUI_Second, true);
        if (mUI_Main != null && !gIsInGuide)
            gkUtility.ActiveBoxCollider(mUI_Main, true);
        if (mUI_Thrid != null && !gIsInGuide)
            gkUtility.ActiveBoxCollider(mUI_Thrid, true);
        mGameViewState_UIDialog = NordeTia.GameViewState.EGameViewStateNull;

        Resources.UnloadUnusedAssets();
    }

    public void General_CloseView_UISecond_UIDialog()
    {
        // The dialog goes first, so its collider restore runs while the second view still exists;
        // the second view is destroyed right after.
        General_CloseView_UIDialog();
        General_CloseView_UISecond();
    }
    public void General_CloseView_UIGuide(bool otherLayerAction)
    {
        // otherLayerAction decides whether the remaining layers get input back; GuideFinish passes
        // true.
        if (mUI_Guide != null)
        {
            NGUITools.SetActive(mUI_Guide, false);
            NGUITools.Destroy(mUI_Guide);
        }
        DestroyGuideBlack();
        GuideSetOtherLayerActiveBoxCollider(otherLayerAction);
        Resources.UnloadUnusedAssets();
    }
    public void GuideFinish()
    {
        General_CloseView_UIGuide(true);
    }

    public void GuideSetOtherLayerActiveBoxCollider(bool active)
    {
        // Covers main, second, dialog, third and the mall card-result object; the list view and
        // the guide view are not touched.
        if (mUI_Main != null)
        {
            gkUtility.ActiveBoxCollider(mUI_Main, active);
        }
        if (mUI_Second != null)
        {
            gkUtility.ActiveBoxCollider(mUI_Second, active);
        }
        if (mUI_Dialog != null)
        {
            gkUtility.ActiveBoxCollider(mUI_Dialog, active);
        }
        if (mUI_Thrid != null)
        {
            gkUtility.ActiveBoxCollider(mUI_Thrid, active);
        }
        if (GGobjMallTakeCardResult != null)
        {
            gkUtility.ActiveBoxCollider(GGobjMallTakeCardResult, active);
        }
    }

    private IEnumerator ChangeCard(GameObject gobj)
    {
        // Plays a card-reveal effect on gobj. gobj's collider is off while the effect runs, so the
        // card cannot be tapped again mid-animation.
        GameObject gobjHeroItem = GTools.GetGameObjectInChildByPathSimple(gobj, "heroitem");
        BoxCollider bx = gobj.GetComponent<BoxCollider>();
        if (bx != null)
        {
            bx.enabled = false;
        }

        DataCache dc = gobjHeroItem.GetComponent<DataCache>();
        HeroCard hc = new HeroCard();
        // This is a direct cast, so it throws when heroitem has no DataCache or its payload is not
        // a HeroCard.
        hc = (HeroCard)dc.data;
        int pro = hc.pro;
        string cardname = hc.cardname;

        GameObject gobjDiZuo = GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "DiZuo");
        // The effect runs only when a DiZuo child is present; that child is destroyed and replaced
        // by the "<cardname>_click_2" effect prefab.
        if (gobjDiZuo != null)
        {
            Destroy(gobjDiZuo);
            GameObject go = GTools.LoadResourcesGameObject("Mt/2DUI/CardHero/new/" + cardname + "_click_2");
            go.name = "EffToCard";

            string strCardJobMaterialName = string.Empty;
            GameObject gobjCradJobIcon = go.transform.FindChild("card_purple_1").FindChild("zhiye").gameObject;
            GameObject gobjDiZuoJobIcon = go.transform.FindChild("pedestal").FindChild("zhiye").gameObject;

            // pro picks the job icon material, applied to both the card and the pedestal icons of
            // the effect.
            if (pro == 0)//qinshi
            {
                strCardJobMaterialName = "job_qs";
            }
            else if (pro == 1)//zhansi
            {
                strCardJobMaterialName = "job_zs";
            }
            else if (pro == 2)//fashi
            {
                strCardJobMaterialName = "job_sm";
            }
            else if (pro == 3)//liren
            {
                strCardJobMaterialName = "job_lr";
            }
            else if (pro == 4)//dizhi
            {
                strCardJobMaterialName = "job_dz";
            }
            else if (pro == 5)//sheshou
            {
                strCardJobMaterialName = "job_xd";
            }
            else if (pro == 6)//jianshi
            {
                strCardJobMaterialName = "job_fs";
            }
            else if (pro == 7)//sisheng
            {
                strCardJobMaterialName = "job_ss";
            }
            else if (pro == 8)//mushi
            {
                strCardJobMaterialName = "job_ms";
            }
            GTools.SetGameObjMaterial(gobjCradJobIcon, strCardJobMaterialName);
            GTools.SetGameObjMaterial(gobjDiZuoJobIcon, strCardJobMaterialName);

            // The effect is parented to heroitem, centered, scaled to 250 and put on the 3DItem
            // layer.
            go.transform.parent = gobjHeroItem.transform;
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localScale = new Vector3(250, 250, 250);
            GTools.ChangeLayersRecursively(go, "3DItem");
            // After 0.8 s the effect is removed and the card-face child named after cardname is
            // shown. The null check uses Unity's destroyed-object equality, since heroitem may be
            // gone by then.
            yield return new WaitForSeconds(0.8f);
            Destroy(go);
            if (gobjHeroItem != null)
            {
                GameObject gobjCardFace = gobjHeroItem.transform.FindChild(cardname).gameObject;
                gobjCardFace.SetActive(true);
                if (bx != null)
                {
                    bx.enabled = true;
                }
            }
        }

    }
}
