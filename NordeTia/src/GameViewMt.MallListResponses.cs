/*
 * Fills the shop screen's list tabs from server responses and keeps locally stored data-table
 * versions in step with downloaded tables. Each Response_Mall_* handler acts only when the shop is
 * the open second-level UI and its own tab index is current; it instantiates one NGUI prefab per
 * entry under the tab's "listview/grid", fills labels, sprites, prices and counters, binds button
 * actions with a JSON payload, attaches a DataCache holding a typed item record, registers the
 * view with the grid's UICheckboxRoot, then calls ReSet. Gift bags are built wholly from the
 * response, while MoonCard, prop and take-card lists walk the static
 * GameResources.dicMallItemBaseDatas and merge per-id counters from the response. The
 * resource-update handler writes each downloaded table to persistent storage, records its version
 * through SaveSystemDataVersion, and requests the next pending table until none remain, then calls
 * InitBaseSystemData.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;
public partial class GameViewMt : MonoBehaviour {
    /// <summary>
    /// Builds the gift bag tab entirely from the response array, where each element carries its own
    /// name, desc, prices, time limit, buy limit, mark and an items array. No view is removed from
    /// the grid here, so every element is appended to whatever the grid already holds. Returns
    /// without effect when the shop is not the open second-level UI or tab 4 is not the current
    /// page.
    /// </summary>
    public void Response_Mall_GiftBagList(SimpleJSON.JSONNode data)
    {
        // Every handler in this file starts with this gate, and mUI_Second is only searched for
        // "tab_root" after it passes.
        if (IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
        {
            UITabRoot tab_root = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            UITabPage tabPage = tab_root.GetCurPage();
            // The response is applied only to the page that is current when it arrives; if the
            // user has moved to another tab, the data is dropped and the page is not marked as
            // initialized.
            int curTabIndex = tabPage.index;
            if (curTabIndex == 4)
            {

                GameObject _content = tabPage.content;
                // All four list handlers use the same "listview/grid" path and register their
                // views with the UICheckboxRoot found on it.
                GameObject _go_grid = GTools.GetGameObjectInChildByPathSimple(_content, "listview/grid");
                UICheckboxRoot _go_grid_checkbox = _go_grid.GetComponent<UICheckboxRoot>();
                for (int i = 0; i < data.Count; i++)
                {
                    JSONNode _i_node = data[i];
                    // One gift bag prefab instance is created as a child of the grid for each
                    // response element, in response order.
                    GameObject _go_view = GTools.AddNGUIChild(_go_grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_giftbag");
                    SetUILabel(_go_view, "btn_buy/txt", "GLOBAL_BUTTON_BUY");
                    SetUILabel(_go_view, "times/txt_tip", "GLOBAL_LABEL_BUY_LIMIT");
                    int _id = _i_node["id"].AsInt;
                    // The view's name becomes the bag id, so the view can be found by id among the
                    // grid's children.
                    _go_view.name = _id.ToString();
                    string _txt_name = (string)_i_node["name"];
                    UILabel txt_name = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_name");
                    txt_name.text = _txt_name;
                    string _txt_desc = (string)_i_node["desc"];
                    UILabel txt_desc = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_desc");
                    txt_desc.text = _txt_desc;
                    int _time_left = _i_node["time_left"].AsInt;
                    GameObject _go_time_left = GTools.GetGameObjectInChildByPathSimple(_go_view, "time_left");
                    // A positive time_left starts a descending countdown from that value; zero or
                    // a negative value hides the whole time_left widget. The same value also picks
                    // the box icon further down.
                    if (_time_left > 0)
                    {
                        _go_time_left.SetActive(true);
                        UITimeText cmp = GTools.GetComponentInChildByPath<UITimeText>(_go_time_left, "txt_num");
                        cmp.isIncrease = false;
                        cmp.curTime = _time_left;
                        cmp.useFormate2 = true;
                        cmp.StartTime();
                    }
                    else
                    {
                        _go_time_left.SetActive(false);
                    }
                    int _price_diamond = _i_node["price_diamond"].AsInt;
                    int _price_cash = _i_node["price_cash"].AsInt;
                    int _price_diamond_discount = _i_node["price_diamond_discount"].AsInt;
                    // Price selection: diamond wins over cash, and a diamond discount is only used
                    // when it is positive and differs from the full price. Example: diamond 100,
                    // discount 80 gives a discounted price of 80 with 100 shown as the old price;
                    // discount 0 or 100 gives 100 with no old price; diamond 0 and cash 30 gives
                    // Cash at 30; both 0 leaves the default Diamond type with price 0.
                    NordeTia.MallPriceType _priceType = NordeTia.MallPriceType.Diamond;
                    int _price = 0;
                    bool isPriceDiscount = false;
                    GameObject _go_price;
                    GameObject _go_old_price;
                    _go_price = GTools.GetGameObjectInChildByPathSimple(_go_view, "price");
                    _go_old_price = GTools.GetGameObjectInChildByPathSimple(_go_view, "price_discount");
                    if (_price_diamond > 0)
                    {
                        _priceType = NordeTia.MallPriceType.Diamond;
                        if (_price_diamond != _price_diamond_discount && _price_diamond_discount > 0)
                        {
                            isPriceDiscount = true;
                            _price = _price_diamond_discount;
                        }
                        else
                        {
                            _price = _price_diamond;
                        }
                    }
                    else if (_price_cash > 0)
                    {
                        _priceType = NordeTia.MallPriceType.Cash;
                        _price = _price_cash;
                    }
                    if (_priceType == NordeTia.MallPriceType.Diamond)
                    {
                        if (isPriceDiscount)
                        {
                            // In the discounted case both the "price" and "price_discount"
                            // children stay visible at their prefab positions, showing the new and
                            // the original diamond price side by side.
                            UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_price, "txt_num");
                            txt_num.text = _price.ToString();
                            UILabel txt_num_old = GTools.GetComponentInChildByPath<UILabel>(_go_old_price, "txt_num");
                            txt_num_old.text = _price_diamond.ToString();
                        }
                        else
                        {
                            // Without a discount the old price is hidden and the remaining price
                            // widget is moved to a fixed local position with a centered label.
                            _go_old_price.SetActive(false);
                            _go_price.transform.localPosition = new Vector3(-29.68f, -71.86f, 0);
                            UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_price, "txt_num");
                            txt_num.pivot = UIWidget.Pivot.Center;
                            txt_num.text = _price.ToString();
                            UISprite icon = GTools.GetComponentInChildByPath<UISprite>(_go_price, "icon");
                            // GeneralCoSetSpritePosByLable is started as a coroutine, so any of
                            // its work after its first yield runs on a later frame, after this
                            // method has returned.
                            StartCoroutine(GeneralCoSetSpritePosByLable(icon, txt_num, Vector2.zero));
                        }
                    }
                    else if (_priceType == NordeTia.MallPriceType.Cash)
                    {
                        _go_old_price.SetActive(false);
                        _go_price.transform.localPosition = new Vector3(-29.68f, -71.86f, 0);
                        UISprite icon = GTools.GetComponentInChildByPath<UISprite>(_go_price, "icon");
                        // Only the cash path swaps the icon sprite; the diamond paths keep
                        // whatever sprite the prefab already has on "price/icon".
                        icon.spriteName = "ui_reward_icon_cash";
                        UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_price, "txt_num");
                        txt_num.pivot = UIWidget.Pivot.Center;
                        txt_num.text = _price.ToString();

                        StartCoroutine(GeneralCoSetSpritePosByLable(icon, txt_num, Vector2.zero));
                    }
                    if (_priceType == NordeTia.MallPriceType.Diamond)
                    {
                        // Reached when the bag has neither a positive diamond nor a positive cash
                        // price, since the type then stays at its Diamond default. Example:
                        // diamond 0, cash 0 runs the non-discount branch above first, then this
                        // block overwrites the label with a fixed text, hides the currency icon
                        // and the old price, and moves the price widget further left than the
                        // normal position.
                        if (_price_diamond == 0)
                        {
                            UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_price, "txt_num");
                            txt_num.text = "免费";
                            NGUITools.SetActive(_go_price.transform.FindChild("icon").gameObject, false);
                            NGUITools.SetActive(_go_old_price, false);
                            _go_price.transform.localPosition = new Vector3(-46.68f, -71.86f, 0);
                        }
                    }
                    else if (_priceType == NordeTia.MallPriceType.Cash)
                    {
                        if (_price_cash == 0)
                        {
                            UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_price, "txt_num");
                            txt_num.text = "免费";
                            NGUITools.SetActive(_go_price.transform.FindChild("icon").gameObject, false);
                            NGUITools.SetActive(_go_old_price, false);
                            _go_price.transform.localPosition = new Vector3(-46.68f, -71.86f, 0);
                        }
                    }
                    int _count_limit = _i_node["count_limit"].AsInt;
                    int _count = _i_node["count"].AsInt;
                    GameObject _go_leftTimes = GTools.GetGameObjectInChildByPathSimple(_go_view, "times");
                    // Remaining purchases are the limit minus the used count. Example: count_limit
                    // 5 and count 2 give 3. The value is computed and later stored in the item
                    // record even when there is no limit.
                    int _vipLeftTimesToday = (_count_limit - _count);
                    bool _hasLimit = false;
                    // A count_limit of zero or less means the bag is unlimited: the times widget
                    // is hidden and hasLimit stays false.
                    if (_count_limit > 0)
                    {
                        _hasLimit = true;
                        _go_leftTimes.SetActive(true);

                        UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_leftTimes, "txt_num");
                        txt_num.text = _vipLeftTimesToday.ToString();

                        // Only an exact zero swaps the buy button's background to the gray sprite;
                        // the button's action is still bound below, so this changes how it looks,
                        // not what it does.
                        if (_vipLeftTimesToday == 0)
                        {
                            UISprite txt_btn_bg_buy = GTools.GetComponentInChildByPath<UISprite>(_go_view, "btn_buy/Background");
                            txt_btn_bg_buy.spriteName = "ui_btn_bg_gray";
                        }
                    }
                    else
                    {
                        _hasLimit = false;
                        _go_leftTimes.SetActive(false);
                    }

                    // vip_need is not shown on the gift bag view; it is only carried into the
                    // MallItemGiftBag record.
                    int _vip_need = _i_node["vip_need"].AsInt;

                    UISprite box_icon = GTools.GetComponentInChildByPath<UISprite>(_go_view, "btn_icon/icon");
                    if (_time_left > 0)
                    {
                        box_icon.spriteName = "icon_box_time";
                    }else{
                        box_icon.spriteName = "icon_box";
                    }
                    // Marks 1 to 3 each select a badge sprite; any other value, including a
                    // missing one read as 0, hides the badge object, and MakePixelPerfect is still
                    // called on its icon afterwards.
                    int _mark = _i_node["mark"].AsInt;
                    GameObject mark_go = GTools.GetGameObjectInChildByPathSimple(_go_view, "mark");
                    UISprite icon_mark = GTools.GetComponentInChildByPath<UISprite>(mark_go, "icon");
                    if (_mark == 1)
                    {
                        // 特价
                        icon_mark.spriteName = "icon_mall_tejia";
                    }
                    else if (_mark == 2)
                    {
                        // 热销
                        icon_mark.spriteName = "icon_mall_hot";
                    }
                    else if (_mark == 3)
                    {
                        // 最新
                        icon_mark.spriteName = "icon_mall_new";
                    }
                    else
                    {
                        mark_go.SetActive(false);
                    }
                    icon_mark.MakePixelPerfect();
                    GameObject _go_btn_buy = GTools.GetGameObjectInChildByPathSimple(_go_view, "btn_buy");
                    // The buy button's payload holds only the bag id; price and limits travel
                    // through the DataCache record instead.
                    JSONNode _json2 = new JSONClass();
                    _json2["id"].AsInt = _id;
                    GTools.AddBtnAction(_go_btn_buy, EBtnType.BTN_TYPE_LOCAL, 200085, _json2.ToString());

                    GameObject _go_btn_item_icon = GTools.GetGameObjectInChildByPathSimple(_go_view, "btn_icon");
                    JSONNode _json3 = new JSONClass();
                    // Each entry in the bag's items array is turned into two parallel records in
                    // the same order: a JSON object for the item-check view and a
                    // MallGiftBagSubItem for the cached item list.
                    JSONNode _node_items = _i_node["items"];
                    ArrayList tmp_items = new ArrayList();
                    for (int j = 0; j < _node_items.Count; j++)
                    {
                        JSONNode _node_item = _node_items[j];
                        var _item_type = (NordeTia.EMallItemType)_node_item["type"].AsInt;
                        int _item_id = _node_item["id"].AsInt;
                        int _subid = _node_item["idsub"].AsInt;
                        int _item_count = _node_item["count"].AsInt;
                        string _icon_name = string.Empty;
                        string _desc = string.Empty;
                        string _name = string.Empty;
                        if (_item_type == NordeTia.EMallItemType.Card)
                        {
                            // Card items look up hero data by item id in hero_json["heros"] and
                            // use the second element of its heroattr array as the card tier: 1 and
                            // 2 share the white card, 3 is green, 4 blue, 5 purple. Any other tier
                            // leaves the icon and description empty while the hero name is still
                            // set.
                            JSONNode _info_hero = hero_json["heros"][_item_id];
                            int _heroattr = _info_hero["heroattr"][1].AsInt;
                            if (_heroattr == 1 || _heroattr == 2)
                            {
                                _icon_name = "icon_card_hero_1";
                                _desc = (string)strings_global_json["GLOBAL_LABEL_WHITE_CARD"];
                            }
                            else if (_heroattr == 3)
                            {
                                _icon_name = "icon_card_hero_2";
                                _desc = (string)strings_global_json["GLOBAL_LABEL_GREEN_CARD"];
                            }
                            else if (_heroattr == 4)
                            {
                                _icon_name = "icon_card_hero_3";
                                _desc = (string)strings_global_json["GLOBAL_LABEL_BLUE_CARD"];
                            }
                            else if (_heroattr == 5)
                            {
                                _icon_name = "icon_card_hero_4";
                                _desc = (string)strings_global_json["GLOBAL_LABEL_PURPLE_CARD"];
                            }
                            _name = (string)_info_hero["heroname"];
                        }
                        else if (_item_type == NordeTia.EMallItemType.Suit)
                        {
                            // Suit items take icon and name from a SuitItem built from the id, and
                            // the name is reused as the description.
                            NordeTia.SuitItem _suit = new NordeTia.SuitItem(_item_id);
                            _icon_name = _suit.iconName;
                            _name = _suit.name;
                            _desc = _suit.name;
                        }
                        else
                        {
                            // Every other item type gets its icon from GameResources by type and
                            // sub id, with name and desc taken directly from the response item.
                            _icon_name = GameResources.GetIconNameByTypeAndSubId(_item_type, _subid);
                            _name = (string)_node_item["name"];
                            _desc = (string)_node_item["desc"];
                        }
                        JSONNode _json4 = new JSONClass();
                        // Each entry repeats the bag's own name as title, so the check view can
                        // show which bag the items belong to.
                        _json4["title"] = _txt_name;
                        _json4["id"].AsInt = _item_id;
                        _json4["icon_name"] = _icon_name;
                        _json4["count"].AsInt = _item_count;
                        _json4["name"] = _name;
                        _json4["desc"] = _desc;
                        _json3.Add(_json4);
                        NordeTia.MallGiftBagSubItem item_info = new NordeTia.MallGiftBagSubItem();
                        item_info.id = _item_id;
                        item_info.count = _item_count;
                        item_info.desc = _desc;
                        item_info.subId = _subid;
                        item_info.type = _item_type;
                        tmp_items.Add(item_info);
                    }
                    // The icon button's payload is the whole items array, handed to
                    // MallGiftBagCheck_Show as one JSON string.
                    GTools.AddBtnAction(_go_btn_item_icon, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.MallGiftBagCheck_Show, _json3.ToString());
                    NordeTia.MallItemGiftBag item = new NordeTia.MallItemGiftBag();
                    item.id = _id;
                    // The stored price is the effective one, so a discounted bag records its
                    // discounted price, and a free bag records 0.
                    item.price = _price;
                    item.priceType = _priceType;
                    item.timesLeft = _vipLeftTimesToday;
                    item.vipNeed = _vip_need;
                    item.hasLimit = _hasLimit;
                    item.items = tmp_items;
                    // The DataCache component keeps the typed record on the view itself, so code
                    // that later receives the view can read id, price and limits without parsing
                    // labels.
                    var the_cmp = _go_view.AddComponent<DataCache>();
                    the_cmp.data = item;
                    _go_grid_checkbox.Add(_go_view);
                }
                // ReSet runs once after every view has been added, and isInitedFinish is only set
                // after the whole list is built.
                _go_grid_checkbox.ReSet();
                tabPage.isInitedFinish = true;
            }
        }
    }
    /// <summary>
    /// Builds the MoonCard tab (index 3) from the static mall base data, keeping only MoonCard
    /// entries whose staticShow flag is set. The response only supplies per-id time_left_day and
    /// state, which decide whether a card shows its buy controls or its remaining days and reward
    /// button.
    /// </summary>
    public void Response_Mall_MoonCardList(SimpleJSON.JSONNode data)
    {
        if (IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
        {
            UITabRoot tab_root = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            UITabPage tabPage = tab_root.GetCurPage();
            int curTabIndex = tabPage.index;
            if (curTabIndex == 3)
            {
                GameObject _content = tabPage.content;
                GameObject _go_grid = GTools.GetGameObjectInChildByPathSimple(_content, "listview/grid");
                UICheckboxRoot _go_grid_checkbox = _go_grid.GetComponent<UICheckboxRoot>();
                foreach (NordeTia.MallItemBaseData _mall_data in GameResources.dicMallItemBaseDatas.Values)
                {
                    if (_mall_data.type == NordeTia.EMallItemType.MoonCard)
                    {
                        //物品在当前版本里面需要展示
                        if (_mall_data.staticShow)
                        {
                            GameObject _go_view = GTools.AddNGUIChild(_go_grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_mooncard");
                            SetUILabel(_go_view, "btn_buy/txt", "GLOBAL_BUTTON_BUY");
                            SetUILabel(_go_view, "btn_get/txt", "GLOBAL_BUTTON_GET");
                            SetUILabel(_go_view, "time_left/tip", "GLOBAL_LABEL_LEFT_DAY");
                            _go_view.name = _mall_data.id.ToString();
                            string _txt_name = _mall_data.name;
                            UILabel txt_name = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_name");
                            txt_name.text = _txt_name;

                            // A positive vip_need shows the VIP badge with that level; zero hides
                            // it.
                            int _vip = _mall_data.vip_need;
                            GameObject _go_vip_level = GTools.GetGameObjectInChildByPathSimple(_go_view, "vip");
                            if (_vip > 0)
                            {
                                _go_vip_level.SetActive(true);
                                UILabel vip_num = GTools.GetComponentInChildByPath<UILabel>(_go_vip_level, "txt_num");
                                vip_num.text = _vip.ToString();
                            }
                            else
                            {
                                _go_vip_level.SetActive(false);
                            }

                            GameObject _go_icon = GTools.GetGameObjectInChildByPathSimple(_go_view, "icon");
                            // The base data's ename is used directly as the sprite name and is
                            // also sent in the info payload below.
                            string _icon_name = _mall_data.ename;
                            UISprite icon = GTools.GetComponentInChildByPath<UISprite>(_go_icon, "icon");
                            icon.spriteName = _icon_name;
                            icon.MakePixelPerfect();

                            string _bg_id = string.Empty;
                            // idSubtype 1, 2 and 3 select the silver, gold and diamond
                            // backgrounds; any other value assigns an empty sprite name to the
                            // background.
                            if (_mall_data.idSubtype == 1)
                            {
                                _bg_id = "bg_mall_mooncard_silver";
                            }
                            else if (_mall_data.idSubtype == 2)
                            {
                                _bg_id = "bg_mall_mooncard_gold";
                            }
                            else if (_mall_data.idSubtype == 3)
                            {
                                _bg_id = "bg_mall_mooncard_diamond";
                            }
                            UISprite bg = GTools.GetComponentInChildByPath<UISprite>(_go_view, "bg");
                            bg.spriteName = _bg_id;

                            int _timeleft_day = 0;
                            bool _canGetReward = false;
                            // Linear search of the response for this card's id; the first match
                            // wins. A card with no entry keeps 0 days and false, so it is shown as
                            // not owned with its buy button. The cost is cards times response
                            // entries.
                            for (int j = 0; j < data.Count; j++)
                            {
                                JSONNode _j_node = data[j];
                                if (_mall_data.id == _j_node["id"].AsInt)
                                {
                                    _timeleft_day = _j_node["time_left_day"].AsInt;
                                    _canGetReward = _j_node["state"].AsInt > 0 ? true : false;
                                    break;
                                }
                            }
                            GameObject _go_timeleft = GTools.GetGameObjectInChildByPathSimple(_go_view, "time_left");
                            // Positive remaining days switch the card to its owned look: the
                            // remaining-days widget replaces the icon, and MoonCardId is
                            // overwritten for each such card, so after the loop it holds the id of
                            // the last owned card visited.
                            if (_timeleft_day > 0)
                            {
                                _go_timeleft.SetActive(true);
                                _go_icon.SetActive(false);
                                UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(_go_view, "time_left/txt_num");
                                txt_num.text = _timeleft_day.ToString();
                                MoonCardId = _mall_data.id;
                            }
                            else
                            {
                                _go_timeleft.SetActive(false);
                                _go_icon.SetActive(true);
                            }

                            string _desc = _mall_data.desc;
                            UILabel txt_desc = GTools.GetComponentInChildByPath<UILabel>(_go_view, "desc");
                            txt_desc.text = _desc;

                            string spriteName_diamond = "ui_icon_diamon";
                            int _price_diamond = _mall_data.price_diamond;
                            // A zero diamond price falls back to the cash price with the cash
                            // icon. Example: diamond 0, cash 25 shows 25 next to
                            // "ui_reward_icon_cash". The buy payload below still sends both raw
                            // fields, not this displayed value.
                            if (_price_diamond == 0)
                            {
                                _price_diamond = _mall_data.price_cash;
                                spriteName_diamond = "ui_reward_icon_cash";
                            }

                            GameObject _go_price = GTools.GetGameObjectInChildByPathSimple(_go_view, "price");
                            UISprite type_icon = GTools.GetComponentInChildByPath<UISprite>(_go_price, "icon");
                            type_icon.spriteName = spriteName_diamond;
                            UILabel txt_price = GTools.GetComponentInChildByPath<UILabel>(_go_view, "price/txt_num");
                            txt_price.text = _price_diamond.ToString();
                            GameObject _go_btn_buy = GTools.GetGameObjectInChildByPathSimple(_go_view, "btn_buy");
                            JSONNode _json2 = new JSONClass();
                            _json2["id"].AsInt = _mall_data.id;
                            _json2["diamond"].AsInt = _mall_data.price_diamond;
                            _json2["cash"].AsInt = _mall_data.price_cash;
                            _json2["vipneed"].AsInt = _mall_data.vip_need;
                            // The buy payload carries id, both raw prices and the VIP requirement
                            // for action 200081.
                            GTools.AddBtnAction(_go_btn_buy, EBtnType.BTN_TYPE_LOCAL, 200081, _json2.ToString());
                            GameObject _go_btn_ok = GTools.GetGameObjectInChildByPathSimple(_go_view, "btn_get");
                            // The reward button is bound to MallMoonCardRewardGetStart with no
                            // payload.
                            GTools.AddBtnAction(_go_btn_ok, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.MallMoonCardRewardGetStart);
                            if (_timeleft_day > 0)
                            {
                                // An owned card hides buy and price and shows the reward button.
                                // When state was 0 or missing, the button text is replaced with a
                                // fixed label and it is disabled through NGuiSetButtonDisableMall.
                                _go_btn_buy.SetActive(false);
                                _go_btn_ok.SetActive(true);
                                _go_price.SetActive(false);
                                if (_canGetReward == false)//false不可领取
                                {
                                    UILabel txt = GTools.GetComponentInChildByPath<UILabel>(_go_btn_ok, "txt");
                                    txt.text = "已领取";
                                    NGuiSetButtonDisableMall(_go_btn_ok);
                                }
                            }
                            else
                            {
                                // A card with no remaining days shows buy and price and hides the
                                // reward button.
                                _go_btn_buy.SetActive(true);
                                _go_btn_ok.SetActive(false);
                                _go_price.SetActive(true);
                            }
                            // ui_action 200083

                            // mooncard info
                            JSONNode _json_mooncard_info = new JSONClass();
                            _json_mooncard_info["name"] = _mall_data.name;
                            _json_mooncard_info["desc_info"] = _mall_data.desc_info;
                            _json_mooncard_info["icon_name"] = _icon_name;
                            // The same info payload is bound to both the icon and the time_left
                            // widget. Only one of them is active at a time, as toggled above, so a
                            // tap opens the same info view in either state.
                            GTools.AddBtnAction(_go_icon, EBtnType.BTN_TYPE_LOCAL, 200083, _json_mooncard_info.ToString());
                            GameObject _go_time_left = GTools.GetGameObjectInChildByPathSimple(_go_view, "time_left");
                            GTools.AddBtnAction(_go_time_left, EBtnType.BTN_TYPE_LOCAL, 200083, _json_mooncard_info.ToString());

                            NordeTia.MallItemMoonCard item = new NordeTia.MallItemMoonCard();
                            item.id = _mall_data.id;
                            item.dayLeft = _timeleft_day;
                            // The record keeps a reference to the full base data entry as mibd
                            // alongside the id and days left.
                            item.mibd = _mall_data;
                            var the_cmp = _go_view.AddComponent<DataCache>();
                            the_cmp.data = item;
                            _go_grid_checkbox.Add(_go_view);
                        }
                    }
                }
                _go_grid_checkbox.ReSet();
                tabPage.isInitedFinish = true;
            }
        }
    }
    /// <summary>
    /// Builds the prop tab (index 2) from base data entries of type Prop or MoonCard, merging the
    /// response's per-id times and times_today. The same button switches between buying and using
    /// depending on whether times is positive.
    /// </summary>
    public void Response_Mall_PropList(SimpleJSON.JSONNode data)
    {
        if (IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
        {
            UITabRoot tab_root = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            UITabPage tabPage = tab_root.GetCurPage();
            int curTabIndex = tabPage.index;
            if (curTabIndex == 2)
            {
                GameObject _content = tabPage.content;
                GameObject _go_grid = GTools.GetGameObjectInChildByPathSimple(_content, "listview/grid");
                UICheckboxRoot _go_grid_checkbox = _go_grid.GetComponent<UICheckboxRoot>();
                foreach (NordeTia.MallItemBaseData _mall_data in GameResources.dicMallItemBaseDatas.Values)
                {
                    if (_mall_data.type == NordeTia.EMallItemType.Prop || _mall_data.type == NordeTia.EMallItemType.MoonCard)
                    {
                        // Both counters default to 0 when the response has no entry for this id;
                        // the search stops at the first match.
                        int _times = 0;
                        int _times_today = 0;
                        for (int j = 0; j < data.Count; j++)
                        {
                            JSONNode _j_node = data[j];
                            if (_mall_data.id == _j_node["id"].AsInt)
                            {
                                _times = _j_node["times"].AsInt;
                                _times_today = _j_node["times_today"].AsInt;
                                break;
                            }
                        }
                        
                        // MoonCard entries appear in this tab only when their times count is
                        // positive, regardless of staticShow.
                        if (_mall_data.type == NordeTia.EMallItemType.MoonCard && _times <= 0)
                        {
                            continue;
                        }
                       
                        //物品在当前版本里面需要展示
                        if (_times > 0 || _mall_data.staticShow)
                        {
                            GameObject _go_view = GTools.AddNGUIChild(_go_grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_prop");
                            _go_view.name = _mall_data.id.ToString();
                            string _txt_name = _mall_data.name;
                            UILabel txt_name = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_name");
                            txt_name.text = _txt_name;
                            string _icon_name = _mall_data.ename;
                            UISprite icon = GTools.GetComponentInChildByPath<UISprite>(_go_view, "icon");
                            icon.spriteName = _icon_name;
                            icon.MakePixelPerfect();
                            // The icon is first set to its native size by MakePixelPerfect and
                            // then scaled by 1.2 with truncation. Example: 50 by 40 becomes 60 by
                            // 48.
                            icon.width = (int)(icon.width * 1.2f);
                            icon.height = (int)(icon.height * 1.2f);
                            string _desc = _mall_data.desc;
                            UILabel txt_desc = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_desc");
                            txt_desc.text = _desc;

                            // Only the diamond price is shown here; this tab has no cash fallback.
                            int _price_diamond = _mall_data.price_diamond;

                            GameObject _go_price = GTools.GetGameObjectInChildByPathSimple(_go_view, "price");
                            UILabel txt_price = GTools.GetComponentInChildByPath<UILabel>(_go_view, "price/txt_price");
                            txt_price.text = _price_diamond.ToString();

                            GameObject _go_times_today = GTools.GetGameObjectInChildByPathSimple(_go_view, "times_today");
                            // Since a missing entry reads as 0, the daily counter is shown unless
                            // the response sends a negative value.
                            if (_times_today >= 0)
                            {
                                _go_times_today.SetActive(true);
                                UILabel txt_val_times_today = GTools.GetComponentInChildByPath<UILabel>(_go_times_today, "txt");
                                txt_val_times_today.text = _times_today.ToString();
                                // Ids 6 and 7 use the buy-limit tip text; every other id uses the
                                // daily-limit tip text.
                                if (_mall_data.id == 6 || _mall_data.id == 7)
                                {
                                    UILabel txt_times_today = GTools.GetComponentInChildByPath<UILabel>(_go_times_today, "txt_tip");
                                    txt_times_today.text = (string)strings_global_json["GLOBAL_LABEL_BUY_LIMIT"];
                                }
                                else
                                {
                                    UILabel txt_times_today = GTools.GetComponentInChildByPath<UILabel>(_go_times_today, "txt_tip");
                                    txt_times_today.text = (string)strings_global_json["GLOBAL_LABEL_TODAY_LIMIT"];
                                }
                                //1.大于0的，是一定不需要修改状态的 2.等于0的，需要根据现在身上剩余的道具数里来判断状态，如果需要使用就是使用，如果不需要使用就显示为无效灰色
                                if (_times_today == 0 && _times <= 0)
                                {
                                    UISprite txt_btn_bg_buy = GTools.GetComponentInChildByPath<UISprite>(_go_view, "btn_comfirm/Background");
                                    txt_btn_bg_buy.spriteName = "ui_btn_bg_gray";
                                }
                            }
                            else
                            {
                                _go_times_today.SetActive(false);
                            }
                            GameObject _go_btn_comfirm = GTools.GetGameObjectInChildByPathSimple(_go_view, "btn_comfirm");
                            GameObject _go_times = GTools.GetGameObjectInChildByPathSimple(_go_view, "times");

                            UILabel txt_btn_comfirm = GTools.GetComponentInChildByPath<UILabel>(_go_btn_comfirm, "txt");
                            // Positive times puts the entry in use mode: the times label is built
                            // from GLOBAL_LABEL_HAVE, the count and GLOBAL_LABEL_COUNT, the button
                            // reads as use and the price is hidden. Otherwise the button reads as
                            // buy and the price is shown.
                            if (_times > 0)
                            {
                                _go_times.SetActive(true);
                                UILabel txt_val_times_all = GTools.GetComponentInChildByPath<UILabel>(_go_times, "txt");
                                txt_val_times_all.text = (string)strings_global_json["GLOBAL_LABEL_HAVE"] + _times.ToString() + (string)strings_global_json["GLOBAL_LABEL_COUNT"];
                                txt_btn_comfirm.text = (string)strings_global_json["GLOBAL_BUTTON_USE"];

                                _go_price.SetActive(false);
                            }
                            else
                            {
                                _go_times.SetActive(false);
                                _go_price.SetActive(true);
                                txt_btn_comfirm.text = (string)strings_global_json["GLOBAL_BUTTON_BUY"];
                            }
                            JSONNode _json2 = new JSONClass();
                            _json2["id"].AsInt = _mall_data.id;
                            // Both modes bind the same action 200079 with only the id; the cached
                            // record carries times and times_today alongside it.
                            GTools.AddBtnAction(_go_btn_comfirm, EBtnType.BTN_TYPE_LOCAL, 200079, _json2.ToString());
                            NordeTia.MallItemProp item = new NordeTia.MallItemProp();
                            item.id = _mall_data.id;
                            item.diamond = _mall_data.price_diamond;
                            item.times = _times;
                            item.times_today = _times_today;
                            var the_cmp = _go_view.AddComponent<DataCache>();
                            the_cmp.data = item;
                            _go_grid_checkbox.Add(_go_view);
                        }
                    }
                }
                _go_grid_checkbox.ReSet();
                tabPage.isInitedFinish = true;
            }
        }
    }

    /// <summary>
    /// Builds the take-card tab (index 1) from TakeCard base data plus the response's
    /// "special_cards" array, using top-level response counters for the remaining times. It also
    /// shows the player's friend points from save_json and keeps that label in g_TxtMallMyFP.
    /// </summary>
    public void Response_Mall_TakeCardList(SimpleJSON.JSONNode data)
    {
        if (IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
        {
            UITabRoot tab_root = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            UITabPage tabPage = tab_root.GetCurPage();
            // Only this handler checks for a missing current page; a null page returns before
            // isInitedFinish is touched.
            if (tabPage == null)
            {
                return;
            }

            int curTabIndex = tabPage.index;
            if (curTabIndex == 1)
            {
                int fp = save_json["user"]["friendpoint"].AsInt;
                UILabel txt_num = GTools.GetComponentInChildByPath<UILabel>(tabPage.content, "my_fp/txt_num");
                txt_num.text = fp.ToString();
                // The label is kept in a field so the friend-point figure can be refreshed after
                // this handler has finished.
                g_TxtMallMyFP = txt_num;

                GameObject _content = tabPage.content;
                GameObject _go_grid = GTools.GetGameObjectInChildByPathSimple(_content, "listview/grid");
                UICheckboxRoot _go_grid_checkbox = _go_grid.GetComponent<UICheckboxRoot>();

                // All entries are gathered into one pool first, base-data cards before special
                // cards, so the rendering loop below treats both kinds the same way.
                ArrayList _tmpItemPool = new ArrayList();
                foreach (NordeTia.MallItemBaseData _mall_data in GameResources.dicMallItemBaseDatas.Values)
                {
                    
                    if (_mall_data.type == NordeTia.EMallItemType.TakeCard)
                    {
                        int _price = 0;
                        NordeTia.MallPriceType _priceType = NordeTia.MallPriceType.Diamond;
                        int _takecardType = 0;
                        // A nonzero diamond price makes a diamond draw of takecardType 1;
                        // otherwise the entry is priced in friend points with takecardType 0.
                        // Example: diamond 280 gives Diamond, 280, type 1; diamond 0 and price_fp
                        // 200 gives FriendPoint, 200, type 0.
                        if (_mall_data.price_diamond != 0)
                        {
                            _price = _mall_data.price_diamond;
                            _priceType = NordeTia.MallPriceType.Diamond;
                            _takecardType = 1;
                        }
                        else
                        {
                            _price = _mall_data.price_fp;
                            _priceType = NordeTia.MallPriceType.FriendPoint;
                            _takecardType = 0;
                        }
                        NordeTia.MallItemTakeCard mallItemTakeCardData = new NordeTia.MallItemTakeCard();
                        mallItemTakeCardData.desc = _mall_data.desc;
                        mallItemTakeCardData.id = _mall_data.id;
                        mallItemTakeCardData.name = _mall_data.name;
                        mallItemTakeCardData.ename = _mall_data.ename;
                        mallItemTakeCardData.price = _price;
                        mallItemTakeCardData.priceType = _priceType;
                        mallItemTakeCardData.takecardType = _takecardType;
                        mallItemTakeCardData.vip_need = _mall_data.vip_need;
                        mallItemTakeCardData.isTen = _mall_data.isTen;
                        // Remaining times come from one of four top-level counters picked by
                        // currency and isTen. Example: a friend-point ten-draw reads
                        // "times_fp_10". Entries sharing currency and isTen show the same counter.
                        if (_priceType == NordeTia.MallPriceType.FriendPoint)
                        {
                            if (_mall_data.isTen)
                            {
                                mallItemTakeCardData.times = data["times_fp_10"].AsInt;
                            }
                            else
                            {
                                mallItemTakeCardData.times = data["times_fp"].AsInt;
                            }
                        }
                        else
                        {
                            if (_mall_data.isTen)
                            {
                                mallItemTakeCardData.times = data["times_diamond_10"].AsInt;
                            }
                            else
                            {
                                mallItemTakeCardData.times = data["times_diamond"].AsInt;
                            }
                        }

                        _tmpItemPool.Add(mallItemTakeCardData);
                    }
                }
                // Special cards exist only in the response: they are always diamond priced, get
                // takecardType 2, and alone carry descInfo and a timeLeft countdown.
                JSONNode _spec_cards = data["special_cards"];
                for (int i = 0; i < _spec_cards.Count; i++)
                {
                    var _i_node = _spec_cards[i];

                    NordeTia.MallItemTakeCard mallItemTakeCardData = new NordeTia.MallItemTakeCard();
                    mallItemTakeCardData.desc = (string)_i_node["desc"];
                    mallItemTakeCardData.descInfo = (string)_i_node["desc_info"];
                    mallItemTakeCardData.ename = (string)_i_node["ename"];
                    mallItemTakeCardData.id = _i_node["id"].AsInt;
                    mallItemTakeCardData.name = (string)_i_node["name"];
                    mallItemTakeCardData.price = _i_node["price_diamond"].AsInt;
                    mallItemTakeCardData.priceType = NordeTia.MallPriceType.Diamond;
                    mallItemTakeCardData.takecardType = 2;
                    mallItemTakeCardData.times = _i_node["times"].AsInt;
                    mallItemTakeCardData.timeLeft = _i_node["time_left"].AsInt;
                    mallItemTakeCardData.vip_need = _i_node["vip_need"].AsInt;
                    // is_ten counts as true for any positive value.
                    mallItemTakeCardData.isTen = _i_node["is_ten"].AsInt > 0 ? true : false;
                    _tmpItemPool.Add(mallItemTakeCardData);
                }
                for (int i = 0; i < _tmpItemPool.Count; i++)
                {
                    var item = _tmpItemPool[i] as NordeTia.MallItemTakeCard;
                    GameObject _go_view = GTools.AddNGUIChild(_go_grid, "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_takecard");
                    SetUILabel(_go_view, "btn_takecard/txt", "GLOBAL_BUTTON_TAKECARD");
                    // In guide mode each view is named by its pool index ("0", "1", ...), so the
                    // view can be found by position; otherwise the prefab's default name is kept.
                    if (gIsInGuide)
                    {
                        _go_view.name = "" + i;
                    }

                    string _txt_name = item.name;
                    UILabel txt_name = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_name");
                    txt_name.text = _txt_name;
                    string _icon_name = item.ename;
                    GameObject icon = GTools.GetGameObjectInChildByPathSimple(_go_view, "icon");
                    GTools.SetGameObjectSprite(icon, _icon_name);
                    string _txt_desc = item.desc;
                    UILabel txt_desc = GTools.GetComponentInChildByPath<UILabel>(_go_view, "txt_desc");
                    txt_desc.text = _txt_desc;

                    GameObject _go_price = GTools.GetGameObjectInChildByPathSimple(_go_view, "price");

                    GameObject _go_times = GTools.GetGameObjectInChildByPathSimple(_go_view, "times");
                    UILabel txt_times = GTools.GetComponentInChildByPath<UILabel>(_go_times, "txt_num");
                    // The times label is filled for every entry but is only shown when times is
                    // positive, as decided below.
                    txt_times.text = (string)strings_global_json["GLOBAL_LABEL_HAVE"] + item.times + (string)strings_global_json["GLOBAL_LABEL_COUNT"];

                    UISprite type_icon = GTools.GetComponentInChildByPath<UISprite>(_go_price, "icon");
                    UILabel txt_price = GTools.GetComponentInChildByPath<UILabel>(_go_price, "txt_price");
                    // The currency icon and price text follow priceType; no other price type
                    // occurs in the pool built above.
                    if (item.priceType == NordeTia.MallPriceType.Diamond)
                    {
                        type_icon.spriteName = "icon_diamond";
                        txt_price.text = item.price.ToString();
                    }
                    else if (item.priceType == NordeTia.MallPriceType.FriendPoint)
                    {
                        type_icon.spriteName = "icon_friend_point";
                        txt_price.text = item.price.ToString();
                    }

                    // Positive remaining times hide the price and show the times label, mirroring
                    // the use/buy switch of the prop tab.
                    if (item.times > 0)
                    {
                        _go_price.SetActive(false);
                        _go_times.SetActive(true);
                    }
                    else
                    {
                        _go_price.SetActive(true);
                        _go_times.SetActive(false);
                    }

                    GameObject _go_time_left = GTools.GetGameObjectInChildByPathSimple(_go_view, "time_left");
                    // Only special cards (type 2) show the descending countdown started from their
                    // timeLeft.
                    if (item.takecardType == 2)
                    {
                        _go_time_left.SetActive(true);
                        int _time_left = item.timeLeft;
                        UITimeText cmp = GTools.GetComponentInChildByPath<UITimeText>(_go_view, "time_left/txt");
                        cmp.isIncrease = false;
                        cmp.curTime = _time_left;
                        cmp.StartTime();
                    }
                    else
                    {
                        _go_time_left.SetActive(false);
                    }

                    GameObject _go_vip = GTools.GetGameObjectInChildByPathSimple(_go_view, "vip");

                    // A positive VIP requirement shows the badge with its level; zero hides it.
                    if (item.vip_need > 0)
                    {
                        _go_vip.SetActive(true);
                        UILabel txt_vip_num = GTools.GetComponentInChildByPath<UILabel>(_go_vip, "txt_num");
                        txt_vip_num.text = item.vip_need.ToString();
                    }
                    else
                    {
                        _go_vip.SetActive(false);
                    }

                    JSONNode _json2 = new JSONClass();

                    // The draw payload for action 200255 carries the entry id as s_id and the draw
                    // kind as T. V is inverted from isTen: a ten-draw sends 0 and a single draw
                    // sends 1.
                    _json2["s_id"].AsInt = item.id;
                    _json2["T"].AsInt = item.takecardType;
                    _json2["V"].AsInt = item.isTen ? 0 : 1;
                    _json2["typesub"].AsInt = item.subType;
                    _json2["times"].AsInt = item.times;
                    _json2["price"].AsInt = item.price;
                    _json2["vip_need"].AsInt = item.vip_need;
                    GameObject _go_btn_takecard = GTools.GetGameObjectInChildByPathSimple(_go_view, "btn_takecard");
                    GTools.AddBtnAction(_go_btn_takecard, EBtnType.BTN_TYPE_LOCAL, 200255, _json2.ToString());
                    var the_cmp = _go_view.AddComponent<DataCache>();
                    the_cmp.data = item;
                    _go_grid_checkbox.Add(_go_view);
                }
                // ReSet runs once after all take-card views have been added.
                _go_grid_checkbox.ReSet();
            }
            // This is set outside the tab-index check, so the current page is marked initialized
            // whenever the shop is open and the page exists, even when its index is not 1.
            tabPage.isInitedFinish = true;
        }
    }
    /// <summary>
    /// Packs one mall item's fields into a new JSONClass, storing the item type as its integer enum
    /// value and the ten-draw count next to the single count.
    /// </summary>
    private JSONNode ParseMallItemCheckJSON(int id, string name, string ename, NordeTia.EMallItemType itemType, int count, int count_ten, string desc)
    {
        JSONNode n = new JSONClass();
        n["id"].AsInt = id;
        n["name"] = name;
        n["ename"] = ename;
        n["type"].AsInt = (int)itemType;
        n["count"].AsInt = count;
        n["count_ten"].AsInt = count_ten;
        n["desc"] = desc;

        return n;
    }

    /// <summary>
    /// 记录版本文件
    /// </summary>
    /// <param name="verNew"></param>
    public void SaveSystemDataVersion(NordeTia.Version verNew)
    {
        // The version file is a single file named "Version" directly under
        // Application.persistentDataPath.
        string path = Application.persistentDataPath + "/Version";

        // Removing an existing entry and then adding gives replace semantics keyed by tablename,
        // so the dictionary holds one version per table; after the removal the second check always
        // passes.
        if (mVersionLocal.ContainsKey(verNew.tablename))
        {
            mVersionLocal.Remove(verNew.tablename);
        }

        if (!mVersionLocal.ContainsKey(verNew.tablename))
        {
            mVersionLocal.Add(verNew.tablename, verNew);
        }

        // Every stored version, not only the new one, is written as an array of command, tablename
        // and version objects, in the dictionary's enumeration order.
        JSONNode _json = new JSONArray();
        int num = 0;
        foreach (var item in mVersionLocal.Values)
        {
            JSONNode _json_sub = new JSONClass();
            _json_sub["command"].AsInt = item.command;
            _json_sub["tablename"] = item.tablename;
            _json_sub["version"] = item.version;
            _json[num] = _json_sub;
            num++;
        }

        // The file is rewritten in full on every call, so its content always mirrors mVersionLocal
        // at that moment.
        ZoFileTools.WriteStringToFile(path, _json.ToString());
    }
    /// <summary>
    /// Handles one downloaded table in a chain that requests pending tables one at a time. A
    /// command of zero or less, or no pending list, leaves everything unchanged.
    /// </summary>
    public void Response_Resource_Update_Complete(int command, SimpleJSON.JSONNode data)
    {
        if (command > 0 && mResUpdateVersions != null)
        {
            foreach (NordeTia.Version item in mResUpdateVersions)
            {
                if (item.command == command)
                {
                    // The table data is saved under its tablename in persistent storage, the same
                    // key used for its version entry.
                    string downloadFile = Application.persistentDataPath + "/" + item.tablename;
                    //写入文件
                    ZoFileTools.WriteStringToFile(downloadFile, data.ToString());
                    // The data file is written before the version entry, so the table's new
                    // version is recorded only after its data write has been called.
                    SaveSystemDataVersion(item);

                    mResUpdateVersions.Remove(item);
                    // The break leaves the foreach right after the list has been changed, before
                    // it would be enumerated again, which .NET lists reject once modified.
                    break;
                }
            }

            if (mResUpdateVersions.Count > 0)
            {
                // The next request always goes for the first remaining entry. If the received
                // command matched no pending entry, nothing was removed, so the same first command
                // is sent again.
                SendCommand(mResUpdateVersions[0].command);
            }
            else
            {
                // Clearing the list marks the update as finished; a later call then does nothing
                // until a new list is set, and the base data is reloaded from the updated files.
                mResUpdateVersions = null;
                InitBaseSystemData();
            }
        }
    }
}
