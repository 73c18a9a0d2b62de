/*
 * Resets session state, logs users in through numbered server commands, and drives the
 * step-by-step tutorial guide. ResetGame tears down UI objects and the socket and restarts the
 * one-second ticker. ClearGlobalVariable, called by both ResetGame and LoginUser, reloads the
 * guide config and clears the click and rolling-text caches. Guide progress lives in
 * gGuideSection, gGuideStep and mGuide_ServerJson. GuideStep waits in coWaitForNextStep until
 * OnClick or coWaitScrollCaption sets is_readytonext, then follows next_step_id by starting itself
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour
{

/* ------------------------游戏状态管理-------------------------------*/
	#region 管理游戏状态并重启游戏
	private void ResetGame()
	{
		// Resets session flags and reloads the guide config first; gUser and gPas are cleared
		// there and again below.
		ClearGlobalVariable();
		SocketTools.CloseSocket(true);
		
		// Each reborn button is destroyed inside the loop and the list is cleared only afterwards,
		// so the loop never changes the list it walks.
		for(int i = 0; i < gRebornBtnList.Count; ++i)
		{	
			GameObject gc = (GameObject)gRebornBtnList[i];
			GameObject.DestroyObject(gc);
		}
		gRebornBtnList.Clear();
		
		gUser							= null;
		gPas							= null;
		iAniText 						= 0;
		gAniFarCount 					= 0;
		gIsTextOn 						= false;
		gHuiXuanFlag 					= false;
		gEffectBloodCount				= 0;
		gPlayTreatCount					= 0;
		gSubGuideStep					= 0;
		gIsInGuide  					= false;
		gameStateQueue.Clear();
		// Stops every coroutine on this behaviour, including the one-second ticker, which is why
		// UpdateOneSecond is started again near the end of this method.
		StopAllCoroutines();
		
		// Unity destroys objects only at the end of the frame, so each reference is also nulled;
		// null checks made later in the same frame, such as OnClick's ui_loading test, then see
		// the object as gone.
		GameObject.DestroyObject(gobjRolltxt);
		gobjRolltxt = null;
		GameObject.DestroyObject(GGobjMallTakeCardResult);
		GGobjMallTakeCardResult = null;
		GameObject.DestroyObject(mShowText);
		mShowText = null;
		GameObject.DestroyObject(garrow);
		garrow = null;
		GameObject.DestroyObject(gIconFinger);
		gIconFinger = null;
		GameObject.DestroyObject(mUI_Second);
		mUI_Second = null;
		GameObject.DestroyObject(objTitle);
		objTitle = null;
		
		GameObject.DestroyObject(ui_loading);
		ui_loading = null;
		GameObject.DestroyObject(aniObj);
		aniObj = null;
		GameObject.DestroyObject(mUI_Main);
		// The loaded flag is cleared together with the main UI, so the two stay in step.
		isMainMenuLoaded = false;
		mUI_Main = null;
		GameObject.DestroyObject(mUI_Dialog);
		mUI_Dialog = null;
		GameObject.DestroyObject(mUI_Thrid);
		mUI_Thrid = null;
		GameObject.DestroyObject(mUI_Guide);
		mUI_Guide = null;
		GameObject.DestroyObject(ui_battle);
		ui_battle = null;

		// The view-state trackers for the second, dialog and third layers go back to the null
		// state along with their destroyed panels.
		GVS_UISecond = NordeTia.GameViewState.EGameViewStateNull;
		mGameViewState_UIDialog = NordeTia.GameViewState.EGameViewStateNull;
		mGameViewState_UIThrid = NordeTia.GameViewState.EGameViewStateNull;

		// Unused assets are unloaded only after every reference above has been dropped; assets
		// that something still references are not unloaded.
		Resources.UnloadUnusedAssets();
    	System.GC.Collect();
		
		// A fresh animation holder replaces the one destroyed above.
		aniObj = new GameObject("GAnimateObj");

		if(mUiMainTexture != null)
		{
			gkUtility.ActiveGameObject(mUiMainTexture.gameObject,false);
		}

		StartCoroutine(UpdateOneSecond());
		// DestroyObject is deferred to the end of the frame, so the child count does not shrink
		// during the loop and every child of the second panel is visited.
		for(int i = 0;i<_UIPanel_Second.transform.GetChildCount();i++)
		{
			GameObject.DestroyObject(_UIPanel_Second.transform.GetChild(i).gameObject);
		}
	}
	public void ReCreateMainUI()
	{
		// Rebuilds only when a main UI already exists; with none, nothing is shown. Hiding it
		// first removes it from view at once, because NGUI destruction completes later.
		if(mUI_Main != null)
		{
			mUI_Main.SetActive(false);
			NGUITools.Destroy(mUI_Main);
			mUI_Main = null;
			ShowUIMain();
		}
	}
	/***** 为下次游戏重新初始化 */
	public void ClearGlobalVariable()
	{
		MoonCardId = 0;
		gIsDownBtnAuto 					= false;
		gss 							= GameScriptState.EScriptNormal;
		gUser							= null;
		gPas							= null;
		// Restores normal game speed in case a previous session paused or slowed time.
		Time.timeScale 					= 1.0f;
		isDown_UI_Menu_BTN				= true;
		isEvolutionAfter				= false;
		mGuide_ServerJson				= null;
		gIsFingerFade 					= false;
		mCurrGuideInfo					= null;
		gGuideBtnName					= string.Empty;
		gIsInGuide 						= false;
		gGuideSection					= 0;
		gGuideStep 						= 0;
		mGuideStep_Mark					= 0;

		guide_json						= JSONNode.Parse((Resources.Load("Mt/Task/guide",typeof(TextAsset)) as TextAsset).text);/***** 一次性缓存引导配置文件 */
		mClickBtnDownCache.Clear();/***** 清理按钮按下 */
		mArray_rolltxt.Clear();/***** 清理飘屏文字队列 */
	}
	#endregion//.游戏状态管理Ⅲ.

	IEnumerator coResumegame()
	{
		// Waits one frame, clears the pending command to -1, then logs in again with the
		// credentials saved in record_json.
		yield return 0;
		gReCommond.command = -1;
		CheckLoginUser(record_json["User"],record_json["Password"]);
	}
/* ------------------------用户登录管理-------------------------------*/
	#region 
	/***** 登录，sid当前账户*/
	public void LoginUser(string sID,string sPas = "")
	{
		// Global state is cleared even when the name turns out to be empty and nothing is sent.
		ClearGlobalVariable();
		if(sID == null || sID.Length < 1)
		{
			StartCoroutine(coShowText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_EMPTY_NAME"]));
			return;
		}
		gUser = sID;
		gPas = sPas;
		JSONNode jNode = new JSONClass();
		// Concatenating with string.Empty turns each value into a string before it goes into the
		// JSON body.
		jNode.Add("user",string.Empty + sID);
		jNode.Add("password",string.Empty + sPas);
		jNode.Add("friuserkey",string.Empty + ZentenexLib.mZentenexUserkey);/***** 游戏渠道友逗SDK */
		SendCommand(10510,jNode.ToString(),string.Empty);
	}
	/***** 重新登录 */
	public void CheckLoginUser(string sID,string sPas = "")
	{
		// Unlike LoginUser, this path keeps the current global state and does not clear it.
		if(sID == null || sID.Length < 1)
		{
			StartCoroutine(coShowText(STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_EMPTY_NAME"]));
			return;
		}
		StartCoroutine(coCheckLoginUser(sID,sPas));
	}
	IEnumerator coCheckLoginUser(string sID,string sPas)
	{
		bool isSend = true;
		
		// Repeating the same user sends nothing and only refreshes the stored password. Example:
		// gUser "a" and sID "a" give isSend false; gUser null or "b" gives true.
		if(gUser != null && gUser == sID)
		{
			isSend = false;
		}
		gUser = sID;
		gPas = sPas;

		if(isSend)
		{
			// The current server address is set before Init, and the one-second wait separates
			// Init from the 10500 login send.
			GameNetEngineMt.GAME_SERVER_URL = CURR_SEVER_IP;
			GameNetEngineMt.GAME_SERVER_PORT = CURR_SEVER_PORT;
			mGameNetEngine.Init();
			yield return new WaitForSeconds(1.0f);

			JSONNode jNode = new JSONClass();
			jNode.Add("user",string.Empty + sID);
			jNode.Add("password",string.Empty + sPas);
			jNode.Add("friuserkey",string.Empty + ZentenexLib.mZentenexUserkey);/***** 游戏渠道友逗SDK */
			SendCommand(10500,jNode.ToString(),string.Empty);
		}
		yield return 0;
	}
	/*******************切换用户  为SDK服务 ********************/
	public void LogoutUser()
	{
		GameObject.DestroyObject(m_cardui_logo_scene);
		// ResetGame stops all coroutines, so the game-state coroutine has to be started again
		// before the login UI is shown.
		ResetGame();
		
		StartCoroutine(coGameState());
		GotoLoginUi();/***** 转到用户登录界面 */
	}
	#endregion//.用户登录管理Ⅲ.

	/***** 循环等待玩家操作产生ready标记 */
	IEnumerator coWaitForNextStep()
	{
		// The object is fetched once and its flag is polled every frame; the loop ends only when
		// other code sets is_readytonext on the object GetGuideInfo returns for this section and
		// step.
		GuideInfo guideInfo = GetGuideInfo(gGuideSection,gGuideStep);
		while(guideInfo.is_readytonext == 0)/***** 检测指定步骤时进入界面还没有真正显示,所以需要等待一会确认,此时标记根本处理不可能过来 */
		{ 
			yield return 0; 
		}
		if(guideInfo.is_mark == 1)
		{
			// Marked steps report progress with command 42 and an empty body, and the guide waits
			// for that send to finish.
			yield return StartCoroutine(coSendCommand(42,"{}",string.Empty));
		}
	}
	
	/***** 按钮按下后本游戏状态完成前保证只处理一次 */
	private IEnumerator coOnClickDelay(int gamestate,BtnAction act)
	{
		// While the entry exists, OnClick ignores further clicks for the same game state; it is
		// removed after 0.6 seconds.
		mClickBtnDownCache.Add(gamestate,act);
		yield return new WaitForSeconds(0.6f);
		mClickBtnDownCache.Remove(gamestate);
	}
	void OnClick(BtnRequset requset)
	{
		// Clicks are dropped entirely while the loading UI exists.
		if(ui_loading != null)
			return;
		mAudioManager.Play("Mt/music/sound_click",false);
		BtnAction action = requset.mBtn_Request;
		// Clicks without a request action get key -1 but never start the delay below, so they are
		// not throttled.
		int curr_state = -1;
		if(requset.mBtn_Request != null)
		{
			curr_state = requset.mBtn_Request.state;
		}

		if(!mClickBtnDownCache.ContainsKey(curr_state))/***** 防止按钮按下指定游戏状态没有完成重复按下 */
		{
			// The close action runs before the request action.
			if(requset.mBtn_CloseView != null)
			{
				coBtnAcion(requset.mBtn_CloseView);
			}
			if(requset.mBtn_Request != null)
			{
				coBtnAcion(requset.mBtn_Request);
				StartCoroutine(coOnClickDelay(curr_state,requset.mBtn_Request));
			}
			// While the scenario text is still typing, the click is consumed here, and the guide
			// handling below is skipped as well.
			if(mIsGuideScenario && requset.btnName.Equals("btn_guide_fb"))/***** 剧情副本末尾点下一步继续进行 */
			{
				int finish_id = curr_guide_scenario_base["finish_id"].AsInt;
				{
					GuideLabelWrite b = GTools.GetComponentInChildByPath<GuideLabelWrite>(mUI_Guide,"Child/ui_content/Label",true);
					if(!b.isEnd)
						return;	
				}
				// A positive scenario step shows the next dungeon guide; otherwise the scenario
				// ends and the dungeon scenario is requested for guide_scenario_copy_id.
				if(guide_scenario_step > 0)
				{
					General_CloseView_UIGuide(false);
					General_ShowView_Guide_Fuben();
				}
				else
				{
					General_CloseView_UIGuide(true);
					mIsGuideScenario = false;
					SendCommand_FubenScenario(guide_scenario_copy_id);
				}
			}
			// Section 0 means no guide is active.
			if(gIsInGuide && gGuideSection != 0)/***** 为引导步骤等待服务器自动发送下一条消息 */
			{
				if(requset.btnName.Equals("ui_btn_guide") || requset.btnName.Equals(gGuideBtnName))
				{
					GuideInfo g = GetGuideInfo(gGuideSection,gGuideStep);
					// On dialogue steps whose text is still being written, the click only lets the
					// text finish.
					if(g.is_show_txt == 1 && g.is_dialogue == 1)
					{
						{
							GuideLabelWrite label = GTools.GetComponentInChildByPath<GuideLabelWrite>(mUI_Guide,"Child/ui_content/Label",true);
							if(!label.isEnd)
							{
								return;	
							}
						}
					}
					
					// Only steps that do not wait for server data are advanced locally; other
					// steps leave the flag for other code to set.
					if(g.is_server_data == 0)
					{
						g.is_readytonext = 1;
					}
				}
			}
		}
	}
	/// <summary>
	/// Press events run the request action directly, without the loading check or the click
	/// throttle.
	/// </summary>
	public void OnPressDown(BtnRequset request)
	{
		if(request.mBtn_Request != null)
		{
			coBtnAcion(request.mBtn_Request);
		}
	}
	public void OnPressUp(BtnRequset request)
	{
		if(request.mBtn_Request != null)
		{
			coBtnAcion(request.mBtn_Request);
		}
	}
	
	/******* 初始化引导步骤 */
	public void InitGuideStep()
	{
		gIsInGuide = true;
		// The section label is read from guide_base using the current section number, and the step
		// is remapped before states are queued. Example: section "1" at step 70 becomes 71 and
		// queues the shop and the special step; 10059 becomes 59.
		string section = (string)(guide_json["guide_base"][string.Empty + gGuideSection]["section"]);
		switch(section)
		{
		case "1":	
			if(gGuideStep == 70 || gGuideStep == 71)
			{
				gGuideStep = 71;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 71;
				AddGameState(NordeTia.GameViewState.EGameViewStateShop);
			}
			else if(gGuideStep == 76)
			{
				gGuideStep = 77;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 77;
			}
			else if(gGuideStep == 46 || gGuideStep == 50)
			{
				gGuideStep = 51;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 51;
			}
			else if(gGuideStep == 10059)
			{
				gGuideStep = 59;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 59;
			}
			else if(gGuideStep == 10066)
			{
				gGuideStep = 66;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 66;
			}
			herofriendid = 0;
			AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			break;
		case "2":	
			if(gGuideStep ==5 )
			{
				gGuideStep = 7;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 8;
			}
			AddGameState(NordeTia.GameViewState.EGameViewStateHeroList);
			AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			break;
		case "3":	
			AddGameState(NordeTia.GameViewState.BTN_MenuFriend);
			break;
		case "5":
		case "6":	
			AddGameState(NordeTia.GameViewState.EGameViewStateFB);
			AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			break;
		case "7":	
			AddGameState(NordeTia.GameViewState.EGameViewStateStudyTeamSkill);
			AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			break;
		case "8":
			// These are separate ifs, but each block leaves gGuideStep at a value no later test
			// matches (10 becomes 11), so at most one block runs; steps 11 to 13 queue nothing.
			if(gGuideStep < 7)
			{
				AddGameState(NordeTia.GameViewState.BTN_MenuMercenary);
			}
			if(gGuideStep == 7)
			{
				gGuideStep = 7;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 7;
				AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			}
			if(gGuideStep == 8)
			{
				gGuideStep = 8;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 8;
				AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			}
			if(gGuideStep == 9)
			{
				gGuideStep = 9;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 9;
				AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			}
			if(gGuideStep == 10)
			{
				AddGameState(NordeTia.GameViewState.BTN_MercenaryFreshManGetTask);
				gGuideStep = 11;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 11;
				AddGameState(NordeTia.GameViewState.EGameViewStateGuideSpecialStep);
			}
			
			if(gGuideStep == 14)
			{
				
				// 999999 marks the section finished. GuideStep treats the same value as terminal,
				// and the whole progress object is saved with command 42.
				gGuideStep = 999999;
				mGuide_ServerJson[string.Empty + gGuideSection]["step"].AsInt = 999999;
				gIsInGuide = false;
				JSONNode param = new JSONClass();
				param.Add("gameguide",mGuide_ServerJson);
				SendCommand(42,param.ToString());
			}
			break;
		default:
			break;
		}
	}
	/***** 游戏状态增加引导UI的显示，用于战斗时外部调用，游戏状态处理时递归调用则直接写GuideStep */
	public void GameViewStateGuideShow()
	{
		// Entry point for callers outside the state queue; the order is pre-show setup, then the
		// view, then post-show work.
		BeforeGuideShow();
		General_ShowView_Guide();
		AfterGuideShow();
	}
	public IEnumerator GuideStep(bool isFirstStep = false)
	{
		gIsInGuide = true;
		Debug.Log("gGuideStep:" + gGuideStep);
		// The first step shows at once; later steps go through the game-state queue.
		if(isFirstStep)
		{
			General_ShowView_Guide();
			AfterGuideShow();
		}
		else
		{
			AddGameState(NordeTia.GameViewState.EGameViewStateGuideShow);
		}
		yield return StartCoroutine(coWaitForNextStep());
		
		General_CloseView_UIGuide(false);
		GuideInfo guideInfo = GetGuideInfo(gGuideSection,gGuideStep);
		// Follows next_step_id unless it is zero, negative or 999999. The next GuideStep is
		// started but not awaited, so this coroutine ends while the next one runs.
		if(guideInfo.next_step_id > 0  && guideInfo.next_step_id != 999999)
		{
			gGuideStep = guideInfo.next_step_id;
			StartCoroutine(GuideStep(false));
		}
		else
		{
			Debug.Log("aaaa");
			gIsInGuide = false;
			gIsFingerFade = true;
			if(mUiGuideHint != null)
				NGUITools.SetActive(mUiGuideHint,false);
			General_CloseView_UIGuide(true);
			// Stores the last step id as this section's progress, then zeroes section and step so
			// OnClick stops guide handling.
			mGuide_ServerJson[string.Empty + gGuideSection]["step"] = string.Empty + guideInfo.id;
			gGuideSection = 0;
			gGuideStep = 0;
			
			if(mIsFirstDayLogin == 1)
			{
				// On a first-day login, command 12700 is sent with no body once a guide section
				// ends.
				SendCommand(12700,null,string.Empty);
			}
		}
	}
	public void BeforeGuideShow()
	{
		if(gGuideSection == 8)
		{
			// The dialog is filled in only when General_ShowView_UIDialog returns true.
			if(gGuideStep == 2 && General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_yRewardDlg"))
			{
				GameObject txt_playerInfo = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"txt_playerInfo");
				NGUITools.SetActive(txt_playerInfo,false);
				GameObject btn_ok 		= GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"btn_ok");
				GTools.AddBtnAction(btn_ok,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MercenaryFreshManGetTask,null);
				GTools.GetComponentInChildByPath<UILabel>(btn_ok,"txt",true).text = strings_global_json["GLOBAL_BUTTON_CONFIRM"];

				UILabel txt_name		= GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog,"txt_name/txt_name",true);
				txt_name.text = save_json["user"]["nickname"] + ":";
				UILabel txt_content		= GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog,"txt_content",true);
				txt_content.text = string.Empty + GetGuideInfo(8,2).content;
			}
			if(gGuideStep == 12 && General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_yRewardDlg"))
			{
				GameObject btn_ok 		= GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"btn_ok");
				GTools.AddBtnAction(btn_ok,EBtnType.BTN_TYPE_LOCAL,NordeTia.GameViewState.BTN_MercenaryRoom,null);

				UILabel txt_name		= GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog,"txt_name/txt_name",true);
				txt_name.text = save_json["user"]["nickname"] + ":";
				UILabel txt_content		= GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog,"txt_content",true);
				txt_content.text = string.Empty + GetGuideInfo(8,12).content;

				GameObject txt_playerInfo = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog,"txt_playerInfo");
				GTools.GetComponentInChildByPath<UILabel>(txt_playerInfo,"txt_name",true).text = save_json["user"]["nickname"];
				GTools.GetComponentInChildByPath<UILabel>(txt_playerInfo,"txt_level",true).text = string.Empty + mYBUserInfo.mercenary_level;
				
				// With zero current mercenary experience, the score shows sexp from the battle
				// data instead.
				if(mYBUserInfo.mercenary_curr_exp == 0)				
				{
					GTools.GetComponentInChildByPath<UILabel>(txt_playerInfo,"txt_score",true).text = string.Empty + gBattleData["sexp"].AsInt;
				}
				else
				{
					GTools.GetComponentInChildByPath<UILabel>(txt_playerInfo,"txt_score",true).text = string.Empty + mYBUserInfo.mercenary_curr_exp;
				}
			}
		}

		if(gGuideSection == 1)
		{
			// Selected step ids in section 1 rebuild the main UI from scratch; step 71 only shows
			// it.
			switch(GetGuideInfo(gGuideSection,gGuideStep).id)
			{
			case 68:case 74:case 77:case 51:case 85:case 999998:
				ReCreateMainUI();
				break;
			case 71:
				ShowUIMain();
				break;
			}
		}
	}
	public IEnumerator coWaitForShowGuideWithCreateHero()
	{
		// Hides the guide background and texts for two seconds, then shows them again.
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Guide,"Child/bg"),false);
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Guide,"Child/ui_txt"),false);
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Guide,"Child/ui_content"),false);
		yield return new WaitForSeconds(2.0f);
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Guide,"Child/bg"),true);
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Guide,"Child/ui_txt"),true);
		NGUITools.SetActive(GTools.GetGameObjectInChildByPathSimple(mUI_Guide,"Child/ui_content"),true);
	}
	private void RequestAreaTask(int areaid)
	{
		JSONNode jNode = new JSONClass();
		jNode.Add("area",string.Empty + areaid);
		SendCommand(12402,jNode.ToString());
	}
	IEnumerator coWaitScrollCaption()
	{
		GuideLabelWrite script = null;
		GameObject obj = null;
		obj = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"Child/Label");	
		script = obj.GetComponent<GuideLabelWrite>();
		// Unity's null comparison turns true once the component is destroyed, so this loop ends
		// when the GuideLabelWrite on the caption is destroyed.
		while(script != null)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(2.0f);
		General_CloseView_UISecond();
		
		// Marks the current step ready, which releases the wait in coWaitForNextStep.
		GetGuideInfo(gGuideSection,gGuideStep).is_readytonext = 1;
	}
	
	IEnumerator coFingerActionOnArrow()
	{
		// Polls each frame until the arrow object exists.
		while(garrow == null)
		{
			yield return 0;
		}
		GameObject go = GTools.GetGameObjectInChild(garrow,"arrow/arrow/scencearrow_arrow");
		gIsFingerFade = true;
		
		Camera gameCamera3D		= GTools.GetComponentInChildByPath<Camera>(ui_battle,"bg/animation/Cube/Camera3DF",true);
		// Projects the 3D arrow through the battle camera into 2D UI space, so the finger lands on
		// the arrow.
		Vector3 posstart = GTools.GetUIPosBy3DGameObj(go,gameCamera3D,mNGUI_2DCamera);
		// The finger moves from the arrow by a small offset of -0.04 on x and 0.02 on y.
		Vector3 posend = posstart + new Vector3(-0.04f,0.02f,0);

		StartCoroutine(coShowFingerDown(posstart,posend));
	}
}
