/*
 * Fills NGUI panels for GameViewMt: a second-level list of sub-tasks for the current script entry,
 * a third-level month card list, a panel with fixed hero texts, and a third-level hero detail
 * card. Each method first calls General_ShowView_UISecond or General_ShowView_Thrid to load a
 * prefab by resource path, and fills it only when that call returns true. It then writes text from
 * strings_global_json, task_json, save_json, hero_json and const_json into children found by path.
 * Buttons get actions through GTools.AddBtnAction with an id and, where needed, a JSON parameter
 * string. The hero card reads shared fields such as iFriendHero, heroinfoindex, isEvolutionAfter
 * and bIsSellHeroInfo, so callers must set them first; the two bool flags are cleared here after
 * use.
 */
using UnityEngine;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour {
	
	/// <summary>
	/// Builds the sub-task rows for the entry at save_json user/script[0], choosing the normal,
	/// hard or activity table by gss. Each row shows pass state, remaining times, recommended power
	/// and energy cost. Rows past the player's reached sub-task are locked.
	/// </summary>
	public void OnShowUISencond_Fuben_Child(){
		ShowUIMain();
		// Activity mode swaps in a different prefab. Both normal and hard use this default.
		string UIFubenPath = "Mt/2DUI/GameNGUI/Ui/ui_fb/ui_subfb";
		if(gss == GameScriptState.EScriptActivity){
			UIFubenPath = "Mt/2DUI/GameNGUI/Ui/ui_fb/ui_subhdfb";
		}
		// Everything below runs only when General_ShowView_UISecond reports success.
		if(General_ShowView_UISecond(UIFubenPath)){
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
			                                          "title/txt_type",true).text
				= (string)strings_global_json["GLOBAL_LABEL_NORMAL"];
			
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
			                                          "ui_main_fuben_back_btn/Label",true).text
				= (string)strings_global_json["GLOBAL_BUTTON_BACK"];
			
			// The pass tip label is only written outside activity mode.
			if( gss != GameScriptState.EScriptActivity){
				GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
				                                          "ui_pass/txt_tip",true).text
					= (string)strings_global_json["GLOBAL_LABEL_PASS_REWARD"];
			}
			
			// iFubenProg is the index used into tasks, tasksj or activity and into the tasktimes
			// arrays, whichever mode is active.
			int iFubenProg = save_json["user"]["script"][0].AsInt;
			
			string taskDesc = string.Empty;
			string typeStr = string.Empty;
			string txtDesc = string.Empty;
			JSONNode tasks = null;
			// subcopygrade and subtaskgrade hold how far the player has got: the entry reached and
			// the sub-task reached inside it. Rows with an index above subtaskgrade are locked
			// further down.
			int subcopygrade = 0;
			int subtaskgrade = 0;
			// electric is the energy cost shown on every row: fixed per mode for normal and hard,
			// and read per row for activity.
			int electric = 0;
			
			// GobjPass can be null, so both branches that use it check first.
			GameObject GobjPass = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_pass");
			bool isLastTask = false;
			
			if(gss == GameScriptState.EScriptNormal){
				// Normal and hard record progress + 1 in separate fields, so each mode keeps its
				// own value.
				g_LastTaskSprite_PT = iFubenProg + 1;
				
				electric = 6;
				
				taskDesc = task_json["tasks"][iFubenProg]["des"];
				typeStr= "("+(string)strings_global_json["GLOBAL_LABEL_NORMAL"]+")";
				txtDesc = task_json["tasks"][iFubenProg]["txt"];
				tasks = task_json["tasks"][iFubenProg]["subtask"];
				
				// Normal mode reads taskscript[0]; hard mode reads taskscript[1]. Element [0] is
				// the entry and [1] is the sub-task.
				subtaskgrade = save_json["user"]["taskscript"][0][1].AsInt;
				subcopygrade = save_json["user"]["taskscript"][0][0].AsInt;
				
				int firstsecens = save_json["user"]["first_secens"][subcopygrade].AsInt;
				// The guide scenario starts only for the entry currently in progress, when no
				// sub-task is done and its first_secens flag is 0. Example: subcopygrade 2 looks
				// up guide_base["3"] and sets guide_scenario_copy_id to 2.
				if(iFubenProg == subcopygrade && subtaskgrade == 0 && firstsecens == 0){
					int copy_id_to_load = subcopygrade+1;
					// guide_base is keyed by a string holding the 1-based entry number.
					curr_guide_scenario_base = guide_scenario_json["guide_base"][(string)( ""+copy_id_to_load ) ];
					guide_scenario_copy_id = subcopygrade;
					guide_scenario_step = curr_guide_scenario_base["start_id"].AsInt;					
					mIsGuideScenario = true;
					General_ShowView_Guide_Fuben();
				}
				
				// The pass label gets a fixed text per mode: ":50" here and ":60" in hard mode.
				if(GobjPass != null)
				{
					UILabel pass = GTools.GetComponentInChildByPath<UILabel>
					    (GobjPass, "txt_name",true);					
					NGUITools.SetActive(GobjPass, true);
					pass.text = ":50";
				}
				
				// An entry before the one in progress counts as finished. Example: iFubenProg 1
				// with subcopygrade 3 sets isLastTask, and subtaskgrade becomes Count - 1. Every
				// row then shows as passed and none is locked.
				if(iFubenProg < subcopygrade)
				{
					isLastTask = true;
					subtaskgrade = task_json["tasks"][iFubenProg]["subtask"].Count - 1;
				}
			}
			else if(gss == GameScriptState.EScriptHard){
				g_LashTaskSprite_JY = iFubenProg + 1;
				electric = 12;
	
				taskDesc = task_json["tasksj"][iFubenProg]["des"];
				typeStr= "("+(string)strings_global_json["GLOBAL_LABEL_ELITE"]+")";
				txtDesc = task_json["tasksj"][iFubenProg]["txt"];
				tasks = task_json["tasksj"][iFubenProg]["subtask"];
				
				if(GobjPass != null)
				{
					UILabel pass = GTools.GetComponentInChildByPath<UILabel>
					    (GobjPass, "txt_name",true);
					
					NGUITools.SetActive(GobjPass, true);
					pass.text = ":60";
				}
				
				subtaskgrade = save_json["user"]["taskscript"][1][1].AsInt;
				subcopygrade = save_json["user"]["taskscript"][1][0].AsInt;
				
				if(iFubenProg < subcopygrade)
				{
					isLastTask = true;
					subtaskgrade = task_json["tasksj"][iFubenProg]["subtask"].Count - 1;
				}
			}
			else{
				// Activity mode sets no type label and no pass label. Its description text stays
				// empty.
				tasks = task_json["activity"][iFubenProg]["subtask"];
				taskDesc = task_json["activity"][iFubenProg]["des"];
				
				JSONNode jsonTaskTimes = save_json["user"]["tasktimes"]["activity"][iFubenProg];

				// subcopygrade is fixed at 4 here. Entries 0 to 3 open every sub-task. From 4 on,
				// subtaskgrade stays 0, so only row 0 is clickable.
				subcopygrade = 4;
				if(iFubenProg < subcopygrade)
				{
					subtaskgrade = task_json["activity"][iFubenProg]["subtask"].Count - 1;
				}
			}
			
			UILabel copyName = GTools.GetComponentInChildByPath<UILabel>
			    (mUI_Second, "title/txt_name", true);
			copyName.text = taskDesc;
			
			UILabel copytype = GTools.GetComponentInChildByPath<UILabel>
			    (mUI_Second, "title/txt_type", true);
			copytype.text = typeStr;
			
			// The description label is written only outside activity mode.
			if(gss != GameScriptState.EScriptActivity){
				UILabel desc = GTools.GetComponentInChildByPath<UILabel>
				    (mUI_Second, "desc/txt", true);
				desc.text = txtDesc;
			}
			
			GameObject QiuZi = GTools.GetGameObjectInChildByPathSimple
			    (mUI_Second, "listview/grid");
			
			// Every row is registered with this UICheckboxRoot, and ReSet is called once after the
			// loop.
			UICheckboxRoot check_root = QiuZi.GetComponent<UICheckboxRoot>();
			
			int begin = 0;
			
			// end starts at the last sub-task index. With an empty subtask list, end is -1 and no
			// row is built.
			int end = tasks.Count - 1;
			if (!gIsInGuide) {
				// Outside the guide, the first normal entry skips sub-task 0. Example: with 5
				// sub-tasks, rows 4 down to 1 are built.
				if (iFubenProg == 0 && (gss == GameScriptState.EScriptNormal)) {
					begin = 1;
				}
			} else {
				// In the guide, horizontal dragging is disabled through scale.x = 0. Only row
				// begin is built, and subtaskgrade is forced to 0, so that row is the one open
				// row.
				UIDraggablePanel dragger = 
				    GTools.GetComponentInChildByPath<UIDraggablePanel>(mUI_Second, 
				    "listview", true);
				dragger.scale.x = 0f;
				
				subtaskgrade = 0;
				
				end = begin;
			}
			
			// Rows are created from the highest index down to begin. Each instance name gets i
			// appended so rows can be told apart.
			for(int i = end; i >= begin; --i){
				GameObject item = GTools.AddNGUIChild( QiuZi, "Mt/2DUI/GameNGUI/Ui/ui_fb/ui_item_subfb");
				
				item.name = item.name + i;

				GTools.GetComponentInChildByPath<UILabel>(item,
				                                          "tl/txt_tip",true).text
					= (string)strings_global_json["GLOBAL_LABEL_TILI"];

				GTools.GetComponentInChildByPath<UILabel>(item,
				                                          "zdl/txt_tip_zdl",true).text
					= (string)strings_global_json["GLOBAL_LABEL_RECOMMEND_POWER"];
				
				GTools.GetComponentInChildByPath<UILabel>(item,
				                                          "times/txt_tip",true).text
					= (string)strings_global_json["GLOBAL_LABEL_LEFT_TIMES"];
				
				GameObject icon_bg = GTools.GetGameObjectInChildByPathSimple(item,
				                                                             "ui_bg");
				// The background sprite is set only for normal and hard. Activity keeps the
				// prefab's own sprite.
				if(gss == GameScriptState.EScriptNormal){
					GTools.SetGameObjectSprite(icon_bg, "ui_fuben_qizi");
				}
				else if(gss == GameScriptState.EScriptHard){
					GTools.SetGameObjectSprite(icon_bg, "ui_fuben_qizi2");
				}
				
				if(gss == GameScriptState.EScriptNormal || 
				   gss == GameScriptState.EScriptHard){
					GameObject pass_icon = GTools.GetGameObjectInChildByPathSimple(item, "icon_pass");
					// A row is passed if its index is below subtaskgrade or the whole entry is
					// finished. Passed rows get the pass icon and a dimmed, semi-transparent
					// background. The pass icon is never shown during the guide.
					if((i < subtaskgrade || isLastTask) && !gIsInGuide){
						pass_icon.SetActive(true);
						
						UISprite sprite = icon_bg.GetComponent<UISprite>();
						sprite.color = new Color(0.7f, 0.7f, 0.7f, 0.9f);
					}
					else{
						pass_icon.SetActive(false);
					}
					
					// Only the last sub-task of the list gets the boss icon, even when begin skips
					// earlier rows.
					if(i == (tasks.Count - 1)){
						GameObject icon_boss = GTools.GetGameObjectInChildByPathSimple(item,
						                                                               "icon_boss");
						icon_boss.SetActive(true);
					}
				}
				
				string iTaskDesc = (string)tasks[i]["des"];
				
				GameObject times = GTools.GetGameObjectInChildByPathSimple
				    (item, "times");
					
				// -1 means no count applies. Normal mode never reads tasktimes, so its times box
				// keeps the prefab's default state. Activity and hard read the remaining count per
				// sub-task.
				int iTasktimes = -1;
				if(gss == GameScriptState.EScriptActivity){
					iTasktimes = save_json["user"]["tasktimes"]["activity"][iFubenProg][i].AsInt;
				}else if(gss == GameScriptState.EScriptHard){
					iTasktimes = save_json["user"]["tasktimes"]["tasksj"][iFubenProg][i].AsInt;
				}
				
				if( iTasktimes >= 0){
					times.SetActive(true);
					UILabel txt_times = GTools.GetComponentInChildByPath<UILabel>
					    (times, "txt_num", true);
					txt_times.text = "" + iTasktimes;
				
				
					// When the remaining count is 0, both labels turn red, and the enter action
					// below is not added.
					if( iTasktimes==0 ){
						UILabel txt_tip = GTools.GetComponentInChildByPath<UILabel>(times, "txt_tip", true);
						txt_tip.color = Color.red;
						txt_times.color = Color.red;
					}
				}

				
				UILabel copyNameLabel = GTools.GetComponentInChildByPath<UILabel>
				    (item, "txt_name", true);
				
				copyNameLabel.text = iTaskDesc;
				
				// 战力 
				string zdl = (string)strings_global_json["GLOBAL_LABEL_RECOMMEND_POWER"];
				UILabel zdl_first = GTools.GetComponentInChildByPath< UILabel>(item,"zdl/txt_tip_zdl",true);
				zdl_first.text = zdl;
				// The recommended power comes from GetScriptPower for this sub-task, entry and
				// mode.
				int zdl_one = GetScriptPower(tasks[i],iFubenProg,i,gss);
				UILabel zdl_second = GTools.GetComponentInChildByPath< UILabel>(item,"zdl/txt_zdl",true);
				zdl_second.text = zdl_one.ToString();
				
				
				if(gss == GameScriptState.EScriptActivity){
					// Activity sub-tasks carry their own energy value, which overwrites electric
					// for this row.
					electric = tasks[i]["energy"].AsInt;
				}
				
				UILabel power_txt = GTools.GetComponentInChildByPath< UILabel>(item,"tl/txt_tip",true);
				power_txt.text =  (string)strings_global_json["GLOBAL_LABEL_TILI"];
				UILabel power_num = GTools.GetComponentInChildByPath< UILabel>(item,"tl/txt_num",true);
				power_num.text = electric.ToString();
				
				// Rows with 0 remaining times get no enter action. The action's parameter carries
				// the sub-task index under "script".
				if(iTasktimes != 0){
					JSONNode param = new JSONClass();
					param["script"].AsInt = i;
					
					GTools.AddBtnAction(item,
					                    EBtnType.BTN_TYPE_LOCAL, 
					                    (int)EBtnID.EBtnEnter_HeroInfo, 
					                    param.ToString());
				}
				
				// Rows beyond subtaskgrade lose their click and scale components and show the
				// ui_bg_not overlay. This happens even if an enter action was just added.
				if(i > subtaskgrade)
				{
					Object.DestroyObject(item.GetComponent<UIBtnAction>());
					Object.DestroyObject(item.GetComponent<UIButtonScale>());
					GameObject icon_bg_not = GTools.GetGameObjectInChildByPathSimple(item, "ui_bg_not");
					NGUITools.SetActive(icon_bg_not,true);
				}
				check_root.Add(item);
			}
			check_root.ReSet();
			
			GameObject GobjBack = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_main_fuben_back_btn");
			GTools.AddBtnAction(GobjBack,
			                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnExit_UI_Fuben);
			
			// gIsLastTask fires once: it is cleared before the FuBenLastPass state is added. It
			// fires only when the shown entry is already finished.
			if(gIsLastTask && isLastTask)
			{
				
				gIsLastTask = false;
				AddGameState(NordeTia.GameViewState.EGameViewState_FuBenLastPass);
				
			}
		}
	}
	/// <summary>
	/// Builds a check row for each month card found on the second-level view's current tab page.
	/// mUI_Second must already hold a tab_root whose page lists cards with a DataCache component.
	/// </summary>
	public void OnShowUIThird_MallMoonCard(){
		if(General_ShowView_Thrid("Mt/2DUI/GameNGUI/Ui/ui_mall/ui_mooncard_check")){
			GameObject GobjBack = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_back");
			GTools.AddBtnAction(GobjBack, 
			                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnReturn_UI_MallMoonCard);
			
			UITabRoot tab_root = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second, "tab_root", true);
			
			GameObject moonCards = GTools.GetGameObjectInChildByPathSimple(tab_root.GetCurPage().content,
			                                                               "listview/grid");
			
			GameObject TjGrid = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "listview/grid");
			UICheckboxRoot check_root = TjGrid.GetComponent<UICheckboxRoot>();
			
			foreach(Transform trans in moonCards.transform){
				
				DataCache data =trans.GetComponent<DataCache>();
				// Each source row's DataCache.data is cast to MallItemMoonCard. Its mibd field
				// supplies the name, icon, price, VIP need and description.
				NordeTia.MallItemMoonCard moonCard = data.data as NordeTia.MallItemMoonCard;
				
				GameObject WqItem = GTools.AddNGUIChild(TjGrid, 
				                                        "Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_mooncard_check");
				
				// Rows are named by card id.
				WqItem.name = "" + moonCard.id;
				
				string name_moonCard = moonCard.mibd.name;
				UILabel name_moonCard_label 
				   = GTools.GetComponentInChildByPath<UILabel>(WqItem, "txt_name", true);
				name_moonCard_label.text = name_moonCard;
				
				int vip_moonCard = moonCard.mibd.vip_need;
				GameObject vip = GTools.GetGameObjectInChildByPathSimple
				    (WqItem, "mallitem_mooncard/vip");
				// The VIP badge shows only when vip_need is above 0.
				if( vip_moonCard > 0 ){
					vip.SetActive(true);
					UILabel vip_label = GTools.GetComponentInChildByPath<UILabel>
					    (vip, "txt_num", true);
					vip_label.text = "" + vip_moonCard;
				}
				else{
					vip.SetActive(false);
				}
				
				string icon_moonCard = moonCard.mibd.ename;
				UISprite icon_sprite = GTools.GetComponentInChildByPath<UISprite>
				    (WqItem, "mallitem_mooncard/icon", true);
				icon_sprite.spriteName = icon_moonCard;
				
				int timeleft = moonCard.dayLeft;
				GameObject timeleft_box = GTools.GetGameObjectInChildByPathSimple
					(WqItem, "mallitem_mooncard/time_left");
				
				// A dayLeft of 0 or more shows the remaining-days box. A negative value hides it.
				if( timeleft >= 0 ){
					timeleft_box.SetActive(true);
					UILabel timeleft_txt = GTools.GetComponentInChildByPath<UILabel>
						(WqItem, "mallitem_mooncard/time_left/txt_num", true);
					timeleft_txt.text = "" + timeleft;
				}
				else{
					timeleft_box.SetActive(false);
				}
				
				int price_moonCard = moonCard.mibd.price_diamond;
				UILabel price_moonCard_label 
					= GTools.GetComponentInChildByPath<UILabel>(WqItem,
				                  		"mallitem_mooncard/price/txt_num", true);
				price_moonCard_label.text = "" + price_moonCard;
				
				string desc_moonCard = moonCard.mibd.desc_info;
				UILabel desc_moonCard_label = GTools.GetComponentInChildByPath<UILabel>
				    (WqItem, "txt_desc", true);
				desc_moonCard_label.text = desc_moonCard; 
				
				GameObject button_buy = GTools.GetGameObjectInChildByPathSimple(WqItem, "btn_buy");
				
				// The buy button's parameter JSON carries the card id, its diamond price and its
				// VIP need for the EBtnBuy_UI_MoonCard handler.
				JSONNode param_item = new JSONClass();
				
				param_item["id"].AsInt = moonCard.id;
				param_item["diamond"].AsInt = moonCard.mibd.price_diamond;
				param_item["vipneed"].AsInt = moonCard.mibd.vip_need;
				
				GTools.AddBtnAction(button_buy,
				                    EBtnType.BTN_TYPE_LOCAL, 
				                    (int)EBtnID.EBtnBuy_UI_MoonCard, 
				                    param_item.ToString());
				
				check_root.Add(WqItem);
			}
			
			check_root.ReSet();
		}
	}

	/// <summary>
	/// Shows a third-level panel with a back button and two fixed texts from strings_global_json.
	/// It reads no hero data.
	/// </summary>
	public void OnShowUIThird_CaiLiaoHaveNotHeroInfo() {
		if(General_ShowView_Thrid("Mt/2DUI/GameNGUI/Ui/cardui_cailiaohavenot")){
			SetUILabel(mUI_Thrid, "btn_statehero_back/Label",
			           "GLOBAL_BUTTON_BACK");
			
			UnityEngine.GameObject btn_statehero_back = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_statehero_back");
			// The back button's id is the BTN_EvolveCaiLiao state value, with no parameter.
			GTools.AddBtnAction(btn_statehero_back, EBtnType.BTN_TYPE_LOCAL, 
			        (int)NordeTia.GameViewState.BTN_EvolveCaiLiao, null);
			
			UILabel ui_Lebel = GTools.GetComponentInChildByPath<UILabel>
				(mUI_Thrid, "hero_name", true);
			UILabel ui_Lebel_Info = GTools.GetComponentInChildByPath<UILabel>
				(mUI_Thrid, "txt", true);
			
			ui_Lebel.text = (string)strings_global_json["GLOBAL_LABEL_HERO_DETAIL"];
			ui_Lebel_Info.text = (string)strings_global_json["GLOBAL_NONE_THIS_HERO"];
		}
	}

	/// <summary>
	/// Shows the hero detail card. Data comes from one of several sources chosen by iFriendHero,
	/// with heroinfoindex as the index. The card's stats, name and max level are computed by
	/// CardData from the collected values.
	/// </summary>
	public void OnShowUIThird_HeroInfo()
	{		
		string UIFubenPath = "Mt/2DUI/GameNGUI/Ui/cardui_hero";
		if(General_ShowView_Thrid(UIFubenPath)){
			
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "btn_statehero_back/Label",true).text
				= (string)strings_global_json["GLOBAL_BUTTON_BACK"];
			
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "hero_job/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_JOB"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "hero_level/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "hero_life/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_HP"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "hero_attack/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_ATTACK_POWER"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "hero_leadership/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
			
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "evolution/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_UPGRADE_YON"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "getway/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_GET_WAY"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "jineng",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "skill_common/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_NORMAL_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "skill_active/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_INITATIVE_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "skill_passivity/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_PASSIVITY_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "skill_team/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "skill_step/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_TURN"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "skill_level/name",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "btn_hero_drop/Label",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_FUBEN_LIST"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
			                                          "btn_hero_protected/Label",true).text
				= (string)strings_global_json["GLOBAL_LABEL_HERO_CARD_PROTECT"];
			// The back button's target is chosen in this order: evolution result, hero list, shop,
			// sell flag, material view, then recruit. isEvolutionAfter and bIsSellHeroInfo are
			// each cleared once used, so they affect only one showing.
			if(isEvolutionAfter)
			{
				isEvolutionAfter = false;
				
				GameObject GobjBack = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_statehero_back");
				GTools.AddBtnAction(GobjBack, 
				                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnExit_UI_EvolutionSuccess);
			}
			else if(IsInUISecond(NordeTia.GameViewState.EGameViewStateHeroList))
			{
				GameObject GobjBack = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_statehero_back");
				GTools.AddBtnAction(GobjBack, 
				                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnExit_UI_HeroInfo);
			}
			else if(IsInUISecond(NordeTia.GameViewState.EGameViewStateShop)){
				// Coming from the shop, the take-card result object is hidden first.
				GGobjMallTakeCardResult.SetActive(false);
				
				GameObject GobjBack = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_statehero_back");
				GTools.AddBtnAction(GobjBack, 
				                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnExit_UI_TakeCard);
			}
			else
			{
				GameObject GobjBack = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_statehero_back");
				if(bIsSellHeroInfo){
					GTools.AddBtnAction(GobjBack, 
					                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnEnter_UI_SellHero);
					bIsSellHeroInfo = false;
				}
				else if(IsInUISecond(NordeTia.GameViewState.BTN_EvolveCaiLiao)){
					GTools.AddBtnAction(GobjBack, 
					                    EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.GameViewState.BTN_EvolveCaiLiao);
				}
				else {
					GTools.AddBtnAction(GobjBack, 
					                    EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.EBtnExit_UI_RecuritHero);
				}
			}
			
			JSONNode heroInfoJson = null;
			int uLevel = 0;
			int uSubLevel = 0;
			int heroid = 0;
			int MaxLevel = 0;
			int startHeroId = heroid;
			
			int nStar = 0;
			
			int into_battle = 0;
			int skilllevel = 1 ;
			
			// The protect button starts hidden. Only the own-card source (iFriendHero 0) shows it,
			// unless bIsHideProtected is set.
			GameObject ssot = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"btn_hero_protected");
			NGUITools.SetActive(ssot,false);
			
			if(iFriendHero == 0)
			{
				
				// v2_cardlist_json is keyed by the card index as a string.
				CardData cardData = new CardData(v2_cardlist_json[""+(heroinfoindex)]);
				heroid = cardData.cardid;
				heroInfoJson = hero_json["heros"][cardData.cardid];
				uLevel = cardData.cardlevel;
				uSubLevel = cardData.cardsublevel;
				
				into_battle = cardData.cardteamskill;
				skilllevel = cardData.cardskilllevel;
				
				NGUITools.SetActive(ssot,true);
				int s = cardData.cardprotected;
				// isprotected keeps the card's protection value. Only values 0 and 1 change the
				// button text (infotext 39 or 40) and the lock icon; any other value leaves both
				// as they were.
				isprotected = s;
				GameObject lockheroitem = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"hero_3ditem/heroitem/locking");

				UILabel lockbtn = GTools.GetComponentInChildByPath<UILabel>
				    (mUI_Thrid, "btn_hero_protected/Label", true);
				if(s == 0)
				{
					lockbtn.text = (string)const_json["infotext"][39];
					NGUITools.SetActive(lockheroitem,false);
				}
				else if(s == 1)
				{
					lockbtn.text = (string)const_json["infotext"][40];
					NGUITools.SetActive(lockheroitem,true);
				}
				
				// 保护英雄按钮
				JSONNode param = new JSONClass();
				param.Add("ID", ""+userID);
				param.Add("ucardid", ""+(heroinfoindex));
				// The protect button sends server action 37 with the user ID and the card index.
				GTools.AddBtnAction(ssot, EBtnType.BTN_TYPE_SERVER, 37,param.ToString());
				if (bIsHideProtected) {
					NGUITools.SetActive(ssot,false);
				}
			}
			else if(iFriendHero == 1)
			{
				// iFriendHero 1 reads the parallel gHero lists, all at the same heroinfoindex.
				heroid = (int)gHeroIfList[heroinfoindex];
				heroInfoJson = hero_json["heros"][(int)gHeroIfList[heroinfoindex]];
				uLevel = (int)gHeroLevelList[heroinfoindex];
				uSubLevel = (int)gHeroSubLevelList[heroinfoindex];
				into_battle = (int)gHeroTeamSkillList[heroinfoindex];
				
				skilllevel = (int)gHeroSkillList[heroinfoindex];
			}
			else if(iFriendHero == 2)
			{
				// Friend entries store a D array: [1] hero id, [2] level, [3] sub level, [4] skill
				// level, [5] team skill. Source 5 reads the same layout.
				heroid = gMyFriendJson[heroinfoindex]["D"][1].AsInt;
				heroInfoJson = hero_json["heros"][gMyFriendJson[heroinfoindex]["D"][1].AsInt];
				uLevel = gMyFriendJson[heroinfoindex]["D"][2].AsInt;
				uSubLevel = gMyFriendJson[heroinfoindex]["D"][3].AsInt;//star
				into_battle = gMyFriendJson[heroinfoindex]["D"][5].AsInt;
				skilllevel = gMyFriendJson[heroinfoindex]["D"][4].AsInt;
			}
			else if(iFriendHero == 3)
			{
				CardData cardData = new CardData(v2_cardlist_json[""+(int_grovoluteheroid)]);
				// Stats are read from the clone. The protection flag is read from the original
				// card.
				CardData showCardData = cardData.Clone();
				
				heroid = showCardData.cardid;
				heroInfoJson = hero_json["heros"][heroid];
				uLevel = showCardData.cardlevel;
				uSubLevel = showCardData.cardsublevel;
				MaxLevel = showCardData.cardmaxlevel;
				nStar = showCardData.nstar;
				
				into_battle = showCardData.cardteamskill;
				skilllevel = showCardData.cardskilllevel;
				
				int s = cardData.cardprotected;
				GameObject lockheroitem = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"hero_3ditem/heroitem/locking");
				
				if(s == 0)
				{
					NGUITools.SetActive(lockheroitem,false);
				}
				else if(s == 1)
				{
					NGUITools.SetActive(lockheroitem,true);
				}
			}
			else if( iFriendHero == 4 ){
				// iFriendHero 4 builds a fresh hero from hero_json alone, using star and team
				// skill from its definition.
				heroid = gItemHeroId;
				
				heroInfoJson = hero_json["heros"][heroid];
				
				string heroname = heroInfoJson["heroname"];
				nStar = heroInfoJson["heroattr"][1].AsInt;
				into_battle = heroInfoJson["skills"][3].AsInt;
				
				// Starting level depends on the name and star. Example: a name containing "+" with
				// nStar 5 gives level 75. Any other name or star count gives level 1.
				if(heroname.Contains("+")){
					if(nStar==5){
						uLevel = 75;
					}
					else{
						uLevel = 1;
					}
				}
				else{
					uLevel = 1;
				}
				uSubLevel = 0;
				
				if(startHeroId == heroid){
					skilllevel = skill_list_json[heroinfoindex].AsInt;
				}
			}
			else if(iFriendHero == 5)
			{
				heroid = gMyAddFriendJson[heroinfoindex]["D"][1].AsInt;
				heroInfoJson = hero_json["heros"][gMyAddFriendJson[heroinfoindex]["D"][1].AsInt];
				uLevel = gMyAddFriendJson[heroinfoindex]["D"][2].AsInt;
				uSubLevel = gMyAddFriendJson[heroinfoindex]["D"][3].AsInt;//star
				into_battle = gMyAddFriendJson[heroinfoindex]["D"][5].AsInt;
				skilllevel = gMyAddFriendJson[heroinfoindex]["D"][4].AsInt;
			}
			else
			{
				// Any other iFriendHero value reads an award result list, with levels from
				// gLevelCards.
				heroid = heroawardresult_json[heroinfoindex].AsInt;
				heroInfoJson = hero_json["heros"][heroid];
				uLevel = gLevelCards[heroinfoindex];
				uSubLevel = 0;
				
				into_battle = heroInfoJson["skills"][3].AsInt;
			}
			
			// A seven-element string array in the order id, level, 0, sub level, skill level, team
			// skill, "0" is given to CardData. The name, max level, blood, attack and leader
			// values all come from it.
			JSONNode fake_heroinformation_json = JSONNode.Parse("[]");
			fake_heroinformation_json.Add("" + heroid);
			fake_heroinformation_json.Add("" + uLevel);
			fake_heroinformation_json.Add("" + 0);
			fake_heroinformation_json.Add("" + uSubLevel);
			fake_heroinformation_json.Add("" + skilllevel);
			fake_heroinformation_json.Add("" + into_battle);
			fake_heroinformation_json.Add("0");
			
			CardData cd = new CardData(fake_heroinformation_json);
			GameObject btn_hero_drop = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_hero_drop");
			
			if(btn_hero_drop != null)
			{
				// The drop button is hidden unless heroid is in the fixed id list below.
				NGUITools.SetActive(btn_hero_drop,false);
				
				int[] artifactHeroId = new int[]{
					93,95,97,99,
					101,103,105,107,
					109,111,113,115,
					117,119,121,123,
					125,127,129,131,
					133,135,137,139,
					141,143,145,147,
					149,151,153,155,
					
					157,159,161,163,
					165,167,169,171,
					173,175,177,179,
					181,183,185,187,
					189,191,193,195,
					
                196,197,198,199,200,
					201,202,203,204,205,
					206,207,208,209,210,211
				};
				
				// A linear search stops at the first match and adds BtnEnter_HeroList with hero_id
				// as the parameter.
				for(int i=0;i<artifactHeroId.Length;i++){
					if(heroid == artifactHeroId[i]){
						NGUITools.SetActive(btn_hero_drop,true);
						
						JSONNode param = new JSONClass();
						param["hero_id"].AsInt = heroid;
						
						GTools.AddBtnAction(btn_hero_drop, EBtnType.BTN_TYPE_LOCAL, (int)EBtnID.BtnEnter_HeroList, param.ToString());
						break;
					}
				}
			}
			
			UILabel lHeadnameinfo = GTools.GetComponentInChildByPath<UILabel>
			    (mUI_Thrid, "hero_name", true);
			if(lHeadnameinfo!=null)
			{
				lHeadnameinfo.text =  cd.cardname;
			}
			
			UILabel lHeadlevelinfo = (UILabel)GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "hero_level/value", true);
			
			if(lHeadlevelinfo!=null)
			{
				// Both branches show the text as level/max level from CardData.
				if(iFriendHero == 3)
				{
					lHeadlevelinfo.text = ""+ uLevel + "/" +cd.cardmaxlevel;
				}
				else
				{
					lHeadlevelinfo.text = "" + (uLevel) + "/" + cd.cardmaxlevel;
				}
			}
			
			// HP and attack come from the CardData built above, not straight from hero_json.
			int hpnum = cd.blood;
			int atknum = cd.attack;

			UILabel lHeadatkinfo = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "hero_attack/value", true);
			if(lHeadatkinfo != null)
			{
				lHeadatkinfo.text = "" + (atknum);
			}
			UILabel lHeadHPinfo = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "hero_life/value", true);
			if(lHeadHPinfo!=null)
			{
				lHeadHPinfo.text = "" + (hpnum);
			}
			UILabel lLeaderinfo = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "hero_leadership/value", true);
			if(lLeaderinfo!=null)
			{
				int leaderNum = 0;
				if(iFriendHero == 3)
				{
					leaderNum = cd.cardleader;
				}
				else
				{
					leaderNum = cd.cardleader;
				}
				lLeaderinfo.text = "" + leaderNum;
			}
			
			GameObject GobjHero_2D = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"hero_3ditem");
			
			GameObject GobjHero_3D = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid,"hero_3ditem/heroitem");
			NGUISetHeroCard(heroid, GobjHero_3D, "3DUIThrid", false);
			
			// There are four skill slots. The first three use hero_json skills[0..2]. The team
			// slot uses into_battle.
			string[] id = new string[]{"skill_common", "skill_active", "skill_passivity", "skill_team"};
			for (int i=0; i<4; i++)
			{
				
				UILabel skill_namec = GTools.GetComponentInChildByPath< UILabel>
				    (mUI_Thrid, id[i] + "/value", true);
				if (i!=3)
				{
					skill_namec.text = (string)mSkills[heroInfoJson["skills"][i].AsInt][0];
				}
				else
				{
					// A negative team skill is clamped to 0 before it is used as an index.
					if (into_battle < 0)
						into_battle = 0;
					// The color entry cycles every five ids. Example: into_battle 7 uses
					// skillcolors[2]. The name is wrapped in NGUI color markup closed by [-].
					string rolestr = (string)const_json["skillcolors"][into_battle % 5];
					skill_namec.text = "["+rolestr+"]"+ (string)mSkills[into_battle][0]  + "[-]";
					
				}
				UILabel skill_desc = GTools.GetComponentInChildByPath< UILabel>
				    (mUI_Thrid, id[i] + "/desc", true);
				if (i!=3)
				{
					// mSkills entries hold the name at [0] and the description at [1].
					skill_desc.text = (string)mSkills[heroInfoJson["skills"][i].AsInt][1];
				}
				else
				{
					skill_desc.text = (string)mSkills[into_battle][1];
				}
			}
			
			
			UILabel skill_steplabel = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "skill_step/value", true);
			
			if(skill_steplabel!=null)
			{
				// The step is shown one-based. Example: battlestep [2, 4] shows "3/4".
				skill_steplabel.text = "" + (heroInfoJson["battlestep"][0].AsInt + 1) + "/" + heroInfoJson["battlestep"][1].AsInt;
			}
			
			UILabel playerLabel = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "skill_level/value", true);
			if(playerLabel!=null)
			{
				// Skill level is shown out of a fixed 6.
				playerLabel.text = "" + (int)skilllevel+"/6";
			}
			
			UILabel descriptionLabel = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "hero_introduce/value", true);
			
			if(descriptionLabel != null)
			{
				descriptionLabel.text = "" + (string)heroInfoJson["des"];
			}
			
			UILabel jobLabel = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "hero_job/value", true);
			if(jobLabel!=null)
			{
		
				// The job name is const_json pname indexed by heroattr[0].
				jobLabel.text = "" + (string)const_json["pname"][heroInfoJson["heroattr"][0].AsInt];
			}

			UILabel getwayLabel = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "getway/value", true);
			if(getwayLabel!=null)
			{
				getwayLabel.text = "" + (string)heroInfoJson["desofget"];
			}
			
			UILabel evolutionLabel = GTools.GetComponentInChildByPath< UILabel>
			    (mUI_Thrid, "evolution/value", true);
			if(evolutionLabel!=null)
			{
				// quality[2] equal to -99 selects infotext 11. Any other value selects infotext
				// 10.
				if(heroInfoJson["quality"][2].AsInt==-99)
				{
					evolutionLabel.text = (string)const_json["infotext"][11];
				}
				else
				{
					evolutionLabel.text = (string)const_json["infotext"][10];
				}
			}
		}
	}
}
