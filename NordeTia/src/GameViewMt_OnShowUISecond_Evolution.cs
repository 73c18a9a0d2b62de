/*
 * Builds the hero evolution screen and fills it with the currently selected card. The 3D evolve
 * scene (gobjUpgradeBg) is created only on the first call and reused afterwards. Each call then
 * loads the 2D second-level UI, sets its localized labels and button actions, and, once a card is
 * selected, reads that card from v2_cardlist_json and hero_json. It then shows the cost, the
 * required items or hero copies with their halo and light effects, and the current stats on the
 * left. On the right it shows a preview built from a cloned CardData passed through RovoluteCard.
 * The outcome is left in shared fields such as RovoluteItems, gItemHeroId, mRovoluteCard and
 * gIsBtnRovolute, ending with the start button enabled or disabled.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour
{
    public void OnShowUISecond_Evolution()
    {
        // The scene is built once and kept in gobjUpgradeBg, so the scale, camera tweak and
        // performance pass below run only on first creation and later calls reuse the same
        // objects.
        if (gobjUpgradeBg == null)
        {
            gobjUpgradeBg = GTools.AddNGUIChild(_UIPanel_Second, "Mt/Gamescenes/Prefab/evolve");
            // The prefab is scaled up uniformly by 400 under the NGUI second panel.
            gobjUpgradeBg.transform.localScale = new Vector3(400, 400, 400);
            
            // The width/height ratio selects a camera position. 1024x768 gives 1.3333, which falls
            // in (1.33, 1.34] and moves the camera. 1136x640 gives 1.775 and leaves the camera as
            // the prefab set it.
            float _tmp = (float)Screen.width / (float)Screen.height;
            if (_tmp <= 1.34f && _tmp > 1.33f)
            {
                // The camera sits at evolve/Camera inside the prefab. Later code also finds it
                // there to project 3D anchors into the 2D UI.
                Transform _tmpTransform = gobjUpgradeBg.transform.FindChild("evolve").FindChild("Camera");
                _tmpTransform.localPosition = new Vector3(0.0f, 1.24f, -4.0f);
            }

            GamePerformanceOptimization(gobjUpgradeBg);
        }

        // The list is emptied on every call. The material-effect branches below test its Count, so
        // they see it as it stands after this clear.
        gHeroRovoluteList.Clear();

        // 加载二级界面
        General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_evolve2");

        // 英雄进化註解
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt", true).text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfoframe/btn_choose/txt", true).text = (string)strings_global_json["GLOBAL_BUTTON_SELECT_HERO"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "money", true).text = (string)strings_global_json["GLOBAL_LABEL_CAST_MONEY"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_rovolutehero_btn/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_START_EVOLUTION"];
        // The herolinfo group is filled from the current card (_CardData3) and the herorinfo group
        // from the evolved preview (_CardData4). Both groups share the same label keys, and only
        // the right side has the extra "evoluted" label.
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/attack", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_ATTACK_POWER"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/blood", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_HP"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/lead", true).text = (string)strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/level", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/skillname", true).text = (string)strings_global_json["GLOBAL_BUTTON_SKILL"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/evoluted", true).text  = (string)strings_global_json["GLOBAL_LABEL_EVOLUTED"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/attack", true).text    = (string)strings_global_json["GLOBAL_LABEL_HERO_ATTACK_POWER"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/blood", true).text     = (string)strings_global_json["GLOBAL_LABEL_HERO_HP"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/lead", true).text      = (string)strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/level", true).text     = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/skillname", true).text = (string)strings_global_json["GLOBAL_BUTTON_SKILL"];

        // Binds the start-evolution button and the whole left hero frame to local button actions,
        // identified by these numeric ids.
        GTools.AddBtnAction
        (
            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_rovolutehero_btn"),
            EBtnType.BTN_TYPE_LOCAL,
            200144
        );

        GTools.AddBtnAction
        (
            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfoframe"),
            EBtnType.BTN_TYPE_LOCAL,
            200142
        );

        // Places the choose-button text over the 3D anchor gameobject_left. It projects through
        // the evolve scene's camera into the NGUI 2D camera and lifts the result by 0.2 on y. This
        // needs gobjUpgradeBg, which the block at the top guarantees.
        GTools.SetUIPosBy3DGameObj
        (
            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfoframe/btn_choose/txt"),
            GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "gameobject_left"),
            gobjUpgradeBg.transform.FindChild("evolve").FindChild("Camera").camera,
            mNGUI_2DCamera,
            new Vector3(0.0f,0.2f,0.0f)
        );

        // The main menu buttons are hidden while this second-level view is open.
        mUI_Main.transform.FindChild("ui_menu_btns").gameObject.SetActive(false);

        GameObject _gobjUI_cancel           = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
        // The cancel button's anchor is pointed at the NGUI 2D camera so it positions against the
        // same camera as the rest of this UI.
        UIAnchor _UIAnchor_cancel   = GTools.GetComponentInChildByPath<UIAnchor>(mUI_Second, "btn_cancel", true);
        _UIAnchor_cancel.uiCamera           = mNGUI_2DCamera;
        GTools.AddBtnAction(_gobjUI_cancel, EBtnType.BTN_TYPE_LOCAL, 200123);

        // When isEvolution is set, both the current-stats and the preview-stats panels are made
        // visible.
        if (isEvolution)
        {
            GameObject gobjherolinfo    = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo");
            GameObject gobjherorinfo    = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo");
            gobjherolinfo.SetActive(true);
            gobjherorinfo.SetActive(true);

        }

        // A new selection (anything other than -1) replaces the remembered one, and -1 keeps the
        // previous selection. With old 12 and new -1, the screen still shows card 12. With old 12
        // and new 15, it switches to 15.
        if (grovoluteheroid != -1 && oldgrovoluteheroid != grovoluteheroid)
        {
            oldgrovoluteheroid = grovoluteheroid;
        }

        // 当未选择卡片则不能进化
        if (oldgrovoluteheroid == -1)
        {
            // Nothing is selected. The cost is hidden, the five material counters are blanked, the
            // start button is disabled and the preview frame is hidden. The early return means no
            // card data is read at all.
            gkUtility.ActiveGameObject(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "money"), false);

            for (int i = 0; i < 5; i++)
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "item_member/item_member"
                    + (i + 1) + "/number", true).text = string.Empty;
            }

            UIBtnAction _UIBtnAction3   = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_rovolutehero_btn", true);
            NGuiSetButtonDisable(_UIBtnAction3.gameObject);

            GameObject _gobjherlinfoframe   = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfoframe");
            _gobjherlinfoframe.SetActive(false); 
            return;
        }

        // The card record is keyed by its id as a string in v2_cardlist_json. _JSONNode2 is the
        // hero template for that card, and its "quality"[3] entries supply material and target
        // hero ids below.
        GameViewMt.CardData _CardData3      = new CardData(v2_cardlist_json[string.Empty + oldgrovoluteheroid]);
        JSONNode _JSONNode2             = hero_json["heros"][_CardData3.cardid];
        // _effectid stays -1 until the branch near the end picks the hero id shown in the preview.
        int _effectid               = -1;

        // The leader power of the current card, computed from its hero id and sublevel. It is
        // compared later with the preview's value to colour the right-hand label.
        int _leaderPow              = GetLeaderByHeroId(_CardData3.cardid, _CardData3.cardsublevel);

        UILabel _UILabel        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "money/value", true);
        // The cost comes from gamec_json "rmoney", indexed by star count minus two, so a 3-star
        // card reads rmoney[1]. NGUI colour markup shows it red when the user's money is below the
        // cost and green otherwise.
        if (save_json["user"]["money"].AsInt < gamec_json["rmoney"][_CardData3.nstar - 2].AsInt)
        {
            _UILabel.text = "[ff0000]" + (string)gamec_json["rmoney"][_CardData3.nstar - 2];
        }
        else
        {
            _UILabel.text = "[00ff00]" + (string)gamec_json["rmoney"][_CardData3.nstar - 2];
        }

        // A readiness code for the selected card. A negative value picks the "not ready" materials
        // below, and only 0 allows the start button at the end.
        int _rovoluteid = isRovoluteReady(oldgrovoluteheroid);

        // Three kinds of evolution are separated here. A cardrovoluterid of -1 or -2 uses hero
        // copies as material (else branch). A value of -99 touches no material slots. Any other
        // value is an item-based evolution, where the id is the target hero.
        if (_CardData3.cardrovoluterid != -1 && _CardData3.cardrovoluterid != -2)
        {
            if (_CardData3.cardrovoluterid != -99)
            {
                // In item mode no hero material is used, so RovoluteItems and gItemHeroId are set
                // to -1 and all three halo/light pairs are hidden.
                RovoluteItems = -1;
                isCanEvolution = true;
                gItemHeroId = -1;
                for (int j = 0; j < 3; j++)
                {
                    GameObject _gobjevolve_halo = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_halo_" + (j + 1));
                    GameObject _gobjevolve_light = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_light_2_" + (j + 1));
                    _gobjevolve_halo.SetActive(false);
                    _gobjevolve_light.SetActive(false);
                }
                for (int k = 0; k < 5; k++)
                {
                    // Each of the five material slots shows its counter before any of the checks
                    // below can skip the slot.
                    gkUtility.ActiveGameObject(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member"
                        + (k + 1) + "/number"), true);

                    GameObject _gobjmember = GTools.GetGameObjectInChild(mUI_Second, "item_member/item_member"
                        + (k + 1));
                    _UILabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "item_member/item_member"
                        + (k + 1) + "/number", true);
                    // Item icons are numbered per asset group in blocks of five. cardassetindex 2
                    // gives indices 11 through 15. Only 1 through 25 are accepted, so asset groups
                    // 0 to 4 produce icons and other groups leave the slots empty.
                    int _itemIndex = _CardData3.cardassetindex * 5 + (k + 1);

                    if (_itemIndex < 1 || _itemIndex > 25)
                        continue;

                    // The icon prefab path is IPath2DUiItem followed by the item index. It is
                    // added as a child of the slot and raised to depth 10.
                    GameObject _gobjiconItem = GTools.AddNGUIChild(_gobjmember, IPath2DUiItem
                       + _itemIndex);

                    SetNGUISpriteDepth(_gobjiconItem, 10);

                    // 物品不足
                    if (setitems_json[_CardData3.cardassetindex][k].AsInt < 1)
                    {
                        _UILabel.color = new Color(1f, 0f, 0f, 1f);
                    }
                    // Each item is needed once, so the counter reads owned/1, for example 0/1 or
                    // 3/1. The label is turned red when fewer than one is owned.
                    _UILabel.text = string.Empty
                        + setitems_json[_CardData3.cardassetindex][k].AsInt
                        + "/1";

                    // The click payload carries a zero-based index, so item 11 sends {"index":10}.
                    // The collider is added first so the icon can receive the click.
                    SimpleJSON.JSONNode _JSONNode3 = new SimpleJSON.JSONClass();
                    _JSONNode3["index"].AsInt = _itemIndex - 1;
                    NGUITools.AddWidgetCollider(_gobjiconItem);
                    GTools.AddBtnAction(_gobjiconItem, EBtnType.BTN_TYPE_LOCAL, 200174, _JSONNode3.ToString());
                }
            }
        }
        else
        {
            // Hero-copy mode. The card's sublevel becomes RovoluteItems. OffSet maps the loop
            // counter j to the halo/light slot it restyles: sublevel 0 uses slot 1, sublevel 1
            // uses slots 2 and 3, and higher sublevels use 2, 1 and 3 in that order.
            RovoluteItems = _CardData3.cardsublevel;
            int[] OffSet;
            if (RovoluteItems == 0)
                OffSet = new int[] { 1 };
            else if (RovoluteItems == 1)
                OffSet = new int[] { 2, 3 };
            else
                OffSet = new int[] { 2, 1, 3 };

            GameObject Cailiaobtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cailiao");
            // The material button is bound only in hero-copy mode, through a GameViewState
            // constant rather than a numeric id.
            GTools.AddBtnAction(Cailiaobtn, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_EvolveCaiLiao);

            // Sublevels 0 and 1 need sublevel+1 copies (one or two) of the hero named by
            // quality[3][0] in the template. gItemHeroId gets the same value on every pass.
            if (_CardData3.cardsublevel < 2)
            {
                RovoluteItems = _CardData3.cardsublevel;
                for (int j = 0; j < _CardData3.cardsublevel + 1; j++)
                {
                    gItemHeroId = _JSONNode2["quality"][3][0].AsInt;
                    JSONNode _JSONNode3 = hero_json["heros"][gItemHeroId];

                    GameObject _gobjevolve_halo = null;
                    GameObject _gobjevolve_light = null;
                    GameObject _gobjitem = null;
                    // Sublevel 0 fills slot j+1, which is slot 1. Sublevel 1 fills slots j+2,
                    // which are slots 2 and 3. These match the OffSet entries used below for the
                    // same j.
                    if (_CardData3.cardsublevel == 0 || _CardData3.cardsublevel == 2)
                    {
                        _gobjevolve_halo = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_halo_" + (j + 1));
                        _gobjevolve_light = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_light_2_" + (j + 1));
                        _gobjevolve_halo.SetActive(true);
                        _gobjevolve_light.SetActive(true);

                        _gobjitem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member" + (j + 1) + "/heroitem");
                        NGUISetHeroCardBase(gItemHeroId, _gobjitem, "3DTop");
                    }
                    else
                    {
                        _gobjevolve_halo = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_halo_" + (j + 2));
                        _gobjevolve_light = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_light_2_" + (j + 2));
                        _gobjevolve_halo.SetActive(true);
                        _gobjevolve_light.SetActive(true);

                        _gobjitem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member" + (j + 2) + "/heroitem");
                        NGUISetHeroCardBase(gItemHeroId, _gobjitem, "3DTop");
                    }

                    // Each card model is turned by the negated rotateY of its hero record. The
                    // same pattern is repeated for every model on this screen.
                    float rotateY = -_JSONNode3["rotateY"].AsFloat;
                    GameObject _gmodel  = GTools.GetGameObjectInChildByPathSimple(_gobjitem, "model");
                    _gmodel.transform.localEulerAngles = new Vector3(0.0f, rotateY, 0.0f);

                    // With a negative readiness code and j at or beyond the list count, the slot
                    // gets the halo_3 / "AURA_GLOB 1" materials and trailstand2 is shown.
                    // Otherwise it gets halo_2 / AURA_GLOB with trailstand1 shown. The swap runs
                    // only when the halo material loaded and the halo has a MeshRenderer.
                    if (_rovoluteid < 0 && j >= gHeroRovoluteList.Count)
                    {
                        GameObject _gobjff = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve");
                        Material _material = Resources.Load("Mt/Effect/Src/Materials/faithimprint_halo_3") as Material;
                        Material _material2 = Resources.Load("Mt/Gamescenes/Src/Materials/T_VFX_HERO_AURA_GLOB 1") as Material;
                        if (_material != null && _gobjff.transform.FindChild("evolve_halo_" + OffSet[j]).GetComponent<MeshRenderer>() != null)
                        {
                            _gobjff.transform.FindChild("evolve_halo_" + OffSet[j]).GetComponent<MeshRenderer>().material = _material;
                            _gobjff.transform.FindChild("evolve_light_2_" + OffSet[j]).GetComponent<MeshRenderer>().material = _material2;
                            _gobjff.transform.FindChild("evolve_light_2_" + OffSet[j]).FindChild("trailstand1").gameObject.SetActive(false);
                            _gobjff.transform.FindChild("evolve_light_2_" + OffSet[j]).FindChild("trailstand2").gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        GameObject _gobjff = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve");
                        Material _material = Resources.Load("Mt/Effect/Src/Materials/faithimprint_halo_2") as Material;
                        Material _material2 = Resources.Load("Mt/Gamescenes/Src/Materials/T_VFX_HERO_AURA_GLOB") as Material;
                        if (_material != null && _gobjff.transform.FindChild("evolve_halo_" + OffSet[j]).GetComponent<MeshRenderer>() != null)
                        {
                            _gobjff.transform.FindChild("evolve_halo_" + OffSet[j]).GetComponent<MeshRenderer>().material = _material;
                            _gobjff.transform.FindChild("evolve_light_2_" + OffSet[j]).GetComponent<MeshRenderer>().material = _material2;
                            _gobjff.transform.FindChild("evolve_light_2_" + OffSet[j]).FindChild("trailstand1").gameObject.SetActive(true);
                            _gobjff.transform.FindChild("evolve_light_2_" + OffSet[j]).FindChild("trailstand2").gameObject.SetActive(false);
                        }
                    }
                }

            }

            else if (_CardData3.cardsublevel == 2)
            {
                // Sublevel 2 needs one copy of the card's own hero in slot 1. Here RovoluteItems
                // is 0 and gItemHeroId is the card's id.
                RovoluteItems = 0;
                gItemHeroId = _CardData3.cardid;

                JSONNode _JSONNode3 = hero_json["heros"][_CardData3.cardid];
                GameObject _gobjitem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member1/heroitem");
                NGUISetHeroCardBase(gItemHeroId, _gobjitem, "3DTop");

                float rotateY = -_JSONNode3["rotateY"].AsFloat;
                GameObject _gmodel = GTools.GetGameObjectInChildByPathSimple(_gobjitem, "model");
                _gmodel.transform.localEulerAngles = new Vector3(0.0f, rotateY, 0.0f);

                GameObject _gobjevolve_halo = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_halo_1");
                GameObject _gobjevolve_light = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_light_2_1");
                _gobjevolve_halo.SetActive(true);
                _gobjevolve_light.SetActive(true);

                // Unlike the per-material loop above, this restyles all three halo/light slots (1
                // to 3) together. It uses the "not ready" set when the readiness code is negative
                // and the list is empty, and the other set otherwise. Each material is assigned
                // only if it loaded and the target has a MeshRenderer.
                if (_rovoluteid < 0 && gHeroRovoluteList.Count == 0)
                {
                    GameObject _gobjff = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve");
                    Material _material = Resources.Load("Mt/Effect/Src/Materials/faithimprint_halo_3") as Material;
                    Material _material2 = Resources.Load("Mt/Gamescenes/Src/Materials/T_VFX_HERO_AURA_GLOB 1") as Material;
                    for (int j = 1; j < 4; j++)
                    {
                        if (_material != null && _gobjff.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>() != null)
                            _gobjff.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>().material = _material;

                        if (_material2 != null && _gobjff.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>() != null)
                            _gobjff.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>().material = _material2;

                        if (_gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").GetComponent<ParticleAnimator>() != null)
                        {
                            _gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").gameObject.SetActive(false);
                            _gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand2").gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    GameObject _gobjff = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve");
                    Material _material = Resources.Load("Mt/Effect/Src/Materials/faithimprint_halo_2") as Material;
                    Material _material2 = Resources.Load("Mt/Gamescenes/Src/Materials/T_VFX_HERO_AURA_GLOB") as Material;
                    for (int j = 1; j < 4; j++)
                    {
                        if (_gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").gameObject != null
                            && _gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand2").gameObject != null)
                        {
                            _gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").gameObject.SetActive(true);
                            _gobjff.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand2").gameObject.SetActive(false);
                        }
                        if (_material != null && _gobjff.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>() != null)
                            _gobjff.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>().material = _material;
                        if (_material2 != null && _gobjff.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>() != null)
                            _gobjff.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>().material = _material2;
                    }
                }
            }
            else if (_CardData3.cardsublevel == 3)
            {
                // Sublevel 3 behaves by mode. With cardrovoluterid -1 and a 4-star card, the
                // material is the hero at quality[3][1], shown in slot 1 with the same three-slot
                // effect choice. With -2, the card's own hero fills slots 1 and 2 and the effects
                // are not touched. A -1 card with another star count shows no material.
                RovoluteItems = 0;
                if (_CardData3.cardrovoluterid == -1)
                {
                    if (_CardData3.nstar == 4)
                    {
                        gItemHeroId = _JSONNode2["quality"][3][1].AsInt;

                        JSONNode _JSONNode4 = hero_json["heros"][gItemHeroId];
                        GameObject _gobjitem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member1/heroitem");
                        NGUISetHeroCardBase(gItemHeroId, _gobjitem, "3DTop");

                        float rotateY1 = -_JSONNode4["rotateY"].AsFloat;
                        GameObject _gmodel1 = GTools.GetGameObjectInChildByPathSimple(_gobjitem, "model");
                        _gmodel1.transform.localEulerAngles = new Vector3(0.0f, rotateY1, 0.0f);

                        GameObject _gobjevolve_halo = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_halo_1");
                        GameObject _gobjevolve_light = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve/evolve_light_2_1");
                        _gobjevolve_halo.SetActive(true);
                        _gobjevolve_light.SetActive(true);

                        if (_rovoluteid < 0 && gHeroRovoluteList.Count == 0)
                        {
                            GameObject _gobjff1 = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve");
                            Material _material = Resources.Load("Mt/Effect/Src/Materials/faithimprint_halo_3") as Material;
                            Material _material2 = Resources.Load("Mt/Gamescenes/Src/Materials/T_VFX_HERO_AURA_GLOB 1") as Material;
                            for (int j = 1; j < 4; j++)
                            {
                                if (_material != null && _gobjff1.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>() != null)
                                    _gobjff1.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>().material = _material;

                                if (_material2 != null && _gobjff1.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>() != null)
                                    _gobjff1.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>().material = _material2;

                                if (_gobjff1.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").GetComponent<ParticleAnimator>() != null)
                                {
                                    _gobjff1.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").gameObject.SetActive(false);
                                    _gobjff1.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand2").gameObject.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            GameObject _gobjff2 = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "evolve/evolve");
                            Material _material = Resources.Load("Mt/Effect/Src/Materials/faithimprint_halo_2") as Material;
                            Material _material2 = Resources.Load("Mt/Gamescenes/Src/Materials/T_VFX_HERO_AURA_GLOB") as Material;
                            for (int j = 1; j < 4; j++)
                            {
                                if (_gobjff2.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").gameObject != null
                                    && _gobjff2.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand2").gameObject != null)
                                {
                                    _gobjff2.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand1").gameObject.SetActive(true);
                                    _gobjff2.transform.FindChild("evolve_light_2_" + j).FindChild("trailstand2").gameObject.SetActive(false);
                                }
                                if (_material != null && _gobjff2.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>() != null)
                                    _gobjff2.transform.FindChild("evolve_halo_" + j).GetComponent<MeshRenderer>().material = _material;
                                if (_material2 != null && _gobjff2.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>() != null)
                                    _gobjff2.transform.FindChild("evolve_light_2_" + j).GetComponent<MeshRenderer>().material = _material2;
                            }
                        }
                    }

                }
                else if (_CardData3.cardrovoluterid == -2)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        gItemHeroId = _CardData3.cardid;

                        JSONNode _JSONNode4 = hero_json["heros"][gItemHeroId];
                        GameObject _gobjitem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member" + (j + 1) + "/heroitem");
                        NGUISetHeroCardBase(gItemHeroId, _gobjitem, "3DTop");

                        float rotateY1 = -_JSONNode4["rotateY"].AsFloat;
                        GameObject _gmodel1 = GTools.GetGameObjectInChildByPathSimple(_gobjitem, "model");
                        _gmodel1.transform.localEulerAngles = new Vector3(0.0f, rotateY1, 0.0f);
                    }
                }
            }
            else if (_CardData3.cardsublevel == 4)
            {
                // Sublevel 4 shows three copies of the card's own hero in slots 1 to 3 and leaves
                // the effects and RovoluteItems as they are. Sublevels above 4 match no branch.
                for (int j = 0; j < 3; j++)
                {
                    gItemHeroId = _CardData3.cardid;
                    JSONNode _JSONNode4 = hero_json["heros"][gItemHeroId];
                    GameObject _gobjitem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "item_member/item_member" + (j + 1) + "/heroitem");
                    NGUISetHeroCardBase(gItemHeroId, _gobjitem, "3DTop");

                    float rotateY1 = -_JSONNode4["rotateY"].AsFloat;
                    GameObject _gmodel1 = GTools.GetGameObjectInChildByPathSimple(_gobjitem, "model");
                    _gmodel1.transform.localEulerAngles = new Vector3(0.0f, rotateY1, 0.0f);
                }
            }
        }

        // The left frame switches from the choose button to the selected hero's card.
        GameObject _gobjherlinfoframe2  = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfoframe/heroitem");
        _gobjherlinfoframe2.SetActive(true);

        GameObject _gobjherlinfoframe3  = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfoframe/btn_choose");
        _gobjherlinfoframe3.SetActive(false);

        int _heroId                 = _CardData3.cardid;
        JSONNode _JSONNodeHero      = hero_json["heros"][_heroId];
        NGUISetHeroCardBase(_CardData3.cardid, _gobjherlinfoframe2, "3DTop");
        // The hero name is projected above the same gameobject_left anchor used for the choose
        // text, with a smaller 0.02 lift.
        GTools.SetUIPosBy3DGameObj
        (
            GTools.GetGameObjectInChildByPathSimple(_gobjherlinfoframe2, "name"),
            GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "gameobject_left"),
            gobjUpgradeBg.transform.FindChild("evolve").FindChild("Camera").camera,
            mNGUI_2DCamera,
            new Vector3(0.0f,0.02f,0.0f)
        );

        float rotateYHero       = -_JSONNodeHero["rotateY"].AsFloat;
        GameObject _gmodelHero  = GTools.GetGameObjectInChildByPathSimple(_gobjherlinfoframe2, "model");
        _gmodelHero.transform.localEulerAngles = new Vector3(0.0f, rotateYHero, 0.0f);

        GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfoframe/heroitem/name", true).text = _CardData3.cardname;
        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfoframe/heroitem/name").SetActive(true);
        // gcardmodel is renamed and kept as ganiobj. Later, after the preview card is built on the
        // right, the same field is stored as glinemember.
        gcardmodel.name = "cardmodel";
        ganiobj         = gcardmodel;
        
        // Picks the hero shown as the evolution result. In hero-copy mode it is the card's own id,
        // except a -1 card with 4 stars at sublevel 3, which uses quality[3][2]. In item mode
        // cardrovoluterid itself is the target, so a value of 57 previews hero 57.
        if (_CardData3.cardrovoluterid == -1 || _CardData3.cardrovoluterid == -2)
        {
            int _tmpRovolId = _CardData3.cardid;
            if (_CardData3.cardrovoluterid == -1)
            {
                if (_CardData3.nstar == 4 &&
                    _CardData3.cardsublevel == 3)
                {
                    _tmpRovolId = _JSONNode2["quality"][3][2].AsInt;
                }
            }
            _effectid = _tmpRovolId;
        }
        else
        {
            _effectid = _CardData3.cardrovoluterid;
        }

        // If the card cannot evolve, the counters are blanked and the preview frame is hidden. The
        // else branch further down also hides the preview stats and cost, and the last check
        // disables the button.
        bool _brovolute             = _CardData3.isCanRovolute;

        if (!_brovolute)
        {
            for (int i = 0; i < 5; i++)
            {
                GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "item_member/item_member"
                    + (i + 1) + "/number", true).text = string.Empty;
            }

            GameObject _gobjherlinfoframe   = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfoframe");
            _gobjherlinfoframe.SetActive(false);
        }

        int _blood              = _CardData3.blood;
        int _atk                = _CardData3.attack;

        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo/level/value").SetActive(true);
        _UILabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/level/value", true);
        // The level reads current/max and turns red while below max, so 30/40 is red.
        if (_CardData3.cardlevel < _CardData3.cardmaxlevel)
        {
            _UILabel.color = new Color(1f, 0f, 0f, 1f);
        }
        _UILabel.text                   = string.Empty
                                        + _CardData3.cardlevel
                                        + "/"
                                        + _CardData3.cardmaxlevel;

        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo/blood/value").SetActive(true);
        _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/blood/value", true);
        _UILabel.text                   = string.Empty + _blood;

        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo/attack/value").SetActive(true);
        _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/attack/value", true);
        _UILabel.text                   = string.Empty + _atk;

        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo/skillname").SetActive(true);
        _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/skillname", true);
        _UILabel.text                   = _CardData3.cardskillname;

        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo/skillname/value").SetActive(true);
        _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/skillname/value", true);
        // The skill level is shown out of 6.
        _UILabel.text                   = string.Empty
                                        + _CardData3.cardskilllevel
                                        + "/6";

        GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herolinfo/lead/value").SetActive(true);
        _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herolinfo/lead/value", true);
        _UILabel.text                   = string.Empty + _leaderPow;

        // The stats below read _CardData3 as the before state and _CardData4 as the after state,
        // so RovoluteCard is applied to the clone.
        GameViewMt.CardData _CardData4      = _CardData3.Clone();

        if (_brovolute)
        {
            _CardData4.RovoluteCard();
            _CardData4.LogErr();

            // The evolved preview is kept in mRovoluteCard after this method returns.
            mRovoluteCard = _CardData4;

            // The effect colour follows the evolved star count: 4 is blue, 5 is purple, and 3 or
            // anything else is green. isHeroAdd overrides all of them with gold.
            string _effect = "effect_evolve_lightfire_green";
            if (_CardData4.nstar == 3)
            {
                _effect = "effect_evolve_lightfire_green";
            }
            else if (_CardData4.nstar == 4)
            {
                _effect = "effect_evolve_lightfire_blue";
            }
            else if (_CardData4.nstar == 5)
            {
                _effect = "effect_evolve_lightfire_purple";
            }

            if (_CardData4.isHeroAdd == true)
            {
                _effect = "effect_evolve_lightfire_gold";
            }

            // The previous light-fire effect is destroyed before the new one is loaded, which
            // keeps one instance under gobjUpgradeBg across repeated calls. It is centred at the
            // parent origin and scaled to 0.65.
            DestroyObject(gobjEffectEvolveLightfire);
            gobjEffectEvolveLightfire = GTools.LoadResourcesGameObject(
                IPath2DNEffect + _effect,
                gobjUpgradeBg);
            
            gobjEffectEvolveLightfire.transform.localPosition = new Vector3(0,0,0);
            gobjEffectEvolveLightfire.transform.localScale = new Vector3(0.65f,0.65f,0.65f);

            // The right frame shows the target hero chosen above. Its name is projected over
            // gameobject_right, shifted 0.1 on x and 0.02 on y.
            JSONNode _JSONNode3                 = hero_json["heros"][_effectid];
            GameObject _gobjherrinfoframe2      = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfoframe/heroitem");

            NGUISetHeroCardBase(_effectid, _gobjherrinfoframe2, "3DTop");
            GTools.SetUIPosBy3DGameObj
            (
                GTools.GetGameObjectInChildByPathSimple(_gobjherrinfoframe2, "name"),
                GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "gameobject_right"),
                gobjUpgradeBg.transform.FindChild("evolve").FindChild("Camera").camera,
                mNGUI_2DCamera,
                new Vector3(0.1f,0.02f,0.0f)
            );

            float rotateY2              = -_JSONNode3["rotateY"].AsFloat;
            GameObject _gmodel2         = GTools.GetGameObjectInChildByPathSimple(_gobjherrinfoframe2, "model");
            _gmodel2.transform.localEulerAngles = new Vector3(0.0f, rotateY2, 0.0f);

            GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfoframe/heroitem/name", true).text = _CardData4.cardname;
            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfoframe/heroitem/name").SetActive(true);
            gcardmodel.name = "cardmodel";
            glinemember = gcardmodel;

            // The preview's leader power uses the target hero with the evolved sublevel. It is
            // coloured green below only when it exceeds the current value.
            int _leaderPow2                 = GetLeaderByHeroId(_effectid, _CardData4.cardsublevel);

            // The new max level is wrapped in NGUI colour markup and turns green only when it
            // rises. With max 40 becoming 50 and level 1 after evolving, the text is
            // "1/[00ff00]50[-]".
            string _strColorText            = "ffffff";
            if (_CardData3.cardmaxlevel < _CardData4.cardmaxlevel)
            {
                _strColorText               = "00ff00";
            }

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/level/value").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/level/value", true);
            _UILabel.text                   = string.Empty
                                            + _CardData4.cardlevel 
                                            + "/["
                                            + _strColorText
                                            + "]"
                                            + _CardData4.cardmaxlevel
                                            + "[-]";

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/blood/value").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/blood/value", true);
            // The evolved HP and attack are always shown in green, whether or not they rose.
            _UILabel.color                  = new Color(0f, 1f, 0f, 1f);
            _UILabel.text                   = string.Empty + _CardData4.blood;

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/attack/value").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/attack/value", true);
            _UILabel.color                  = new Color(0f, 1f, 0f, 1f);
            _UILabel.text                   = string.Empty + _CardData4.attack;

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/skillname").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/skillname", true);
            // The skill name turns green when the evolved card has a different skill.
            if (_CardData3.cardskill != _CardData4.cardskill)
            {
                _UILabel.color              = new Color(0f, 1f, 0f, 1f);
            }
            _UILabel.text                   = _CardData4.cardskillname;

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/skillname/value").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/skillname/value", true);

            // 是否消耗VIP特权
            bool _isConsumeVIP              = true;
            // Decides whether the skill level carries over. A rise in skill value with vips1 set
            // to 1, a drop with vips0 set to 1, or an unchanged skill keeps the current level. Any
            // other case shows 1/6. Example: skill 10 to 12 with vips1 0 shows 1/6, and with vips1
            // 1 and level 4 shows 4/6.
            if (_CardData3.cardskill < _CardData4.cardskill)
            {
                if (save_json["user"]["vips1"].AsInt == 1)
                    _isConsumeVIP           = false;
            }
            else if (_CardData3.cardskill > _CardData4.cardskill)
            {
                if (save_json["user"]["vips0"].AsInt == 1)
                    _isConsumeVIP           = false;
            }
            else
            {
                _isConsumeVIP               = false;
            }

            if (_isConsumeVIP)
                _UILabel.text               = "1/6";
            else
                _UILabel.text               = string.Empty
                                            + _CardData3.cardskilllevel
                                            + "/6";

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/lead/value").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/lead/value", true);
            _UILabel.text                   = string.Empty + _leaderPow2;
            if (_leaderPow2 > _leaderPow)
            {
                _UILabel.color              = new Color(0f, 1f, 0f, 1f);
            }

            GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo/blood/value").SetActive(true);
            _UILabel                        = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "herorinfo/blood/value", true);
            _UILabel.text                   = string.Empty + _CardData4.blood;

        }
        else
        {
            // Without a possible evolution, the preview stats and the cost are hidden.
            gkUtility.ActiveGameObject(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "herorinfo"), false);
            gkUtility.ActiveGameObject(GTools.GetGameObjectInChildByPathSimple(mUI_Second, "money"), false);
        }
        // The start button is usable only when the readiness code is 0, the money covers the same
        // rmoney cost shown above, and the card can evolve. gIsBtnRovolute records that result.
        if (_rovoluteid != 0 || save_json["user"]["money"].AsInt < gamec_json["rmoney"][_CardData3.nstar - 2].AsInt || !_brovolute)
        {
            gIsBtnRovolute = false;
            UIBtnAction _UIBtnAction3   = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "ui_rovolutehero_btn", true);
            NGuiSetButtonDisable(_UIBtnAction3.gameObject);
        }
        else
        {
            gIsBtnRovolute = true;
        }
    }
}
