/*
 * Handles server replies and requests for sign-in rewards, mall purchases, login and mercenary
 * rewards, and turns them into floating reward popups and grid updates. Reward handlers compare
 * the totals the server sends with the values stored in save_json["user"] to get the gain, then
 * store the new totals through Cash, Diamond or TiLi, or write them straight into save_json. Each
 * popup is a prefab added under _UIPanel_Dialog; its TweenPosition is played and
 * UIFloatTxt.OnFinish runs when the tween ends. SwitchCommond_New routes reply codes to the
 * Response_* handlers, and the SendCommand_* methods build small JSON payloads and pass them to
 * SendCommand with a fixed numeric code.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

public partial class GameViewMt : MonoBehaviour
{
    /// <summary>
    /// Coroutine that shows reward popups one at a time. Cash, diamonds and friend points each show
    /// a popup only when the server total is higher than the saved one, and the popup shows the
    /// difference. For example, saved money 100 and server money 250 gives a cash popup of 150 and
    /// sets Cash to 250. A server value that is lower or equal shows nothing and leaves the stored
    /// value as it is. Each popup is followed by a 0.5 s pause so the next one starts later.
    /// </summary>
    private IEnumerator OnShowReward_Anim(JSONNode data)
    {
        JSONNode jdVIPLevel = data["vip_level"];
        JSONNode jdVIPExp = data["vip_exp"];
        // SetVIP runs only when both VIP fields are present and have non-empty text. A reply
        // without them leaves the VIP state alone.
        if (jdVIPLevel != null && !string.IsNullOrEmpty(jdVIPLevel.ToString()) &&
            jdVIPExp != null && !string.IsNullOrEmpty(jdVIPExp.ToString()))
        {
            int viplevel = jdVIPLevel.AsInt;
            int vipexp = jdVIPExp.AsInt;
            SetVIP(viplevel, vipexp);
        }

        // Runs for every reply, even an empty one. Only the popups and grid work below depend on
        // the reply having keys.
        resetGamevipdata(data);

        // A reply with no keys skips all popups and leaves the sign-in grid unchanged.
        if (data.Count > 0)
        {
            //金币
            int user_money = save_json["user"]["money"].AsInt;
            int server_money = data["money"].AsInt;
            if (server_money > user_money)
            {
                Cash = data["money"].AsInt;
                // The popup coroutine is started but not awaited. The 0.5 s yield after it only
                // spaces out when the next popup starts.
                StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_cash", (string)strings_global_json["GLOBAL_LABEL_CASH"], server_money - user_money));
                yield return new WaitForSeconds(0.5f);
            }

            //钻石
            int user_diamond = save_json["user"]["diamond"].AsInt;
            int server_diamond = data["diamond"].AsInt;
            if (server_diamond > user_diamond)
            {
                StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_diamond", (string)strings_global_json["GLOBAL_LABEL_DIAMOND"], server_diamond - user_diamond));
                Diamond = data["diamond"].AsInt;
                yield return new WaitForSeconds(0.5f);
            }

            //友情点
            int user_friendpoint = save_json["user"]["friendpoint"].AsInt;
            int server_friendpoint = data["friendpoint"].AsInt;
            if (server_friendpoint > user_friendpoint)
            {
                StartCoroutine(CoMallGetGoodsAnim("icon_friend_point", (string)strings_global_json["GLOBAL_LABEL_FRIENDPOINT"], server_friendpoint - user_friendpoint));
                // Friend points have no property setter here, so the new total is written straight
                // into the saved user data.
                save_json["user"]["friendpoint"].AsInt = server_friendpoint;
                yield return new WaitForSeconds(0.5f);
            }

            // Unlike the currencies above, vipscore is shown as sent and is not compared with a
            // saved value. Nothing is stored for it here.
            if (data["vipscore"].AsInt > 0)
            {
                StartCoroutine(CoRewardVipAnim(data["vipscore"].AsInt));
                yield return new WaitForSeconds(0.5f);
            }

            //卡牌
            if (data["add_hero_list"].Count > 0)
            {
                // Setting this flag makes CoRewardCardAnim attach action 200051 to each card
                // popup. That happens only when gOnMailSeeCardInfo is not 2, because the mail flag
                // is checked first.
                gOnSignSeeCardInfo = 1;
                for (int i = 0; i < data["add_hero_list"].Count; ++i)
                {
                    int heroid = data["add_hero_list"][i].AsInt;

                    // All card popups start in the same frame with no pause between them. Only
                    // white cards wait inside CoRewardCardAnim.
                    StartCoroutine(CoRewardCardAnim(heroid));
                }
                // The full hero list from the server replaces the cached card list, not just the
                // added heroes.
                v2_cardlist_json = data["hero_list"];
            }

            
            GameObject uigrid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "reward_content/uigrid");
            // sign_type selects the reward row name to mark as claimed. The entry is removed
            // afterwards, so a repeated reply for the same type marks nothing.
            int signtype = data["sign_type"].AsInt;
            if(gSignRewardItemName.ContainsKey(signtype) && uigrid != null)
            {
                string itemname = gSignRewardItemName[signtype];
                Transform item = uigrid.transform.FindChild(itemname);
                if(item != null)
                {
                    GameObject btn_get = item.FindChild("btn_get").gameObject;
                    btn_get.transform.FindChild("txt").GetComponent<UILabel>().text = (string)strings_global_json["GLOBAL_HAD_GET"];
                    btn_get.GetComponent<UISprite>().spriteName = "ui_qiandao_lingqubg";
                    NGuiSetButtonDisable(btn_get);
                    item.transform.FindChild("bg_shadow").gameObject.SetActive(true);
                    // Renaming uses a running counter, so the first claimed row becomes "301" and
                    // the second "302". After that, the old name no longer finds the row.
                    ++clickCount;
                    item.name =  "30" + clickCount;
                }
                gSignRewardItemName.Remove(signtype);
            }
            // Re-lays out the grid after a row has changed.
            uigrid.transform.GetComponent<UIGrid>().Reposition();

        }
    }

    /// <summary>
    /// Builds the VIP score popup from its prefab and sets its labels. The count is shown as "x"
    /// plus the number, so 30 gives "x30". It then starts the tween and ends after one frame; the
    /// popup finishes on its own through UIFloatTxt.
    /// </summary>
    IEnumerator CoRewardVipAnim(int count)
    {
        GameObject gobj = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Ui/ui_registration/txtvip");

        SetUILabel(gobj, "txt_vip/txt", "GLOBAL_LABEL_INTEGRAL");
        SetUILabel(gobj, "txt_tip", "GLOBAL_LABEL_GET");   
        UILabel txtCon = GTools.GetComponentInChildByPath<UILabel>(gobj, "txt_count", true);
        txtCon.text = "x" + count;

        UIFloatTxt uft = gobj.GetComponent<UIFloatTxt>();
        TweenPosition tp = gobj.GetComponent<TweenPosition>();

        tp.Play();
        tp.onFinished.Add(new EventDelegate(uft, "OnFinish"));

        yield return 0;
    }

    /// <summary>
    /// Picks a rarity label and a prefab index from heroattr[1]. Values 1 or 2 give white and index
    /// 1, 3 gives green and 2, 4 gives blue and 3, and 5 gives purple and 4. Any other value leaves
    /// the label empty and loads icon_card_0. The text joins label, hero name, "x" and count, so a
    /// blue hero with count 2 reads as blue label + name + "x2".
    /// </summary>
    IEnumerator CoRewardCardAnim(int heroid, int count = 1)
    {
        string name = string.Empty;
        int index = 0;
        int kk = hero_json["heros"][heroid]["heroattr"][1].AsInt;
        if (kk == 1 || kk == 2)
        {
           name = (string)strings_global_json["GLOBAL_LABEL_WHITE_CARD"] + name;
           index = 1;
           // Only white cards wait half a second before the popup is built. Callers that yield on
           // this coroutine therefore pause longer for white cards.
           yield return new WaitForSeconds(0.5f);
        }
        if (kk == 3)
        {
            name = (string)strings_global_json["GLOBAL_LABEL_GREEN_CARD"] + name;
            index = 2;
        }
        if (kk == 4)
        {
            name = (string)strings_global_json["GLOBAL_LABEL_BLUE_CARD"] + name;
            index = 3;
        }
        if (kk == 5)
        {
            name = (string)strings_global_json["GLOBAL_LABEL_PURPLE_CARD"] + name;
            index = 4;
        }

        GameObject gobj = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Ui/ui_registration/icon_card_" + index);

        SetUILabel(gobj, "txt_tip", "GLOBAL_LABEL_GET");   
        UILabel txtCon = GTools.GetComponentInChildByPath<UILabel>(gobj, "txt_count", true);
        txtCon.text = name + string.Empty + (string)hero_json["heros"][heroid]["heroname"] + "x" + count;


        JSONClass jn = new JSONClass();
        jn.Add("hero_id", heroid.ToString());
        // The mail flag takes precedence over the sign-in flag. If neither is set, the popup gets
        // no click action.
        if (gOnMailSeeCardInfo == 2)
        {
            GTools.AddBtnAction(gobj, EBtnType.BTN_TYPE_LOCAL, 200052, jn.ToString());
        }
        else if (gOnSignSeeCardInfo == 1)
        {
            GTools.AddBtnAction(gobj, EBtnType.BTN_TYPE_LOCAL, 200051, jn.ToString());
        }
        UIFloatTxt uft = gobj.GetComponent<UIFloatTxt>();
        TweenPosition tp = gobj.GetComponent<TweenPosition>();

        tp.Play();
        tp.onFinished.Add(new EventDelegate(uft, "OnFinish"));

        yield return 0;
    }

    /// <summary>
    /// Fills the reward_detail view with fixed slots: item0 cash, item1 diamonds, item2 friend
    /// points, item3 VIP score, and item4 onward one hero card each. A slot is activated only when
    /// its gain is positive. VIP is set here without the presence check used by OnShowReward_Anim.
    /// </summary>
    public void OnShowUIThird_SignGetReWard(JSONNode data)
    {
        int viplevel = data["vip_level"].AsInt;
        int vipexp = data["vip_exp"].AsInt;
        SetVIP(viplevel, vipexp);


        if (General_ShowView_Thrid("Mt/2DUI/GameNGUI/Ui/ui_registration/reward_detail"))
        {
            GameObject uigrid = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "uigrid");
            //签到 7日奖励 奖励与之前的有点不同：这次减少了背景光
            if (data.Count == 6)
            {
                uigrid.transform.localPosition = new Vector3(-77f, 48.2f, 0);
            }
            // Replies with one key or fewer skip all slot filling but still get the close button
            // wired below.
            if (data.Count > 1)
            {
                GameObject uigrid_item = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "uigrid");
                int user_money = save_json["user"]["money"].AsInt;
                int server_money = data["money"].AsInt;
                if(server_money > user_money)
                {
                    GameObject obj = uigrid_item.transform.FindChild("item0").gameObject;
                    NGUITools.SetActive(obj, true);
                    obj.transform.FindChild("txt_count").GetComponent<UILabel>().text = string.Empty + (server_money - user_money);
                    Cash = data["money"].AsInt;
                }
                //钻石
                int user_diamond = save_json["user"]["diamond"].AsInt;
                int server_diamond = data["diamond"].AsInt;
                if(server_diamond > user_diamond)
                {
                    GameObject obj = uigrid_item.transform.FindChild("item1").gameObject;
                    NGUITools.SetActive(obj, true);
                    obj.transform.FindChild("txt_count").GetComponent<UILabel>().text = string.Empty + (server_diamond - user_diamond);
                    Diamond = data["diamond"].AsInt;
                }
                //友情点
                int user_friendpoint = save_json["user"]["friendpoint"].AsInt;
                int server_friendpoint = data["friendpoint"].AsInt;
                if(server_friendpoint > user_friendpoint)
                {
                    GameObject obj = uigrid_item.transform.FindChild("item2").gameObject;
                    NGUITools.SetActive(obj, true);
                    obj.transform.FindChild("txt_count").GetComponent<UILabel>().text = string.Empty + (server_friendpoint - user_friendpoint);
                    save_json["user"]["friendpoint"].AsInt = server_friendpoint;
                }
                // Unlike OnShowReward_Anim, the VIP score here is a gain over the saved value, and
                // the saved value is then updated.
                if (data["vipscore"].AsInt - save_json["user"]["vipscore"].AsInt > 0)
                {
                    GameObject obj = uigrid_item.transform.FindChild("item3").gameObject;
                    NGUITools.SetActive(obj, true);
                    obj.transform.FindChild("txt_count").GetComponent<UILabel>().text = string.Empty + (data["vipscore"].AsInt - save_json["user"]["vipscore"].AsInt);
                    save_json["user"]["vipscore"].AsInt = data["vipscore"].AsInt;
                }
                //卡牌
                if (data["add_hero_list"].Count > 0)
                {
                    for (int i = 0; i < data["add_hero_list"].Count; ++i)
                    {
                        // Card i goes into slot "item" + (i + 4), so the third card uses item6.
                        // The prefab needs one such slot for every hero in the list.
                        NGUITools.SetActive(uigrid_item.transform.FindChild("item" + (i + 4)).gameObject, true);
                        GameObject heroItem = uigrid_item.transform.FindChild("item" + (i + 4)).FindChild("heroitem").gameObject;
                        NGUISetHeroCard(data["add_hero_list"][i].AsInt, heroItem, "3DUIThrid", false);
                        GameObject obj = uigrid_item.transform.FindChild("item" + (i + 4)).gameObject;
                        JSONNode jsonD = new JSONClass();
                        jsonD["hero_id"].AsInt = data["add_hero_list"][i].AsInt;
						// Clicking a card slot opens the hero info state with that hero_id in its
						// payload.
						GTools.AddBtnAction(obj,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.EGameViewStateChooseHeroInfo,jsonD.ToString());
                    }
                    v2_cardlist_json = data["hero_list"];
                }
                uigrid_item.transform.GetComponent<UIGrid>().Reposition();
            }

            GameObject close = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_close");
            // The close button is wired whether or not any slot was filled.
            GTools.AddBtnAction(close, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_CloseUIThird);

        }
    }

	/// <summary>
	/// Routes a reply code to its handler; codes not listed are ignored. The login steps move the
	/// loading bar in order: the check reply sets 0.25 and logs in, the login reply sets 0.5, and
	/// the user data reply sets 0.85.
	/// </summary>
	private void SwitchCommond_New(int acommond,JSONNode data){
			switch ((NordeTia.GameSendCommand)acommond){
                case NordeTia.GameSendCommand.ECommand_CheckUser:
				General_CloseView_UISecond();
				AddGameState(NordeTia.GameViewState.LoadingShow);
                // Logs in again with the stored gUser and gPas after the loading state is shown.
                LoginUser(gUser,gPas);
				LoadingToPercent(0.25f);
				break;

			case NordeTia.GameSendCommand.ECommand_LoginUser:
				Response_Login(data);
				LoadingToPercent(0.5f);
				break;

            case NordeTia.GameSendCommand.ECommand_FubenScenario:
                // Copies the server's first_secens value into the save and leaves guide-scenario
                // mode.
                save_json["user"]["first_secens"] = data["first_secens"];
                mIsGuideScenario = false;
                General_CloseView_UIGuide(true);
                break;

            case NordeTia.GameSendCommand.ECommand_UserData:
                Response_HeroList(data);
                JSONClass jd = new JSONClass();
                // The payload carries the saved mercenary_version as a string.
                jd.Add("version", string.Empty+record_json["mercenary_version"].AsInt);
                SendCommand(12400, jd.ToString());
                LoadingToPercent(0.85f);
                break;

            case NordeTia.GameSendCommand.EMall_GiftBagBuy:
                Response_Mall_GiftBag_Buy(data);
                break;

            case NordeTia.GameSendCommand.EMall_VIPGiftBagBuy:
                Response_Mall_VIPGiftBag_Buy(data);
                break;

            case NordeTia.GameSendCommand.EMall_GiftBagItemInfoCheck:
                Response_Mall_GiftBag_ItemCheckInfo(data);
                break;

            case NordeTia.GameSendCommand.EMall_WeekScoreInfo:
                Response_Mall_WeekScoreInfo(data);
                break;

            case NordeTia.GameSendCommand.EMall_WeekScoreRewardGet:
                Response_Mall_WeekRewordGet(data);
                break;

            case NordeTia.GameSendCommand.EMall_Recharge_List:
                Response_Mall_RechargeList(data);
                break;
        }
    }

    public void SendCommand_VersionCheck()
    {
        // Requests with no parameters pass null as the payload.
        SendCommand(500, null);
    }

    public void SendCommand_FubenScenario(int copy_id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["copy_id"].AsInt = copy_id;
        SendCommand(10550, jsonData.ToString());
    }

    public void SendCommand_Mall_TakeCardList()
    {
        SendCommand(601, null);
    }

    public void SendCommand_Mall_PropTimes()
    {
        SendCommand(603, null);
    }

    public void SendCommand_Mall_MoonCard()
    {
        SendCommand(604, null);
    }

    public void SendCommand_Mall_GiftBag()
    {
        SendCommand(605, null);
    }

    /// <summary>
    /// Sends the platform string and channel number so the server can pick the recharge list.
    /// </summary>
    public void SendCommand_Mall_Recharge_List(string platform, int channel)
    {
        JSONNode jsonD = new JSONClass();
        jsonD["platform"] = platform;
        jsonD["channel"].AsInt = channel;
        SendCommand(614, jsonD.ToString());
    }

    public void SendCommmand_Mall_VIPGiftBagList()
    {
        SendCommand(606, null);
    }

    public void SendCommand_Mall_GiftBag_Buy(int id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["id"].AsInt = id;
        SendCommand(609, jsonData.ToString());
    }

    public void SendCommand_Mall_VIPGiftBag(int id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["id"].AsInt = id;
        SendCommand(610, jsonData.ToString());
    }

    public void SendCommand_Mall_GiftBagItemInfo(int id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["id"].AsInt = id;
        SendCommand(611, jsonData.ToString());
    }

    /// <summary>
    /// Only s_id and typesub reach the payload. In the guide, gIsFingerFade is set before the
    /// request goes out.
    /// </summary>
    public void SendCommand_Mall_TakeCard(int s_id, int T, int V, int typesub)
    {
        if(gIsInGuide)
        {
            gIsFingerFade = true;
        }
        JSONNode jsonData = new JSONClass();
        jsonData["s_id"].AsInt = s_id;
        jsonData["typesub"].AsInt = typesub;
        SendCommand(602, jsonData.ToString());
    }

    public void SendCommand_Mall_MoonCardGetReward()
    {
        SendCommand(616, null);
    }

    /// <summary>
    /// The payload depends on id. Ids 6 and 7 first check Diamond against totalPrices and take nums
    /// from the field. Id 5 always buys one. For id 5 with TiLi from 1 to 119, a confirm dialog
    /// receives the payload instead of sending it. For example, TiLi 50 asks first, while TiLi 0 or
    /// 120 sends command 607 at once.
    /// </summary>
    public void SendCommand_MallPropBuyUse(int type, int id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["id"].AsInt = id;
        jsonData["type"].AsInt = type;

        if(id == 6 || id == 7)//towermap挑战次数、大转盘获奖次数
        {
            // Returns before anything is sent when diamonds are short, so no request reaches the
            // server.
            if (Diamond < totalPrices)
            {
                GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);
                return;
            }
            jsonData["nums"].AsInt = nums;
        }
		else if(id == 5)
		{
			jsonData["nums"].AsInt = 1;	
		}
		if(id == 5 && TiLi<120 && TiLi>0){
			General_AskDlg((string)strings_global_json["GLOBAL_TIP_HAVE_TL"],NordeTia.GameViewState.MallTiLiConfirm, jsonData.ToString());
			
		}else{
		
			SendCommand(607, jsonData.ToString());
		}
    }

    public void SendCommand_MallMoonCardBuy(int id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["id"].AsInt = id;
        SendCommand(608, jsonData.ToString());
    }

    public void SendCommand_MallWeekScore()
    {
        SendCommand(612, null);
    }

    public void SendCommand_MallWeekScoreRewardGet(int id)
    {
        JSONNode jsonData = new JSONClass();
        jsonData["id"].AsInt = id;
        SendCommand(613, jsonData.ToString());
    }
	

	/// <summary>
	/// Both branches store the ID and User from the reply in record_json. Only the WIN_DEBUG branch
	/// also closes the second view and saves the record. The version check is requested afterwards,
	/// and the bulletin is kept in content_json.
	/// </summary>
	public void Response_Login(JSONNode data)
	{
		int state = data["state"].AsInt;
        isOpenDuiHuanMa = data["auth_code"].AsInt;
        if (!ZentenexLib.WIN_DEBUG)
        {
            userID = data["ID"].AsInt;
            record_json["ID"].AsInt = userID;
            record_json["User"] = data["User"];
        }
        else
        {
            userID = data["ID"].AsInt;
            record_json["ID"].AsInt = userID;
            record_json["User"] = data["User"];
            General_CloseView_UISecond();
            RecordSave();
        }
        SendCommand_VersionCheck();
        content_json = data["bulletin"];
	}
    /********************雇佣兵团*******************/
    public void Response_Mercenary_GetReward(JSONNode data)
    {
        // flag 1 plays the reward animation, -1 shows an already-claimed message, and any other
        // value shows a failure message.
        if (data["flag"].AsInt == 1)
        {
            StartCoroutine(coMercenaryGetReward_Animation(data));
        }
        else if (data["flag"].AsInt == -1)
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_HAD_GET"]);
        }
        else
        {
            GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_GET_FAIL"]);
        }
    }

    /// <summary>
    /// awdtype selects one reward kind. Each popup is awaited, so cards in case 3 appear one after
    /// another. The gain is computed from the saved value before the new total is stored. An
    /// unknown awdtype skips straight to the 1.2 s wait and then returns to the mercenary room.
    /// </summary>
    IEnumerator coMercenaryGetReward_Animation(JSONNode data)
    {
        switch (data["awdtype"].AsInt)
        {
            case 1:
                yield return StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_diamond", (string)strings_global_json["GLOBAL_LABEL_DIAMOND"], data["curdiamondnum"].AsInt - save_json["user"]["diamond"].AsInt));
                Diamond = data["curdiamondnum"].AsInt;
                break;

            case 2:
                yield return StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_cash", (string)strings_global_json["GLOBAL_LABEL_CASH"], data["curmoney"].AsInt - save_json["user"]["money"].AsInt));
                Cash = data["curmoney"].AsInt;
                break;

            case 3:
                for (int i = 0; i < data["add_card_list"].Count; i++)
                {
                    int heroid = data["add_card_list"][i].AsInt;
                    yield return StartCoroutine(CoRewardCardAnim(heroid));
                }
                v2_cardlist_json = data["hero_list"];
                break;

            case 4:
                yield return StartCoroutine(CoMallGetGoodsAnim("ui_reward_icon_power", (string)strings_global_json["GLOBAL_LABEL_TILI"], data["curtl"].AsInt - save_json["user"]["tl"].AsInt));
				TiLi = data["curtl"].AsInt;
                break;

            case 5:
                // The emblem count lives in mYBUserInfo, not in save_json, so both the gain and
                // the update use that object.
                yield return StartCoroutine(CoMallGetGoodsAnim("ui_yb_icon_hz", (string)strings_global_json["GLOBAL_LABEL_BADGE"], data["cur_mercenary_emblem_count"].AsInt - mYBUserInfo.mercenary_emblem_count));
                mYBUserInfo.mercenary_emblem_count = data["cur_mercenary_emblem_count"].AsInt;
                break;
        }

        yield return new WaitForSeconds(1.2f);
        AddGameState(NordeTia.GameViewState.BTN_MercenaryRoom);
        yield return 0;
    }

    #region "Mall"
    
    /// <summary>
    /// Acts only while the shop is open on tab page index 5. On state 1, data["diamond"] is a cost
    /// subtracted from Diamond, not a new total. The hero list and suit items are replaced when
    /// present, and the row is marked bought with its button disabled. Each sub-item is added
    /// locally and then animated. State 2 shows already bought, and state 3 shows not enough
    /// diamonds.
    /// </summary>
    public void Response_Mall_VIPGiftBag_Buy(JSONNode data)
    {
        if (mUI_Second != null && IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
        { 
            UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            UITabPage page = tabRoot.GetCurPage();
            if (page.index == 5)
            {
                int id = data["id"].AsInt;
                int state = data["state"].AsInt;
                int diamond = data["diamond"].AsInt;
                int score = data["score"].AsInt;
                int score_week = data["week_score"].AsInt;
                if (state == 1)
                {
                    Diamond -= diamond;
                    JSONNode herolist_json = data["herolist_json"];
                    if (herolist_json != null && !string.IsNullOrEmpty(herolist_json.ToString()))
                    {
                        v2_cardlist_json = data["herolist_json"];
                    }
                    // suititems arrives as JSON text inside a string field, so it is parsed before
                    // use. The raw string is what gets saved.
                    JSONNode suititems_json = SimpleJSON.JSONNode.Parse((string)data["suititems"]);
                    if (suititems_json != null && !string.IsNullOrEmpty(suititems_json.ToString()))
                    {
                        setitems_json = suititems_json;
                        save_json["user"]["setitems"] = data["suititems"];
                    }
                    GameObject gridObj = GTools.GetGameObjectInChildByPathSimple(page.content, "listview/grid");
                    // The list row is found by the child whose name is the item id.
                    GameObject itemObj = GTools.GetGameObjectInChildByPathSimple(gridObj, (id).ToString());
                    DataCache cache = itemObj.GetComponent<DataCache>();
                    NordeTia.MallItemVIPGiftBag item = cache.data as NordeTia.MallItemVIPGiftBag;
                    item.hasBuy = true;
                    GameObject btnBuy = GTools.GetGameObjectInChildByPathSimple(itemObj, "btn_buy");
                    NGuiSetButtonDisableMall(btnBuy);
                    UILabel txtTip = GTools.GetComponentInChildByPath<UILabel>(btnBuy, "txt_tip");
                    txtTip.text = (string)strings_global_json["GLOBAL_HAD_BUY"];
                    NordeTia.MallItemBaseData baseData = GameResources.GetMallItemBaseData(id);
                    System.Collections.ArrayList arr = new System.Collections.ArrayList();
                    for (int i = 0; i < baseData.items.Count; i++)
                    {
                        NordeTia.MallGiftBagSubItem subItem = baseData.items[i] as NordeTia.MallGiftBagSubItem;
                        UIMallAddItem(subItem.type, subItem.id, subItem.count);
                        if (subItem.type != NordeTia.EMallItemType.Card && subItem.type != NordeTia.EMallItemType.Suit)
                        {
                            // Fills subId and name, which CoMallGiftGetGoods uses for the icon and
                            // label. Cards and suits get their display data elsewhere.
                            NordeTia.MallItemBaseData subBaseData = GameResources.GetMallItemBaseData(subItem.id);
                            subItem.subId = subBaseData.idSubtype;
                            subItem.name = subBaseData.name;
                        }
                        arr.Add(subItem);
                    }
                    StartCoroutine(CoMallGiftGetGoods(arr));
                }
                else if (state == 2)
                {
                    StartCoroutine(coShowText((string)strings_global_json["GLOBAL_HAD_BUY"]));
                }
                else if (state == 3)//钻石不足
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);//钻石不足
                }
            }
        }
    }

    public void Response_Mall_GiftBag_ItemCheckInfo(JSONNode data)
    {
        // Marks the reply as coming from a gift bag before handing it to the item check view.
        data["fromGiftBag"].AsInt = 1;
        AddGameState(NordeTia.GameViewState.MallItemCheck_Show, data);
    }

    /// <summary>
    /// Updates tab page 4 whether or not it is the page on screen. On state 1, the diamond and cash
    /// costs are subtracted and the remaining purchase count is refreshed. States 2 to 7 each show
    /// their own message, and any other state shows a generic failure.
    /// </summary>
    public void Response_Mall_GiftBag_Buy(JSONNode data)
    {
        if (mUI_Second != null && IsInUISecond(NordeTia.GameViewState.EGameViewStateShop))
        {
            UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
            UITabPage page = tabRoot.GetPage(4);
            if (page != null)
            {
                int state = data["state"].AsInt;
                if (state == 1)
                {
                    int id = data["id"].AsInt;
                    int diamond = data["diamond"].AsInt;
                    int cash = data["cash"].AsInt;
                    int times_left = data["times_left"].AsInt;
                    int score = data["score"].AsInt;
                    int score_week = data["score_week"].AsInt;
                    JSONNode herolist_json = data["herolist_json"];
                    if (herolist_json != null && !string.IsNullOrEmpty(herolist_json.ToString()))
                    {
                        v2_cardlist_json = data["herolist_json"];
                    }
                    JSONNode suititems_json = SimpleJSON.JSONNode.Parse((string)data["suititems"]);
                    if (suititems_json != null && !string.IsNullOrEmpty(suititems_json.ToString()))
                    {
                        setitems_json = suititems_json;
                        save_json["user"]["setitems"] = data["suititems"];
                    }
                    GameObject gridObj = GTools.GetGameObjectInChildByPathSimple(page.content, "listview/grid");
                    GameObject itemObj = GTools.GetGameObjectInChildByPathSimple(gridObj, (id).ToString());
                    DataCache cache = itemObj.GetComponent<DataCache>();
                    NordeTia.MallItemGiftBag item = cache.data as NordeTia.MallItemGiftBag;
                    item.timesLeft = times_left;
                    Diamond -= diamond;
                    Cash -= cash;
                    GameObject timesObj = GTools.GetGameObjectInChildByPathSimple(itemObj, "times");
                    // A negative times_left hides the counter. Zero shows "0" and greys the buy
                    // button background; for example, 2 just shows "2".
                    if (times_left >= 0)
                    {
                        timesObj.SetActive(true);
                        UILabel txtNum = GTools.GetComponentInChildByPath<UILabel>(timesObj, "txt_num");
                        txtNum.text = times_left.ToString();
                        if (times_left == 0)
                        {
                            UISprite btnBG = GTools.GetComponentInChildByPath<UISprite>(itemObj, "btn_buy/Background");
                            btnBG.spriteName = "ui_btn_bg_gray";
                        }
                    }
                    else
                    {
                        timesObj.SetActive(false);
                    }
                    for (int i = 0; i < item.items.Count; i++)
                    {
                        NordeTia.MallGiftBagSubItem subItem = item.items[i] as NordeTia.MallGiftBagSubItem;
                        UIMallAddItem(subItem.type, subItem.id, subItem.count);
                    }
                    // Animates the cached item's own sub-item list, already added locally in the
                    // loop above.
                    StartCoroutine(CoMallGiftGetGoods(item.items));
                }
                else if (state == 7)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_NOT_BUY"]);//商品无法购买
                }
                else if (state == 2)
                {
                    StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_TIME_OUT"]));
                }
                else if (state == 3)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_VIP_LEVEL_NOT"]);
                }
                else if (state == 4)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_BUY_LIMIT"]);//已达购买上限
                }
                else if (state == 5)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_DIAMOND_NOT"]);//钻石不足
                }
                else if (state == 6)
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MONEY_NOT"]);
                }
                else
                {
                    GeneralFloatText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_FAIL_BUY"]);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the get-goods popup with the given icon sprite. The label is name + "x" + count with
    /// no space, so a diamond label and 50 read as label then "x50". It yields one frame, and the
    /// popup ends when its tween finishes.
    /// </summary>
    IEnumerator CoMallGetGoodsAnim(string resourcesnName, string name, int count)
    {
        GameObject gobj = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mall_get_goods_anim");
        UISprite icon = GTools.GetComponentInChildByPath<UISprite>(gobj, "icon", true);
        icon.spriteName = resourcesnName;
        UILabel txtCon = GTools.GetComponentInChildByPath<UILabel>(gobj, "name", true);
        txtCon.text = name + "x" + count;

        UIFloatTxt uft = gobj.GetComponent<UIFloatTxt>();
        TweenPosition tp = gobj.GetComponent<TweenPosition>();

        tp.Play();
        tp.onFinished.Add(new EventDelegate(uft, "OnFinish"));

        yield return 0;
    }

    /// <summary>
    /// Starts one popup per sub-item, 0.5 s apart. Cards use the card popup with their count, suits
    /// take icon and name from SuitItem, and other types look up the icon by type and subId.
    /// </summary>
    IEnumerator CoMallGiftGetGoods(System.Collections.ArrayList arr)
    {
        for (int i = 0; i < arr.Count; i++)
        {
            NordeTia.MallGiftBagSubItem subItem = arr[i] as NordeTia.MallGiftBagSubItem;
            string resourceName = string.Empty;
            string name = string.Empty;
            if (subItem.type == NordeTia.EMallItemType.Card)
            {
                StartCoroutine(CoRewardCardAnim(subItem.id, subItem.count));
            }
            else if (subItem.type == NordeTia.EMallItemType.Suit)
            {
                NordeTia.SuitItem suit = new NordeTia.SuitItem(subItem.id);
                resourceName = suit.iconName;
                name = suit.name;
                StartCoroutine(CoMallGetGoodsAnim(resourceName, name, subItem.count));
            }
            else
            {
                resourceName = GameResources.GetIconNameByTypeAndSubId(subItem.type, subItem.subId);
                name = subItem.name;
                StartCoroutine(CoMallGetGoodsAnim(resourceName, name, subItem.count));
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    #endregion

}
