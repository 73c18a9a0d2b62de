/*
 * Handles the server's replies for the shop screen. Each Response_ method reads a JSON reply,
 * branches on a state code, updates shared player fields such as Diamond, Cash, MoonCardId, TiLi,
 * MaxHero and FriendPoint, and then rewrites widgets on the shop's tab pages inside mUI_Second,
 * found through fixed child paths. The tab pages are addressed by index: 1 draws cards, 2 holds
 * props, 3 holds moon cards, 5 holds VIP gift bags and 6 holds recharge offers. Handlers that
 * build a list add rows to a grid, call ReSet and set isInitedFinish, which
 * Response_Mall_PropBuyUse checks before it touches the moon card page. Buttons are rebound
 * through GTools.AddBtnAction with JSON payload strings that carry the data for the next request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NordeTia;
using SimpleJSON;



public partial class GameViewMt : MonoBehaviour
{
    #region Response

    // 领取月卡
    public void Response_Mall_MoonCardBuy(JSONNode data)
    {
        // The id is both the moon card's mall id and the name of its row in the moon card grid,
        // because the row is looked up by id.ToString() further down.
        int id = data["id"].AsInt;
        int state = data["state"].AsInt;
        int day = data["day_left"].AsInt;
        int score = data["score"].AsInt;
        int weekScore = data["week_score"].AsInt;
        int diamond = data["diamond"].AsInt;
        int cash = data["cash"].AsInt;

        // State codes are 0 (not enough diamonds), 3 (not enough cash) and 1 (success). Any other
        // value shows nothing and changes nothing.
        if (state == 0) // 元宝不足
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
        }
        else if (state == 3) // 现金不足
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MONEY_NOT"]);
        }
        else if (state == 1) // 请求成功
        {
            // The reply carries the amounts spent, so they are subtracted rather than assigned.
            // For example, Diamond 500 with diamond 300 leaves 200. The balances and MoonCardId
            // change even when the shop is not open and the branch below logs an error.
            Diamond -= diamond;
            Cash -= cash;
            MoonCardId = id;

            if (mUI_Second != null && IsInUISecond(GameViewState.EGameViewStateShop))
            {
                UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
                // Page 3 is the moon card page. Its grid children are named by card id, and the
                // row for this id must exist because the lookups below assume it does.
                UITabPage tabPage = tabRoot.GetPage(3);
                if (tabPage != null)
                {
                    GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabPage.content, "listview/grid");
                    GameObject goldcardItem = GTools.GetGameObjectInChildByPathSimple(grid, id.ToString());
                    GameObject time_left = GTools.GetGameObjectInChildByPathSimple(goldcardItem, "time_left");
                    UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(goldcardItem, "time_left/txt_num", true);
                    txt_num.text = day.ToString();
                    time_left.SetActive(true);

                    GameObject icon = GTools.GetGameObjectInChildByPathSimple(goldcardItem, "icon");
                    icon.SetActive(false);

                    GameObject btn_buy = GTools.GetGameObjectInChildByPathSimple(goldcardItem, "btn_buy");
                    GameObject btn_get = GTools.GetGameObjectInChildByPathSimple(goldcardItem, "btn_get");
                    GameObject price = GTools.GetGameObjectInChildByPathSimple(goldcardItem, "price");
                    btn_buy.SetActive(false);
                    btn_get.SetActive(true);
                    NGuiSetButtonEnableMall(btn_get);
                    UILabel btnTxt = GTools.GetComponentInChildByPath<UILabel>(btn_get, "txt", true);
                    btnTxt.text = strings_global_json["GLOBAL_BUTTON_GET"];
                    
                    // Rebinds the now-visible get button, so the next tap starts the reward
                    // request whose reply Response_Mall_MoonCardGetReward handles.
                    GTools.AddBtnAction(btn_get, EBtnType.BTN_TYPE_LOCAL, GameViewState.MallMoonCardRewardGetStart, null);
                    price.SetActive(false);

                    StartCoroutine(coShowText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_SUCCESS_BUY"]));

                    // The row's DataCache holds the MallItemMoonCard model. Setting dayLeft here
                    // keeps that cached model in step with the label just written.
                    DataCache dc = goldcardItem.GetComponent<DataCache>();
                    MallItemMoonCard micard = dc.data as MallItemMoonCard;
                    micard.dayLeft = day;

                    // 其他月卡按钮状态恢复
                    foreach (Transform item in grid.transform)
                    {
                        // Only one moon card is held at a time: every other row is put back to its
                        // buyable look and its cached dayLeft is set to 0.
                        if (item.gameObject != goldcardItem)
                        {
                            GameObject icon0 = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "icon");
                            GameObject time_left0 = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "time_left");
                            GameObject btn_buy0 = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "btn_buy");
                            GameObject btn_get0 = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "btn_get");
                            GameObject price0 = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "price");
                            
                            DataCache dc0 = item.GetComponent<DataCache>();
                            MallItemMoonCard micard0 = dc0.data as MallItemMoonCard;
                            micard0.dayLeft = 0;
                            icon0.SetActive(true);
                            time_left0.SetActive(false);
                            btn_buy0.SetActive(true);
                            price0.SetActive(true);
                            btn_get0.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Error!");
            }
        }
    }

    // 使用商品
    public void Response_Mall_PropBuyUse(JSONNode data)
    {
        // The relive field is optional and is written into save_json only when the reply contains
        // it.
        if (data["relive"] != null)
        {
            save_json["user"]["relive"].AsInt = data["relive"].AsInt;
        }
        
        int id = data["id"].AsInt;
        int times = data["times_left"].AsInt;
        int diamond = data["diamond"].AsInt;
        // The mh, mf and tl fields are new absolute values and are assigned below, unlike diamond,
        // which is a cost and is subtracted.
        int maxhero = data["mh"].AsInt;
        int maxfriend = data["mf"].AsInt;
        int tl = data["tl"].AsInt;
        int state = data["state"].AsInt;
        int score = data["score"].AsInt;
        int weekScore = data["week_score"].AsInt;
        int moonCardDay = data["mooncard_day"].AsInt;

        // When tabRoot is missing, propTabPage stays null and the prop row refresh at the end of
        // the success branch is skipped.
        UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
        UITabPage propTabPage = null;
        if (tabRoot != null)
        {
            propTabPage = tabRoot.GetPage(2);
        }
        // State codes are 0 (not enough diamonds), 2 (over a limit), 4 (purchase count used up)
        // and 1 (success).
        if (state == 0) // 元宝不足
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT_BUY"]);
        } else if (state == 2) // 超出上限
        {
            string text = string.Empty;
            // Ids 7 and 6 are the hero cap and friend cap expansions, and each has its own limit
            // text. Every other id gets the generic item limit text.
            if (id == 7) // 后宫上限
            {
                text = STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_CARD_LIMIT"];
            } else if (id == 6) // 伙伴上限
            {
                text = STRINGS_GLUE_JSON["GLUE_FLOAT_TIP_BUY_FRIEND_LIMIT"];
            }
            else
            {
                text = STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_ITEM_LIMIT"];
            }
            StartCoroutine(coShowText(text));
        } else if (state == 4) // 达到购买次数上限
        {
            GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_TIMES_NOT"]);
        } else if (state == 1) // 请求成功
        {
            Diamond -= diamond;
            // Within success, the id picks the branch: 5 restores stamina, 7 raises the hero cap
            // and 6 raises the friend cap. Any other id goes to the moon card branch.
            if (id == 5) // 体力丹
            {
                TiLi = tl;
                StartCoroutine(coShowText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_RESTORE_TILI"]));
            }
            else if (id == 7) // 后宫上限
            {
                today_limit_times2 = data["times_left_today"].AsInt;
                MaxHero = maxhero;
                // The message is an infotext entry followed by the new cap, read back from
                // save_json["user"]["maxhero"] rather than from maxhero.
                string up = (string)const_json["infotext"][64]
                    + (string)save_json["user"]["maxhero"];
                StartCoroutine(coShowText(up));
            }
            else if (id == 6) // 伙伴上限
            {
                today_limit_times1 = data["times_left_today"].AsInt;
                MaxFriend = maxfriend;
                string up = (string)const_json["infotext"][65]
                    + (string)save_json["user"]["maxfriend"];
                StartCoroutine(coShowText(up));
            }
            else
            {
                // For the remaining ids, the item's base data supplies idSubtype, which is matched
                // against the subtype of each moon card row.
                MallItemBaseData mibd = GameResources.GetMallItemBaseData(id);
                int idSub = mibd.idSubtype;
                // The mooncard_day field holds the days to add to the matching row. For example, a
                // row with dayLeft 10 and mooncard_day 30 ends at 40.
                int lastMoonDay = moonCardDay;
                int moonCardId = GetMoonCardId(id);
                bool isDifferentMoonCard = false;
                // The flag is true only when a card was already held (MoonCardId non-zero) and the
                // new one differs. A first purchase with MoonCardId 0 leaves it false.
                if (MoonCardId != 0 && moonCardId != MoonCardId) // 更换月卡
                {
                    isDifferentMoonCard = true;
                }
                MoonCardId = moonCardId;

                UITabPage isCardTabPage = tabRoot != null ? tabRoot.GetPage(3) : null;
                // Rows are updated only when the moon card page has already been built. Otherwise
                // that page's rows do not exist yet.
                if (isCardTabPage != null && isCardTabPage.isInitedFinish)
                {
                    GameObject grid = GTools.GetGameObjectInChildByPathSimple(isCardTabPage.content, "listview/grid");
                    foreach (Transform item in grid.transform)
                    {
                        DataCache dc = item.GetComponent<DataCache>();
                        MallItemMoonCard mic = dc.data as MallItemMoonCard;

                        GameObject time_left = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "time_left");
                        GameObject icon = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "icon");
                        GameObject btn_buy = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "btn_buy");
                        GameObject btn_get = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "btn_get");
                        GameObject price = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "price");
                        // Rows match by subtype, not by id. The matching row gains the days and
                        // switches to its owned look, and all other rows are reset to buyable with
                        // dayLeft 0.
                        if (mic.mibd.idSubtype == idSub)
                        {
                            mic.dayLeft += lastMoonDay;
                            UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(item.gameObject, "time_left/txt_num", true);
                            txt_num.text = mic.dayLeft.ToString();
                            time_left.SetActive(true);
                            icon.SetActive(false);
                            btn_buy.SetActive(false);
                            price.SetActive(false);
                            btn_get.SetActive(true);
                            
                            // The get button is re-enabled and rebound only when switching to a
                            // different card. Otherwise it keeps its existing state, for example
                            // already claimed today.
                            if (isDifferentMoonCard)
                            {
                                NGuiSetButtonEnableMall(btn_get);
                                UILabel btnTxt = GTools.GetComponentInChildByPath<UILabel>(btn_get, "txt", true);
                                btnTxt.text = strings_global_json["GLOBAL_BUTTON_GET"];
                                GTools.AddBtnAction(btn_get, EBtnType.BTN_TYPE_LOCAL, GameViewState.MallMoonCardRewardGetStart, null);
                            }
                        }
                        else
                        {
                            mic.dayLeft = 0;
                            time_left.SetActive(false);
                            icon.SetActive(true);
                            btn_buy.SetActive(true);
                            price.SetActive(true);
                            btn_get.SetActive(false);
                        }
                    }
                }
                // The confirmation is a literal prefix joined with the item's name from its base
                // data.
                StartCoroutine(coShowText("成功使用" + mibd.name));
            }
            // Runs for every successful use: refreshes the item's row on the prop page, whose row
            // is named by id. A missing row is skipped.
            if (propTabPage != null)
            {
                GameObject grid = GTools.GetGameObjectInChildByPathSimple(propTabPage.content, "listview/grid");
                UIGrid grid_com = grid.GetComponent<UIGrid>();
                GameObject item = GTools.GetGameObjectInChildByPathSimple(grid, id.ToString());
                if (item != null)
                {
                    DataCache dc = item.GetComponent<DataCache>();
                    MallItemProp mip = dc.data as MallItemProp;
                    mip.times = times;
                    JSONNode tToday = data["times_left_today"];
                    // The times_left_today field is optional. The cached count and its label
                    // change only when the field is present and non-empty.
                    if (tToday != null && !string.IsNullOrEmpty(tToday.ToString()))
                    {
                        int timesToday = tToday.AsInt;
                        mip.times_today = timesToday;
                        UILabel today = GTools.GetComponentInChildByPath<UILabel>(item, "times_today/txt", true);
                        today.text = timesToday.ToString();
                    }
                    

                    GameObject times_node = GTools.GetGameObjectInChildByPathSimple(item, "times");

                    UILabel btntxt = GTools.GetComponentInChildByPath<UILabel>(item, "btn_comfirm/txt", true);
                    // With uses left, the row shows the owned count and the Use label. For
                    // example, times 3 gives the have label, then "3", then the count label.
                    if (times > 0)
                    {
                        times_node.SetActive(true);
                        btntxt.text = strings_global_json["GLOBAL_BUTTON_USE"];
                        UILabel has = GTools.GetComponentInChildByPath<UILabel>(times_node, "txt", true);
                        has.text = strings_global_json["GLOBAL_LABEL_HAVE"] + times.ToString() + strings_global_json["GLOBAL_LABEL_COUNT"];
                    }
                    else
                    {
                        // 每天只能购买一次，不能变灰色，作为特殊情况进行处理
                        if (data["times_left_today"] != null && data["times_left_today"].AsInt == 0)
                        {
                            // Only the background sprite is switched to the gray image. The row
                            // itself stays in the list.
                            UISprite spr = GTools.GetComponentInChildByPath<UISprite>(item, "btn_comfirm/Background", true);
                            spr.spriteName = "ui_btn_bg_gray";
                        }
                        MallItemBaseData mibd = GameResources.GetMallItemBaseData(mip.id);
                        // Items flagged staticShow stay listed with the Buy label and price once
                        // used up. Other items have their row removed and the grid re-laid out so
                        // the neighbouring rows close the gap.
                        if (mibd.staticShow)
                        {
                            times_node.SetActive(false);
                            btntxt.text = strings_global_json["GLOBAL_BUTTON_BUY"];
                            GameObject price_node = GTools.GetGameObjectInChildByPathSimple(item, "price");
                            price_node.SetActive(true);
                        }
                        else
                        {
                            item.SetActive(false);
                            // Unity applies Destroy at the end of the frame, so SetActive(false)
                            // first hides the row immediately before Reposition runs.
                            DestroyObject(item);
                            grid_com.Reposition();
                        }
                    }
                }
            }
        }
    }

    // 领取周目标奖励
    public void Response_Mall_WeekRewordGet(JSONNode data)
    {
        int id = data["id"].AsInt;
        int rewordId = data["reward_id"].AsInt;
        int rewordCount = data["reward_count"].AsInt;
        // The reward_type field is an integer cast to EMallItemType. The single reward is granted
        // through UIMallAddItem.
        EMallItemType rewordType = (EMallItemType)data["reward_type"].AsInt;
        UIMallAddItem(rewordType, rewordId, rewordCount);
    }
    
    // 商品周积分
    public void Response_Mall_WeekScoreInfo(JSONNode data)
    {
        // When the shop is not open the whole reply is ignored, including the MallWeekScore
        // update.
        if (mUI_Second != null && IsInUISecond(GameViewState.EGameViewStateShop))
        {
            int cWeekScore = data["week_score"].AsInt;
            JSONNode configNode = data["config"];
            JSONNode rewordIdNode = data["id_reward"];
            List<MallWeekScoreNode> reward = new List<MallWeekScoreNode>();
            MallWeekScore = cWeekScore;
            // The cached week-score config is cleared and rebuilt from this reply, so repeated
            // replies replace the config rather than adding to it.
            GameResources.ClearMallWeekScoreConfig();
            for (int i = 0; i < configNode.Count; i++)
            {
                JSONNode subnode = configNode[i];
                MallWeekScoreNode msn = new MallWeekScoreNode(subnode);
                reward.Add(msn);
            }
            // The nodes are sorted with MallWeekScoreNode's default ordering before being stored,
            // so the config is kept in that order.
            reward.Sort();
            for (int i = 0; i < reward.Count; i++)
            {
                GameResources.AddMallWeekScoreConfig(reward[i]);
            }

            // The id_reward list holds the reward ids that can currently be claimed, and each one
            // is registered before the display refresh.
            for (int i = 0; i < rewordIdNode.Count; i++)
            {
                AddMallWeekScoreAvailableRewards(rewordIdNode[i].AsInt);
            }
            // Runs last, after both the config and the claimable rewards are in place.
            UISetMallWeekScore();
        }
    }
    
    // 充值列表
    public void Response_Mall_RechargeList(JSONNode data)
    {
        if (IsInUISecond(GameViewState.EGameViewStateShop))
        {
            UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
            UITabPage curTabPage = tabRoot.GetCurPage();
            // Page 6 is the recharge page. The reply is dropped if the player has switched to
            // another tab in the meantime.
            if (curTabPage.index != 6)
            {
                return;
            }

            // A missing or empty ad string shows the default banner. Otherwise the text label is
            // shown with the ad text.
            string ad_info = (string)data["ad"];
            GameObject ad_default = GTools.GetGameObjectInChildByPathSimple(curTabPage.content, "ad/def_ad");
            GameObject ad_exact = GTools.GetGameObjectInChildByPathSimple(curTabPage.content, "ad/txt");
            if (string.IsNullOrEmpty(ad_info))
            {
                ad_exact.SetActive(false);
                ad_default.SetActive(true);
            } else
            {
                ad_default.SetActive(false);
                ad_exact.SetActive(true);
                UILabel adTxt = ad_exact.GetComponent<UILabel>();
                adTxt.text = ad_info;
            }

            GameObject grid = GTools.GetGameObjectInChildByPathSimple(curTabPage.content, "listview/grid");
            UICheckboxRoot checkRoot = grid.GetComponent<UICheckboxRoot>();

            JSONNode enumDiamondinfo = data["diamondinfo"];

            float[] scale = new float[] { };
            for (int i = 0; i < enumDiamondinfo.Count; i++)
            {
                // Each entry is an array in which index 0 is the diamond count, index 1 is the
                // price and index 4 is the name. The whole entry is passed to the buy button.
                JSONNode node = enumDiamondinfo[i];
                GameObject recharge_item = GTools.AddNGUIChild(grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_recharge");
                SetUILabel(recharge_item, "btn_buy/Label", "GLOBAL_BUTTON_BUY");
                int diamondCount = node[0].AsInt;
                UILabel diamond_txt = GTools.GetComponentInChildByPath<UILabel>(recharge_item, "diamond/txt_num", true);
                diamond_txt.text = "x" + diamondCount.ToString();

                int rmb = node[1].AsInt;
                UILabel rmb_txt = GTools.GetComponentInChildByPath<UILabel>(recharge_item, "rmb/txt_num", true);
                rmb_txt.text = rmb.ToString();

                string name = (string)node[4];
                UILabel name_txt = GTools.GetComponentInChildByPath<UILabel>(recharge_item, "name/txt", true);
                name_txt.text = name;

                string icon_name = string.Empty;
                // The price picks the icon tier: up to 29 gives diamond4, 30 to 99 gives diamond3,
                // 100 to 499 gives diamond2, and 500 or more gives diamond1. For example, 98 gives
                // icon_mall_diamond3.
                if (rmb <= 29)
                {
                    icon_name = "icon_mall_diamond4";
                } else if (rmb <= 99)
                {
                    icon_name = "icon_mall_diamond3";
                } else if (rmb <= 499)
                {
                    icon_name = "icon_mall_diamond2";
                } else
                {
                    icon_name = "icon_mall_diamond1";
                }
                UISprite iconSprite = GTools.GetComponentInChildByPath<UISprite>(recharge_item, "icon", true);
                iconSprite.spriteName = icon_name;
                // MakePixelPerfect resets the sprite to its native size, so any scaling below
                // starts from that size.
                iconSprite.MakePixelPerfect();
                if (i < scale.Length)
                {
                    float fscale = scale[i];
                    iconSprite.width = (int)(iconSprite.width * fscale);
                    iconSprite.height = (int)(iconSprite.height * fscale);
                }

                GameObject btn_buy = GTools.GetGameObjectInChildByPathSimple(recharge_item, "btn_buy");
                // The buy payload carries the whole entry under "diamond" and its position under
                // "Item".
                JSONNode btnData = new JSONClass();
                btnData["diamond"] = node;
                btnData["Item"].AsInt = i;
                GTools.AddBtnAction(btn_buy, EBtnType.BTN_TYPE_LOCAL, GameViewState.BTN_BuyChongZhiOk, btnData.ToString());

                checkRoot.Add(recharge_item);
            }
            // The checkbox root is reset once after all rows are added, and the page is then
            // marked built.
            checkRoot.ReSet();
            curTabPage.isInitedFinish = true;
        }
    }

    // 购买vip礼包列表
    public void Response_Mall_VIPGiftBagList(JSONNode data)
    {
        if (IsInUISecond(GameViewState.EGameViewStateShop))
        {
            UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
            UITabPage curTabPage = tabRoot.GetCurPage();
            // Page 5 is the VIP gift bag page.
            if (curTabPage.index != 5)
            {
                return;
            }
            // The reply is an array of the gift bag ids already bought, and it is used for the
            // bought check on each row.
            int[] allHasBuyId = new int[data.Count];
            for (int j = 0; j < data.Count; j++)
            {
                allHasBuyId[j] = data[j].AsInt;
            }

            GameObject tabPageContent = curTabPage.content;
            GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabPageContent, "listview/grid");
            UICheckboxRoot gridcm = grid.GetComponent<UICheckboxRoot>();
            
            int rechargeValue = 0;
            // One row is built per VIPBaseData, in the dictionary's enumeration order, and each
            // row is named by its gift bag id.
            foreach (VIPBaseData vipBase in GameResources.dicVIPBaseDatas.Values)
            {
                GameObject vipItem = GTools.AddNGUIChild(grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_vip");
                SetUILabel(vipItem, "btn_buy/txt_tip", "GLOBAL_BUTTON_BUY");
                SetUILabel(vipItem, "vip_info/diamond_need/txt_tip", "GLOBAL_LABEL_NEED_RECHARGE");
                vipItem.name = vipBase.giftbagId.ToString();
                int giftbagId = vipBase.giftbagId;
                MallItemBaseData miGift =  GameResources.GetMallItemBaseData(giftbagId);
                string vipname = "VIP" + vipBase.level + strings_global_json["GLOBAL_LABEL_PRIVILEGE"];
                UILabel viptxt = GTools.GetComponentInChildByPath<UILabel>(vipItem, "vip_info/txt_title", true);
                viptxt.text = vipname;

                // The required recharge is a running total. For example, expNeed values 10, 90 and
                // 200 show 10, 100 and 300.
                rechargeValue += vipBase.expNeed;
                UILabel diamondNeed = GTools.GetComponentInChildByPath<UILabel>(vipItem, "vip_info/diamond_need/txt_num", true);
                diamondNeed.text = rechargeValue.ToString();

                string vip_desc = vipBase.desc;
                UILabel vipDesc = GTools.GetComponentInChildByPath<UILabel>(vipItem, "vip_info/desc/txt", true);
                vipDesc.text = vip_desc;

                string giftBagName = miGift.name;
                UILabel vipGiftName = GTools.GetComponentInChildByPath<UILabel>(vipItem, "txt_name", true);
                vipGiftName.text = giftBagName;

                UILabel vipIconInfo = GTools.GetComponentInChildByPath<UILabel>(vipItem, "desc", true);
                vipIconInfo.text = miGift.desc;

                int priceNeed = miGift.price_diamond;
                UILabel priceTxt = GTools.GetComponentInChildByPath<UILabel>(vipItem, "price/txt_num", true);
                priceTxt.text = priceNeed.ToString();

                GameObject btn_buy = GTools.GetGameObjectInChildByPathSimple(vipItem, "btn_buy");
                bool hasBuy = false;
                // A bought bag gets the bought label, loses its button action and is disabled. An
                // unbought bag gets a payload with id, price and the required VIP level.
                if (GTools.FindIntValInArr(allHasBuyId, miGift.id) >= 0)
                {
                    UILabel btnBuyTxt = GTools.GetComponentInChildByPath<UILabel>(vipItem, "btn_buy/txt_tip", true);
                    btnBuyTxt.text = "已购买";
                    GTools.RemoveBtnAction(btn_buy);
                    NGuiSetButtonDisableMall(btn_buy);
                    hasBuy = true;
                }
                else
                {
                    JSONNode btnData = new JSONClass();
                    btnData["id"].AsInt = miGift.id;
                    btnData["diamond"].AsInt = miGift.price_diamond;
                    btnData["vipneed"].AsInt = vipBase.level;
                    GTools.AddBtnAction(btn_buy, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameViewState_ResquestNetData_MallFun6, btnData.ToString());
                }
                // The button is also disabled when the player's VIP level is below the bag's
                // level.
                if (VIPLevel < vipBase.level)
                {
                    NGuiSetButtonDisableMall(btn_buy);
                }

                JSONNode itemInfo = new JSONClass();
                // Builds a JSON array describing each item in the bag, which the icon button
                // passes to the detail view.
                for (int i = 0; i < miGift.items.Count; i++)
                {
                    MallGiftBagSubItem subItem = miGift.items[i] as MallGiftBagSubItem;
                    EMallItemType kind = subItem.type;
                    int id = subItem.id;
                    int count = subItem.count;
                    
                    string iconName = string.Empty;
                    string itemDesc = string.Empty;
                    string name = string.Empty;
                    if (kind == EMallItemType.Card)
                    {
                        // For cards, heroattr[1] picks the icon and colour label: 1 or 2 white, 3
                        // green, 4 blue, 5 purple. Any other value leaves the icon and description
                        // empty.
                        JSONNode card = hero_json["heros"][id];
                        int hattr = card["heroattr"][1].AsInt;
                        if (hattr == 1 || hattr == 2)
                        {
                            iconName = "icon_card_hero_1";
                            itemDesc = strings_global_json["GLOBAL_LABEL_WHITE_CARD"];
                        }
                        else if (hattr == 3)
                        {
                            iconName = "icon_card_hero_2";
                            itemDesc = strings_global_json["GLOBAL_LABEL_GREEN_CARD"];
                        }
                        else if (hattr == 4)
                        {
                            iconName = "icon_card_hero_3";
                            itemDesc = strings_global_json["GLOBAL_LABEL_BLUE_CARD"];
                        }
                        else if (hattr == 5)
                        {
                            iconName = "icon_card_hero_4";
                            itemDesc = strings_global_json["GLOBAL_LABEL_PURPLE_CARD"];
                        }
                        name = card["heroname"];
                    }
                    else if (kind == EMallItemType.Suit)
                    {
                        // For suits, the suit's name serves as both the name and the description.
                        SuitItem suit = new SuitItem(id);
                        iconName = suit.iconName;
                        name = suit.name;
                        itemDesc = suit.name;
                    }
                    else 
                    {
                        // Other kinds get their icon from the kind and subtype, and their name and
                        // description from the mall base data.
                        MallItemBaseData mibd = GameResources.GetMallItemBaseData(id);
                        int subtype = mibd.idSubtype;
                        iconName = GameResources.GetIconNameByTypeAndSubId(kind, subtype);
                        name = mibd.name;
                        itemDesc = mibd.desc;
                    }
                    JSONNode singleitemInfo = new JSONClass();
                    singleitemInfo["title"] = miGift.name;
                    singleitemInfo["id"].AsInt = id;
                    singleitemInfo["icon_name"] = iconName;
                    singleitemInfo["count"].AsInt = count;
                    singleitemInfo["name"] = name;
                    singleitemInfo["desc"] = itemDesc;
                    itemInfo.Add(singleitemInfo);
                }
                GameObject btn_icon = GTools.GetGameObjectInChildByPathSimple(vipItem, "btn_icon");
                GTools.AddBtnAction(btn_icon, EBtnType.BTN_TYPE_LOCAL, GameViewState.MallGiftBagCheck_Show, itemInfo.ToString());

                // Bags of level 11 and above are hidden unless the player's VIP level is at least
                // 8. They are still added to the grid.
                if (vipBase.level >= 11)
                {
                    if (VIPLevel < 8)
                    {
                        vipItem.SetActive(false);
                    }
                }
                gridcm.Add(vipItem);

                MallItemVIPGiftBag miVIP = new MallItemVIPGiftBag();
                miVIP.id = giftbagId;
                miVIP.hasBuy = hasBuy;
                // The DataCache records the bag id and bought flag on the row for later use.
                DataCache dc = vipItem.AddComponent<DataCache>();
                dc.data = miVIP;
            }
            gridcm.ReSet();
            curTabPage.isInitedFinish = true;

            if (VIPLevel > 1)
            {
                GameObject listview = GTools.GetGameObjectInChildByPathSimple(curTabPage.content, "listview");
                UIGrid gridc = grid.GetComponent<UIGrid>();
                // The list scrolls so the row for the player's level comes into view. For example,
                // cellWidth 200 and VIPLevel 4 give x = -600. Nothing scrolls at level 1 or below.
                float x = -1 * gridc.cellWidth * (VIPLevel - 1);
                StartCoroutine(CoVIPGiftBagSpringTo(listview, new Vector3(x, listview.transform.localPosition.y, 0), 8));
            }
        }
    }

    /// <summary>
    /// Yields once, which in a Unity coroutine waits one frame, before starting the spring. The
    /// grid's rows were added in the same frame as the call.
    /// </summary>
    IEnumerator CoVIPGiftBagSpringTo(GameObject gobjDrag, Vector3 to, float strength)
    {
        yield return 1;
        SpringPanel.Begin(gobjDrag, to, strength);
    }
    
    // 领取月卡奖励
    public void Response_Mall_MoonCardGetReward(JSONNode data)
    {
        if (mUI_Second != null && IsInUISecond(GameViewState.EGameViewStateShop))
        {
            // The row is found through the stored MoonCardId, not through an id in the reply.
            int moonCardId = MoonCardId;
            int state = data["state"].AsInt;
            JSONNode rewardsNode = data["rewards"];
            // State codes are 1 (claimed), 2 (card expired) and 0 (already claimed today).
            if (state == 1) // 领取成功
            {
                JSONNode heroList = data["hero_list"];
                if (heroList != null && string.IsNullOrEmpty(heroList))
                {
                    v2_cardlist_json = data["hero_list"];
                }

                UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
                UITabPage tabPage = tabRoot.GetPage(3);
                GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabPage.content, "listview/grid");
                GameObject moonCardItem = GTools.GetGameObjectInChildByPathSimple(grid, moonCardId.ToString());
                GameObject btn_get = GTools.GetGameObjectInChildByPathSimple(moonCardItem, "btn_get");
                UILabel txt = GTools.GetComponentInChildByPath<UILabel>(btn_get, "txt", true);
                // The get button is relabelled as claimed and disabled, on the moon card row that
                // must exist on page 3.
                txt.text = strings_global_json["GLOBAL_HAD_GET"];
                NGuiSetButtonDisableMall(btn_get);
                
                // Each reward is granted through UIMallAddItem and also recorded as a
                // MallGiftBagSubItem for the CoMallGiftGetGoods display.
                ArrayList gettedGoods = new ArrayList();
                for (int i = 0; i < rewardsNode.Count; i++)
                {
                    JSONNode subNode = rewardsNode[i];
                    EMallItemType kind = (EMallItemType)subNode["type"].AsInt;
                    int id = subNode["id"].AsInt;
                    int count = subNode["count"].AsInt;
                    UIMallAddItem(kind, id, count);

                    MallGiftBagSubItem mgbsi= new MallGiftBagSubItem();
                    mgbsi.id = id;
                    mgbsi.type = kind;
                    // The name and subId are filled from mall base data only for kinds other than
                    // card and suit.
                    if ((mgbsi.type != EMallItemType.Card) && (mgbsi.type != EMallItemType.Suit))
                    {
                        MallItemBaseData mibd = GameResources.GetMallItemBaseData(id);
                        mgbsi.name = mibd.name;
                        mgbsi.subId = mibd.idSubtype;
                    }
                    mgbsi.count = count;
                    gettedGoods.Add(mgbsi);
                }
                StartCoroutine(CoMallGiftGetGoods(gettedGoods));
            }
            else if (state == 2) // 超时
            {
                StartCoroutine(coShowText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MOONCARD_TIME_OUT"]));
            }
            else if (state == 0) // 今天已经领取
            {
                StartCoroutine(coShowText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TODAY_HAD_GET"]));
            }
        }
    }

    // 抽卡
    public void Response_Mall_TakeCard(JSONNode data)
    {
        if (mUI_Second != null && IsInUISecond(GameViewState.EGameViewStateShop))
        {
            UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
            UITabPage drawTabPage = tabRoot.GetPage(1);

            int id = data["id"].AsInt;
            int leftTimes = data["left_times"].AsInt;
            int score = data["score"].AsInt;
            int weekScore = data["week_score"].AsInt;
            // The reply's id must match a row's MallItemTakeCard, because the state branches below
            // read mitc.priceType.
            MallItemTakeCard mitc = null;
            bool tenCard = false;
            GameObject content = drawTabPage.content;
            GameObject grid = GTools.GetGameObjectInChildByPathSimple(content, "listview/grid");
            foreach (Transform item in grid.transform)
            {
                DataCache dc = item.GetComponent<DataCache>();
                MallItemTakeCard ci = dc.data as MallItemTakeCard;
                if (ci.id == id)
                {
                    mitc = ci;                   
                    mitc.times = leftTimes;
                    tenCard = mitc.isTen;
                    GameObject timesGobj = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "times");
                    GameObject price = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "price");
                    // With free draws left, the row shows the remaining count and hides the price.
                    // Otherwise it shows the price.
                    if (leftTimes > 0)
                    {
                        timesGobj.SetActive(true);
                        price.SetActive(false);
                        UILabel txt = GTools.GetComponentInChildByPath<UILabel>(timesGobj, "txt_num", true);
                        txt.text = strings_global_json["GLOBAL_LABEL_HAVE"] + leftTimes.ToString() + strings_global_json["GLOBAL_LABEL_COUNT"];
                    }
                    else
                    {
                        timesGobj.SetActive(false);
                        price.SetActive(true);
                    }
                    // The draw button's payload is rebuilt with the updated times. V is 0 for a
                    // ten-card draw and 1 for a single draw.
                    JSONNode btnData = new JSONClass();
                    btnData["s_id"].AsInt = mitc.id;
                    btnData["T"].AsInt = mitc.takecardType;
                    btnData["V"].AsInt = mitc.isTen ? 0 : 1;
                    btnData["typesub"].AsInt = mitc.subType;
                    btnData["times"].AsInt = mitc.times;
                    btnData["price"].AsInt = mitc.price;
                    btnData["vip_need"].AsInt = mitc.vip_need;
                    GameObject btn_takecard = GTools.GetGameObjectInChildByPathSimple(item.gameObject, "btn_takecard");
                    GTools.AddBtnAction(btn_takecard, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameViewStateShop_TakeCard_Do, btnData.ToString());
                }  
            }

            // State codes are 1 (success), 2 (hero bag full), 3 (timeout text) and 0 (not enough
            // currency).
            int resp_state = data["s"].AsInt;// 抽卡结果
            
            if (resp_state == 1)
            {
                // The award results, the new card list and the level cards are stored in shared
                // fields before coAwardNew runs.
                heroawardresult_json = data["ha"];
                v2_cardlist_json = data["herolist_json"];
                JSONNode hlJson = data["hl"];
                gLevelCards = new int[hlJson.Count];
                for (int i = 0; i < hlJson.Count; i++)
                {
                    gLevelCards[i] = hlJson[i].AsInt;
                }
                // The friend points and the diamond balance (curd) are assigned as absolute
                // values, not subtracted.
                FriendPoint = data["fp"].AsInt;
                Diamond = data["curd"].AsInt;
                // A Diamond price gives D10 or D1 and a Jade price gives F10 or F1, depending on
                // tenCard. Any other price type keeps D1.
                LuckyType type = LuckyType.ELuckyD1;
                if (mitc.priceType == MallPriceType.Diamond)
                {
                    if (tenCard)
                    {
                        type = LuckyType.ELuckyD10;
                    }
                    else
                    {
                        type = LuckyType.ELuckyD1;
                    }
                }
                else if (mitc.priceType == MallPriceType.Jade) // 友情点
                {
                    if (tenCard)
                    {
                        type = LuckyType.ELuckyF10;
                    }
                    else
                    {
                        type = LuckyType.ELuckyF1;
                    }
                }
                StartCoroutine(coAwardNew(type, mitc));
            }
            else if (resp_state == 2)// 上限
            {
                // Opens the bag-full dialog and binds its four buttons to the matching bag-full
                // actions.
                General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");
                GameObject cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherobag");
                GTools.AddBtnAction(cancel, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameView_DlgBagMorHero_GetToView, null);
                GameObject cancle2 = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherocancel");
                GTools.AddBtnAction(cancle2, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameView_DlgBagMorHero_CancelBtn, null);
                GameObject cancle3 = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherosell");
                GTools.AddBtnAction(cancle3, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameView_DlgBagMorHero_SellBtn, null);
                GameObject cancle4 = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxheroupgrade");
                GTools.AddBtnAction(cancle4, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameView_DlgBagMorHero_UpgradeBtn, null);
            }
            else if (resp_state == 3)
            {
                string text = STRINGS_GLUE_JSON["GLUE_FLAOT_TXT_BAG_TIME_OUT"];
                StartCoroutine(coShowText(text));
            }
            else if (resp_state == 0) // 余额不足
            {
                // The not-enough-currency message depends on the row's price type. Other price
                // types show nothing.
                if (mitc.priceType == MallPriceType.Diamond)
                {
                    GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                }
                else if (mitc.priceType == MallPriceType.Jade)
                {
                    string text = STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FRIEND_POINT_NOT"];
                    StartCoroutine(coShowText(text));
                }
            }
        }
    }
    #endregion
}
