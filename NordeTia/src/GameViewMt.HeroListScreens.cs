/*
 * Builds the secondary NGUI screens that list heroes and guide pages: picking a hero, choosing a
 * friend's helper hero, browsing and selling owned heroes, the guides menu, and its help,
 * strategy-asset, bulletin and hero-atlas pages. Each public OnShow method opens a prefab into
 * mUI_Second through General_ShowView_UISecond, and fills it only when that call returns true. The
 * paged screens follow one order: fill gHeroIfList, call Init_Ansy on the UIPageList, assign the
 * page-change callbacks, add the items for the current page, then call ShowCurPageAnsy. Buttons
 * are wired through GTools.AddBtnAction to numeric local action codes, and some of them carry a
 * small JSON payload.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour {

    /// <summary>
    /// Opens the hero-pick screen for the Rovolute flow and fills it from gHeroIfList after
    /// SetHeroOrder runs with EHeroAddTeamAndCPAndRovo. When that list is empty, the page list is
    /// never initialised and a floating message appears instead.
    /// </summary>
    public void OnShowUISecond_RovoluteSelectHero()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_choosefriend3"))
        {
            UILabel btnBackLabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_back/Label", true);
            btnBackLabel.text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];

            // SetHeroOrder must run before the count check below, because gHeroIfList.Count
            // decides whether the page list is built at all.
            SetHeroOrder(THeroOrderType.EHeroAddTeamAndCPAndRovo, true);

            //英雄列表
            UIPageList upl = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist", true);

            GameObject objBtnBack = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_back");
            // The back button is wired before the count check, so it works even when the list is
            // empty.
            GTools.AddBtnAction(objBtnBack, EBtnType.BTN_TYPE_LOCAL, 200147, null);

            if (gHeroIfList.Count > 0)
            {
                //先初始化，设置需要显示的内容
                //初始化的作用是让UIPageList自动计算页数
                upl.Init_Ansy(6, gHeroIfList.Count, 200);

                //这些动作在ShowCurPage之前就需要设置
                upl.OnPageUpAnsy = OnPageChange_RovoluteSelectHero;
                // All four page directions share one handler, so every page move takes the same
                // build-then-show path.
                upl.OnPageDownAnsy = OnPageChange_RovoluteSelectHero;
                upl.OnPageDownQuickAnsy = OnPageChange_RovoluteSelectHero;
                upl.OnPageUpQuickAnsy = OnPageChange_RovoluteSelectHero;


                //添加控件元素进去
                AddItem_RovoluteSelectHero(upl);

                //设置当前要显示的页码
                upl.ShowCurPageAnsy();
            }
            else
            {
                // The message text comes from STRINGS_GLUE_JSON and is shown by a coroutine; the
                // page list stays uninitialised on this path.
                StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_UPGRADE"]));
            }
        }
    }

    /// <summary>
    /// Opens the helper-friend picker and creates one item per hero_friendlist_json entry, up to
    /// six. Each item shows the friend type, player level, hero card, nickname, captain skill,
    /// friend points and hero level. Clicking the item selects the friend by index, and its
    /// btn_check child opens that friend hero's details.
    /// </summary>
    public void OnShowUISencond_FriendHeroList()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_fb/ui_fb_friend"))
        {
            UILabel labBack = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "choosefriend_back_btn/txt", true);
            labBack.text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];

            UILabel labTitle = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "title", true);
            labTitle.text = (string)strings_global_json["GLOBAL_LABEL_SELECT_HELP_FRIEND"];

            GameObject objGridParent = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "listview/grid");
            UICheckboxRoot pRoot = objGridParent.GetComponent<UICheckboxRoot>();

            int     friend_count = hero_friendlist_json.Count;
            // While the guide is at section 1, the count is forced to 1, so only the first friend
            // entry is listed.
            if (gIsInGuide && gGuideSection == 1)
            {
                friend_count = 1;
            }
            // The loop stops at the smaller of the friend count and six; nine friends, for
            // example, produce items 0 to 5.
            for (int i = 0; i < friend_count && i < 6; i++)
            {
                //各种文字
                GameObject objFriendNewItem = GTools.AddNGUIChild(objGridParent, "Mt/2DUI/GameNGUI/Ui/ui_fb/ui_item_fb_friendnew");
                UILabel frienLb = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "friend_point/txt_tip", true);
                frienLb.text = (string)strings_global_json["GLOBAL_LABEL_FRIENDPOINT"];

                UILabel friendtLb = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "txt_type", true);
                friendtLb.text = (string)strings_global_json["GLOBAL_LABEL_FRIEND"];

                // The item's GameObject name becomes its index in hero_friendlist_json, for
                // example "0" for the first friend.
                objFriendNewItem.name = i.ToString();

                //好友类型
                UILabel labFriend_tetype = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "txt_type", true);
                // The type text is read from gameinfotxt at offset 8 past the friend type F: F = 0
                // reads entry 8 and F = 1 reads entry 9. This replaces the GLOBAL_LABEL_FRIEND
                // text set just above on the same txt_type label.
                labFriend_tetype.text  = (string)const_json["gameinfotxt"][(int)hero_friendlist_json[i]["F"].AsInt + 8];

                int nFriend_type = (int)hero_friendlist_json[i]["F"].AsInt;
                // Type 1 is coloured green; every other type value, including 0, is coloured blue.
                if (nFriend_type == 1)
                {
                    labFriend_tetype.color = Color.green;
                }
                else
                {
                    labFriend_tetype.color =  Color.blue;
                }

                UILabel labPlayerLev  = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "level/txt_num", true);
                labPlayerLev.text =  (string)hero_friendlist_json[i]["playlevel"];

                //显示英伟卡
                GameObject objHeroNewItem = GTools.GetGameObjectInChildByPathSimple(objFriendNewItem, "heroitem");
                int nHeroId  = hero_friendlist_json[i]["heroid"].AsInt;
                int nHeroLevel = hero_friendlist_json[i]["level"].AsInt;

                // NGUISetHeroCard draws the friend's hero into the heroitem child under the
                // "3DItem" name, the same call the other lists use for their cards.
                NGUISetHeroCard(nHeroId, objHeroNewItem, "3DItem", false);


                //显示昵称
                string     strTeamName = (string)hero_friendlist_json[i]["nickname"];
                UILabel labName  = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "name/txt", true);
                labName.text  = strTeamName;

                //显示技能
                int     nTeamSkill = (int)hero_friendlist_json[i]["teamskill"].AsInt;
                // Default skill text is the "none" label followed by the captain-skill label; it
                // stays when teamskill is zero or negative.
                string  strSkillName = (string)strings_global_json["GLOBAL_LABEL_NONE"] + (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"]; 
                
                if (nTeamSkill > 0)
                {
                    // A positive skill id is wrapped in an NGUI colour tag, with the colour taken
                    // from skillcolors at skill % 5 and the name from mSkills[skill][0]. Skill 7,
                    // for example, uses skillcolors[2], and "[-]" closes the colour.
                    strSkillName = "[" + (string)const_json["skillcolors"][nTeamSkill % 5] + "]" + (string)mSkills[nTeamSkill][0] + "[-]";
                }

                UILabel labSkillName  = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "skill/txt", true);
                labSkillName.text    =  strSkillName;

                //显示友情度
                UILabel labTemp     = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "friend_point/txt_num", true);
                // Friend points are derived from the type as F * 5 + 5, so type 0 shows 5 and type
                // 1 shows 10.
                labTemp.text        =  string.Empty + (nFriend_type * 5 + 5);

                // The select payload holds only the index i, so its handler has to read the friend
                // from hero_friendlist_json by that same position.
                SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();
                node["i"].AsInt 	= i;

                //显示等级
                UILabel labHeroLev = GTools.GetComponentInChildByPath<UILabel>(objFriendNewItem, "level_hero/txt_num", true);
                labHeroLev.text = (string)hero_friendlist_json[i]["level"];

                //点击选择
                GTools.AddBtnAction(objFriendNewItem, EBtnType.BTN_TYPE_LOCAL, 200204, node.ToString());

                //显示英雄信息
                GameObject objBtnCheckInfo = GTools.GetGameObjectInChildByPathSimple(objFriendNewItem, "btn_check");

                // The detail button gets a separate payload that carries only the friend hero's
                // id.
                SimpleJSON.JSONNode node2 = new SimpleJSON.JSONClass();
                node2["hero_id"].AsInt   = hero_friendlist_json[i]["heroid"].AsInt;
                GTools.AddBtnAction(objBtnCheckInfo, EBtnType.BTN_TYPE_LOCAL, 200051, node2.ToString());
            }

            //返回
            GameObject objChoosefriend_back_btn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "choosefriend_back_btn");

            // The back action depends on isMercenaryGetFriend. The flag is cleared right after
            // use, so the next opening uses the other action unless the flag is set again first.
            if (isMercenaryGetFriend)
            {           
                GTools.AddBtnAction(objChoosefriend_back_btn, EBtnType.BTN_TYPE_LOCAL, 200279, null);
                isMercenaryGetFriend = false;
            }
            else
            {       
                GTools.AddBtnAction(objChoosefriend_back_btn, EBtnType.BTN_TYPE_LOCAL, 200238, null);
            }
        }
    }

    /// <summary>
    /// Builds the items of the current page of owned heroes. Indices run from begin_index = (page -
    /// 1) * numPerPage up to begin_index plus the page's item count; with 6 per page, page 3 starts
    /// at index 12. Each gHeroIfList entry is turned into a string key into v2_cardlist_json to
    /// build a CardData.
    /// </summary>
    private void AddItem_MyHero(UIPageList upl)
    {
        int begin_index = (upl.GetCurPageIndex() - 1) * upl.numPerPage;

        for (int loop = begin_index; loop < begin_index + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); loop++)
        {
            GameObject objHeroitem = GTools.AddNGUIChild(mUI_Second, "Mt/2DUI/GameNGUI/Ui/ui_myhero/hero_item");

            // Each item is named after its position in gHeroIfList.
            objHeroitem.name = loop.ToString();
            GameObject objHero = GTools.GetGameObjectInChildByPathSimple(objHeroitem, "heroitem");          

            // gHeroIfList holds numbers, and v2_cardlist_json is keyed by string, so each entry is
            // converted before lookup.
            CardData     cd = new CardData(v2_cardlist_json[string.Empty + (int)gHeroIfList[loop]]);


            int nCardId = cd.cardid;
            SimpleJSON.JSONNode heroNode = hero_json["heros"][nCardId];
            int nCardIdstar = heroNode["heroattr"][1].AsInt;
            int     nCardLevel      = cd.cardlevel;

            NGUISetHeroCard(nCardId, objHero, "3DItem", false);


            string  strCardName     = cd.cardname;
            UILabel labCardname      = GTools.GetComponentInChildByPath<UILabel>(objHeroitem, "name/txt", true);
            labCardname.text = strCardName;

            UILabel labAtk     = GTools.GetComponentInChildByPath<UILabel>(objHeroitem, "atk/txt", true);
            labAtk.text  = string.Empty + cd.attack;

            UILabel labHp = GTools.GetComponentInChildByPath<UILabel>(objHeroitem, "hp/txt", true);
            labHp.text  = string.Empty + cd.blood;

            UILabel labLv = GTools.GetComponentInChildByPath<UILabel>(objHeroitem, "lv/txt", true);
            labLv.text  = string.Empty + cd.cardlevel;

            // A cardprotected value above zero marks the card locked and shows the lock child;
            // otherwise the lock child is left as the prefab has it.
            bool    bLocked = cd.cardprotected > 0 ? true : false;

            if (bLocked)
            {
                GameObject objLock = GTools.GetGameObjectInChildByPathSimple(objHeroitem, "lock");
                objLock.SetActive(true);
            }

            GameObject chakanBtn = GTools.GetGameObjectInChildByPathSimple(objHeroitem, "icon_see");

            // The detail payload carries both the hero template id (cardid) and the card's entry
            // from gHeroIfList.
            SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();

            node["hero_id"].AsInt          = nCardId;
            node["heroinfoindex"].AsInt    = (int)gHeroIfList[loop];

            //查看英雄详情
            GTools.AddBtnAction(chakanBtn, EBtnType.BTN_TYPE_LOCAL, 200171, node.ToString());

            // Level text is applied after NGUISetHeroCard, on the same objHero, using the card's
            // level and sublevel.
            NGuiSetLevelText(objHero, nCardId, nCardLevel, cd.cardsublevel, false, false);

            // Each finished item is registered with the page list's current page.
            upl.AddToCurPageAnsy(objHeroitem);
        }

    }
   
    /// <summary>
    /// The four SelectMember page handlers take the same steps in order: play the page sound, build
    /// the page's items only if the page list reports them missing, show the page, then run
    /// UICheckLeaderShip. Running the check after ShowCurPageAnsy means it runs once the page is
    /// displayed.
    /// </summary>
    private void OnPageUp_SelectMember(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_SelectMember(upl);
        }

        upl.ShowCurPageAnsy();

        UICheckLeaderShip(upl);
    }

    /// <summary>
    /// Same steps as OnPageUp_SelectMember, used for the quick page-up callback.
    /// </summary>
    private void OnPageUpQuick_SelectMember(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_SelectMember(upl);
        }

        upl.ShowCurPageAnsy();

        UICheckLeaderShip(upl);
    }

    /// <summary>
    /// Same steps as OnPageUp_SelectMember, used for the quick page-down callback.
    /// </summary>
    private void OnPageDownQuick_SelectMember(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_SelectMember(upl);
        }

        upl.ShowCurPageAnsy();

        UICheckLeaderShip(upl);	
    }

    /// <summary>
    /// Same steps as OnPageUp_SelectMember, used for the page-down callback.
    /// </summary>
    private void OnPageDown_SelectMember(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_SelectMember(upl);
        }

        upl.ShowCurPageAnsy();

        UICheckLeaderShip(upl);
    }

    /// <summary>
    /// Page handler for the owned-heroes list. It stores the new page number in g_PageIndexMyHero
    /// before showing, and OnShowUISencond_MyHero reopens the list on that page.
    /// </summary>
    private void OnPageChange_MyHero(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_MyHero(upl);
        }

        g_PageIndexMyHero = upl.GetCurPageIndex();

        upl.ShowCurPageAnsy();
    }

    /// <summary>
    /// Same as OnPageChange_MyHero, except that the page number is not stored in g_PageIndexMyHero.
    /// </summary>
    private void OnPageDown_MyHero(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_MyHero(upl);
        }

        upl.ShowCurPageAnsy();
    }


    /// <summary>
    /// Page handler for the sell list; it builds the page only if the list has not built it yet,
    /// then shows it.
    /// </summary>
    private void OnPageChange_SellMyHero(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_SellMyHero(upl);
        }

        upl.ShowCurPageAnsy();
    }

    /// <summary>
    /// Builds the current page of sellable heroes over the same index range as AddItem_MyHero, and
    /// prices each card. A DataCache component on each item keeps a SellHero_Item with id, level,
    /// price and list position. OnItemChangeSelect_SellHero reads that record back when the item is
    /// toggled.
    /// </summary>
    private void AddItem_SellMyHero(UIPageList upl)
    {
        int begin_index = (upl.GetCurPageIndex()-1) * upl.numPerPage;
        
        for (int loop = begin_index; loop < begin_index + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); loop++)
        {
            GameObject objItem = GTools.AddNGUIChild(mUI_Second, "Mt/2DUI/GameNGUI/Ui/ui_myhero/hero_sellitem");
            GameObject objHero = GTools.GetGameObjectInChildByPathSimple(objItem, "heroitem");        
            
            CardData     cd = new CardData(v2_cardlist_json[string.Empty + (int)gHeroIfList[loop]]);
            NGUISetHeroCard(cd.cardid, objHero, "3DItem", false);
            
            UILabel labCardname = GTools.GetComponentInChildByPath<UILabel>(objItem, "name/txt", true);
            labCardname.text = cd.cardname;
            
            UILabel labAtk = GTools.GetComponentInChildByPath<UILabel>(objItem, "atk/txt", true);
            labAtk.text  = string.Empty + cd.attack;
            
            UILabel labHp = GTools.GetComponentInChildByPath<UILabel>(objItem, "hp/txt", true);
            labHp.text  = string.Empty + cd.blood;
            
            UILabel labLv = GTools.GetComponentInChildByPath<UILabel>(objItem, "lv/txt", true);
            labLv.text  = string.Empty + cd.cardlevel;
            
            UILabel labPrice = GTools.GetComponentInChildByPath<UILabel>(objItem, "price/txt", true);
            
            int price = 0;
            // The base price is looked up in gamec_json cardmoney by star rating, with a one-star
            // card reading entry 0.
            int star_price = gamec_json["cardmoney"][cd.nstar - 1].AsInt;
            
            // Hero ids 214, 215 and 216 have fixed prices that ignore both star and level.
            if (cd.cardid == 214)
            {
                price = 10000;
            }
            else if (cd.cardid == 215)
            {
                price = 30000;
            }
            else if (cd.cardid == 216)
            {
                price = 60000;
            }
            else
            {
                // Other cards add a tenth of the star price for each level above 1, with integer
                // division after the multiply. Star price 1000 at level 5 gives 1000 + 4 * 1000 /
                // 10 = 1400; star price 15 at level 2 gives 15 + 15 / 10 = 16.
                price = star_price + (cd.cardlevel - 1) * star_price / 10;
            }

            labPrice.text = price.ToString();    

            GameObject btnChakan = GTools.GetGameObjectInChildByPathSimple(objItem, "name/icon_see");
            SimpleJSON.JSONNode node = new SimpleJSON.JSONClass();
            // The detail payload here is the position in gHeroIfList, not the hero id.
            node["i"].AsInt = loop;
            GTools.AddBtnAction(btnChakan, EBtnType.BTN_TYPE_LOCAL, 200252, node.ToString());     
            
            //存储英雄信息
            DataCache dh = objItem.AddComponent<DataCache>();

            SellHero_Item item = new SellHero_Item();
            item.heroid = cd.cardid;
            item.level = cd.cardlevel;
            item.price = price;
            // posid holds the same gHeroIfList position used in the detail payload.
            item.posid = loop;

            dh.data = item;

            upl.AddToCurPageAnsy(objItem);
        }
    }


    /// <summary>
    /// Runs when the page list reports that an item was selected or deselected. It changes the
    /// shared counters gSellCardNum and gSellCardMoney by one card and that card's stored price,
    /// plays a sound, and starts a coroutine to change the item's look. It then refreshes both
    /// totals and enables the sell action only while at least one card is selected. Selecting cards
    /// priced 1400 and 10000 shows 2 and 11400; deselecting the first leaves 1 and 10000.
    /// </summary>
    private void OnItemChangeSelect_SellHero(UIPageList upl, GameObject gobjTarget, bool isSelect)
    {
        DataCache dh = gobjTarget.GetComponent<DataCache>();
        // The item must carry the DataCache added by AddItem_SellMyHero, because the price is read
        // from the SellHero_Item stored there.
        SellHero_Item item = dh.data as SellHero_Item;

        if (isSelect)
        {
            gSellCardNum++;
            gSellCardMoney += item.price;

            mAudioManager.Play("Mt/music/sound_choice");

            StartCoroutine(ChangeDiZuo(gobjTarget, "3DItem"));
        }
        else
        {
            gSellCardNum--;
            gSellCardMoney -= item.price;

            mAudioManager.Play("Mt/music/sound_unchoice");

            StartCoroutine(ChangeCard(gobjTarget));
        }

        UILabel labNum = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ifo/heronum/txt_num", true);
        labNum.text = gSellCardNum.ToString();

        UILabel labMoney = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ifo/money/txt_num", true);
        labMoney.text = gSellCardMoney.ToString();

        // Only the UIBtnAction component is toggled, not the button's GameObject.
        UIBtnAction btnSell = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "sellcardconfirm", true);

        if (gSellCardNum > 0)
        {
            btnSell.enabled = true;
        }
        else
        {
            btnSell.enabled = false;
        }

    }
    /// <summary>
    /// Opens the sell screen. gHeroIfList is cleared and refilled by SetHeroOrder(EHeroNoAddTeam,
    /// false). The selection totals are reset to zero before the page list is built, because
    /// OnItemChangeSelect_SellHero adds to and subtracts from them.
    /// </summary>
    public void OnShowUISecond_SellHero()
    {
        if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_myhero/ui_sellmyhero"))
        {
            //文本
            UILabel tip_1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ifo/heronum/txt_tip", true);
            tip_1.text = (string)strings_global_json["GLOBAL_LABEL_HERO_SELECT_NUM"];

            UILabel tip_2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ifo/money/txt_tip", true);
            tip_2.text = (string)strings_global_json["GLOBAL_LABEL_HERO_TOTAL_MONEY"];

            UILabel back_lab = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_sell_hero_back_btn/Label", true);
            back_lab.text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];

            UILabel sell_lab = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "sellcardconfirm/Label", true);
            sell_lab.text = (string)strings_global_json["GLOBAL_BUTTON_HERO_SELL"];

            UILabel deSelectAll_lab = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "pageview/btn_deselectall/Label", true);
            deSelectAll_lab.text = (string)strings_global_json["GLOBAL_BUTTON_HERO_CANCEL_SELECTALL"];

            UILabel selectAll_lab = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "pageview/btn_selectall/Label", true);
            selectAll_lab.text = (string)strings_global_json["GLOBAL_BUTTON_HERO_SELECTALL"];
            //文本

            //英雄
            gHeroIfList.Clear();
            SetHeroOrder(THeroOrderType.EHeroNoAddTeam, false);         //可选择的卡片都不是队伍中的卡)

            gSellCardMoney = 0;
            gSellCardNum = 0;

            int count_b =  gHeroIfList.Count;

            UIPageList upl = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist", true);

            // An empty list shows a floating message, but the page list is still initialised with
            // a count of zero and the rest of the screen is wired.
            if (count_b == 0)
            {
                StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_SELL"]));
            }

            upl.Init_Ansy(6, count_b, 200);
            upl.OnPageUpAnsy = OnPageChange_SellMyHero;
            upl.OnPageDownAnsy = OnPageChange_SellMyHero;
            upl.OnPageDownQuickAnsy = OnPageChange_SellMyHero;
            upl.OnPageUpQuickAnsy = OnPageChange_SellMyHero;
            // Of the hero lists here, only the sell list assigns OnItemChangeSelect.
            upl.OnItemChangeSelect = OnItemChangeSelect_SellHero;

            AddItem_SellMyHero(upl);

            upl.ShowCurPageAnsy();
            //英雄

            GameObject sellBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "sellcardconfirm");
            GTools.AddBtnAction(sellBtn, EBtnType.BTN_TYPE_LOCAL, 200221, null);

            GameObject btnBack = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_sell_hero_back_btn");
            GTools.AddBtnAction(btnBack, EBtnType.BTN_TYPE_LOCAL, 200038, null);

            UIBtnAction btnSell = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "sellcardconfirm", true);
            // The sell action starts disabled because nothing is selected yet;
            // OnItemChangeSelect_SellHero enables it once the count is above zero.
            btnSell.enabled     = false;
        }

    }


    /// <summary>
    /// Opens the owned-heroes screen. SpitUserJson runs before SetHeroOrder(EHeroOrderAddTeam,
    /// true), and the count label shows v2_cardlist_json.Count over the user's maxhero from
    /// save_json, for example "37/50".
    /// </summary>
    public void OnShowUISencond_MyHero()
    {
        if ( General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_myhero") )
        {
            //文本显示
            UILabel poswho = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_btn_back/Label", true);
            poswho.text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];

            UILabel onlineamtLab = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_count/txt_tip", true);
            onlineamtLab.text = (string)strings_global_json["GLOBAL_LABEL_HERO_HAS_NUM"];

            UILabel heroSellLab = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "cardui_text_sell/Label", true);
            heroSellLab.text = (string)strings_global_json["GLOBAL_BUTTON_HERO_SELL"];

            SpitUserJson();

            SetHeroOrder(THeroOrderType.EHeroOrderAddTeam, true);


            UILabel labHeroCount = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_count/txt_num", true);
            labHeroCount.text = string.Empty + v2_cardlist_json.Count + "/" + save_json["user"]["maxhero"].AsInt;

            int count_b =  gHeroIfList.Count;

            UIPageList upl = GTools.GetComponentInChildByPath<UIPageList>(mUI_Second, "pageview/pagelist", true);
            upl.Init_Ansy(6, count_b, 200);
            upl.OnPageUpAnsy = OnPageChange_MyHero;
            upl.OnPageDownAnsy = OnPageChange_MyHero;
            upl.OnPageDownQuickAnsy = OnPageChange_MyHero;
            upl.OnPageUpQuickAnsy = OnPageChange_MyHero;

            // The remembered page is clamped to the current page count, so a stored page 5 opens
            // on page 3 when only 3 pages exist.
            int nAllSize  = upl.GetAllPageCount();

            if (g_PageIndexMyHero > nAllSize)
            {
                g_PageIndexMyHero = nAllSize;
            }

            // During the guide the list always opens on page 1, overriding the clamp above.
            if (gIsInGuide)
            {
                g_PageIndexMyHero = 1;
            }

            // SetPageIndex must come before AddItem_MyHero, which builds items for whatever page
            // is current.
            upl.SetPageIndex(g_PageIndexMyHero);

            AddItem_MyHero(upl);

            upl.ShowCurPageAnsy();


            //sell

            GameObject sellBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "cardui_text_sell");
            GTools.AddBtnAction(sellBtn, EBtnType.BTN_TYPE_LOCAL, 200014, null);

            GameObject btnBack = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_btn_back");
            GTools.AddBtnAction(btnBack, EBtnType.BTN_TYPE_LOCAL, 200029, null);

        }
    }

    /// <summary>
    /// Opens the guides menu only when the guides view is not already showing. It loads one
    /// guides_item prefab per icon name, parents it under the grid, and sets its icon and label.
    /// Each item is wired with the integer value of a GameViewState as its action code.
    /// </summary>
    public void OnShowUISecond_Guides()
    {
        if (!IsInUISecond(NordeTia.GameViewState.MainGuidesShow) && General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_guides"))
        {
            UIGrid uiGrid = GTools.GetComponentInChildByPath<UIGrid>(mUI_Second, "listview/grid", true);
            UIDraggablePanel dragPanel = GTools.GetComponentInChildByPath<UIDraggablePanel>(mUI_Second, "listview", true);
            // Setting the x component of the drag scale to zero stops the list from being dragged
            // horizontally.
            dragPanel.scale.x = 0f;

            if (uiGrid != null)
            {
                string[] icons = null;
                // When isOpenDuiHuanMa equals 1, a sixth icon is added for the gift-exchange
                // entry; any other value gives five entries.
                if (isOpenDuiHuanMa == 1)
                {
                    icons = new string[] { "ui_guides_icon_gba", "ui_guides_icon_setting", "ui_guides_icon_emboitement", "ui_guides_icon_notice", "ui_guides_icon_book", "icon_mall_box_available" };
                }
                else
                {
                    icons = new string[] { "ui_guides_icon_gba", "ui_guides_icon_setting", "ui_guides_icon_emboitement", "ui_guides_icon_notice", "ui_guides_icon_book" };
                }

                for (int i = 0; i < icons.Length; i++)
                {
                    string strItemPath = "Mt/2DUI/GameNGUI/ListItem/guides_item";
                    GameObject objItem = GTools.LoadResourcesGameObject(strItemPath);
                    if (objItem != null)
                    {
                        // Assigning transform.parent keeps the item's world scale, so localScale
                        // is reset to one right after.
                        objItem.transform.parent = uiGrid.gameObject.transform;
                        objItem.transform.localScale = new Vector3(1f, 1f, 1f);
                        // UIButtonScale gives press feedback, and UIDragPanelContents lets a drag
                        // that starts on the item move the draggable panel.
                        objItem.AddComponent<UIButtonScale>();
                        objItem.AddComponent<UIDragPanelContents>();

                        UILabel labName = objItem.GetComponentInChildren<UILabel>();
                        UISprite sprIcon = GTools.GetComponentInChildByPath<UISprite>(objItem, "sprite", true);
                        sprIcon.spriteName = icons[i];

                        // Labels come from const_json uitext: entry 1 for index 3, entry 60 for
                        // index 4, and 57 + i otherwise, so indices 0, 1 and 2 read entries 57, 58
                        // and 59.
                        if (i == 3)
                        {
                            labName.text = (string)const_json["uitext"][1];
                        }
                        else if (i == 4)
                        {
                            labName.text = (string)const_json["uitext"][60];
                        }
                        else
                        {
                            labName.text = (string)const_json["uitext"][57 + i];
                        }

                        // Index 5 first reads uitext entry 62 in the branch above and is then
                        // overwritten with the gift-exchange string.
                        if (i == 5)
                        {
                            labName.text = (string)strings_global_json["GLOBAL_LABEL_GIFT_EXCHANGE"];
                        }

                        // The icon index picks the view state. The default branch would keep
                        // default(GameViewState), but it is not reached because icons has at most
                        // six entries.
                        NordeTia.GameViewState state = default(NordeTia.GameViewState);
                        switch (i)
                        {
                        case 0:
                            state = NordeTia.GameViewState.EGameViewStateHelp;
                            break;
                        case 1:
                            state = NordeTia.GameViewState.EGameViewStateSetting;
                            break;
                        case 2:
                            state = NordeTia.GameViewState.EGameViewStateStrategyAsset;
                            break;
                        case 3:
                            state = NordeTia.GameViewState.BTN_Bulletin;
                            break;
                        case 4:
                            state = NordeTia.GameViewState.EGameViewStateStrategyHero;
                            break;
                        case 5:
                            state = NordeTia.GameViewState.EGameViewStateJiHuoMa;
                            break;
                        default:
                            break;
                        }

                        // The state's integer value is used as the item's local action code.
                        GTools.AddBtnAction(objItem, EBtnType.BTN_TYPE_LOCAL, (int)state, null);
                    }
                }

                // With five icons the cells are set to 250 wide; with six, the width from the grid
                // prefab is kept.
                if (icons.Length == 5)
                {
                    uiGrid.cellWidth = 250f;
                }

                // repositionNow makes the grid lay out the newly added children on its next
                // update.
                uiGrid.repositionNow = true;
            }
        }
    }

    /// <summary>
    /// Opens the help page and shows the help_json content in the info label. A widget collider
    /// sized to that label is added so it can receive input, and the back button uses action
    /// 200153, as the strategy-asset and bulletin pages do.
    /// </summary>
    public void OnShowUISencond_Help()
    {
        if ( General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_guides_help") )
        {
            SetUILabel(mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");
            UILabel labCancel  = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt", true);
            labCancel.text = (string)help_json["content"];
            NGUITools.AddWidgetCollider(labCancel.gameObject);

           
            GameObject btnBack = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(btnBack, EBtnType.BTN_TYPE_LOCAL, 200153, null);
        }
    }

    /// <summary>
    /// Opens the strategy-asset page with one list item per const_json items entry. The prefab is
    /// chosen by position: StrategyAsset_itemlv1 for entry 0, StrategyAsset_itemlv2 for entry 1,
    /// and so on. Each item shows texts from items[i] at positions 0, 2 and 3, and five counts from
    /// setitems_json[i].
    /// </summary>
    public void OnShowUISencond_StrategyAsset()
    {
        if ( General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_guides_StrategyAsset") )
        {   
            SetUILabel(mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");
            SpitUserJson();

            GameObject objUIGrid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "listview/uigrid");
            
            for (int i = 0; i < const_json["items"].Count; i++)
            {
                GameObject objConst_json = GTools.AddNGUIChild(objUIGrid, "Mt/2DUI/GameNGUI/ListItem/StrategyAsset_itemlv" + (i + 1));

                UILabel labConst_json = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "txt_title", true);
                labConst_json.text = (string)const_json["items"][i][0];

                UILabel labConst_json1 = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "info/txt_origin", true);
                labConst_json1.text = (string)const_json["items"][i][2];

                UILabel labConst_json2 = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "info/txt_suit", true);
                labConst_json2.text = (string)const_json["items"][i][3];

                UILabel labConst_json3 = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "info/txt_origin_tip", true);
                labConst_json3.text = (string)const_json["uitext"][64];

                UILabel labConst_json4 = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "info/txt_suit_tip", true);
                labConst_json4.text = (string)const_json["uitext"][65];
                // nLeaveIndex starts at a large value and ends as the smallest of the five counts;
                // counts 3, 1, 4, 2 and 5 give 1.
                int nLeaveIndex = 99999999;

                // Exactly five counts are read per entry, one for each icon label from txt_1 to
                // txt_5.
                for (int j = 0; j < 5; j++)
                {
                    UILabel objSetItems_json = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "icon/txt_" + (j + 1), true);

                    int l = setitems_json[i][j].AsInt;
                    if (nLeaveIndex > l)
                    {
                        nLeaveIndex = l;
                    }

                    objSetItems_json.text = string.Empty + setitems_json[i][j].AsInt;


                }

                UILabel labConst_json5 = GTools.GetComponentInChildByPath<UILabel>(objConst_json, "txt_num", true);
                // The smallest count is placed between infotext entries 53 and 54.
                labConst_json5.text = (string)const_json["infotext"][53] + nLeaveIndex + (string)const_json["infotext"][54];

                //返回
                GameObject btnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
                GTools.AddBtnAction(btnCancel, EBtnType.BTN_TYPE_LOCAL, 200153, null);

            }
        }
    }

    /// <summary>
    /// Opens the bulletin page and shows gData, cast to string, as its text. The label gets a
    /// widget collider, and the back button uses action 200153.
    /// </summary>
    public void OnShowUISencond_Bulletin()
    {
        if ( General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_guides_bulletin") )
        {
            SetUILabel(mUI_Second, "btn_cancel/txt", "GLOBAL_BUTTON_BACK");

            UILabel labCancel =  GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt", true);
            labCancel.text = (string)gData;

            if ( labCancel != null )
            {
                NGUITools.AddWidgetCollider(labCancel.gameObject, true);
            }

            GameObject btnCancel = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
            GTools.AddBtnAction(btnCancel, EBtnType.BTN_TYPE_LOCAL, 200153, null);
        }
    }

	/// <summary>
	/// Starts the named animation on the object, then yields once, so the coroutine finishes on the
	/// following frame.
	/// </summary>
	private IEnumerator CoPlayAnimation(GameObject gobj, string anim)
	{
		GTools.playAnimation(gobj, anim);
		
		yield return 1;
	}

    /// <summary>
    /// Dresses an item's model from hero_json heros at index heroid. It sets a pedestal material by
    /// star rating, the gold pedestal by the hero's name, and a job icon by class value.
    /// </summary>
    public void ChangeModelIcon(int heroid, GameObject gobjItem)
    {
        SimpleJSON.JSONNode heroNode = hero_json["heros"][heroid];

        //Ico处理
        GameObject objIco = GTools.GetGameObjectInChildByPathSimple(gobjItem, "model");
    
        //台座处理
        int nCardIdstar = heroNode["heroattr"][1].AsInt;
        string sDiZuo = string.Empty;
        GameObject pedestalObj = GTools.GetGameObjectInChildByPathSimple(gobjItem, "pedestal");    
        // Stars 1 and 2 share the gray pedestal material; star 3 uses green, 4 blue and 5 purple.
        if ( nCardIdstar == 1 || nCardIdstar == 2)
        {
            sDiZuo =  "pedestal_gray";
        }
        else if ( nCardIdstar == 3)
        {
            sDiZuo = "pedestal_green";
        }
        else if ( nCardIdstar == 4)
        {
            sDiZuo = "pedestal_bule";
        }
        else if ( nCardIdstar == 5)
        {
            sDiZuo = "pedestal_purpel";
        }

        GTools.SetGameObjMaterial(pedestalObj, sDiZuo);
        
        //名称处理
        string strHeroname = (string)heroNode["heroname"];
        bool bHenPlus = strHeroname.Contains("+");
        // Only names containing "+" keep the pedestal_gold child. The code never switches that
        // child on, so for those names it stays as the prefab or an earlier call left it.
        if (bHenPlus == false)
        {
            //非金卡显示边框金色为false
            GameObject objPlusOBJ = GTools.GetGameObjectInChildByPathSimple(gobjItem, "pedestal_gold");
            objPlusOBJ.SetActive(false);
        }
        
        //职业显示
        int ncompid = heroNode["heroattr"][0].AsInt;
        string sJob = string.Empty;
        GameObject objJob = GTools.GetGameObjectInChildByPathSimple(gobjItem, "icon_job");
        // icon_job is activated on every call before its material is set; heroattr[0] values 0 to
        // 8 each map to one job material.
        objJob.SetActive(true);
        if ( ncompid == 0 )
        {
            sJob = "job_qs";
        }
        else if ( ncompid == 1 )
        {
            sJob = "job_zs";
        }
        else if ( ncompid == 2 )
        {
            sJob = "job_sm";
        }
        else if ( ncompid == 3 )
        {
            sJob = "job_lr";
        }
        else if ( ncompid == 4 )
        {
            sJob = "job_dz";
        }
        else if ( ncompid == 5 )
        {
            sJob = "job_xd";
        }
        else if ( ncompid == 6 )
        {
            sJob = "job_fs";
        }
        else if ( ncompid == 7 )
        {
            sJob = "job_ss";
        }
        else if ( ncompid == 8 )
        {
            sJob = "job_ms";
        }
        
        GTools.SetGameObjMaterial(objJob, sJob);
    }

    /// <summary>
    /// Builds the current page of the hero atlas straight from hero_json heros by array position,
    /// using the same page range as the other lists. Entries whose id is above 216 are skipped
    /// without adding anything, so such a page holds fewer items.
    /// </summary>
    public void AddItem_StrategyHero(UIPageList upl)
    {
        int begin_index = (upl.GetCurPageIndex()-1) * upl.numPerPage;

        for (int loop = begin_index; loop < begin_index + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); loop++)
        {
            SimpleJSON.JSONNode node = hero_json["heros"][loop];
            if (node["id"].AsInt > 216)
    {
                continue;	
            }

            GameObject obj = GTools.AddNGUIChild(mUI_Second, "Mt/2DUI/GameNGUI/ListItem/atlas_item");

            //详情按钮
            GameObject btnDetial = GTools.GetGameObjectInChildByPathSimple(obj, "btnDetial");
            SimpleJSON.JSONNode jsonbody = new SimpleJSON.JSONClass();
            // The payload's hero_id is copied from the entry's id node.
            jsonbody["hero_id"] = node["id"];
            GTools.AddBtnAction(btnDetial, EBtnType.BTN_TYPE_LOCAL, 200051, jsonbody.ToString());


            //显示英伟卡
            GameObject objHeroitem = GTools.GetGameObjectInChildByPathSimple(obj, "heroitem");
            NGUISetHeroCard(node["id"].AsInt, objHeroitem, "3DItem", false);

            int nCardIdstar = node["heroattr"][1].AsInt;

            //名称
            UILabel nuiName = GTools.GetComponentInChildByPath<UILabel>(obj, "name", true);
            nuiName.text = (string)node["heroname"];

            // The divider line is hidden only on the item at the page's last index; if that entry
            // is skipped by the id check, every added item keeps its line.
            if (loop == begin_index + upl.GetItemCountInCurPage(upl.GetCurPageIndex()) - 1)
            {
                GameObject nuiEnd = GTools.GetGameObjectInChildByPathSimple(obj, "line");
                nuiEnd.SetActive(false);
            }            

            upl.AddToCurPageAnsy(obj);
        }
    }
    /// <summary>
    /// Page handler for the hero atlas; it builds the page only when the list reports it missing,
    /// then shows it.
    /// </summary>
    private void OnPageChange_StrategyHero(UIPageList upl)
    {
        mAudioManager.Play("Mt/music/sound_nextpage");;

        if (upl.IsNeedToAddAnsy())
        {
            AddItem_StrategyHero(upl);
        }

        upl.ShowCurPageAnsy();
    }

}
