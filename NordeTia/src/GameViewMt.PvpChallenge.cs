/*
 * Builds and refreshes the PvP screen from one server JSON response. Response_Pvp_Challenge reuses
 * the second-layer view when it already holds the PvP prefab, and otherwise loads it and sets its
 * static localized labels. It then refreshes the shared header (win streak and challenge count)
 * and attaches the tab, buy and close buttons. Next it fills either the challenge panel (reward
 * tiers, the player's own rank card and the opponent list) or the revenge panel (battle history
 * plus a detail card for the first entry), depending on "type". Buttons carry JSON string payloads
 * to GameViewState actions. FunTimeEnd is the countdown callback that re-enables the gift button.
 */
using UnityEngine;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{

	/// <summary>
	/// Handles a PvP response; "type" 1 renders the challenge tab and 2 the revenge tab, while any
	/// other value only refreshes the header and buttons and leaves both panels as they were.
	/// </summary>
	public void Response_Pvp_Challenge(JSONNode data)
	{
		// The prefab load and label setup run only when no second view exists or it is a different
		// one. The compared name is the prefab name with the "(Clone)" suffix Unity appends to
		// instantiated copies, so switching tabs on an open screen skips the reload and only
		// refreshes the data.
		if(
		  mUI_Second==null||
		  mUI_Second.name!="cardui_pvp(Clone)")
		{

			// Every lookup below goes through mUI_Second, so this call must leave it pointing at
			// the new PvP view.
			General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/ui_pvp/cardui_pvp");
			
			
			SetUILabel(mUI_Second,"cardui_cancel/Label","GLOBAL_BUTTON_BACK");

			SetUILabel(mUI_Second,"tab_challenge/Label","GLOBAL_BUTTON_CHALLENGE_VERTICAL");

			SetUILabel(mUI_Second,"tab_revenge/Label","GLOBAL_BUTTON_REVENGE_VERTICAL");

			SetUILabel(mUI_Second,"challengepanel/cardui_getgift/Label","GLOBAL_BUTTON_GET");

			SetUILabel(mUI_Second,"revengepanel/info/cardui_finght/Label","GLOBAL_BUTTON_REVENGE");

			SetUILabel(mUI_Second,"ui_title","GLOBAL_LABEL_RANKING_LIST");

			SetUILabel(mUI_Second,"txt_win_tip","GLOBAL_LABEL_CONTINUE_WIN_TIMES");

			SetUILabel(mUI_Second,"txt_num_tip","GLOBAL_LABEL_CHALLENGE_TIMES");

			SetUILabel(mUI_Second,"challengepanel/info/txt_tip","GLOBAL_LABEL_REWARD_INFO");

			SetUILabel(mUI_Second,"revengepanel/txt_tip","GLOBAL_LABEL_NONE_CHALLENGE_INFO");

			SetUILabel(mUI_Second,"revengepanel/txt_nulltip","GLOBAL_LABEL_NONE_OPPONENT_INFO");
		
		}


	
	
		// All header values default to 0 through AsInt when a key is missing from the response.
		int type=data["type"].AsInt;
		int win_num=data["win_num"].AsInt;
		int coupon=data["coupon"].AsInt;
		int cur_coupon=data["cur_coupon"].AsInt;
		int bonus=data["diamond"].AsInt;

		//切换事件处理
		GameObject tagChallenge=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"tab_challenge");
		GameObject tagRevenge=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"tab_revenge");
		UISprite tagChallenge_bg=GTools.GetComponentInChildByPath<UISprite>(tagChallenge,"Background",true);
		UISprite tagRevenge_bg=GTools.GetComponentInChildByPath<UISprite>(tagRevenge,"Background",true);
		
	
		//设置自己的胜利场
		UILabel ui_title=GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"ui_title",true);
		UILabel ui_win_tip=GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"txt_win_tip",true);
		ui_win_tip.text=strings_global_json["GLOBAL_LABEL_CONTINUE_WIN_TIMES"];
		UILabel ui_txt_win=GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"txt_win",true);			
		ui_txt_win.text=string.Empty+win_num;
		
		UILabel ui_txt_num_tip=GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"txt_num_tip",true);			
		ui_txt_num_tip.text=strings_global_json["GLOBAL_LABEL_CHALLENGE_TIMES"];
		
		UILabel ui_txt_num=GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"txt_num",true);	
		// Shows remaining over total challenges, e.g. cur_coupon 3 and coupon 5 display as "3/5".
		ui_txt_num.text=cur_coupon+"/"+coupon;
		
		//切换事件
		GTools.AddBtnAction(tagChallenge,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp);
		GTools.AddBtnAction(tagRevenge,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp_Revenge);

		GameObject challengepanel=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"challengepanel");
		GameObject revengepanel=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"revengepanel");

		// Buy-count payload: both coupon values are serialized to a JSON string and handed to the
		// BTN_Pvp_BuyNum action.
		JSONNode jsonData=new JSONClass();
		jsonData["coupon"].AsInt=coupon;
		jsonData["cur_coupon"].AsInt=cur_coupon;
		
		GameObject cardui_buynum=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"cardui_buynum");
		GTools.AddBtnAction(cardui_buynum,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp_BuyNum,jsonData.ToString());
		
		GameObject cardui_close=GTools.GetGameObjectInChildByPathSimple(mUI_Second,"cardui_cancel");
		GTools.AddBtnAction(cardui_close,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_MenuHome);


		//挑战界面
		if(type==1)
		{
			//设置奖励预览
			UIGrid ui_reward_one=GTools.GetComponentInChildByPath<UIGrid>(challengepanel,"info/txt_one",true);
			// The six reward grids match the six rank tiers labelled further down, from champion
			// to 501~1000.
			UIGrid ui_reward_two=GTools.GetComponentInChildByPath<UIGrid>(challengepanel,"info/txt_two",true);
			UIGrid ui_reward_three=GTools.GetComponentInChildByPath<UIGrid>(challengepanel,"info/txt_three",true);
			UIGrid ui_reward_for=GTools.GetComponentInChildByPath<UIGrid>(challengepanel,"info/txt_for",true);
			UIGrid ui_reward_fir=GTools.GetComponentInChildByPath<UIGrid>(challengepanel,"info/txt_fir",true);
			UIGrid ui_reward_six=GTools.GetComponentInChildByPath<UIGrid>(challengepanel,"info/txt_six",true);
			// Child counts are taken before deleting because each DestroyImmediate removes the
			// object at once, shifting the next child to index 0.
			int count_one=ui_reward_one.transform.GetChildCount();
			int count_two=ui_reward_two.transform.GetChildCount();
			int count_three=ui_reward_three.transform.GetChildCount();
			int count_for=ui_reward_for.transform.GetChildCount();
			int count_fir=ui_reward_fir.transform.GetChildCount();
			int count_six=ui_reward_six.transform.GetChildCount();
			
			// Each loop always destroys GetChild(0) exactly count times; re-reading the live child
			// count in the condition would stop halfway as the list shrinks.
			for(int i=0;i<count_one;i++)
			{
				GameObject.DestroyImmediate(ui_reward_one.transform.GetChild(0).gameObject);
			}
			
			for(int i=0;i<count_two;i++)
			{
				GameObject.DestroyImmediate(ui_reward_two.transform.GetChild(0).gameObject);
			}
			
			for(int i=0;i<count_three;i++)
			{
				GameObject.DestroyImmediate(ui_reward_three.transform.GetChild(0).gameObject);
			}
			
			for(int i=0;i<count_for;i++)
			{
				GameObject.DestroyImmediate(ui_reward_for.transform.GetChild(0).gameObject);
			}

			for(int i=0;i<count_fir;i++)
			{
				GameObject.DestroyImmediate(ui_reward_fir.transform.GetChild(0).gameObject);
			}
			for(int i=0;i<count_six;i++)
			{
				GameObject.DestroyImmediate(ui_reward_six.transform.GetChild(0).gameObject);
			}
			
			
			// Reward previews are filled only when tier 1 data exists; tiers 2 to 6 are then read
			// and passed on without their own checks. Each tier's data goes with the grid emptied
			// above for it.
			if(GameResources.GetPvpBaseData(1)!=null)
			{
				PvpBaseData obj1=GameResources.GetPvpBaseData(1);
				PvpBaseData obj2=GameResources.GetPvpBaseData(2);
				PvpBaseData obj3=GameResources.GetPvpBaseData(3);
				PvpBaseData obj4=GameResources.GetPvpBaseData(4);
				PvpBaseData obj5=GameResources.GetPvpBaseData(5);
				PvpBaseData obj6=GameResources.GetPvpBaseData(6);
				
				
				GetPvpGift(obj1,ui_reward_one.gameObject);
				GetPvpGift(obj2,ui_reward_two.gameObject);
				GetPvpGift(obj3,ui_reward_three.gameObject);
				GetPvpGift(obj4,ui_reward_for.gameObject);
				GetPvpGift(obj5,ui_reward_fir.gameObject);
				GetPvpGift(obj6,ui_reward_six.gameObject);
			}

			//设置自己的排名
			
			UILabel ui_txt_one_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"info/txt_one_tip",true);
			UILabel ui_txt_two_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"info/txt_two_tip",true);
			UILabel ui_txt_three_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"info/txt_three_tip",true);
			UILabel ui_txt_for_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"info/txt_for_tip",true);
			UILabel ui_txt_fir_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"info/txt_fir_tip",true);
			UILabel ui_txt_six_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"info/txt_six_tip",true);
			// Tier boundaries shown here match the rank ranges tested further down (1, 2–10,
			// 11–30, 31–100, 101–500, 501–1000), where the player's tier label is turned red.
			ui_txt_one_tip.text=strings_global_json["GLOBAL_LABEL_CHAMPION"];
			ui_txt_two_tip.text="2~10";
			ui_txt_three_tip.text="11~30";
			ui_txt_for_tip.text="31~100";
			ui_txt_fir_tip.text="101~500";
			ui_txt_six_tip.text="501~1000";
			challengepanel.SetActive(true);
			revengepanel.SetActive(false);
			
			// The selected tab gets the highlighted sprite and the other the plain background.
			tagChallenge_bg.spriteName="ui_qiandao_lingqu1";
			tagRevenge_bg.spriteName="ui_qiandao_lingqubg";
			gkUtility.ActiveBoxCollider(tagChallenge,false);
			gkUtility.ActiveBoxCollider(tagRevenge,true);
			ui_title.text=strings_global_json["GLOBAL_LABEL_RANKING_LIST"];
			
			int gift_id=data["gift_id"].AsInt;
			int time=data["time"].AsInt;
			
			GameObject cardui_getgift=GTools.GetGameObjectInChildByPathSimple(challengepanel,"cardui_getgift");
			UITimeText ui_time_txt=GTools.GetComponentInChildByPath<UITimeText>(cardui_getgift,"Label",true);
			UISprite ui_bg=GTools.GetComponentInChildByPath<UISprite>(cardui_getgift,"Background",true);
			
			GameObject obj_btnLabel=GTools.GetGameObjectInChildByPathSimple(cardui_getgift,"Label");
			
			// A nonzero time means the reward is not yet available: the button is greyed, its
			// collider disabled, and its label becomes a countdown starting at time and
			// decreasing. FunTimeEnd is registered to re-enable it when the countdown ends.
			if(time!=0)
			{
				gkUtility.ActiveBoxCollider(cardui_getgift,false);
				
				ui_bg.spriteName="ui_btn_bg_gray";
				obj_btnLabel.transform.localScale=new Vector3(0.9f,0.9f,1);
				
				ui_time_txt.curTime=time;
				
				ui_time_txt.isIncrease=false;
				ui_time_txt.StartTime();
				ui_time_txt.OnTimeEnd=FunTimeEnd;
				
			}
			else
			{
				// With no countdown, state 1 makes the button claimable and attaches
				// BTN_Pvp_GetGift, state 2 greys it as already claimed, and any other state leaves
				// the button as it was.
				if(data["state"].AsInt==1)
				{
					ui_bg.spriteName="ui_btn_bg";
					obj_btnLabel.transform.GetComponent<UILabel>().text=strings_global_json["GLOBAL_BUTTON_GET"];
					
					gkUtility.ActiveBoxCollider(cardui_getgift,true);
					
					GTools.AddBtnAction(cardui_getgift,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp_GetGift);
				}
				else if(data["state"].AsInt==2)
				{
					ui_bg.spriteName="ui_btn_bg_gray";
					obj_btnLabel.transform.GetComponent<UILabel>().text=strings_global_json["GLOBAL_HAD_GET"];
					gkUtility.ActiveBoxCollider(cardui_getgift,false);
				}
				
				
				
			}
			
			//清空
			GameObject pagelist=GTools.GetGameObjectInChildByPathSimple(challengepanel,"pageview/pagelist");
			
			// Old opponent rows are removed with the same count-first, destroy-index-0 loop used
			// for the reward grids.
			int len777=pagelist.transform.GetChildCount();
			for(int i=0;i<len777;i++)
			{
				GameObject.DestroyImmediate(pagelist.transform.GetChild(0).gameObject,true);
			}
			UIGrid grid=pagelist.GetComponent<UIGrid>();
			//遍历
			int local_rank=0;
			// First pass: local_rank is the player's index in challeng_list and r_local_rank their
			// server rank. Both stay 0 if the player's id is absent, and if the id appears twice
			// the last match wins.
			int r_local_rank=0;
			for(int i=0;i<data["challeng_list"].Count;i++)
			{
				if(userID==data["challeng_list"][i]["id"].AsInt)
				{
					local_rank=i;
					r_local_rank=data["challeng_list"][i]["rank"].AsInt;
					
				}
			}
			
			// Second pass: the player's own entry also fills the fixed challenge_item card on the
			// panel, and every entry, the player's included, gets a row in the scroll list.
			for(int i=0;i<data["challeng_list"].Count;i++)
			{
				if(userID==data["challeng_list"][i]["id"].AsInt)
				{
					GameObject icon_red=GTools.GetGameObjectInChildByPathSimple(challengepanel,"challenge_item/icon/icon_red");
					GameObject icon_green=GTools.GetGameObjectInChildByPathSimple(challengepanel,"challenge_item/icon/icon_green");
					GameObject icon_huangguan=GTools.GetGameObjectInChildByPathSimple(challengepanel,"challenge_item/icon/icon_huangguan");
					UILabel ui_txt_name=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"challenge_item/info/txt_name",true);
					UILabel ui_txt_lv=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"challenge_item/info/txt_lv",true);
					UILabel ui_txt_vip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"challenge_item/info/txt_vip",true);
					UILabel ui_txt_finght_focre=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"challenge_item/info/txt_finght_focre",true);
					UILabel ui_txt_rank=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"challenge_item/info/txt_rank",true);
					UILabel ui_txt_rank_tip=GTools.GetComponentInChildByPath<UILabel>(challengepanel,"challenge_item/info/txt_tip",true);
					
					// Crown for rank 1; red icon for rank 3 or better, green above 3. These icons
					// are only switched on here, never off.
					if(data["challeng_list"][i]["rank"].AsInt==1)
					{
						icon_huangguan.SetActive(true);
					}
					
					if(data["challeng_list"][i]["rank"].AsInt>3)
					{
						icon_green.SetActive(true);
					}
					
					else
					{
						icon_red.SetActive(true);
					}
					

					if(data["challeng_list"][i]["rank"]!=null)
					{
						// Ranks above 1000 show "1000+" with the not-eligible tip and a stretched
						// label; otherwise the number is shown and the tip cleared.
						if(data["challeng_list"][i]["rank"].AsInt>1000)
						{
							ui_txt_rank.text="1000+";
							ui_txt_rank_tip.text=strings_global_json["GLOBAL_LABEL_CANOT_GET"];
							ui_txt_rank.gameObject.transform.localScale=new Vector3(1.1f,1.4f,1);
						}
						else
						{
							ui_txt_rank_tip.text=string.Empty;
							ui_txt_rank.text=string.Empty+data["challeng_list"][i]["rank"];
						
						}
					}
					
					ui_txt_vip.text="VIP"+data["challeng_list"][i]["vip"];
					ui_txt_lv.text="LV:"+data["challeng_list"][i]["level"];
					ui_txt_name.text=string.Empty+data["challeng_list"][i]["name"];
					ui_txt_finght_focre.text=strings_global_json["GLOBAL_LABEL_FIGHTING_POWER"]+":"+data["challeng_list"][i]["fight_force"];
					
					
					GameObject bg1_frame=GTools.GetGameObjectInChildByPathSimple(challengepanel,"bg/bg1_frame");
					GameObject bg2_frame=GTools.GetGameObjectInChildByPathSimple(challengepanel,"bg/bg2_frame");
					GameObject bg3_frame=GTools.GetGameObjectInChildByPathSimple(challengepanel,"bg/bg3_frame");
					GameObject bg4_frame=GTools.GetGameObjectInChildByPathSimple(challengepanel,"bg/bg4_frame");
					GameObject bg5_frame=GTools.GetGameObjectInChildByPathSimple(challengepanel,"bg/bg5_frame");
					GameObject bg6_frame=GTools.GetGameObjectInChildByPathSimple(challengepanel,"bg/bg6_frame");
					// The rank picks the player's tier: that tier's label turns red, the other
					// five yellow, and only the matching background frame stays active. For
					// example rank 57 falls in 31–100, so txt_for_tip turns red and bg4_frame
					// shows. Rank 0 or above 1000 matches no branch and leaves colors and frames
					// unchanged.
					int rank=data["challeng_list"][i]["rank"].AsInt;
				
					if(rank==1)
					{
						ui_txt_one_tip.color=Color.red;
						ui_txt_two_tip.color=new Color(1,1,0,1);
						ui_txt_three_tip.color=new Color(1,1,0,1);
						ui_txt_for_tip.color=new Color(1,1,0,1);
						ui_txt_fir_tip.color=new Color(1,1,0,1);
						ui_txt_six_tip.color=new Color(1,1,0,1);
						
						bg1_frame.SetActive(true);		
						bg2_frame.SetActive(false);
						bg3_frame.SetActive(false);
						bg4_frame.SetActive(false);
						bg5_frame.SetActive(false);
						bg6_frame.SetActive(false);
						
						ui_txt_one_tip.gameObject.transform.localScale=Vector3.one;
					}
					else if(rank>=2&&rank<=10)
					{
						ui_txt_two_tip.color=Color.red;
						ui_txt_one_tip.color=new Color(1,1,0,1);
						ui_txt_three_tip.color=new Color(1,1,0,1);
						ui_txt_for_tip.color=new Color(1,1,0,1);
						ui_txt_fir_tip.color=new Color(1,1,0,1);
						ui_txt_six_tip.color=new Color(1,1,0,1);
						
						bg2_frame.SetActive(true);
						bg1_frame.SetActive(false);
						bg3_frame.SetActive(false);
						bg4_frame.SetActive(false);
						bg5_frame.SetActive(false);
						bg6_frame.SetActive(false);
						ui_txt_two_tip.gameObject.transform.localScale=Vector3.one;
					}
					else if(rank>10&&rank<=30)
					{
						ui_txt_three_tip.color=Color.red;
						ui_txt_two_tip.color=new Color(1,1,0,1);
						ui_txt_one_tip.color=new Color(1,1,0,1);
						ui_txt_for_tip.color=new Color(1,1,0,1);
						ui_txt_fir_tip.color=new Color(1,1,0,1);
						ui_txt_six_tip.color=new Color(1,1,0,1);
						
						bg3_frame.SetActive(true);		
						bg2_frame.SetActive(false);
						bg1_frame.SetActive(false);
						bg4_frame.SetActive(false);
						bg5_frame.SetActive(false);
						bg6_frame.SetActive(false);
						ui_txt_three_tip.gameObject.transform.localScale=Vector3.one;
					}
					else if(rank>30&&rank<=100)
					{
						ui_txt_for_tip.color=Color.red;
						ui_txt_two_tip.color=new Color(1,1,0,1);
						ui_txt_three_tip.color=new Color(1,1,0,1);
						ui_txt_one_tip.color=new Color(1,1,0,1);
						ui_txt_fir_tip.color=new Color(1,1,0,1);
						ui_txt_six_tip.color=new Color(1,1,0,1);
						
						bg4_frame.SetActive(true);		
						bg2_frame.SetActive(false);
						bg3_frame.SetActive(false);
						bg1_frame.SetActive(false);
						bg5_frame.SetActive(false);
						bg6_frame.SetActive(false);
						ui_txt_for_tip.gameObject.transform.localScale=Vector3.one;
					}
					else if(rank>100&&rank<=500)
					{
						ui_txt_fir_tip.color=Color.red;
						ui_txt_two_tip.color=new Color(1,1,0,1);
						ui_txt_three_tip.color=new Color(1,1,0,1);
						ui_txt_for_tip.color=new Color(1,1,0,1);
						ui_txt_one_tip.color=new Color(1,1,0,1);
						ui_txt_six_tip.color=new Color(1,1,0,1);
						
						bg5_frame.SetActive(true);		
						bg2_frame.SetActive(false);
						bg3_frame.SetActive(false);
						bg4_frame.SetActive(false);
						bg1_frame.SetActive(false);
						bg6_frame.SetActive(false);
						ui_txt_fir_tip.gameObject.transform.localScale=Vector3.one;
					}
					else if(rank>500&&rank<=1000)
					{
						ui_txt_six_tip.color=Color.red;
						ui_txt_two_tip.color=new Color(1,1,0,1);
						ui_txt_three_tip.color=new Color(1,1,0,1);
						ui_txt_for_tip.color=new Color(1,1,0,1);
						ui_txt_fir_tip.color=new Color(1,1,0,1);
						ui_txt_one_tip.color=new Color(1,1,0,1);
						
						bg6_frame.SetActive(true);		
						bg2_frame.SetActive(false);
						bg3_frame.SetActive(false);
						bg4_frame.SetActive(false);
						bg5_frame.SetActive(false);
						bg1_frame.SetActive(false);
						ui_txt_six_tip.gameObject.transform.localScale=Vector3.one;
					}
				}
				
				
				
				// Each entry gets a new row whose collider is made 1.3 times taller, e.g. a height
				// of 60 becomes 78, enlarging the tap area.
				GameObject boxAdd=GTools.AddNGUIChild(pagelist,"Mt/2DUI/GameNGUI/Ui/ui_pvp/challenge_item");
				BoxCollider bsc=boxAdd.GetComponent<BoxCollider>();
				bsc.size=new Vector3(bsc.size.x,bsc.size.y*1.3f,bsc.size.z);
				GameObject icon_red1=GTools.GetGameObjectInChildByPathSimple(boxAdd,"icon/icon_red");
				GameObject icon_green1=GTools.GetGameObjectInChildByPathSimple(boxAdd,"icon/icon_green");
				GameObject icon_huangguan1=GTools.GetGameObjectInChildByPathSimple(boxAdd,"icon/icon_huangguan");
				UILabel ui_txt_name1=GTools.GetComponentInChildByPath<UILabel>(boxAdd,"info/txt_name",true);
				UILabel ui_txt_lv1=GTools.GetComponentInChildByPath<UILabel>(boxAdd,"info/txt_lv",true);
				UILabel ui_txt_vip1=GTools.GetComponentInChildByPath<UILabel>(boxAdd,"info/txt_vip",true);
				UILabel ui_txt_finght_focre1=GTools.GetComponentInChildByPath<UILabel>(boxAdd,"info/txt_finght_focre",true);

				UILabel ui_txt_rank1=GTools.GetComponentInChildByPath<UILabel>(boxAdd,"info/txt_rank",true);

				UISprite bg=GTools.GetComponentInChildByPath<UISprite>(boxAdd,"cardui_challenge/Background",true);

				// state111 stays -1 unless the row is greyed, where it becomes 0 and is sent in
				// the fight payload. Player rank 11 or better (or 0 when not found) greys nothing.
				// Rank 12–20 greys rows with index up to local_rank-11, e.g. index 15 greys rows
				// 0–4. Any worse rank greys rows 0–9.
				int state111=-1;
			
				if(r_local_rank<=11)
				{
				}
				else if(r_local_rank>11&&r_local_rank<=20)
				{
					if(i<=local_rank-11)
					{
						state111=0;
						bg.spriteName="ui_pvp_tiaozhan_hui";
					}
				
				}
				else if(i<=9)
				{
					state111=0;
					bg.spriteName="ui_pvp_tiaozhan_hui";
				}

				// Row icons and rank text follow the same rules as the player's own card above.
				if(data["challeng_list"][i]["rank"].AsInt==1)
				{
					icon_huangguan1.SetActive(true);
				}
				
				if(data["challeng_list"][i]["rank"].AsInt>3)
				{
					icon_green1.SetActive(true);
				}
				
				else
				{
					icon_red1.SetActive(true);
				}
				
				if(data["challeng_list"][i]["rank"].AsInt>1000)
				{
					ui_txt_rank1.text="1000+";
					ui_txt_rank1.gameObject.transform.localScale=new Vector3(1.1f,1.4f,1);
				}
				else
				{
					ui_txt_rank1.text=string.Empty+data["challeng_list"][i]["rank"];
				}
				
				ui_txt_vip1.text="VIP"+data["challeng_list"][i]["vip"];
				ui_txt_lv1.text="LV:"+data["challeng_list"][i]["level"];
				ui_txt_name1.text=string.Empty+data["challeng_list"][i]["name"];
				ui_txt_finght_focre1.text=strings_global_json["GLOBAL_LABEL_FIGHTING_POWER"]+":"+data["challeng_list"][i]["fight_force"];


				// Fight payload for this row: opponent id, screen type, the grey state, list
				// index, rank and current challenge count.
				JSONNode jsonData2=new JSONClass();
				jsonData2["id"].AsInt=data["challeng_list"][i]["id"].AsInt;
				jsonData2["type"].AsInt=type;
				jsonData2["state"].AsInt=state111;
				jsonData2["i"].AsInt=i;
				jsonData2["rank"].AsInt=data["challeng_list"][i]["rank"].AsInt;
				jsonData2["cur_coupon"].AsInt=cur_coupon;

				
				GameObject cardui_challenge=GTools.GetGameObjectInChildByPathSimple(boxAdd,"cardui_challenge");
				GTools.AddBtnAction(cardui_challenge,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp_Finght,jsonData2.ToString());
			}
			
			// Tells the NGUI grid to lay out the new rows on its next update.
			grid.repositionNow=true;
			
			// When the player sits past index 10 the list is scrolled to them: the panel moves up
			// by height and its clip offset moves by -height, so the visible window stays in place
			// over the shifted content. For local_rank 14, height = 55 + 10*85 = 905.
			if(local_rank>10)
			{
				float height=55+(local_rank-4)*85;
				UIPanel pagelistPanel=pagelist.transform.parent.GetComponent<UIPanel>();
				pagelistPanel.clipRange=new Vector4(pagelistPanel.clipRange.x,-height,pagelistPanel.clipRange.z,pagelistPanel.clipRange.w);
				pagelistPanel.transform.localPosition=new Vector3(pagelistPanel.transform.localPosition.x,height,pagelistPanel.transform.localPosition.z);
			}
		}
		//复仇界面
		else if(type==2)
		{
			// Revenge tab: swaps panel visibility and tab sprites and colliders, the reverse of
			// the challenge branch.
			challengepanel.SetActive(false);
			revengepanel.SetActive(true);
			tagRevenge_bg.spriteName="ui_qiandao_lingqu1";
			tagChallenge_bg.spriteName="ui_qiandao_lingqubg";
			gkUtility.ActiveBoxCollider(tagRevenge,false);
			gkUtility.ActiveBoxCollider(tagChallenge,true);
			ui_title.text=strings_global_json["GLOBAL_BUTTON_REVENGE"];


			
			// History rows are cleared with the same count-first loop before being rebuilt from
			// revenge_list.
			UIGrid grid=GTools.GetComponentInChildByPath<UIGrid>(revengepanel,"pageview/pagelist",true);
			//清空
			int len=grid.transform.GetChildCount();
			for(int i=0;i<len;i++)
			{
				GameObject.DestroyImmediate(grid.transform.GetChild(0).gameObject,true);
			}
			for(int i=0;i<data["revenge_list"].Count;i++)
			{
				GameObject box=GTools.AddNGUIChild(grid.gameObject,"Mt/2DUI/GameNGUI/Ui/ui_pvp/revenge_item");
				
				UILabel ui_txt_name=GTools.GetComponentInChildByPath<UILabel>(box,"info/txt_name",true);
				
				UILabel ui_txt_time=GTools.GetComponentInChildByPath<UILabel>(box,"info/txt_time",true);
				
				ui_txt_name.text=string.Empty+data["revenge_list"][i]["name"];
				// The entry's time value is converted to text by gkUtility.timeStampToString.
				ui_txt_time.text=string.Empty+gkUtility.timeStampToString(data["revenge_list"][i]["time"].AsInt);
				
				GameObject bg_win=GTools.GetGameObjectInChildByPathSimple(box,"cardui_challenge/bg_win");
				GameObject bg_lose=GTools.GetGameObjectInChildByPathSimple(box,"cardui_challenge/bg_lose");
				
				// The key is read as spelled here; a value of 0 shows the lose background and
				// "defeated" text, and any other value the win background. The payload below
				// copies it under "result".
				if(data["revenge_list"][i]["resutlt"].AsInt==0)
				{
					bg_lose.SetActive(true);
					bg_win.SetActive(false);
					ui_txt_name.text=data["revenge_list"][i]["name"]+strings_global_json["GLOBAL_LABEL_DEFEATED"];
				}
				else
				{
					bg_lose.SetActive(false);
					bg_win.SetActive(true);
					ui_txt_name.text=data["revenge_list"][i]["name"]+strings_global_json["GLOBAL_LABEL_YOU_WIN"];
				}
				
				
				// Payload for the detail action: the full opponent record, the current challenge
				// count and the row index.
				JSONNode jsonData2=new JSONClass();
				jsonData2["type"].AsInt=type;
				jsonData2["id"].AsInt=data["revenge_list"][i]["id"].AsInt;
				jsonData2["name"]=data["revenge_list"][i]["name"];
				jsonData2["rank"].AsInt=data["revenge_list"][i]["rank"].AsInt;
				jsonData2["vip"].AsInt=data["revenge_list"][i]["vip"].AsInt;
				jsonData2["level"].AsInt=data["revenge_list"][i]["level"].AsInt;
				jsonData2["fight_force"].AsInt=data["revenge_list"][i]["fight_force"].AsInt;
				jsonData2["result"].AsInt=data["revenge_list"][i]["resutlt"].AsInt;
				jsonData2["cur_coupon"].AsInt=cur_coupon;
				jsonData2["index"].AsInt=i;
				
				//判断是否能复仇
				if(data["revenge_list"][i]["rank"].AsInt<data["user_rank"].AsInt)
				{
					jsonData2["isrevenge"].AsInt=1;
				}
				else
				{
					jsonData2["isrevenge"].AsInt=0;
				}
				
				GTools.AddBtnAction(box,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp_RevengeInfo,jsonData2.ToString());
				
			}
			
			grid.repositionNow=true;
			
			UILabel txt_tip=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"txt_tip",true);
			UILabel txt_nulltip=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"txt_nulltip",true);
			
			// With at least one entry, the detail card shows entry 0 and the tips are cleared;
			// with none, the card is hidden and both empty-list tips are shown.
			if(data["revenge_list"].Count>0)
			{
				UILabel txt_name=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_name",true);
				UILabel txt_vip=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_vip",true);
				UILabel txt_lv=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_lv",true);
				UILabel txt_finght_focre=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_finght_focre",true);
				UILabel txt_rank=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_rank",true);
				UILabel txt_istip=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_istip",true);

				UILabel txt_fight_tip=GTools.GetComponentInChildByPath<UILabel>(revengepanel,"info/txt_revengetip",true);
				

				
				txt_tip.text=string.Empty;
				txt_nulltip.text=string.Empty;
				revengepanel.transform.Find("info").gameObject.SetActive(true);
				txt_fight_tip.text=strings_global_json["GLOBAL_LABEL_REVENGE_TIP"];
				
				// TIP1 shows when the first opponent's rank number is larger than the player's;
				// equal or smaller ranks show TIP2.
				if(data["revenge_list"][0]["rank"].AsInt>data["user_rank"].AsInt)
				{
					txt_istip.text=strings_global_json["GLOBAL_LABEL_REVENGE_TIP1"];
				}
				else
				{
					txt_istip.text=strings_global_json["GLOBAL_LABEL_REVENGE_TIP2"];
				}
				
				txt_name.text=string.Empty+data["revenge_list"][0]["name"];
				// A VIP level of 0 shows no VIP text.
				if(data["revenge_list"][0]["vip"].AsInt!=0)
				{
					txt_vip.text="VIP"+data["revenge_list"][0]["vip"];
				}
				else
				{
					txt_vip.text=string.Empty;
				}
				GameObject cardui_finght=GTools.GetGameObjectInChildByPathSimple(revengepanel,"info/cardui_finght");
				
				// A result of 1 greys the fight button and disables its collider; any other result
				// enables it with the normal sprite.
				if(data["revenge_list"][0]["resutlt"].AsInt==1)
				{
					UISprite bg_spr=GTools.GetComponentInChildByPath<UISprite>(cardui_finght,"Background",true);
					gkUtility.ActiveBoxCollider(cardui_finght,false);
					bg_spr.spriteName="ui_btn_bg_gray";
				}
				else
				{
					UISprite bg_spr=GTools.GetComponentInChildByPath<UISprite>(cardui_finght,"Background",true);
					gkUtility.ActiveBoxCollider(cardui_finght,true);
					bg_spr.spriteName="ui_btn_bg";
				}
				
				txt_lv.text=string.Empty+data["revenge_list"][0]["level"];
				txt_finght_focre.text=string.Empty+data["revenge_list"][0]["fight_force"];
				txt_rank.text=string.Empty+data["revenge_list"][0]["rank"];
				
				
				// The fight payload here carries only id, type, rank and challenge count, unlike
				// the fuller per-row payload.
				JSONNode jsonData2=new JSONClass();
				jsonData2["id"].AsInt=data["revenge_list"][0]["id"].AsInt;
				jsonData2["type"].AsInt=type;
				jsonData2["rank"].AsInt=data["revenge_list"][0]["rank"].AsInt;
				jsonData2["cur_coupon"].AsInt=cur_coupon;
				
				GTools.AddBtnAction(cardui_finght,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_Pvp_Finght,jsonData2.ToString());

				// Child 0 is the row built for entry 0, because the old rows were destroyed
				// immediately above; its highlight marks the entry shown in the detail card.
				Transform trans=grid.transform.GetChild(0);
				NGUITools.SetActive(trans.FindChild("bg_highlight").gameObject,true);
			}
			else
			{
				GameObject txt_info=GTools.GetGameObjectInChildByPathSimple(revengepanel,"info");
				
				txt_info.SetActive(false);
				
				txt_tip.gameObject.SetActive(true);
				txt_tip.text=strings_global_json["GLOBAL_LABEL_NONE_CHALLENGE_INFO"];
				
				txt_nulltip.text=strings_global_json["GLOBAL_LABEL_NONE_OPPONENT_INFO"];
				
			}
		}
	}
	
	/// <summary>
	/// Runs when the gift countdown ends. The timer label is the child "Label" of cardui_getgift,
	/// so its parent is the button, which is re-enabled and relabelled with the localized "get"
	/// text.
	/// </summary>
	public void FunTimeEnd(UITimeText utt)
	{
		GameObject cardui_getgift=utt.transform.parent.gameObject;
		NGuiSetButtonEnable(cardui_getgift);
		utt.transform.GetComponent<UILabel>().text=strings_global_json["GLOBAL_BUTTON_GET"];
	}
}
