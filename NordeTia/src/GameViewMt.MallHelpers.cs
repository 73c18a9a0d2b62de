/*
 * Helpers for the shop screen, the weekly score box, VIP progress, the dungeon tab pages and
 * shared dialogs, all driven from the shared save_json, config tables in GameResources and the
 * current second-level (mUI_Second) and dialog (mUI_Dialog) roots. Shop updates patch rows that
 * are already built: existing rows are found by name or by their DataCache, and missing rows are
 * created from a prefab. The weekly score code reads the config dictionary and the shared list
 * g_arrMallWeekScoreAvailableRewards to set the box icon and the progress bar. Dungeon tab pages
 * are built once each from saved progress and then marked with isInitedFinish. Most methods first
 * check the current UI state or whether a page is initialized before they touch child objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NordeTia;
using UnityEngine;
using SimpleJSON;

public partial class GameViewMt:MonoBehaviour
{
	/// <summary>
	/// Applies a granted item to the open shop without rebuilding it, and does nothing unless the
	/// shop is the current second-level UI. Take cards live on tab page 1, while props and moon
	/// cards share page 2. A page is only patched once it has finished building.
	/// </summary>
	public void UIMallAddItem(EMallItemType type, int id, int count)
	{
	if(IsInUISecond(GameViewState.EGameViewStateShop))
		{
			UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second,"tab_root",true);
			if(type == EMallItemType.TakeCard)
			{
				UITabPage tabpage = tabRoot.GetPage(1);
				if(tabpage.isInitedFinish)
				{
					GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabpage.content,"listview/grid");
					// Take-card rows are matched by scanning every grid child for a cached
					// MallItemTakeCard with this id, so each child here must carry a DataCache of
					// that type.
					foreach(Transform ui_parent in grid.transform)
					{
						DataCache tmp = ui_parent.GetComponent<DataCache>();
						MallItemTakeCard item_data = tmp.data as MallItemTakeCard;
						if(item_data.id == id)
						{
							// Owned times grow by count (2 owned plus 3 granted shows "have 5"),
							// the price is hidden, and the button is rebound with a fresh payload,
							// so the confirm action receives the updated times.
							item_data.times += count;
							GameObject tip = GTools.GetGameObjectInChildByPathSimple(ui_parent.gameObject,"times");
							tip.SetActive(true);
							UILabel txt_tip = GTools.GetComponentInChildByPath<UILabel>(tip,"txt_num",true);
							txt_tip.text = strings_global_json["GLOBAL_LABEL_HAVE"] + item_data.times.ToString()+strings_global_json["GLOBAL_LABEL_COUNT"];
							GameObject price = GTools.GetGameObjectInChildByPathSimple(ui_parent.gameObject,"price");
							price.SetActive(false);
							JSONNode data = new JSONClass();
							data["s_id"].AsInt = item_data.id;
							data["T"].AsInt = item_data.takecardType;
							// V is inverted from isTen: 0 when isTen is true, 1 otherwise.
							data["V"].AsInt = item_data.isTen ? 0 : 1;
							data["typesub"].AsInt = item_data.subType;
							data["times"].AsInt = item_data.times;
							data["price"].AsInt = item_data.price;
							data["vip_need"].AsInt = item_data.vip_need;
							GameObject UI_btn_takecard = GTools.GetGameObjectInChildByPathSimple(ui_parent.gameObject,"btn_takecard");
							GTools.AddBtnAction(UI_btn_takecard,EBtnType.BTN_TYPE_LOCAL,GameViewState.ScoreMallTakecardComfirm,data.ToString());
						}
					}
				}
			}
			else if(type == NordeTia.EMallItemType.Prop)
			{
				UITabPage tabpage = tabRoot.GetPage(2);
				if(tabpage.isInitedFinish)
				{
					GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabpage.content,"listview/grid");
					// Prop rows are named by their id string (see the row creation below), so a
					// null lookup means there is no row yet and one must be created.
					GameObject target = GTools.GetGameObjectInChildByPathSimple(grid,id.ToString());
					if(target != null)
					{
						MallItemProp item_data = GeneralGetDataCache<MallItemProp>(target);
						// An existing row keeps its cached data object, so the increment here
						// persists for later grants. The button is switched to the "use" label and
						// the "ui_btn_bg" background.
						item_data.times += count;
						GameObject times = GTools.GetGameObjectInChildByPathSimple(target,"times");
						times.SetActive(true);
						UILabel txtLabel = GTools.GetComponentInChildByPath<UILabel>(times,"txt",true);
						txtLabel.text = strings_global_json["GLOBAL_LABEL_HAVE"] + item_data.times.ToString() + strings_global_json["GLOBAL_LABEL_COUNT"];
						GameObject price = GTools.GetGameObjectInChildByPathSimple(target,"price");
						price.SetActive(false);
						
						
						GameObject btn = GTools.GetGameObjectInChildByPathSimple(target,"btn_comfirm");
						UILabel txt = GTools.GetComponentInChildByPath<UILabel>(btn,"txt",true);
						txt.text = strings_global_json["GLOBAL_BUTTON_USE"];
						UISprite background = GTools.GetComponentInChildByPath<UISprite>(target,"btn_comfirm/Background",true);
						background.spriteName = "ui_btn_bg";
					}
					else
					{
						// Builds a new row from base data: name, icon sprite and description.
						UIGrid uigrid = grid.GetComponent<UIGrid>();
						MallItemBaseData itemMap = GameResources.GetMallItemBaseData(id);
						GameObject UI_item = GTools.AddNGUIChild(grid,"Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_prop");
						UI_item.name = id.ToString();
						string name = itemMap.name;
						UILabel labelName = GTools.GetComponentInChildByPath<UILabel>(UI_item,"txt_name",true);
						labelName.text = name;
						string iconName = itemMap.ename;
						UISprite icon = GTools.GetComponentInChildByPath<UISprite>(UI_item,"icon",true);
						icon.spriteName = iconName;
						string desc = itemMap.desc;
						UILabel uiDesc = GTools.GetComponentInChildByPath<UILabel>(UI_item,"txt_desc",true);
						uiDesc.text = desc;
						GameObject btn = GTools.GetGameObjectInChildByPathSimple(UI_item,"btn_comfirm");
						GameObject times = GTools.GetGameObjectInChildByPathSimple(UI_item,"times");
						GameObject price = GTools.GetGameObjectInChildByPathSimple(UI_item,"price");
						UILabel txt = GTools.GetComponentInChildByPath<UILabel>(btn,"txt",true);

						// When count is zero or less, the owned label stays as the prefab sets it
						// and the price remains visible. The button is still bound to UseMallItem
						// below.
						if(count > 0)
						{
							times.SetActive(true);
							UILabel txtLabel = GTools.GetComponentInChildByPath<UILabel>(times,"txt",true);
							txtLabel.text = strings_global_json["GLOBAL_LABEL_HAVE"] + count.ToString()+ strings_global_json["GLOBAL_LABEL_COUNT"];
							txt.text = strings_global_json["GLOBAL_BUTTON_USE"];
							price.SetActive(false);
						}

						// The use action receives only the item id.
						JSONNode param = new JSONClass();
						param["id"].AsInt = id;
						GTools.AddBtnAction(btn,EBtnType.BTN_TYPE_LOCAL,GameViewState.UseMallItem,param.ToString());
						
						// The cached data lets the next grant for this id take the existing-row
						// path and add to times.
						MallItemProp item_data = new MallItemProp();
						item_data.id = id;
						item_data.times = count;
						DataCache table = UI_item.AddComponent<DataCache>();
						table.data = item_data;
						
						// Repositions the grid so the newly appended row is laid out.
						uigrid.Reposition();
					}
				}
			}
			else if(type == NordeTia.EMallItemType.MoonCard)
			{
				// Moon cards use the same page, grid and id-named rows as props. For an existing
				// row, only the owned count is refreshed, because price and button were set when
				// the row was created.
				UITabPage tabpage = tabRoot.GetPage(2);
				if(tabpage.isInitedFinish)
				{
					GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabpage.content,"listview/grid");
					GameObject target = GTools.GetGameObjectInChildByPathSimple(grid,id.ToString());
					if(target != null)
					{
						MallItemProp item_data = GeneralGetDataCache<MallItemProp>(target);
						item_data.times += count;
						GameObject times = GTools.GetGameObjectInChildByPathSimple(target,"times");
						times.SetActive(true);
						UILabel txtLabel = GTools.GetComponentInChildByPath<UILabel>(times,"txt",true);
						txtLabel.text = strings_global_json["GLOBAL_LABEL_HAVE"] + item_data.times.ToString() + strings_global_json["GLOBAL_LABEL_COUNT"];
					}
					else
					{
						UIGrid uigrid = grid.GetComponent<UIGrid>();
						MallItemBaseData itemMap = GameResources.GetMallItemBaseData(id);
						GameObject UI_item = GTools.AddNGUIChild(grid,"Mt/2DUI/GameNGUI/Ui/ui_mall/mallitem_prop");
						UI_item.name = id.ToString();
						string name = itemMap.name;
						UILabel labelName = GTools.GetComponentInChildByPath<UILabel>(UI_item,"txt_name",true);
						labelName.text = name;
						string iconName = itemMap.ename;
						UISprite icon = GTools.GetComponentInChildByPath<UISprite>(UI_item,"icon",true);
						icon.spriteName = iconName;
						// Unlike props, the icon is resized to pixel-perfect, and the owned label
						// is shown whatever the count is. times_today is hidden only when the
						// prefab has it.
						icon.MakePixelPerfect();
						string desc = itemMap.desc;
						UILabel uiDesc = GTools.GetComponentInChildByPath<UILabel>(UI_item,"txt_desc",true);
						uiDesc.text = desc;
						GameObject times = GTools.GetGameObjectInChildByPathSimple(UI_item,"times");
						UILabel txtLabel = GTools.GetComponentInChildByPath<UILabel>(times,"txt",true);
						txtLabel.text = strings_global_json["GLOBAL_LABEL_HAVE"] + count.ToString() + strings_global_json["GLOBAL_LABEL_COUNT"];
						GameObject price = GTools.GetGameObjectInChildByPathSimple(UI_item,"price");
						price.SetActive(false);
						times.SetActive(true);
						GameObject times_today = GTools.GetGameObjectInChildByPathSimple(UI_item,"times_today");
						if(times_today != null)
						{
							NGUITools.SetActive(times_today,false);
						}
						
						
						GameObject btn = GTools.GetGameObjectInChildByPathSimple(UI_item,"btn_comfirm");
						UILabel txt = GTools.GetComponentInChildByPath<UILabel>(btn,"txt",true);
						txt.text = strings_global_json["GLOBAL_BUTTON_USE"];
						JSONNode param = new JSONClass();
						param["id"].AsInt = id;
						GTools.AddBtnAction(btn,EBtnType.BTN_TYPE_LOCAL,GameViewState.UseMallItem,param.ToString());
						MallItemProp item_data = new MallItemProp();
						item_data.id = id;
						item_data.times = count;
						DataCache table = UI_item.AddComponent<DataCache>();
						table.data = item_data;
						
						uigrid.Reposition();
					}
				}
			}
			else if(type == EMallItemType.Treasure)
			{
				//金币，好友点，金币，经验直接添加
				if(id == 22)//diamond
				{
					// Treasure grants skip the tab pages entirely and only need the shop-open
					// guard above. Each matching id adds straight to a currency property.
					Diamond += count;
				}
				else if(id == 20)//friend point
				{
					FriendPoint += count;
				}
				else if(id == 21)//cash
				{
					Cash += count;
				}
				else if(id == 23)//scoremall
				{
					ScoreMall += count;
				}
				else if(id == 24)//exp
				{
					
				}
			}
			else if(type == EMallItemType.Card)
			{
			}
		}
	}

	public void UpdateLoadingPlayer()
	{
		// Maps the loading bar's x scale linearly onto the player marker's x, from -0.96 to 0.99.
		// For example, a scale of 0.5 gives -0.96 + 1.95 * 0.5 = 0.015.
		GameObject player = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"other/player");
		float scaleX = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"Loading_blood_X").transform.localScale.x;
		float xmin = -0.96f;
		float xmax = 0.99f;
		float x = xmin + (xmax-xmin)*scaleX;
		player.transform.localPosition = new Vector3(x,0,0);
	}

	public bool IsInUISecond(GameViewState gvs)
	{
		// The null check lets callers use mUI_Second right after a true result. IsInUIDialog below
		// compares only the state.
		return mGameViewState_UISecond == gvs && mUI_Second != null; 
	}

	public bool IsInUIDialog(GameViewState gvs)
	{
		return mGameViewState_UIDialog == gvs; 
	}

	public int GetMaxWeekScore()
	{
		// Returns the highest needScore in the weekly config. It returns 0 for an empty config.
		int score = 0;
		foreach(KeyValuePair<int, MallWeekScoreNode> data in GameResources.dicMallWeedScoreConfig)
		{
			if(data.Value.needScore > score)
				score = data.Value.needScore;
		}
		return score;
	}

	public void UISetMallWeekScore()
	{
		// When rewards are claimable, the box gets the claim action. Otherwise its action is
		// removed, and the icon is chosen by whether the score equals the top threshold.
		GameObject btnBox = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"my_score/week_score/btn_box");
		string icon = string.Empty;
		if(HasMallWeekScoreAvailableRewards())
		{
			icon = "icon_mall_box_available";
			GTools.AddBtnAction(btnBox,EBtnType.BTN_TYPE_LOCAL,GameViewState.MallWeekScoreRewardGet_Start,null);
		}
		else
		{
			if(MallWeekScore == GetMaxWeekScore())
			{
				icon = "iocn_mall_box_has";
			}
			else
			{
				icon = "iocn_mall_box_unavailable";
			}
			GTools.RemoveBtnAction(btnBox);
		}
		UISlider pb = GTools.GetComponentInChildByPath<UISlider>(mUI_Second,"my_score/week_score/pb_score",true);
		UILabel pbText = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"my_score/week_score/txt_num",true);
		int toShowNeedScore = 0;
		float toShowprogress = 0;
		// A pending reward fills the bar and shows that reward's threshold. Otherwise the next
		// threshold is shown: score 150 with thresholds 100/200/300 gives 0.75 and "150/200". With
		// no next threshold (-1), the bar is full against the maximum. The division is safe
		// because the next threshold is always above a non-negative score.
		if(HasMallWeekScoreAvailableRewards())
		{
			MallWeekScoreNode node = GetMallWeekScoreFirstAvailableRewardsNode();
			toShowNeedScore = node.needScore;
			toShowprogress = 1;
		}
		else
		{
			toShowNeedScore = GetNextMallWeekScore();
			if(toShowNeedScore < 0)
			{
				toShowNeedScore = GetMaxWeekScore();
				toShowprogress = 1;
			}
			else
			{
				toShowprogress = MallWeekScore/(float)toShowNeedScore;
			}
		}
		pb.value = toShowprogress;
		pbText.text = MallWeekScore + "/" + toShowNeedScore;
		GameObject btnCheck = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"my_score/week_score/btn_check");
		GTools.AddBtnAction(btnCheck,EBtnType.BTN_TYPE_LOCAL,GameViewState.MallWeekScoreInfoShow,null);
	}

	public int GetNextMallWeekScore()
	{
		// Walks the thresholds in dictionary order as a rising ladder and returns the first one
		// the score is below, or -1 once the score has reached them all. With thresholds
		// 100/200/300 and a score of 200, the first two fail (prev becomes 200) and 300 is
		// returned.
		int result = -1;
		int prevNeed = 0;
		int curNeed = 0;
		foreach(MallWeekScoreNode node in GameResources.dicMallWeedScoreConfig.Values)
		{
			curNeed = node.needScore;
			if(MallWeekScore >= prevNeed && MallWeekScore < curNeed)
			{
				result = node.needScore; 
				break;
			}
			else
			{
				prevNeed = curNeed;
			}
		}
		return result;
	}

	public MallWeekScoreNode GetNextMallWeekNode()
	{
		// Same walk as GetNextMallWeekScore, but returns the node itself, or null.
		MallWeekScoreNode result = null;
		int prevNeed = 0;
		int curNeed = 0;
		foreach(MallWeekScoreNode node in GameResources.dicMallWeedScoreConfig.Values)
		{
			curNeed = node.needScore;
			if(MallWeekScore >= prevNeed && MallWeekScore < curNeed)
			{
				result = node; 
				break;
			}
			else
			{
				prevNeed = curNeed;
			}
		}
		return result;
	}

	public CardData GetTeamLeader()
	{
		//默认为1队长位置
		int leader = v2_teamlist_json [0].AsInt;
		// The card is looked up by the leader's id converted to a string key.
		return new CardData(v2_cardlist_json[""+leader]);
	}


	/// <summary>
	/// Tab index 1 is normal dungeons and index 0 is hard. Any other index switches to activity
	/// mode and triggers a server request instead of building dungeon pages locally.
	/// </summary>
	public void OnTabItemChange_FB(UITabPage tabPage)
	{
		GameObject content = tabPage.content;
		if(tabPage.index == 1)//pt
		{
			gss = GameScriptState.EScriptNormal;
			UIDraggablePanel panel = GTools.GetComponentInChildByPath<UIDraggablePanel>(content,"listview",true);
			if(panel != null)
			{
				// Saved progress selects a scroll offset. It is clamped to 0..19 to stay inside
				// the 20-entry table, so a progress of 25 uses the last entry.
				int valid_node = save_json["user"]["taskscript"][0][0].AsInt;
				float[] xposArray = {
					0,
					0,
					0,
					0,
					0,
					0,
					-76,
					-220,
					-300,
					-407,
					-607,
					-770,
					-790,
					-930,
					-990,
					-1180,
					-1302,
					-1400,
					-1400,
					-1400
				};
				if(valid_node<0)
					valid_node=0;
				else if(valid_node>=20)
					valid_node=19;
				// Springs the list panel toward the chosen x offset, with strength 13.
				SpringPanel.Begin(panel.gameObject,new Vector2(xposArray[valid_node],0),13.0f);
			}
		}
		else if(tabPage.index == 0)
		{
			gss = GameScriptState.EScriptHard;
			UIDraggablePanel panel = GTools.GetComponentInChildByPath<UIDraggablePanel>(content,"listview",true);
			if(panel != null)
			{
				int valid_node = save_json["user"]["taskscript"][1][0].AsInt; 
				float[] xposArray = {
					0,
					0,
					0,
					0,
					0,
					0,
					-76,
					-220,
					-300,
					-407,
					-607,
					-770,
					-790,
					-930,
					-990,
					-1180,
					-1302,
					-1400,
					-1400,
					-1400
				};
				if(valid_node<0)
					valid_node=0;
				else if(valid_node>=20)
					valid_node=19;
				SpringPanel.Begin(panel.gameObject,new Vector2(xposArray[valid_node],0),13.0f);
			}
		}
		else
		{
			// Activity mode sets the refresh and loaded flags and records the dungeon screen as
			// the current second-level state.
			gss = GameScriptState.EScriptActivity;
			gRefreshActivity = true;
			isMainMenuLoaded = true;
			mGameViewState_UISecond = GameViewState.EGameViewStateFB;
		}


		if(tabPage.index != 2)//活动不存任务数据
		{
			gRefreshActivity = false;
			if(tabPage.isInitedFinish == false)
			{
				// Builds each page only once. st is the highest unlocked stage (saved progress +
				// 1, clamped to 0..20), and page is st / 10 rounded up. For example, progress 12
				// gives st 13, which builds two pages of 10 and 3 stages. st 20 gives two full
				// pages, and st 0 builds none.
				int st = 0;
				int eachpage = 10;
				string item = string.Empty;
				if(tabPage.index == 1)//pt
				{
					st = save_json["user"]["taskscript"][0][0].AsInt + 1;
					item = "Mt/2DUI/GameNGUI/Ui/ui_fb/ui_ptfb_item";
					// The last-task marker is set only while it is still negative, so it keeps the
					// first value recorded.
					if(g_LastTaskSprite_PT<0) 
						g_LastTaskSprite_PT = st;
				}
				else if(tabPage.index == 0)//jy
				{
					st = save_json["user"]["taskscript"][1][0].AsInt + 1;
					item = "Mt/2DUI/GameNGUI/Ui/ui_fb/ui_jyfb_item";
					if(g_LashTaskSprite_JY<0) 
						g_LashTaskSprite_JY = st;
					//检查新手指南第五步
					int finish_id = guide_json ["guide_base"] ["5"] ["finish_id"].AsInt;
					// Starts guide section 5 only when the server-side step is below its finish id
					// and no other guide step is active.
					if(mGuide_ServerJson["5"]["step"].AsInt < finish_id && gGuideStep == 0)
					{
						gGuideSection = 5;
						gGuideStep = 1;
						mGuide_ServerJson[""+gGuideSection]["step"].AsInt = 1;
						AddGameState(GameViewState.EGameViewStateGuideFirstStep);
					}
				}
				if(st<0)
					st = 0;
				else if(st>=20)
					st=20;
				int page = 0;
				if(st%eachpage==0)
					page = st/eachpage;
				else
					page = st/eachpage+1;
				GameObject grid = GTools.GetGameObjectInChildByPathSimple(content,"listview/grid");
				UICheckboxRoot uiCheckR = grid.GetComponent<UICheckboxRoot>();

				int cur_i = 0;
				for(int i=0;i<page;i++)
				{
					GameObject fb_tab = GTools.AddNGUIChild(grid,item);
					int tab_num = 0;
					bool notLast = false;
					// The flag marks the last page, where "points" stays hidden. A final page that
					// is not the only page also hides "beijing", and its item count is st mod 10,
					// or 10 when that is 0.
					if(i==page-1)
					{
						notLast = true;
						if(i!=0)
						{

							NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(fb_tab,"beijing"),false);
						}
						if(st%eachpage==0)
							tab_num = 10;
						else
						{
							tab_num = st % eachpage;
						}
					}
					else
					{
						tab_num = eachpage;
					}

					
					for(int j=0;j<tab_num;j++)
					{
						GameObject UI_item = GTools.GetGameObjectInChildByPathSimple(fb_tab,"item_fb_"+j);
						if(UI_item != null)
						{
							// cur_i runs across pages, so stage numbers continue from 1 to st. The
							// stage equal to st is drawn in white and earlier ones in dark red.
							// Each stage passes cur_i - 1 as its zero-based script index.
							cur_i ++;
							UI_item.SetActive(true);
							GameObject btn = GTools.GetGameObjectInChildByPathSimple(UI_item,"btn");
							if(cur_i == st)
							{
								if(tabPage.index == 1 && g_LastTaskSprite_PT == -1)
								{
									g_LastTaskSprite_PT = cur_i;
								}
								if(tabPage.index == 0 && g_LashTaskSprite_JY == -1)
								{
									g_LashTaskSprite_JY = cur_i;
								}
								UILabel txt = GTools.GetComponentInChildByPath<UILabel>(btn,"txt_num",true);
								txt.text = cur_i.ToString();
								txt.color = Color.white;
								JSONNode param = new JSONClass();
								param["script"].AsInt = cur_i - 1;
								GTools.AddBtnAction(btn,EBtnType.BTN_TYPE_LOCAL,GameViewState.TaskCheckTaskData,param.ToString());
							}
							else
							{
								UILabel txt = GTools.GetComponentInChildByPath<UILabel>(btn,"txt_num",true);
								txt.text = cur_i.ToString();
								txt.color = new Color(0.24f,0,0);
								JSONNode param = new JSONClass();
								param["script"].AsInt = cur_i - 1;
								GTools.AddBtnAction(btn,EBtnType.BTN_TYPE_LOCAL,GameViewState.TaskCheckTaskData,param.ToString());
							}

							GameObject fire = GTools.GetGameObjectInChildByPathSimple(btn,"fuben_fire");
							// The fire marker shows only on the stage matching the difficulty's
							// last-task marker.
							if((tabPage.index == 1 && cur_i == g_LastTaskSprite_PT) || (tabPage.index == 0 && cur_i == g_LashTaskSprite_JY))
							{
								fire.SetActive(true);
							}
							else
							{
								fire.SetActive(false);
							}
						}
						else
						{
							Debug.LogError("error!");
						}
					}

					if(!notLast)
					{
						GameObject tab_points = GTools.GetGameObjectInChildByPathSimple(fb_tab,"points");
						tab_points.SetActive(true);
					}

					uiCheckR.Add(fb_tab);
				}
				// Pages are added to the checkbox root one by one, and the root is reset once
				// after all of them.
				uiCheckR.ReSet();
				tabPage.isInitedFinish = true;
			}
		}
		else
		{
			//初始化活动
			
			JSONNode param = new JSONClass();
			param.Add("ID",string.Empty + userID);
			SendCommand(40,param.ToString(),string.Empty);
		}
		
	}


	/// <summary>
	/// Runs only in activity mode. Three fixed entries are built from task_json activity[0..2] on
	/// first use, so that array needs at least three items. The refresh flags are set on every
	/// call.
	/// </summary>
	void OnToChangeTabActivity()
	{
		if(gss != GameScriptState.EScriptActivity)
			return;
		int CHANGE_TAB_NUM = 3;
		UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second,"tab_root",true);
		UITabPage tabpage = tabRoot.GetCurPage();
		GameObject content = tabpage.content;
		GameObject grid = GTools.GetGameObjectInChildByPathSimple(content,"listview/grid");
		UICheckboxRoot uiCheckR = grid.GetComponent<UICheckboxRoot>();
		for(int i=0;i<CHANGE_TAB_NUM;i++)
		{
			GameObject UI_item = null;
			if(!tabpage.isInitedFinish)
			{
				UI_item = GTools.AddNGUIChild(grid,"Mt/2DUI/GameNGUI/Ui/ui_fb/ui_hdfb_item");
				string name = (string)task_json["activity"][i]["des"];
				UILabel txt_name = GTools.GetComponentInChildByPath<UILabel>(UI_item,"txt_name",true);
				txt_name.text = name;
				string icon_name = string.Empty;
				// Icons are fixed per slot index, not taken from the data.
				if(i == 0)
				{
					icon_name = "ui_fuben_hero";
				}
				else if(i==1)
				{
					icon_name = "ui_fenben_dan";
				}
				else if(i==2)
				{
					icon_name = "ui_fuben_baoxiang";
				}
				GameObject icon_ui = GTools.GetGameObjectInChildByPathSimple(UI_item,"icon");
				GTools.SetGameObjectSprite(icon_ui,icon_name);		
			}
			gRefreshActivity = true;
			isMainMenuLoaded = true;
			if(!tabpage.isInitedFinish)
			uiCheckR.Add(UI_item);
		}
		if(!tabpage.isInitedFinish)
			uiCheckR.ReSet();
		
		// Marked initialized on every call, so the rows are built only once.
		tabpage.isInitedFinish = true;
		
	}
	
	

	/// <summary>
	/// Maps the item's idSubtype (1, 2 or 3) to a fixed id. Any other subtype logs an error and
	/// returns 0.
	/// </summary>
	public int GetMoonCardId(int id)
	{
		int monthType = 0;
		MallItemBaseData itemMap = GameResources.GetMallItemBaseData(id);
		if(itemMap.idSubtype == 1)
		{
			monthType = 11;
		}
		else if(itemMap.idSubtype == 2)
		{
			monthType = 15;
		}
		else if(itemMap.idSubtype == 3)
		{
			monthType = 19;
		}
		else
		{
			Debug.LogError("Error!");
		}

		return monthType;
	}

	public void SetVIP(int level, int curOffset)
	{
		// The upgrade flag and the previous level are read before save_json is written.
		bool isupgrade = VIPLevel < level ? true : false;
		int prelevel = VIPLevel;
		save_json["user"]["vip_level"].AsInt = level;
		save_json["user"]["vip_exp"].AsInt = curOffset;
		// total sums expNeed for levels 1..level+1, and valid sums levels 1..level plus curOffset.
		// With expNeed 10/20/30, level 2 and offset 5, total is 60 and valid is 35, so the bar
		// shows 35/60 and 25 is still needed. At level 0, valid is just the offset.
		int total = 0,valid = 0;
		int maxLevel = 15;
		bool isMax = level >= maxLevel ? true : false;
		if(!isMax)
		{
			for(int i=1;i<=level+1;i++)
			{
				VIPBaseData vipbase = GameResources.GetVIPBaseData(i);
				total += vipbase.expNeed;
				if(i == level)
					valid = total;
			}
		}
		valid += curOffset;
 		
		// The main head label is always updated, while the shop panel is updated only when it is
		// open.
		UILabel lbl = GTools.GetComponentInChildByPath<UILabel>(mUI_Main,"main_head/vip/txt",true);
		lbl.text = "VIP"+level;
		if(IsInUISecond(GameViewState.EGameViewStateShop))
		{
			UILabel txt1 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"my_vip/txt_level",true);
			txt1.text = "VIP" + level.ToString();
			UILabel txt2 = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"my_vip/pb/txt_num",true);
			if(isMax)
				txt2.text = "Max/Max";
			else
				txt2.text = valid + "/"+total;
			UISlider pb = GTools.GetComponentInChildByPath<UISlider>(mUI_Second,"my_vip/pb",true);
			// At max level, total stays 0 and the float division gives a non-finite value, which
			// is replaced by 1 just below.
			float value = (float)valid/(float)total;
			if(isMax)
			{
				value = 1;
			}
			pb.value = value;
			GameObject UI_next = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"my_vip/next");
			if(!isMax)
			{
				UI_next.SetActive(true);
				//弄个多少钻
				int dimandNeed = total - valid;
				UILabel Txt_dimand = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"my_vip/next/txt_diamond",true);
				Txt_dimand.text = dimandNeed.ToString();
				int nextLevel = level+1;
				UILabel txt_NextLevel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"my_vip/next/txt_next_level",true);
				txt_NextLevel.text = "VIP" + nextLevel.ToString();
			}
			else
			{
				UI_next.SetActive(false);
			}

			//受限于商城创建已经买过的礼包报错，只能这两处商店限时礼包更新重复添加
			if(isupgrade)
			{
				UITabRoot tabRoot = GTools.GetComponentInChildByPath<UITabRoot>(mUI_Second,"tab_root",true);
				// On upgrade, if gift tab page 5 is built: reaching VIP 8 or higher reveals the
				// gift rows for levels 11..15, then buy buttons are enabled for each level from
				// prelevel+1 up to the new level. Rows are found by giftbagId name.
				UITabPage tabPage = tabRoot.GetPage(5);
				if(tabPage.isInitedFinish)
				{
					GameObject grid = GTools.GetGameObjectInChildByPathSimple(tabPage.content,"listview/grid");
					UICheckboxRoot uiCheckR = grid.GetComponent<UICheckboxRoot>();
					if(VIPLevel >= 8)
					{
						for(int i = 11;i <= maxLevel;i++)
						{
							VIPBaseData vipbase = GameResources.GetVIPBaseData(i);
							int id = vipbase.giftbagId;
							GameObject tabitem = GTools.GetGameObjectInChildByPathSimple(grid,id.ToString());
							tabitem.SetActive(true);
						}
						uiCheckR.ReSet();
					}
					for(int i=prelevel+1;i<=VIPLevel;i++)
					{
						VIPBaseData vipbase = GameResources.GetVIPBaseData(i);
						int id = vipbase.giftbagId;
						GameObject tabitem = GTools.GetGameObjectInChildByPathSimple(grid,id.ToString());
						GameObject buy = GTools.GetGameObjectInChildByPathSimple(tabitem,"btn_buy");
						NGuiSetButtonEnableMall(buy);
					}
				}
			}
		}


	}
	
	public void ComfirmMoonCardBuyReplace(JSONNode data)
	{
		// A diamond price takes precedence over cash. Cash is checked against the local balance
		// before the confirm state is queued. When both prices are zero, nothing happens.
		int diamond = data["diamond"].AsInt;
		int cash = data["cash"].AsInt;
		//不走replace的扣费流程
		if(diamond > 0)
		{
			General_UseDiamod(diamond,GameViewState.MallMoonCardBuy_Comfirm,data.ToString());
		}
		else if(cash > 0)
		{
			if(Cash >= cash)
			{
				AddGameState(GameViewState.MallMoonCardBuy_Comfirm,data);
			}
			else
			{
				GeneralFloatText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_MONEY_NOT"]);
				General_CloseView_UIDialog();
			}
		}
	}

	public void AddMallWeekScoreAvailableRewards(int idReward)	//可以领取的积分宝箱Id
	{
		// The list allows duplicates; Remove below drops only the first matching id.
		g_arrMallWeekScoreAvailableRewards.Add(idReward);
	}

	public void RemoveMallWeekScoreAvailableRewards(int idReward)	//可以领取的积分宝箱Id
	{
		g_arrMallWeekScoreAvailableRewards.Remove(idReward);
	}

	public bool HasMallWeekScoreAvailableRewards()
	{
		return g_arrMallWeekScoreAvailableRewards.Count > 0;
	}

	public bool IsAvailableRewards(int rewardid)
	{
		return g_arrMallWeekScoreAvailableRewards.Contains(rewardid);
	}

	public MallWeekScoreNode GetMallWeekScoreFirstAvailableRewardsNode()
	{
		MallWeekScoreNode result = null;
		// Reads element 0, so callers must check HasMallWeekScoreAvailableRewards first, as
		// UISetMallWeekScore does.
		int rewardid = (int)g_arrMallWeekScoreAvailableRewards[0];
		result = GameResources.GetMallWeekScoreConfigNode(rewardid);
		return result;
	}

	public void General_SetUISecondActive(bool isActive)
	{
		if(mUI_Second != null)
		{
			mUI_Second.SetActive(isActive);
		}
	}

	public IEnumerator GeneralCoSetSpritePosByLable(UISprite sprite,UILabel txt, Vector2 offset)
	{
		// Waits one frame before reading the label's width. The sprite is then placed so its right
		// edge meets the label's left edge, plus an offset. For example, a label at x 0 with width
		// 100 and a sprite of width 20 puts the sprite at -60.
		yield return 0;
		if(txt.overflowMethod == UILabel.Overflow.ResizeFreely && txt.pivot == UIWidget.Pivot.Center)
		{
			Vector3 posLocSp = sprite.transform.localPosition;
			Vector3 posLocTxt = txt.transform.localPosition;
			posLocSp = posLocTxt;
			posLocSp.x -= txt.width/2f;
			posLocSp.x -= sprite.width/2f;
			posLocSp.x += offset.x;
			posLocSp.y += offset.y;
			sprite.transform.localPosition = posLocSp;
		}
	}
	
	public void General_NumSelecter(string tip,int lowerlimit, int upperlimit, int defnum,int price,GameViewState state,JSONNode data = null)
	{
		// Configures the dialog only if it opened. The confirm button passes data as a JSON
		// string, or null. The lower limit is always enforced, and the upper limit only when it is
		// above 0.
		if(General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/general_num_selecter"))
		{
			UILabel txt_tip = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog,"tip",true);
			txt_tip.text = tip;
			GameObject UI_btn_comfirm = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"btn_comfirm");
			string id = data != null ? data.ToString() : null;
			GTools.AddBtnAction(UI_btn_comfirm,EBtnType.BTN_TYPE_LOCAL,state,id);
			GameObject UI_btn_cancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"btn_cancel");
			GTools.AddBtnAction(UI_btn_cancel,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_CloseUIDialog,null);
			//NumList
			UINumberSelect itemSelect = mUI_Dialog.GetComponent<UINumberSelect>();
			itemSelect.useLowerLimit = true;
			itemSelect.lowerlimitNum = lowerlimit;
			itemSelect.useUpperLimit = upperlimit > 0 ? true : false;
			itemSelect.upperlimitNum = upperlimit;
			itemSelect.price = price;
		}
	}


	public void General_AskDlg(string desc,GameViewState state,string resdata)
	{
		// Same pattern as the number selector: confirm fires the given state with resdata, and
		// cancel closes the dialog.
		if(General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_general_comfirm_dlg"))
		{
			UILabel lbl = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog,"txt",true);
			lbl.text = desc;

			GameObject comfirmBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"btn_comfirm");
			GTools.AddBtnAction(comfirmBtn,EBtnType.BTN_TYPE_LOCAL,state,resdata);
			
			GameObject cancelBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"btn_cancel");
			GTools.AddBtnAction(cancelBtn,EBtnType.BTN_TYPE_LOCAL,GameViewState.BTN_CloseUIDialog,null);
		}
	}
}
