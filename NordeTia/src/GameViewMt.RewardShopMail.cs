/*
 * Builds several NGUI popup views for GameViewMt: an exchange-code panel, a paged strategy list, a
 * reward task list, a six-entry shop and a mail list. Each builder asks General_ShowView_UISecond
 * or General_ShowView_Thrid to load a prefab. It fills the view only when that call returns true,
 * and then works through mUI_Second or mUI_Thrid. Text comes from strings_global_json and
 * const_json, player counters from save_json, rewards from gAwardList and mail from mailList.
 * Clicks are not handled here: each button is registered with GTools.AddBtnAction under a local
 * action code and an optional JSON payload.
 */
using UnityEngine;
using SimpleJSON;
using System.Security.Cryptography;
using System;
using UnityEngine.SocialPlatforms.GameCenter;

public partial class GameViewMt : MonoBehaviour
{
	#region second view 
	#region UI推广界面
	/// <summary>
	/// Fills the exchange-code panel's labels and wires its get and back buttons to local action
	/// codes. Nothing is set up when the view helper returns false.
	/// </summary>
	public void OnShowUISencond_JiHuoMa()
	{
		if ( this.General_ShowView_UISecond ( "Mt/2DUI/GameNGUI/Ui/cardui_jihuoma" ) ) {
			this.SetUILabel ( this.mUI_Second, "cardui_get/txt","GLOBAL_BUTTON_GET" );
			this.SetUILabel ( this.mUI_Second, "cardui_back/txt", "GLOBAL_BUTTON_BACK" );
			UILabel txt_des = GTools.GetComponentInChildByPath<UILabel> ( mUI_Second, "txt_des", true );
			UILabel txt_tip = GTools.GetComponentInChildByPath<UILabel> ( mUI_Second, "txt_tip", true );
			// The tip text has a full-width colon appended after the localized string.
			txt_des.text = (string)strings_global_json["GLOBAL_INPUT_EXCHANGE_CODE"];
			txt_tip.text = (string)strings_global_json["GLOBAL_LABEL_EXCHANGE_CODE"] + "：";

			GameObject okObj = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "cardui_get" );
			#region 兑换
			GTools.AddBtnAction ( okObj, EBtnType.BTN_TYPE_LOCAL, 200166, null );
			#endregion
			
			GameObject cancelObj = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "cardui_back" );
			#region 返回
			GTools.AddBtnAction ( cancelObj, EBtnType.BTN_TYPE_LOCAL, 200153, null );
			#endregion

		}
	}
	#endregion
	
	#region  NGUI攻略界面
	/// <summary>
	/// Loads the atlas view and sets up its UIPageList for asynchronous paging. Every page-turn
	/// callback, up or down and normal or quick, goes to OnPageChange_StrategyHero.
	/// </summary>
	public void OnShowUISencond_StrategyHero()
	{
		if ( this.General_ShowView_UISecond ( "Mt/2DUI/GameNGUI/Ui/cardui_atlas" ) ) {
			this.SetUILabel ( this.mUI_Second, "cardui_text_fanhui/Label", "GLOBAL_BUTTON_BACK"  );
			UIPageList uigrid = GTools.GetComponentInChildByPath<UIPageList> ( this.mUI_Second, "pageview/pagelist", true );
			uigrid.Init_Ansy ( 6, 217, 200 );
			uigrid.OnPageUpAnsy = this.OnPageChange_StrategyHero;
			uigrid.OnPageDownAnsy = this.OnPageChange_StrategyHero;
			uigrid.OnPageDownQuickAnsy = this.OnPageChange_StrategyHero;
			uigrid.OnPageUpQuickAnsy = this.OnPageChange_StrategyHero;
			// Items are added before ShowCurPageAnsy, so the current page is shown with the list
			// already filled.
			this.AddItem_StrategyHero ( uigrid );
			uigrid.ShowCurPageAnsy();
			
			GameObject backObj = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "cardui_text_fanhui" );
			GTools.AddBtnAction ( backObj, EBtnType.BTN_TYPE_LOCAL, 200153, null );
		}
	}
	#endregion
	#region NGUI领奖界面
	#region reward每日奖励
	/// <summary>
	/// Builds one list item per reward and lists every Done reward ahead of every Doing reward;
	/// rewards in any other state are left out. Each item gets an icon by rtype, a name and
	/// progress chosen by rtype and riftype, a task line by riftype, a claim button when Done, and
	/// disabled click animations when Doing.
	/// </summary>
	public void OnShowUISecond_Reward()
	{
		if ( this.General_ShowView_UISecond ( "Mt/2DUI/GameNGUI/Ui/cardui_reward" ) ) {
			GameObject grid = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "listview/uigrid" );
			RewardClass aRewardClass = null;
			// These counters are read once from save_json and feed the progress labels and sliders
			// below; riftype decides which counter an item uses.
			int match_win = save_json["user"]["leidl"].AsInt;
			int match_con = save_json["user"]["liandl"].AsInt;
			int normal_match_num = save_json["user"]["taskscript"][0][0].AsInt;
			int same_match_num = save_json["user"]["taskscript"][1][0].AsInt;
			int buy_diamond = save_json["user"]["buydiamond"].AsInt;
			int user_level = save_json["user"]["level"].AsInt;
			int fire_end = save_json["user"]["bftimes"].AsInt;
			int fire_win = save_json["user"]["bfwtimes"].AsInt;
			
			// gViewAwardList is rebuilt on each call, so its indexes match the item names and
			// button payloads. The two passes keep gAwardList order within each state group. For
			// example, the states Doing, Done, Doing, Done give the view order 2nd, 4th, 1st, 3rd.
			gViewAwardList.Clear();
			for ( int i=0;i<gAwardList.Count;i++ )
			{
				aRewardClass = ( RewardClass ) gAwardList[i];
				if ( aRewardClass.state == "Done" ){
					gViewAwardList.Add ( aRewardClass );
				}
			}
			
			for ( int i=0;i<gAwardList.Count;i++ )
			{
				aRewardClass = ( RewardClass ) gAwardList[i];
				if ( aRewardClass.state == "Doing" ){
					gViewAwardList.Add ( aRewardClass );
				}
			}
			
			int count = gViewAwardList.Count;
			// In guide section 1 with the guide reward flag set, only the first entry is shown.
			if ( this.gIsInGuide == true && this.gGuideSection == 1 && this.gIsGetGuideReward == true ){
				count = 1;
			}		
			
			string scoreString = "Mt/2DUI/GameNGUI/ListItem/reward_item";
			for ( int i=0;i<count;i++ ){
				aRewardClass = ( RewardClass ) gViewAwardList[i];
				// Under the same guide condition, that entry is rewritten as a Done ZS reward with
				// rifvalue 1, so it gets the ZS icon, the done state and a claim button.
				if ( this.gIsInGuide == true && this.gGuideSection == 1 && this.gIsGetGuideReward == true ){
					aRewardClass.rtype = "ZS";
					aRewardClass.rifvalue = 1;
					aRewardClass.state = "Done";
				}
				
				GameObject item = GTools.AddNGUIChild ( grid, scoreString );
				// Outside the guide, the item is renamed to its index, which matches its
				// gViewAwardList position. In the guide it keeps the instance name given when it
				// was added.
				if ( this.gIsInGuide == false ){
					item.name = string.Empty + i;
				}
				
				UILabel txt_award_name = GTools.GetComponentInChildByPath<UILabel> ( item, "info/txt_reward", true );
				UILabel txt_task_progress = GTools.GetComponentInChildByPath<UILabel> ( item, "info/txt_progress", true );
				UILabel txt_task = GTools.GetComponentInChildByPath<UILabel> ( item, "info/txt_task", true );
				UISlider aUISlider = GTools.GetComponentInChildByPath<UISlider> ( item, "info/pro", true );		
				
				GameObject icon_zs = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_zs" );
				GameObject icon_money = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_money" );
				GameObject icon_card = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_card" );
				GameObject icon_tl = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_tl" );
				// One icon is switched on per item, and any rtype other than ZS, MONDY or CARD
				// falls to icon_tl.
				if ( aRewardClass.rtype == "ZS" ){
					icon_zs.SetActive ( true );
				}else if ( aRewardClass.rtype == "MONDY" ){
					icon_money.SetActive ( true );
				}else if ( aRewardClass.rtype == "CARD" ){
					icon_card.SetActive ( true );
				}else{
					icon_tl.SetActive ( true );
				}
				
				GameObject state_done = GTools.GetGameObjectInChildByPathSimple ( item, "state_done" );
				GameObject state_doing = GTools.GetGameObjectInChildByPathSimple ( item, "state_doing" );
				GameObject itemBg = GTools.GetGameObjectInChildByPathSimple ( item, "item_bg" );
				// Doing items switch on item_bg as well as state_doing.
				if ( aRewardClass.state == "Done" ){
					state_done.SetActive ( true );
				}else{
					state_doing.SetActive ( true );
					itemBg.SetActive ( true );
				}
				
				#region reward
				// The name is assembled from fixed slots of const_json awradtxt around rvalue. The
				// slider is the counter divided by rifvalue as a float: for example, buy_diamond
				// 30 against rifvalue 100 gives 0.3 and the label 30/100. A riftype that no branch
				// lists leaves the prefab's text and slider as they are.
				if ( aRewardClass.rtype == "ZS" ){
					if ( aRewardClass.riftype == "ZS" ){
						// When iffirst is 1, the extra slot [0][0] is prepended to the name.
						if ( aRewardClass.iffirst == 1 ){
							txt_award_name.text = (string)const_json["awradtxt"][0][0] + (string)const_json["awradtxt"][0][1] + aRewardClass.rvalue + (string)const_json["awradtxt"][5][1];
						}else{
							txt_award_name.text = (string)const_json["awradtxt"][0][1] + aRewardClass.rvalue + (string)const_json["awradtxt"][5][1];
						}
						txt_task_progress.text = string.Empty + buy_diamond + "/" + aRewardClass.rifvalue;
						aUISlider.value = buy_diamond * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "LeiDL" ){
						txt_award_name.text = (string)const_json["awradtxt"][5][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][5][1];
						txt_task_progress.text = string.Empty + match_win + "/" + aRewardClass.rifvalue;
						aUISlider.value = match_win * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "FBN" ){
						// FBN and FBJ have no counter, so progress is 1/1 when Done and 0/1
						// otherwise. FBN puts mGameChannel into the name, and FBJ the fixed number
						// 60.
						txt_award_name.text = (string)const_json["awradtxt"][7][0] + mGameChannel + (string)const_json["awradtxt"][5][1];
						if ( aRewardClass.state == "Done" ){
							txt_task_progress.text = "1/1";
							aUISlider.value = 1;
						}else{
							txt_task_progress.text = "0/1"; 
							aUISlider.value = 0; 
						}
					}else if ( aRewardClass.riftype == "FBJ" ){
						txt_award_name.text = (string)const_json["awradtxt"][8][0] + 60 + (string)const_json["awradtxt"][5][1];
						if ( aRewardClass.state == "Done" ){
							txt_task_progress.text = "1/1";
							aUISlider.value = 1;
						}else{
							txt_task_progress.text = "0/1"; 
							aUISlider.value = 0; 
						}
					}else if ( aRewardClass.riftype == "ZD" ){
						txt_award_name.text = (string)const_json["awradtxt"][10][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][5][1];
						txt_task_progress.text = string.Empty + fire_end + "/" + aRewardClass.rifvalue;
						aUISlider.value = fire_end * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "ZDW" ){
						txt_award_name.text = (string)const_json["awradtxt"][11][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][5][1];
						txt_task_progress.text = string.Empty + fire_win + "/" + aRewardClass.rifvalue;
						aUISlider.value = fire_win * 1.0f / aRewardClass.rifvalue;
					}
				}else if ( aRewardClass.rtype == "MONDY" ){
					if ( aRewardClass.riftype == "LeiDL" ){
						txt_award_name.text = (string)const_json["awradtxt"][6][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][6][1];
						txt_task_progress.text = string.Empty + match_win + "/" + aRewardClass.rifvalue;
						aUISlider.value = match_win * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "ZS" ){
						txt_award_name.text = (string)const_json["awradtxt"][1][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][1][1];
						txt_task_progress.text = string.Empty + buy_diamond + "/" + aRewardClass.rifvalue;
						aUISlider.value = buy_diamond * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "LV" ){
						txt_award_name.text = (string)const_json["awradtxt"][2][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][2][1];
						txt_task_progress.text = string.Empty + user_level + "/" + aRewardClass.rifvalue;
						aUISlider.value = user_level * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "ZD" ){
						txt_award_name.text = (string)const_json["awradtxt"][10][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][1][1];
						txt_task_progress.text = string.Empty + fire_end + "/" + aRewardClass.rifvalue;
						aUISlider.value = fire_end * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "ZDW" ){
						txt_award_name.text = (string)const_json["awradtxt"][11][0] + aRewardClass.rvalue + (string)const_json["awradtxt"][1][1];
						txt_task_progress.text = string.Empty + fire_win + "/" + aRewardClass.rifvalue;
						aUISlider.value = fire_win * 1.0f / aRewardClass.rifvalue;
					}
				}else if ( aRewardClass.rtype == "CARD" ){
					// For CARD, rvalue is used as a hero id. The name is built from that hero's
					// heroattr[1] value and heroname in hero_json rather than from rvalue.
					int id = aRewardClass.rvalue;
					JSONNode aHero = GameViewMt.hero_json ["heros"] [id];
					int vstar = aHero ["heroattr"] [1].AsInt;
					
					if ( aRewardClass.riftype == "ZS" ){
						txt_award_name.text = (string)const_json["awradtxt"][0][1] + vstar + (string)const_json["awradtxt"][0][4]
							+ (string)aHero ["heroname"];
						txt_task_progress.text = string.Empty + buy_diamond + "/" + aRewardClass.rifvalue;
						aUISlider.value = buy_diamond * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "LV" ){
						txt_award_name.text = (string)const_json["awradtxt"][2][0] + vstar + (string)const_json["awradtxt"][0][4]
							+ (string)aHero ["heroname"];
						txt_task_progress.text = string.Empty + user_level + "/" + aRewardClass.rifvalue;
						aUISlider.value = user_level * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "LianDL" ){
						txt_award_name.text = (string)const_json["awradtxt"][4][0] + vstar + (string)const_json["awradtxt"][0][4]
							+ (string)aHero ["heroname"];
						txt_task_progress.text = string.Empty + match_con + "/" + aRewardClass.rifvalue;
						aUISlider.value = match_con * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "ZD" ){
						txt_award_name.text = (string)const_json["awradtxt"][10][0] + vstar + (string)const_json["awradtxt"][0][4]
							+ (string)aHero ["heroname"];
						txt_task_progress.text = string.Empty + fire_end + "/" + aRewardClass.rifvalue;
						aUISlider.value = fire_end * 1.0f / aRewardClass.rifvalue;
					}else if ( aRewardClass.riftype == "ZDW" ){
						txt_award_name.text = (string)const_json["awradtxt"][11][0] + vstar + (string)const_json["awradtxt"][0][4]
							+ (string)aHero ["heroname"];
						txt_task_progress.text = string.Empty + fire_win + "/" + aRewardClass.rifvalue;
						aUISlider.value = fire_win * 1.0f / aRewardClass.rifvalue;
					}
				}else {
					// Any other rtype gets a name only for LeiDL, and its progress is binary like
					// FBN.
					if ( aRewardClass.riftype == "LeiDL" ){
						txt_award_name.text = (string)const_json["awradtxt"][9][0] + aRewardClass.rvalue 
							+ (string)const_json["awradtxt"][9][1];
					}
					if ( aRewardClass.state == "Done" ){
						txt_task_progress.text = "1/1";
						aUISlider.value = 1;
					}else{
						txt_task_progress.text = "0/1"; 
						aUISlider.value = 0; 
					}
				}
				#endregion
				
				// The guide entry overrides progress, name and task with fixed text that includes
				// 188. Because of this else, the riftype task chain below is skipped for it.
				if ( this.gIsInGuide == true && this.gGuideSection == 1 && this.gIsGetGuideReward == true ){
					txt_task_progress.text = "1/1";
					aUISlider.value = 1;
					txt_award_name.text = (string)strings_global_json["GLOBAL_LABEL_FRESHMAN"] + "188" + (string)strings_global_json["GLOBAL_LABEL_DIAMOND"];
					txt_task.text = (string)strings_global_json["GLOBAL_LABEL_FRESHMAN"];
				}else
				#region task
				if ( aRewardClass.riftype == "LeiDL" ){
					// LeiDL uses fixed task text for TL rewards, and text built around rifvalue
					// otherwise.
					if ( aRewardClass.rtype == "TL" ){
						txt_task.text = (string)const_json["awradtxt"][9][2];
					}else{
						txt_task.text = (string)const_json["awradtxt"][5][2] + aRewardClass.rifvalue + (string)const_json["awradtxt"][5][3];
					}
				}else if ( aRewardClass.riftype == "FBN" ){
					// FBN and FBJ use rifvalue as an index into task_json tasks and take its des
					// text.
					txt_task.text = (string)const_json["awradtxt"][7][2]
						 + (string) task_json["tasks"][aRewardClass.rifvalue]["des"];
				}else if ( aRewardClass.riftype == "FBJ" ){
					txt_task.text = (string)const_json["awradtxt"][8][2]
						 + (string) task_json["tasks"][aRewardClass.rifvalue]["des"];
				}else if ( aRewardClass.riftype == "ZS" ){
					txt_task.text = (string)const_json["awradtxt"][0][2] + aRewardClass.rifvalue + (string)const_json["awradtxt"][0][3];
				}else if ( aRewardClass.riftype == "LV" ){
					txt_task.text = (string)const_json["awradtxt"][3][1] + aRewardClass.rifvalue + (string)const_json["awradtxt"][3][2];
				}else if ( aRewardClass.riftype == "LianDL" ){
					txt_task.text = (string)const_json["awradtxt"][4][1] + aRewardClass.rifvalue + (string)const_json["awradtxt"][4][2];
				}else if ( aRewardClass.riftype == "ZD" ){
					txt_task.text = (string)const_json["awradtxt"][10][1] + aRewardClass.rifvalue + (string)const_json["awradtxt"][10][2];
				}else if ( aRewardClass.riftype == "ZDW" ){
					txt_task.text = (string)const_json["awradtxt"][11][1] + aRewardClass.rifvalue + (string)const_json["awradtxt"][10][2];
				}
				#endregion
				
				#region button
				// isLocked is true only for Doing rewards. mObject carries the index i, which
				// matches the item name and the gViewAwardList position.
				bool isLocked = false;
				if ( aRewardClass.state == "Doing" ){
					isLocked = true;
				}

				JSONNode aJSONClass = new JSONClass();
				aJSONClass["isLocked"].AsBool = isLocked;
				aJSONClass["mObject"].AsInt = i;
				
				// Only Done items get the claim action. Except for FBN, FBJ and LeiDL, their
				// progress is shown as rifvalue/rifvalue, so a counter past the target, such as 7
				// of 5, reads 5/5.
				if ( aRewardClass.state == "Done" ){
					if ( aRewardClass.riftype != "FBN" 
						&& aRewardClass.riftype != "FBJ" 
						&& aRewardClass.riftype != "LeiDL" )
					{
						txt_task_progress.text = string.Empty + aRewardClass.rifvalue + "/" + aRewardClass.rifvalue;
					}
					GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200176, aJSONClass.ToString() );
				}
				#endregion
				
				#region animation
				// Every UIPlayAnimation on the root of a Doing item is disabled, so these items
				// play no press animation.
				if ( aRewardClass.state == "Doing" ){
					UIPlayAnimation[] playArray = item.GetComponents<UIPlayAnimation>();
					for ( int i2=0;i2<playArray.Length;i2++ ){
						playArray[i2].enabled = false;
					}
				}
				#endregion
			}
			// Reposition lays out the children added above within the grid.
			UIGrid uigrid0 = grid.GetComponent<UIGrid>();
			uigrid0.Reposition();
		}
	}
	#endregion
	#region shop商场
	/// <summary>
	/// Builds the shop with six fixed entries. It returns without change when IsInUISecond reports
	/// the shop state.
	/// </summary>
	public void OnShowUISecond_Show()
	{
		if ( !this.IsInUISecond ( NordeTia.GameViewState.EGameViewStateShop ) ) {
			if ( this.General_ShowView_UISecond ( "Mt/2DUI/GameNGUI/Ui/cardui_shop" ) ) {
				int maxCount = 6;
				GameObject cGrid = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "listview/grid" );
				GameObject icon0 = null;
				GameObject icon1 = null;
				GameObject icon2 = null;
				GameObject icon3 = null;
				GameObject icon4 = null;
				GameObject icon5 = null;
				// Each entry is created from the same prefab, named with its index appended, and
				// all six icon children are looked up. The switch on the index turns on one icon
				// and sets the label and action code; for example, index 2 shows icon_power with
				// GLOBAL_BUY_TILI.
				for ( int i=0;i<maxCount;i++ ){
					GameObject item = GTools.AddNGUIChild ( cGrid, "Mt/2DUI/GameNGUI/ListItem/shop_item" );
					item.name = item.name + i;
					
					UILabel txt = GTools.GetComponentInChildByPath<UILabel> ( item, "txt", true );
					icon0 = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_diamon" );
					icon1 = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_backpack" );
					icon2 = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_cash" );	
					icon3 = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_chongzhi" );
					icon4 = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_friend" );
					icon5 = GTools.GetGameObjectInChildByPathSimple ( item, "icon/icon_power" );	
					
					switch ( i ){
					case 0:
						#region 钻石抽奖（花费―钻石）
						txt.text = (string)strings_global_json["GLOBAL_LABEL_DIAMOND_DRAW"];
						icon0.SetActive ( true );
						GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200183, null );
						#endregion
						break;
					case 1:
						#region 金钱抽奖（花费―金币）
						txt.text = (string)strings_global_json["GLOBAL_LABEL_FRIEND_DRAW"];
						icon2.SetActive ( true );
						GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200186, null );
						#endregion
						break;
					case 2:
						#region 购买体力（花费―钻石）
						txt.text = (string)strings_global_json["GLOBAL_BUY_TILI"];
						icon5.SetActive ( true );
						GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200192, null );
						#endregion
						break;
					case 3:
						#region 提升好友上限（花费―友情值）
						txt.text = (string)strings_global_json["GLOBAL_LABEL_FRIEND_UP_LIMTE"];
						icon4.SetActive ( true );
						GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200180, null );
						#endregion
						break;
					case 4:
						#region 购买背包扩充（花费―钻石）
						txt.text = (string)strings_global_json["GLOBAL_BUY_BAG"];
						icon1.SetActive ( true );
						GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200177, null );
						#endregion
						break;
					case 5:
						#region 充值获取钻石（花费―人民币）
						txt.text = (string)strings_global_json["GLOBAL_BUTTON_RECHARGE"];
						icon3.SetActive ( true );
						GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200189, null );
						#endregion
						break;
					default:
						break;
					}		
				}
				UIGrid uigrid0 = cGrid.GetComponent<UIGrid>();
				uigrid0.Reposition();
			}
		}
	}
	
	/// <summary>
	/// Shows my_score and hides my_vip under the current second view. ShowMallVIP does the reverse,
	/// so only one of the two is visible after either call.
	/// </summary>
	public void ShowMallScore(){
		GameObject score = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "my_score" );
		GameObject vip = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "my_vip" );
		score.SetActive ( true );
		vip.SetActive ( false );
	}
	
	public void ShowMallVIP(){
		GameObject score = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "my_score" );
		GameObject vip = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Second, "my_vip" );
		score.SetActive ( false );
		vip.SetActive ( true );
	}
	#endregion
	#endregion
	#endregion
	#region third view 
	/// <summary>
	/// Fills the mail view in the third layer. It sets a count label, then builds one row per mail
	/// from mailList with a read-state name, a type icon, shortened title and content, the time and
	/// two buttons.
	/// </summary>
	public void OnShowUISecond_Mail(){
		if ( this.General_ShowView_Thrid ( "Mt/2DUI/GameNGUI/Ui/ui_mail/ui_mail" ) ) {
			this.SetUILabel ( this.mUI_Thrid, "btn_close/txt", "GLOBAL_BUTTON_BACK" );
			this.SetUILabel ( this.mUI_Thrid, "lbl_mailcount", "GLOBAL_LABEL_MAIL" );
			GameObject close = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Thrid, "btn_close" );
			GTools.AddBtnAction ( close, EBtnType.BTN_TYPE_LOCAL, 200029, null );
			
			UILabel mailcounttxt = GTools.GetComponentInChildByPath<UILabel> ( this.mUI_Thrid, "mailcounttxt", true);
			// Shows mail_num over mail_up, e.g. 3/50.
			mailcounttxt.text = mailList["mail_num"].AsInt.ToString()+"/"+mailList["mail_up"].AsInt.ToString();
			
			// The loop takes mail_num as the number of entries in mail_list. When it is 0 or less,
			// no rows are built and the grid is left untouched.
			int lCount = mailList["mail_num"].AsInt;
			if ( lCount > 0 ) {
				GameObject cGrid = GTools.GetGameObjectInChildByPathSimple ( this.mUI_Thrid, "listview/uigrid" );
				for ( int i=0;i<lCount;i++ ){
					GameObject item = GTools.AddNGUIChild ( cGrid, "Mt/2DUI/GameNGUI/Ui/ui_mail/mail_record" );
					SetUILabel ( item, "btn_del/txt_del", "GLOBAL_BUTTON_DELETE" );
					SetUILabel ( item, "txt_lefttime", "GLOBAL_LABEL_REMAIN" );
					// Row names act as sort keys for the sorted grid below. Unread rows start with
					// 0, read rows with 1, and any other read value with 2 plus a grey background.
					// Indexes above 9 get an extra 9 after the state digit, e.g. unread i 3
					// becomes 03 and unread i 12 becomes 092, so they follow 00 to 09.
					if ( mailList["mail_list"][i]["mail_is_read"].AsInt == 0 ){
						if ( i > 9 ){
							item.name = "09" + (i - 10);
						}else{
							item.name = "0" + i.ToString();
						}
					}else if ( mailList["mail_list"][i]["mail_is_read"].AsInt == 1 ){
						if ( i > 9 ){
							item.name = "19" + (i - 10);
						}else{
							item.name = "1" + i.ToString();
						}
					}else{
						item.name = "2" + i.ToString();
						UISprite bg = GTools.GetComponentInChildByPath<UISprite> ( item, "bg", true );
						bg.color = new Color ( 0.75f, 0.75f, 0.75f );
					}	
					
					UISprite icon = GTools.GetComponentInChildByPath<UISprite> ( item, "icon", true );					
					// Mail types 2, 3 and 4 get reward sprites; type 1 and any other value use
					// ui_mail_icon.
					switch ( mailList["mail_list"][i]["mail_type"].AsInt )
					{
					case 1:
						icon.spriteName = "ui_mail_icon";
						break;
					case 2:
						icon.spriteName = "ui_reward_icon_cash";
						break;
					case 3:
						icon.spriteName = "ui_reward_icon_diamond";
						break;
					case 4:
						icon.spriteName = "ui_reward_icon_card";
						break;
					default:
						icon.spriteName = "ui_mail_icon";
						break;
					}
					
					UILabel titletxt = GTools.GetComponentInChildByPath<UILabel> ( item, "titletxt", true );
					// ToString returns the node's serialized form, so all quotes are removed and
					// escaped \r and \n sequences are turned back into line breaks. Text over 10
					// characters becomes its first 10 plus "...", so a 15-character title shows 10
					// characters and "...". An empty result falls back to GLOBAL_NONE_TITLE.
					string info = ( mailList["mail_list"][i]["title"].ToString().Replace("\"", string.Empty) );
					info = info.Replace("\\r", "\r").Replace("\\n", "\n");
					if ( !string.IsNullOrEmpty(info) ) {
						if ( info.Length > 10 ) {
							info = info.Substring(0, 10) + "...";
						}else {
							info = info.Substring(0, info.Length);
						}
					}else {
						info = (string)strings_global_json["GLOBAL_NONE_TITLE"];
					}
					titletxt.text = info;
					
					UILabel contenttxt = GTools.GetComponentInChildByPath<UILabel> ( item, "contenttxt", true );	
					// Applies the same cleanup, truncation and empty fallback as the title, using
					// GLOBAL_NONE_CONTENT.
					info = ( mailList["mail_list"][i]["desc"].ToString().Replace("\"", string.Empty) );
					info = info.Replace("\\r", "\r").Replace("\\n", "\n");
					if ( !string.IsNullOrEmpty(info) ) {
						if ( info.Length > 10 ) {
							info = info.Substring(0, 10) + "...";
						}else {
							info = info.Substring(0, info.Length);
						}
					}else {
						info = (string)strings_global_json["GLOBAL_NONE_CONTENT"];
					}
					contenttxt.text = info;
					
					UILabel daytxt = GTools.GetComponentInChildByPath<UILabel> ( item, "daytxt", true );	
					// The time is shown as stored, with only the quotes stripped.
					daytxt.text = ( mailList["mail_list"][i]["time"].ToString().Replace("\"", string.Empty) );
					
					// The row and its delete button each carry the full serialized mail node as
					// payload, under different action codes.
					GTools.AddBtnAction ( item, EBtnType.BTN_TYPE_LOCAL, 200258, mailList["mail_list"][i].ToString() );
					GameObject btn_del = GTools.GetGameObjectInChildByPathSimple ( item, "btn_del" );
					GTools.AddBtnAction ( btn_del, EBtnType.BTN_TYPE_LOCAL, 200259, mailList["mail_list"][i].ToString() );
				}
				UIGrid uigrid6 = cGrid.GetComponent<UIGrid>();
				// With sorted set, Reposition orders the rows by name, which is what the row names
				// above encode.
				uigrid6.sorted = true;
				uigrid6.Reposition();
			}
		}
	}
	#endregion
}
