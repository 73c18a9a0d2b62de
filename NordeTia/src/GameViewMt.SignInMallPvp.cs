/*
 * Fills in and wires NGUI screens on the shared second-level and dialog roots: a sign-in reward
 * list with a month calendar, the mall tab view, a PVP buy-count dialog, the PVP fight reply and a
 * PVP gift item list. Each show method first calls General_ShowView_UISecond or
 * General_ShowView_UIDialog and fills the view only when that returns true, then finds children by
 * path under mUI_Second or mUI_Dialog. Label text comes from strings_global_json keys through
 * SetUILabel, and buttons are bound with GTools.AddBtnAction to local game-state ids handled
 * elsewhere. Mall pages load lazily: the first showing of a tab sends a request, and later
 * showings only lay out its grid again.
 */
using System.Collections.Generic;
using UnityEngine;
using NordeTia;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour {
	/// <summary>
	/// Expects data with time, next_day, reward_list and rili; the reward block and the calendar
	/// block are each skipped when their list is empty.
	/// </summary>
	public void OnShowUISecond_SignList(JSONNode data ) {
		if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_registration/registration") == true){

			SetUILabel(mUI_Second, "btn_close/txt", "GLOBAL_BUTTON_BACK");
			SetUILabel(mUI_Second, "time/time_now/txt", "GLOBAL_LABEL_CURRENT_TIME");

			GameObject obj_close = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_close");
			// mIsFirstDayLogin is consumed here: it is reset to 0, so only the first showing after
			// it is set binds close to 200265, and any later showing binds 200029.
			if(mIsFirstDayLogin == 1){
				mIsFirstDayLogin = 0;
				GTools.AddBtnAction(obj_close, EBtnType.BTN_TYPE_LOCAL, 200265);
			}else{
				GTools.AddBtnAction(obj_close, EBtnType.BTN_TYPE_LOCAL, 200029);
			}

			UILabel label_time = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "time/time_now/txt_time");
			label_time.text = data["time"];
			UILabel label_time_next = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "time/time_left/txt_time");
			label_time_next.text = "" + data["next_day"].AsInt;

			// With an empty reward_list nothing is added and the grid is not repositioned either.
			if(data["reward_list"].Count > 0){
				GameObject obj_grid = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "reward_content/uigrid");
				//get or not
				List<SimpleJSON.JSONNode> sbjd_List = new List<SimpleJSON.JSONNode>();
				// sbjd_List and sbjdIndex_List stay parallel: three passes order the rewards as
				// get_state 1, then 0, then 2, and record the group prefix "0", "1" or "2" for
				// each. Rewards with any other get_state are left out.
				List<string> sbjdIndex_List = new List<string>();
				for(int i=0; i < data["reward_list"].Count; ++i){
					if(data["reward_list"][i]["get_state"].AsInt == 1){
						sbjd_List.Add(data["reward_list"][i]);
						sbjdIndex_List.Add("0");
					}
				}
				for(int i=0; i < data["reward_list"].Count; ++i){
					if(data["reward_list"][i]["get_state"].AsInt == 0){
						sbjd_List.Add(data["reward_list"][i]);
						sbjdIndex_List.Add("1");
					}
				}
				for(int i=0; i < data["reward_list"].Count; ++i){
					if(data["reward_list"][i]["get_state"].AsInt == 2){
						sbjd_List.Add(data["reward_list"][i]);
						sbjdIndex_List.Add("2");
					}
				}

				for(int i=0; i < sbjd_List.Count; ++i)
				{
					GameObject gameobj = GTools.AddNGUIChild(obj_grid, "Mt/2DUI/GameNGUI/Ui/ui_registration/reward_item");
					// The name is the group prefix plus the position so the sorted grid keeps this
					// order. For example, i = 3 in group "1" gives "13", and i = 12 gives "1" +
					// "9" + "2" = "192", which sorts after "19".
					if(i>9){
						gameobj.name = sbjdIndex_List[i]+"9"+(i-10);
					}else{
						gameobj.name = sbjdIndex_List[i]+i;
					}
					
					UILabel label_title = GTools.GetComponentInChildByPath<UILabel>(gameobj, "time/txt_time");
					label_title.text = sbjd_List[i]["title"];

					UILabel id_title = GTools.GetComponentInChildByPath<UILabel>(gameobj, "id");
					id_title.text = sbjd_List[i]["sign_type"].AsInt.ToString();

					// Each currency icon is shown only for a nonzero amount; otherwise it keeps
					// its state from the prefab.
					if(sbjd_List[i]["diamond"].AsInt != 0){
						NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(gameobj, "icon_uigrid/icon_diamond"), true);
						GTools.GetComponentInChildByPath<UILabel>(gameobj, "icon_uigrid/icon_diamond/txt_count").text = "" + sbjd_List[i]["diamond"].AsInt;
					}
					if(sbjd_List[i]["money"].AsInt != 0){
						NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(gameobj, "icon_uigrid/icon_cash"), true);
						GTools.GetComponentInChildByPath<UILabel>(gameobj, "icon_uigrid/icon_cash/txt_count").text = "" + sbjd_List[i]["money"].AsInt;
					}
					if(sbjd_List[i]["friendpoint"].AsInt != 0){
						NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(gameobj, "icon_uigrid/icon_friendpoint"), true);
						GTools.GetComponentInChildByPath<UILabel>(gameobj, "icon_uigrid/icon_friendpoint/txt_count").text = "" + sbjd_List[i]["friendpoint"].AsInt;
					}
					if(sbjd_List[i]["vipscore"].AsInt != 0){
						NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(gameobj, "icon_uigrid/txt_vip"), true);
						GTools.GetComponentInChildByPath<UILabel>(gameobj, "icon_uigrid/txt_vip/txt_count").text = "" + sbjd_List[i]["vipscore"].AsInt;
					}

					// ToString on a SimpleJSON string node gives quoted text, so the quotes are
					// stripped; this replaces the title set a few lines above.
					GTools.GetComponentInChildByPath<UILabel>(gameobj, "time/txt_time").text = sbjd_List[i]["title"].ToString().Replace("\"", string.Empty);
					GameObject btn_get = GTools.GetGameObjectInChildByPathSimple(gameobj, "btn_get");
					GameObject huise = GTools.GetGameObjectInChildByPathSimple(gameobj, "bg_shadow");
					UILabel  txt_state = btn_get.transform.FindChild("txt").GetComponent<UILabel>();
					UISprite shadows = btn_get.GetComponent<UISprite>();
					// State 0 shows "remaining N days" on a disabled, grey-tinted button.
					if(sbjd_List[i]["get_state"].AsInt == 0){
						string lert_day = (string)sbjd_List[i]["left_days"];
						txt_state.text = (string)strings_global_json["GLOBAL_LABEL_REMAIN"] + lert_day + (string)strings_global_json["GLOBAL_DAY"];
						shadows.spriteName = "ui_qiandao_lingqubg";
						NGuiSetButtonDisable(btn_get);
						shadows.color = new Color( 185 / 255f, 176 / 255f, 176 / 255f, 255 / 255f );
					}
					if (sbjd_List[i]["get_state"].AsInt == 1)
					{	
						txt_state.text = (string)strings_global_json["GLOBAL_BUTTON_GET_REWARD"];
						shadows.spriteName = "ui_qiandao_lingqu1";
						// The click payload carries sign_type and the generated object name, and
						// is passed as a JSON string to action 200264.
						JSONNode gift = new JSONClass();
						gift.Add("sign_type", sbjd_List[i]["sign_type"]);
						gift.Add("name",""+gameobj.name);
						GTools.AddBtnAction(btn_get, EBtnType.BTN_TYPE_LOCAL, 200264, gift.ToString());
					}
					if(sbjd_List[i]["get_state"].AsInt == 2){
						txt_state.text = (string)strings_global_json["GLOBAL_HAD_GET"];
						shadows.spriteName = "ui_qiandao_lingqubg";
						NGuiSetButtonDisable(btn_get);
						huise.SetActive(true);
					}
					//normal card heroattr 
					string card_quality = (string)sbjd_List[i]["card_quality"];
					// card_quality holds JSON text, so it is parsed a second time. Element [1] of
					// each entry picks which icon_card_N is shown, and every shown card icon opens
					// the same hero_id on press down and closes the dialog on release.
					SimpleJSON.JSONNode card_json = SimpleJSON.JSONNode.Parse(card_quality);
					int hero_id = 0;
					if(card_json.Count > 0){
						hero_id = sbjd_List[i]["hero_id"].AsInt;
						
						for(int j=0;j < card_json.Count;j++){
							int carmType = card_json[j][1].AsInt;
							GameObject obj_cardImg = GTools.GetGameObjectInChildByPathSimple(gameobj, "icon_uigrid/icon_card_" + carmType);
							NGUITools.SetActive(obj_cardImg, true);
							
							SimpleJSON.JSONNode data_card = new SimpleJSON.JSONClass();
							data_card.Add("heroid", ""+hero_id);
							
							GTools.AddBtnActionPressDown(obj_cardImg, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_SignCardInfo, data_card.ToString() );
							GTools.AddBtnActionPressUp(obj_cardImg, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_CloseUIDialog);
						}
					}
				}
				// The grid is sorted and repositioned once, after all items exist, so the names
				// chosen above decide the final order.
				UIGrid duigrid_grid = obj_grid.GetComponent<UIGrid>();
				duigrid_grid.sorted = true;
				duigrid_grid.Reposition();
			}
			
			
			//calender
			if(data["rili"]["list"].Count > 0){
				// month counts listed days from 1, and currentMonth counts the leading blank
				// cells. The 6 rows of 7 cells give 42 cells.
				int month = 0;
				int currentMonth = 0;
				for(int k=0;k<6;k++){
					GameObject calender = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "calender/uigrid" + k);
					for(int i=0;i<7;i++){
						UISprite day_bg = GTools.GetComponentInChildByPath<UISprite>(calender, "day"+i+"/bg");
						GameObject day = GTools.GetGameObjectInChildByPathSimple(calender, "day"+i);
						// Every cell's background tint is reset on each showing, before its
						// contents are set.
						day_bg.color = new Color( 201 / 255f, 132 / 255f, 105 / 255f, 190 / 255f );
						// Only row 0 can hold blanks, one per week_start. For example, with
						// week_start 3 and 30 listed days, cells 0 to 2 are hidden, cell 3 reads
						// "01", and day 30 lands in row 4, column 5 (index 4).
						if(k==0 && currentMonth < data["rili"]["week_start"].AsInt)
						{
							UILabel dayTitle = GTools.GetComponentInChildByPath<UILabel>(calender, "day"+i+"/txt");
							NGUITools.SetActive(dayTitle.gameObject,false);
							currentMonth ++;
						}
						else
						{
							month++;
							// Cells past the list end still advance month. With week_start 3 this
							// runs up to 39, and the check below hides their labels in rows 4 and
							// 5.
							if(data["rili"]["list"].Count >= month)
							{
								//signDay
								NGUITools.SetActive(day.transform.FindChild("txt").gameObject,true);
								// Zero-pads to two digits, so day 7 reads "07".
								if(month <10)
								{
									day.transform.FindChild("txt").GetComponent<UILabel>().text = "0" + month.ToString();
								}
								else
								{
									day.transform.FindChild("txt").GetComponent<UILabel>().text = month.ToString();
								}
								NGUITools.SetActive(day.transform.FindChild("icon_miss").gameObject, true);
								
								// A list value of 1 adds icon_sign over icon_miss. Unsigned days
								// before cur_date get a darker icon_miss tint, and days from
								// cur_date on keep the prefab tint.
								if(data["rili"]["list"][month-1].AsInt == 1){
									NGUITools.SetActive(day.transform.FindChild("icon_sign").gameObject, true);	
									NGUITools.SetActive(day.transform.FindChild("icon_miss").gameObject,true);
								}else if(month < data["rili"]["cur_date"].AsInt){
									NGUITools.SetActive(day.transform.FindChild("icon_miss").gameObject, true);	
									day.transform.FindChild("icon_miss").gameObject.GetComponent<UISprite>().color = new Color( 140 / 255f,104 / 255f,101 / 255f);
								}
							}
							if(data["rili"]["list"].Count >= month){
								//noSignDay
								NGUITools.SetActive(day.transform.FindChild("icon_miss").gameObject,true);
							}
							// Only the fifth and sixth rows hide the labels of cells past the end
							// of the list.
							if(k>3 && data["rili"]["list"].Count < month && month <= 42){
								UILabel dayTitle = GTools.GetComponentInChildByPath<UILabel>(calender, "day"+i+"/txt");
								NGUITools.SetActive(dayTitle.gameObject,false);
							}
						}
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Finds the UILabel at path under parentObj and sets its text from strings_global_json[key].
	/// </summary>
	public void SetUILabel(GameObject parentObj, string path, string key)
	{
		GTools.GetComponentInChildByPath<UILabel>(parentObj, path).text = strings_global_json[key];
	}
	
	public void OnShowUISecond_Mall(JSONNode data) {
		if(General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mall") == true){
			SetUILabel(mUI_Second, "my_vip/next/txt_tip", "GLOBAL_LABEL_RECHARGE_AGAIN");
			SetUILabel(mUI_Second, "my_vip/next/txt_tip2", "GLOBAL_LABEL_PROMOTE");
			SetUILabel(mUI_Second, "tab_root/page_giftbag/Toggle/Label", "GLOBAL_BUTTON_GIFT_BAG");
			SetUILabel(mUI_Second, "tab_root/page_mooncard/Toggle/Label", "GLOBAL_BUTTON_MOON_CARD");
			SetUILabel(mUI_Second, "tab_root/page_prop/Toggle/Label", "GLOBAL_BUTTON_PROP");
			SetUILabel(mUI_Second, "tab_root/page_recharge/Toggle/Label", "GLOBAL_BUTTON_RECHARGE");
			SetUILabel(mUI_Second, "tab_root/page_takecard/Toggle/Label", "GLOBAL_BUTTON_TAKECARD");
			SetUILabel(mUI_Second, "tab_root/page_vip/Toggle/Label", "GLOBAL_BUTTON_VIP");
			// An absent, zero or negative defIndex opens tab 1.
			int defIndex = data["defIndex"].AsInt;
			if(defIndex <= 0) defIndex = 1;
			
			// Marks the second-level view as the shop, opens the tab root at defIndex and routes
			// tab changes to OnTabItemChange_Mall.
			GVS_UISecond = NordeTia.GameViewState.EGameViewStateShop;
			UITabRoot tabroot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root");
			tabroot.defaultIndex = defIndex;
			tabroot.OnTabChange = OnTabItemChange_Mall;
			SetVIP(VIPLevel, VIPEXP);
			
			GameObject btn_recharge = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "tab_root/page_recharge/content/ui_btn_recharge");
			GTools.AddBtnAction(btn_recharge, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.MallRechargeStart);
		}
	}
	/// <summary>
	/// While a page reports it has not finished initializing, its index picks a request: 1
	/// take-card list, 2 prop times, 3 moon card, 4 gift bag, 5 VIP gift bag; 6 only shows the
	/// default ad. After that, a tab change only repositions the page's listview/grid.
	/// </summary>
	public void OnTabItemChange_Mall(UITabPage tabPage) {
		if(tabPage.isInitedFinish == false) {
			if(tabPage.index == 1) {
				
				SetUILabel(mUI_Second, "tab_root/page_takecard/content/my_fp/tip", "GLOBAL_LABEL_CURRENT_FRIEND_POINT");
				SendCommand_Mall_TakeCardList();
			}else if(tabPage.index == 2) {
				SendCommand_Mall_PropTimes();
			}else if(tabPage.index == 3){
				//Moon card
				SendCommand_Mall_MoonCard();
			}else if(tabPage.index == 4){
				//Gift Bag
				SendCommand_Mall_GiftBag();
				
			}else if(tabPage.index == 5){
				//VIP Gift Bag
				SendCommmand_Mall_VIPGiftBagList();
				
			}else if(tabPage.index == 6){
				GameObject obj_def = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "tab_root/page_recharge/content/ad/def_ad");
				obj_def.SetActive(true);
			}
		}else {
			GameObject contentObj = tabPage.content;
			UIGrid grid = GTools.GetComponentInChildByPath<UIGrid>(contentObj, "listview/grid", true);
			grid.Reposition();
		}
	}
	
	public void OnShowDialog_PvpBuyNum() {
		// The count starts at 1 and the cost is count times json_pvp diamond, so with diamond 20
		// the cost reads "20". Add, minus, ok and cancel only queue their game states here.
		if(General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_pvp/cardui_pvpbuynum") == true) {
			UILabel id_money = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "money/value");
			UILabel id_num = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "Num");
			id_num.text = "" + 1;
			id_money.text = "" + int.Parse(id_num.text) * json_pvp["diamond"].AsInt;
			// Turns off the colliders of the second-level view behind the dialog through
			// gkUtility.ActiveBoxCollider.
			gkUtility.ActiveBoxCollider(mUI_Second, false);
			
			GameObject btn_no = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
			GTools.AddBtnAction( btn_no, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PvpBuyNumCancel);
			GameObject btn_ok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
			GTools.AddBtnAction( btn_ok, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PvpBuyNumOk);
			
			GameObject btn_add = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_add");
			GTools.AddBtnAction( btn_add, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PvpBuyNumAdd);
			GameObject btn_minus = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_minus");
			GTools.AddBtnAction( btn_minus, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_PvpBuyNumMinus);
		}
		
	}
	
	/// <summary>
	/// State 0 reports that the opponent is fighting. State 1 prepares the battle data before
	/// queuing BTN_Pvp_Ok. State 2 reports a rank change and reloads the list, sending 14000 when
	/// json_pvp type is 1 and 14001 otherwise. Any other state does nothing.
	/// </summary>
	public void Response_Pvp_Finght(JSONNode data) {
		
		int state = data["state"].AsInt;
		if(state == 0) {
			GeneralFloatText( (string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_OPPENENT_FIGHTING"] );
		}else if(state == 1) {
			PrepareBattleNetData();
			AddGameState(NordeTia.GameViewState.BTN_Pvp_Ok);
		}else if(state == 2) {
			GeneralFloatText( (string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_RANK_CHANGE"] );
			//toRefushList
			if(json_pvp["type"].AsInt == 1) {
				SendCommand(14000,null);
			}else {
				SendCommand(14001,null);
			}
		}
	}
	
	/// <summary>
	/// Adds one ui_pvp_item under gobjGrid for each entry in giftbagItemBD.items. The icon and
	/// label come from the item type: hero data for cards, SuitItem for suits and GameResources for
	/// everything else.
	/// </summary>
	public void GetPvpGift(PvpBaseData giftbagItemBD,GameObject gobjGrid) {
		
		for(int i = 0; i < giftbagItemBD.items.Count; ++i) {
			MallGiftBagSubItem giftbagItem = giftbagItemBD.items[i] as MallGiftBagSubItem ;
			EMallItemType emt = giftbagItem.type;
			int mallItemId = giftbagItem.id;
			int mallItemCount = giftbagItem.count;
			string spriteName = "";
			string gift_name = "";
			string gift_desc= "";
			int color = 1;
			
			if(emt == EMallItemType.Card) {
				JSONNode heroJsonData_temp = hero_json["heros"][mallItemId];
				// heroattr[1] is the card quality. Qualities 1 and 2 map to color 1, 3 to 2, 4 to
				// 3 and 5 to 4. Any other quality leaves the sprite empty and color at 1.
				int quality = heroJsonData_temp["heroattr"][1].AsInt;
				if(quality == 1 || quality == 2) {
					spriteName = "icon_card_hero_1";
					gift_name = strings_global_json["GLOBAL_LABEL_WHITE_CARD"];
					color = 1;
				}else if(quality == 3) {
					spriteName = "icon_card_hero_2";
					gift_name = strings_global_json["GLOBAL_LABEL_GREEN_CARD"];
					color = 2;
				}else if(quality == 4) {
					spriteName = "icon_card_hero_3";
					gift_name = strings_global_json["GLOBAL_LABEL_BLUE_CARD"];
					color = 3;
				}else if(quality == 5) {
					spriteName = "icon_card_hero_4";
					gift_name = strings_global_json["GLOBAL_LABEL_PURPLE_CARD"];
					color = 4;
				}
				gift_desc = heroJsonData_temp["heroname"];
			}else if(emt == EMallItemType.Suit) {
				SuitItem sb = new SuitItem(mallItemId);
				spriteName = sb.iconName;
				gift_desc = sb.name;
				gift_name = sb.name;
			}else {
				MallItemBaseData mibd = GameResources.GetMallItemBaseData(mallItemId);
				int idSubtype = mibd.idSubtype;
				spriteName = GameResources.GetIconNameByTypeAndSubId(emt, idSubtype);
				gift_desc = mibd.name;
				gift_name = mibd.desc;
			}
			
			GameObject item = GTools.AddNGUIChild(gobjGrid, "Mt/2DUI/GameNGUI/Ui/ui_pvp/ui_pvp_item");
			UISprite icon = GTools.GetComponentInChildByPath<UISprite>(item, "icon");
			icon.spriteName = spriteName;
			// A card hides the plain icon and shows icon_card_<color> instead.
			if(emt == EMallItemType.Card){
				NGUITools.SetActive(icon.gameObject, false);
				NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(item, "icon_card_"+color), true);
			}else{
				NGUITools.SetActive(icon.gameObject, true);
			}
			// Equipment sprites and TakeCard icons are resized to 45 by 60.
			if(spriteName.Contains("cardui_equip") || emt == EMallItemType.TakeCard){
				icon.width = 45;
				icon.height = 60;
			}
			
			string name_ =null;
			// A Treasure label shows only the count, such as " x5". Other items show the
			// description before it, such as " Sword" + "x" + 3 = " Swordx3".
			if(emt == EMallItemType.Treasure){
				name_ = " x" +  mallItemCount;
			}else{
				name_ = " " + gift_desc+"x"+mallItemCount+"";
			}
			
			UILabel name = GTools.GetComponentInChildByPath<UILabel>(item, "name");
			name.text = name_;
		}
		// Sets repositionNow so the grid lays out the new children on its next update instead of
		// at once.
		UIGrid grid = gobjGrid.GetComponent<UIGrid>();
		grid.repositionNow = true;
	}
};
