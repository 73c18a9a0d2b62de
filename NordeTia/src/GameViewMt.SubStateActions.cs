/*
 * Handles what happens after the game view's sub-state buttons and list rows are pressed: it
 * builds and sends battle, reward, team-leader and friend-list requests through SendCommand,
 * changes stamina ("tl") in the save record, shows timed prompt dialogs, animates a guide finger,
 * and records list choices before switching state. Most methods read and write save_json["user"]
 * and parallel JSON lists held by the partial class. State changes go either straight through
 * AddGameState or are deferred through nextGameViewState. A finger coroutine applies the deferred
 * state, then calls fFingerDelegate, once gIsFingerFade becomes true.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;
using System.Collections.Generic;

public partial class GameViewMt : MonoBehaviour
{
//further to sub state button event function
	private void ToStateBattle()
	{
        // gAniSpeed is 1-based: a speed of 1 selects gAniScale[0].
        Time.timeScale = gAniScale[gAniSpeed - 1];
        // Parsing the string form yields a new node, so the edits below do not change the shared
        // battle template in gamec_json.
        JSONNode battleNode = JSONNode.Parse(gamec_json ["battle"].ToString ());
		battleNode["ID"].AsInt = userID;
		battleNode["BS"].AsInt = gBattleStep;
		
		// The first two script slots come from the saved user script; slot 2 holds the current
		// script state gss.
		for (int i = 0; i < 2; i++) {
            battleNode["Script"][i].AsInt = save_json["user"]["script"][i].AsInt;
        }
		battleNode["Script"][2].AsInt = (int)this.gss;
		
		for(int i=0;i<6;i++){
            battleNode[ "Lineup"][i].AsInt = lineupteam[i]; 
		}
		
		battleNode["FID"].AsInt = herofriendid;

        // Only dead heroes are flagged; the other slots keep whatever the template holds.
        for( int i = 0;i < 6;i++ )
        {
            if( gIsHeroDeaths[ i ] ) battleNode[ "IsDeath"][i].AsInt = 1;
        }

        battleNode["lineuporder"] = record_json["lineuporder"];

		// In this battle state the request goes out as command 43 when a task index is set, and as
		// command 6 otherwise. Every other state sends command 29.
		if(mBattleState == NordeTia.BattleState.EBattleStateCS)
		{
            if( gYBTaskIndex != -1 )
            {
                // The vcode comes from gBattleData or from gYongBingTask_json, depending on
                // IsMemTask for the current hero list response.
                if (IsMemTask(DataResponse_HeroList))
                {
                    battleNode.Add("vcode", this.gBattleData["vcode"]);
                }
                else
                {
                    battleNode.Add("vcode", this.gYongBingTask_json["vcode"]);
                }

                battleNode.Add("gti", "" + this.gYBTaskIndex);
                battleNode.Add("memyb", save_json["user"]["memyb"]);

                if (this.garrow != null) gkUtility.ActiveBoxCollider(this.garrow, false);

                SendCommand(43, battleNode.ToString(), string.Empty);
            }
            else
            {
                // gIsLastTask is captured before command 6 is sent, so it reflects the task list
                // as it was when the battle was requested.
                this.gIsLastTask = IfLastTask();
                if (this.garrow != null) gkUtility.ActiveBoxCollider(this.garrow, false);

                SendCommand(6, battleNode.ToString(), string.Empty);
            }

            if (this.gIsInGuide)
            {
                gkUtility.ActiveGameObject(this.garrow, false);
            }
		}
		else
		{
            // The friend id in the request is replaced with gFriendID, which overrides the
            // herofriendid written earlier.
            if (this.garrow != null) gkUtility.ActiveGameObject(this.garrow, false);

            battleNode["FID"].AsInt = gFriendID;
			SendCommand(29, battleNode.ToString(), string.Empty);
        }
	}

	/// <summary>
	/// Adds tl to the saved stamina and caps it at 120. Example: 115 plus 10 gives 125, which is
	/// clamped to 120 and hides the timer object. Spending from a full bar (120 or more) first
	/// stamps the current time when offline, so the refill clock starts counting from now.
	/// </summary>
	private void ChangeTL(int tl)
	{
		if(tl<0)
		{
			if (save_json["user"]["tl"].AsInt >= 120)
			{
				int itime=gkUtility.timeStamp(System.DateTime.Now);
				if (!isUseNet)
				{
					save_json["user"]["time"].AsInt = itime;
				}
			}

			// Spending always shows the timer object, because the bar is then below full (or was
			// never full).
			save_json["user"]["tl"].AsInt += tl;
			gkUtility.ActiveGameObject(gObjTime,true);
		}
		else
		{
			save_json["user"]["tl"].AsInt += tl;
			if (save_json["user"]["tl"].AsInt >= 120)
			{
				int itime=gkUtility.timeStamp(System.DateTime.Now);
				if (!isUseNet)
				{
					save_json["user"]["time"].AsInt = itime;
				}
				save_json["user"]["tl"].AsInt = 120;
				gkUtility.ActiveGameObject(gObjTime,false);
			}
		}

		// The energy label shows the new value right away, and SaveRecord then writes the changed
		// save_json.
		UILabel ul = GTools.GetComponentInChildByPath<UILabel>(mUI_Main,"main_head/energy/info/txt_cur", true);

		ul.text = save_json["user"]["tl"];

		UILabel ultime = GTools.GetComponentInChildByPath<UILabel>(mUI_Main,"main_head/power_time", true);

		SaveRecord();
	}

	/// <summary>
	/// Only one prompt exists at a time, because the previous one is destroyed first. The "get
	/// success" text is the only one that also moves the state on after 1 second: to the home page
	/// during the guide, or to the reward view otherwise. Other texts are simply removed after 1.5
	/// seconds.
	/// </summary>
	private IEnumerator coShowText(string text)
	{
		Destroy(mShowText);

		mShowText = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/cardui_Promptdlg");

		if (mShowText != null)
		{
			UILabel txt = GTools.GetComponentInChildByPath<UILabel>(mShowText, "txt", true);
			txt.text = text;
		}

		if (text.Equals((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_GET_SUCCESS"]))
		{
			yield return new WaitForSeconds(1f);
			Destroy(mShowText);
			
			// During the guide, the current guide step is marked ready so the guide can move on.
			if (gIsInGuide) 
			{
				AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
				GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
			}else
				AddGameState(NordeTia.GameViewState.EGameViewStateReward);
		}
		else
		{
			yield return new WaitForSeconds(1.5f);
			Destroy(mShowText);
		}
	}

	/// <summary>
	/// Shows the prompt inside the general dialog slot for 2.5 seconds, then closes that slot.
	/// </summary>
	private IEnumerator coShowJiNeng(string text)
	{
		if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_Promptdlg"))
		{
			UILabel txt = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "txt", true);
			txt.text = text;
		}
		yield return new WaitForSeconds(2.5f);
		General_CloseView_UIDialog();
	}

	private IEnumerator coCloseDialogWatiForSeconds(float fs)
	{
		// A missing dialog only adds a one-frame wait; the timed wait and the close call still
		// run.
		if(mUI_Dialog==null)
			yield return 0;
		yield return new WaitForSeconds(fs);
		General_CloseView_UIDialog();
    }  

	/// <summary>
	/// The four properties below are plain wrappers over their backing fields, with no checks.
	/// </summary>
	public GuideInfo mCurrGuideInfo
    {
		get {return _mCurrGuideInfo;}
		set {_mCurrGuideInfo = value;}
	}
	
	public bool gIsInGuide
	{
		get {	return _gIsInGuide;	}
		set {	_gIsInGuide = value;	}
	}
	
	public int gGuideSection
	{
		get {	return _gGuideSection;	}
		set {	_gGuideSection = value;	}
	}
	
	public int gGuideStep
	{
		get {	return _gGuideStep;	}
		set {	_gGuideStep = value;	}
	}

	// Show Finger
	private IEnumerator coShowFingerDown(Vector3 posstart, Vector3 posend)
    {
		// If a fade is pending, waiting one frame lets a finger loop that is still running see the
		// flag and end before the flag is cleared for this run.
		if (gIsFingerFade) yield return 0;
        gIsFingerFade = false;

		if (gIconFinger == null)
		{
			gIconFinger = GTools.AddNGUIChild(mUI_Guide, "Mt/2DUI/GameNGUI/Ui_Guide/cardui_icon_finger");
		}

		gIconFinger.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 20.0f);
		gIconFinger.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

		// The finger moves back and forth, one leg every slife seconds: even legs go from start to
		// end, odd legs go back. Example: at ftime 0.5, nlife is 1 and rtime is 0.15, so the
		// finger sits about 43% of the way back from posend.
		float slife = 0.35f;
		float ftime = 0.0f;
		Vector3 dpos = posend - posstart;

		if (GetGuideInfo(gGuideSection, gGuideStep).is_shou_hint == 1) {
			StartCoroutine(coShowGuideHint(posstart));
		}

		while(!gIsFingerFade)
        {
			if(gIconFinger != null)
			{
				int nlife = (int)(ftime/slife);
				float rtime = ftime - nlife * slife;
				if(nlife%2 == 0)
				{
					gIconFinger.transform.position = posstart + dpos*(rtime/slife);
				}
				else
				{
					gIconFinger.transform.position = posend - dpos*(rtime/slife);
				}
				// Time only advances while the icon exists, so the motion pauses if the icon is
				// gone.
				ftime += Time.deltaTime;
			}

			yield return 0;
		}

		// The loop ends only when gIsFingerFade is true. The icon is then removed, a deferred
		// state is applied unless it is None, and the callback runs.
		Destroy(gIconFinger);
		gIconFinger = null;

		if(nextGameViewState != NordeTia.GameViewState.EGameViewStateNone)
		{
			gameViewState = nextGameViewState;
		}

		if(fFingerDelegate != null)
		{
			fFingerDelegate();
		}
	}
	
	private IEnumerator coShowFingerDown(GameObject gobj)
	{
		if (gIsFingerFade) yield return 0;
		// This extra 0.2 s wait runs before the flag is reset, so the target object can settle
		// before the finger appears.
		yield return new WaitForSeconds(0.2f);
        gIsFingerFade = false;

		if (gIconFinger == null)
		{
		    gIconFinger = GTools.AddNGUIChild(mUI_Guide, "Mt/2DUI/GameNGUI/Ui_Guide/cardui_icon_finger");
		}
		gIconFinger.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		gIconFinger.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 20.0f);

		// With no target, the coroutine stops here and leaves the icon shown, without applying
		// nextGameViewState or calling fFingerDelegate.
		if(gobj == null) yield break;

		// The tap gesture starts slightly left of the target and moves a short way right and down.
		Vector3 posstart = gobj.transform.position + new Vector3(-0.05f,0.0f,0.0f);
		Vector3 posend = posstart + new Vector3(0.04f,-0.04f,0.0f);


		if (GetGuideInfo(gGuideSection, gGuideStep).is_shou_hint == 1) {
			// The hint appears at the target's own position, not at the offset start.
			StartCoroutine(coShowGuideHint(gobj.transform.position));
		}

		float slife = 0.35f;
		float ftime = 0.0f;
		Vector3 dpos = posend - posstart;
		
		while(!gIsFingerFade)
        {
			if(gIconFinger != null)
			{
				int nlife = (int)(ftime/slife);
				float rtime = ftime - nlife * slife;
				if(nlife%2 == 0)
				{
					gIconFinger.transform.position = posstart + dpos*(rtime/slife);
				}
				else
				{
					gIconFinger.transform.position = posend - dpos*(rtime/slife);
				}
				ftime += Time.deltaTime;
			}
			
			yield return 0;
		}
		
		Destroy(gIconFinger);
		gIconFinger = null;
		
		if(nextGameViewState != NordeTia.GameViewState.EGameViewStateNone)
		{
			gameViewState = nextGameViewState;
		}
		
		if(fFingerDelegate != null)
		{
			fFingerDelegate();
		}
	}
	
	/// <summary>
	/// Slower variant with 0.4 s legs; it sets no rotation and shows no hint.
	/// </summary>
	private IEnumerator coShowFingerDownSlow(Vector3 posstart, Vector3 posend)
    {
		if (gIsFingerFade) yield return 0;
        gIsFingerFade = false;
		
		if (gIconFinger == null)
		{
			gIconFinger = GTools.AddNGUIChild(mUI_Guide, "Mt/2DUI/GameNGUI/Ui_Guide/cardui_icon_finger");
		}
		gIconFinger.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		
		float slife = 0.4f;
		float ftime = 0.0f;
		Vector3 dpos = posend - posstart;
		
		while(!gIsFingerFade)
        {
			if(gIconFinger != null)
			{
				int nlife = (int)(ftime/slife);
				float rtime = ftime - nlife * slife;
				if(nlife%2 == 0)
				{
					gIconFinger.transform.position = posstart + dpos*(rtime/slife);
				}
				else
				{
					gIconFinger.transform.position = posend - dpos*(rtime/slife);
				}
				ftime += Time.deltaTime;
			}
			
			yield return 0;
		}
		
		Destroy(gIconFinger);
		gIconFinger = null;
		
		if(nextGameViewState != NordeTia.GameViewState.EGameViewStateNone)
		{
			gameViewState = nextGameViewState;
		}
		
		if(fFingerDelegate != null)
		{
			fFingerDelegate();
		}
	}

	private IEnumerator coShowFingerMove(Vector3 posstart, Vector3 posend)
    {
		if (gIsFingerFade) yield return 0;
        gIsFingerFade = false;

		if (gIconFinger == null)
		{
			gIconFinger = GTools.AddNGUIChild(mUI_Guide, "Mt/2DUI/GameNGUI/Ui_Guide/cardui_icon_finger");
		}

		// Even one-second legs slide from start to end, odd legs hold at the end, and then the
		// finger snaps back to start.
		float slife = 1.0f;
		float ftime = 0.0f;
		Vector3 dpos = posend - posstart;

		while(!gIsFingerFade)
        {
			if(gIconFinger != null)
			{
				int nlife = (int)(ftime/slife);
				float rtime = ftime - nlife * slife;
				gIconFinger.transform.position = posstart;
				if(nlife%2 == 0)
				{
					gIconFinger.transform.position = posstart + dpos*(rtime/slife);
				}
				else
				{
					gIconFinger.transform.position = posend;
				}
				ftime += Time.deltaTime;
			}
			
			yield return 0;
		}

		Destroy(gIconFinger);
		gIconFinger = null;

		if(nextGameViewState != NordeTia.GameViewState.EGameViewStateNone)
		{
			gameViewState = nextGameViewState;
		}

		if(fFingerDelegate != null)
		{
			fFingerDelegate();
		}
	}

	#region -------------------ShowObject when change the select ListView Item in some gameviewstate

#region ---------------当卡牌列表中某个选中的image来显示被选中的卡牌的状态

	/// <summary>
	/// Replaces the first entry of eat_json with the chosen hero and keeps the rest. Example:
	/// ["5","9"] becomes ["7","9"] when hero 7 is chosen. An empty eat_json gives a one-entry list.
	/// At guide step 6 only row 0 is accepted, and the switch is deferred to nextGameViewState
	/// rather than made at once.
	/// </summary>
	public void NGuiListViewChangedUpgradeHeroChooseEat(int index)
	{
		int ilistItem = index;

		// 由于只有在新人引导中,升级的时候会执行NGuiListViewChangedUpgradeHeroChooseEat
		// 新人引导升级时,在这个函数里执行动画的话,动画会停
		int gss = save_json["user"]["guidestep"].AsInt;
		// && binds tighter than ||, so this reads (step 6 and row 0) or (any other step). Note
		// that the local gss here shadows the field of the same name.
		if (gss == 6 && ilistItem == 0 || gss != 6) {
			
			SimpleJSON.JSONNode inode = SimpleJSON.JSONNode.Parse("[]");
			inode.Add(((int)gHeroIfList[index]).ToString());
			for (int i = 1;i < this.eat_json.Count;i++)
			{
				inode.Add(this.eat_json[i]);
			}
			this.eat_json = inode;

			if (gss != 6)
				AddGameState(NordeTia.GameViewState.EGameViewStateUpgradeHero);
			else 
				this.nextGameViewState = NordeTia.GameViewState.EGameViewStateUpgradeHero;
		}
	}

	/// <summary>
	/// Looks up leadership in gamec_json "cardsleadership", indexed by heroattr[1] and by whether
	/// the hero name contains "+". Example: a "+" hero with heroattr[1] of 4 and sublevel 2 reads
	/// index 7. A "+" hero whose value is neither 3 nor 4 falls to index 12 + sublevel.
	/// </summary>
	private int GetLeaderByHeroId(int heroid, int sublevel)
	{
		SimpleJSON.JSONNode attr = hero_json["heros"][heroid];
		int qa = attr["heroattr"][1].AsInt;
		string heroname = (string)attr["heroname"];
		bool isadd = heroname.Contains("+");
		if (!isadd)
		{
			if (qa <= 3)
			{
				return gamec_json["cardsleadership"][qa - 1].AsInt;
			}
			else if (qa == 4)
			{
				return gamec_json["cardsleadership"][4].AsInt;
			}
			else
			{
				return gamec_json["cardsleadership"][11].AsInt;
			}
		}
		else
		{
			if (qa == 3)
			{
				return gamec_json["cardsleadership"][3].AsInt;
			}
			else if (qa == 4)
			{
				return gamec_json["cardsleadership"][5 + sublevel].AsInt;
			}
			else
			{
				return gamec_json["cardsleadership"][(12 + sublevel)].AsInt;
			}
		}
	}

	private int GetExpByHeroId(int heroid)
	{
		SimpleJSON.JSONNode attr = hero_json["heros"][heroid];
		int qa = attr["heroattr"][1].AsInt;
		string heroname = (string)attr["heroname"];
		bool isadd = heroname.Contains("+");

		// These two hero ids return fixed values before the table is read, but their hero_json
		// entries are still read above.
		if(heroid == 212) return 10000;
		if(heroid == 213) return 50000;

		// Plain heroes read row 0 at column heroattr[1]-1; "+" heroes read row 1 at column
		// heroattr[1]-3, so a value of 3 maps to column 0.
		if (!isadd)
		{
			return gamec_json["cardsexp"][0][qa - 1].AsInt;
		}
		else
		{
			return gamec_json["cardsexp"][1][qa - 3].AsInt;
		}
	}

	/// <summary>
	/// Sums heroexplevel entries from the hero's current level up to its cap, which is heroattr[2]
	/// + 5 × sublevel. Values 1 to 3 scale each entry by 2/3, with integer division per term, so an
	/// entry of 100 counts as 66. Other values count each entry in full. If the level is already at
	/// or past the cap, the result is 0.
	/// </summary>
	private int GetMaxExpByHerolistId(int herolistindex)
	{
		int jindex = hero_list_json[herolistindex].AsInt;
		int subleveli = sublevel_list_json[herolistindex].AsInt;
		int levelnum = level_list_json[herolistindex].AsInt;
		SimpleJSON.JSONNode attr = hero_json["heros"][jindex];
		int typenum = attr["heroattr"][1].AsInt;
		int addpercent;
		int addpercent2;
		typenum = attr["heroattr"][1].AsInt;
		if (typenum == 1 || typenum == 2)
		{
			addpercent = 2;
			addpercent2 = 3;
		}
		else if (typenum == 3)
		{
			addpercent = 2;
			addpercent2 = 3;
		}
		else if (typenum == 4)
		{
			addpercent = 1;
			addpercent2 = 1;
		}
		else
		{
			addpercent = 1;
			addpercent2 = 1;
		}
		int result = 0;
		// Example: level 3 with a cap of 5 + 5 = 10 sums indexes 2 to 8.
		for (int i = levelnum - 1; i < (attr["heroattr"][2].AsInt + subleveli * 5 - 1); i++)
		{
			result += ((heroexplevel_json[i].AsInt * addpercent) / addpercent2);
		}
		return result;
	}

	public void ListViewChangedAward(int mlistItem)
	{
		base.StartCoroutine(coListViewChangedAward(mlistItem));
	}

	/// <summary>
	/// Appends matching entries to each per-hero list so that index i in every list describes the
	/// same hero, then writes all the lists back into save_json. The team skill comes from mSkills,
	/// indexed by the hero's fourth skill.
	/// </summary>
	private void AddHero(int heroid)
	{
		hero_list_json.Add("" + heroid);
		level_list_json.Add("1");
		SimpleJSON.JSONNode heronode = hero_json["heros"][heroid];
		exp_list_json.Add("0");
		skill_list_json.Add("1");
		sublevel_list_json.Add("0");
		teamskill_json.Add(mSkills[heronode["skills"][3].AsInt][2]);
		GTools.DebugLog("reset user........");
		save_json["user"]["herolist"] = hero_list_json;
		save_json["user"]["levellist"] = level_list_json;
		save_json["user"]["explist"] = exp_list_json;
		save_json["user"]["skilllist"] = skill_list_json;
		save_json["user"]["setitems"] = setitems_json;
		save_json["user"]["sublevellist"] = sublevel_list_json;
		save_json["user"]["teamskilllist"] = teamskill_json;
	}

	/// <summary>
	/// Stores gItemIndex and gItemRewardIndex, which ToExeGetTL reads later. A card reward with a
	/// full hero bag (maxhero not above the card count) opens the bag-full dialog instead of
	/// claiming.
	/// </summary>
	private IEnumerator coListViewChangedAward(int mlistItem)
	{
		int itemindex = mlistItem;
		gItemIndex = itemindex;

		RewardClass rc = (RewardClass)gViewAwardList[itemindex];
		gItemRewardIndex = rc.rewardindex;

		if(this.save_json["user"]["maxhero"].AsInt <= this.v2_cardlist_json.Count && rc.rtype == "CARD")
		{
			this.canotGetAttDialog = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");
			UILabel txt = GTools.GetComponentInChildByPath<UILabel>(canotGetAttDialog, "txt_title", true);

			txt.text = "无法拾取";
			
			GameObject btn_shop =GTools.GetGameObjectInChildByPathSimple(canotGetAttDialog,"btn_bagmaxherobag");
			GTools.AddBtnAction(btn_shop,EBtnType.BTN_TYPE_LOCAL,200177, null);

			GameObject btn_cancel =GTools.GetGameObjectInChildByPathSimple(canotGetAttDialog,"btn_bagmaxherocancel");
			GTools.AddBtnAction(btn_cancel,EBtnType.BTN_TYPE_LOCAL,200261, null);
			
			GameObject btn_sell =GTools.GetGameObjectInChildByPathSimple(canotGetAttDialog,"btn_bagmaxherosell");
			GTools.AddBtnAction(btn_sell,EBtnType.BTN_TYPE_LOCAL,200014, null);

			GameObject btn_upgrade =GTools.GetGameObjectInChildByPathSimple(canotGetAttDialog,"btn_bagmaxheroupgrade");
			GTools.AddBtnAction(btn_upgrade,EBtnType.BTN_TYPE_LOCAL,200157, null);
		}
		else
		{
			if (rc.state == "Done")
			{
				//获得额外体力
				if (gItemRewardIndex == 11)
				{
					int tli = save_json["user"]["tl"].AsInt;

					if (tli == 120)
					{
						StartCoroutine(coShowText("体力已满不需领取额外体力"));
					}
					else if (tli > 0 && tli < 120)
					{
						if (General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_rewarddlg"))
						{
							SetUILabel(mUI_Dialog, "btn_no/txt", "GLOBAL_BUTTON_CANCEL");
							SetUILabel(mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
							SetUILabel(mUI_Dialog, "txt", "GLOBAL_TIP_HAVE_TL");
							
							JSONNode jt = new JSONClass();
							jt["itemindex"].AsInt = itemindex;
							GameObject gobjOk = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_ok");
							GTools.AddBtnAction(gobjOk, EBtnType.BTN_TYPE_LOCAL, 200194, jt.ToString());
							
							GameObject gobjNo = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_no");
							GTools.AddBtnAction(gobjNo, EBtnType.BTN_TYPE_LOCAL, 200195, null);
						}
					}
					else
					{
						ToExeGetTL(mlistItem);
					}
				}
				else
				{
					ToExeGetTL(mlistItem);
				}
			}

			// Runs for every reward not blocked by a full bag, whether claimed or not.
			UpdateMenuUser();
		}
		// All work is done on the first step; the single yield only makes this a valid iterator.
		yield return 0;
	}
	
	/// <summary>
	/// The list row is found by the child named after its index, and its button action is removed
	/// so the row cannot be claimed twice. Command 17 then sends gItemRewardIndex, so
	/// coListViewChangedAward must have set it first.
	/// </summary>
	public void ToExeGetTL(int mlistItem)
	{
		GameObject oCardList = GTools.GetGameObjectInChildByPathSimple(mUI_Second,"listview/uigrid");
		
		Transform tran = oCardList.transform.FindChild("" + mlistItem);

		Destroy(tran.GetComponent<UIBtnAction>());

		SimpleJSON.JSONNode sj = save_json["user"]["reward"][gItemIndex];
		int buydiamond = save_json["user"]["buydiamond"].AsInt;
		int leve = save_json["user"]["level"].AsInt;
		int herobagnum = sj[1].AsInt + 1;
		int winscriptnum = save_json["user"]["taskscript"][0][0].AsInt;
		int winhardscriptnum = save_json["user"]["taskscript"][1][0].AsInt;
		
		JSONNode gojson = new JSONClass();
		gojson.Add("ID", "" + userID);
		gojson ["Ridx"] = "" + gItemRewardIndex;
		SendCommand (17, gojson.ToString (), string.Empty);
	}

	/// <summary>
	/// The checks run in order: leadership over the level limit returns to the sub-script state,
	/// then a stamina shortfall opens the no-stamina dialog, then a full hero bag opens the bag
	/// dialog. Only when all three pass does it fetch the friend heroes.
	/// </summary>
	private void ToExeGetFriend()
	{
		int curtl = save_json["user"]["tl"].AsInt;
		if(this.gTotalLeaderShip > this.gLevelLeaderShip)
		{
			GeneralFloatText((string)strings_global_json["GLOBAL_LEADERSHIP_LIMIT"]);
			gameViewState = NordeTia.GameViewState.EGameViewStateSubScript;
			return;
		}
		
		// The stamina needed is 6 for normal scripts, 12 for hard scripts and gScriptTl for
		// activity scripts.
		if((gss == GameScriptState.EScriptNormal && curtl < 6) 
			|| (gss == GameScriptState.EScriptHard && curtl < 12) 
			|| (gss == GameScriptState.EScriptActivity && curtl < gScriptTl))
		{
			General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_notldlg");
			UILabel title = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "title", true);
			title.text = (string)strings_global_json["GLOBAL_LABEL_NONE_TL"];
			UILabel desc = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "desc", true);
			desc.text = (string)strings_global_json["GLOBAL_TIP_NONE_TL"];
			UILabel btn_no_txt = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "btn_notlno/txt", true);
			btn_no_txt.text = (string)strings_global_json["GLOBAL_BUTTON_CANCEL"];
			UILabel btn_ok_txt = GTools.GetComponentInChildByPath<UILabel>(mUI_Dialog, "btn_notlok/txt", true);
			btn_ok_txt.text = (string)strings_global_json["GLOBAL_BUTTON_CONFIRM"];
			
			GameObject gobjok = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_notlok");
			JSONNode gojok = new JSONClass();
			gojok["defIndex"].AsInt = 2;
			GTools.AddBtnAction(gobjok, EBtnType.BTN_TYPE_LOCAL, 200018, gojok.ToString());
			
			GameObject gobjno = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_notlno");
			GTools.AddBtnAction(gobjno, EBtnType.BTN_TYPE_LOCAL, 200113, null);
		}
		else
		{
			if (save_json["user"]["maxhero"].AsInt <= this.v2_cardlist_json.Count) 
			{
				General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Dlg/cardui_po_herodlg");

				SetUILabel(mUI_Dialog, "btn_bagmaxherobag/Label", "GLOBAL_BUTTON_EXPAND_BAG");
				SetUILabel(mUI_Dialog, "btn_bagmaxherocancel/Label", "GLOBAL_BUTTON_CANCEL");
				SetUILabel(mUI_Dialog, "btn_bagmaxherosell/Label", "GLOBAL_BUTTON_HERO_SELL");
				SetUILabel(mUI_Dialog, "btn_bagmaxheroupgrade/Label", "GLOBAL_BUTTON_EAT_HERO");
				SetUILabel(mUI_Dialog, "txt_title", "GLOBAL_LABEL_HERO_UP_LIMIT");
				SetUILabel(mUI_Dialog, "txt_bag", "GLOBAL_TIP_HERO_LIMIT");
				GameObject gobjbag = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherobag");
				GTools.AddBtnAction(gobjbag, EBtnType.BTN_TYPE_LOCAL, 200177, null);
				GameObject gobjcancel = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherocancel");
				GTools.AddBtnAction(gobjcancel, EBtnType.BTN_TYPE_LOCAL, 200113, null);
				GameObject gobjsell = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxherosell");
				GTools.AddBtnAction(gobjsell, EBtnType.BTN_TYPE_LOCAL, 200014, null);
				GameObject gobjovolute = GTools.GetGameObjectInChildByPathSimple(mUI_Dialog, "btn_bagmaxheroupgrade");
				GTools.AddBtnAction(gobjovolute, EBtnType.BTN_TYPE_LOCAL, 200157, null);
			}
			else
			{
				ToGetFriendHeroList();
			}
		}

	}

	private void ToGetFriendHeroList()
	{
		// A friend list that reads as the string "null" or is empty is requested from the server
		// with command 3; otherwise the cached list is shown.
		if( (string)save_json["user"]["friendhero"] == "null" || save_json["user"]["friendhero"].Count == 0)
		{
			JSONNode fhero = new JSONClass();
			fhero.Add("ID", "" + userID);
			SendCommand (3, fhero.ToString(), string.Empty);
		}
		else
		{
			AddGameState(NordeTia.GameViewState.EGameViewStateFriendHeroList);
		}
	}

	public void NguiListViewChangedTeamLeader(int j)
	{
		// The current leader is the card in team slot 0; both cards are read from v2_cardlist_json
		// by id string.
		CardData cd = new CardData(v2_cardlist_json["" + (string)v2_teamlist_json[0]]);
		CardData cdnew = new CardData(v2_cardlist_json["" + (int)gHeroIfList[j]]);

		ArrayList teaminlist = new ArrayList();
		for(int i=0;i<v2_teamlist_json.Count;i++)
		{
			if(v2_teamlist_json[i].AsInt != -1) 
			{
				teaminlist.Add(v2_teamlist_json[i].AsInt);
			}
		}

		// The swap is allowed if replacing the old leader keeps total leadership within the limit,
		// or if the chosen card is already in the team. Example: total 40, old 10, new 15 and
		// limit 45 gives 45, which is allowed.
		if(this.gTotalLeaderShip - cd.cardleader + cdnew.cardleader <= this.gLevelLeaderShip || teaminlist.Contains((int)gHeroIfList[j]))
		{
			JSONNode t = new JSONClass();
			t.Add("ID", "" + userID);
			t.Add("HeroIndex", "" + (int)gHeroIfList[j]);
			
			SendCommand(10, t.ToString(), string.Empty);
		}
		else
		{
			StartCoroutine(coShowText((string)STRINGS_GLUE_JSON["GLUE_FLOAT_TXT_LEADER_POWER_UP_LIMIT"]));
		}
	}

	public void NguiListViewChangedTeamSkill(int mlistItem)
	{
		// The chosen hero id is stored first, because the study-team-skill state reads
		// studyteamheroid.
		this.studyteamheroid = (int)gHeroIfList[mlistItem];

		this.AddGameState(NordeTia.GameViewState.EGameViewStateStudyTeamSkill);
	}

#endregion
	#endregion

	public void NGuiListViewChangedRovoluteSelectHero(int index)
	{
		int ilistItem = index;

		// 选择的是第几个升级的卡牌，修改当前改变卡牌的heroindex 和 heroassetindex
		this.grovoluteheroid = (int)gHeroIfList[index];
		// The asset index comes from the chosen card's entry in v2_cardlist_json, keyed by the id
		// as a string.
		CardData cdata = new CardData(v2_cardlist_json["" + this.grovoluteheroid]);
		this.grovoluteassetindex = cdata.cardassetindex;
		AddGameState(NordeTia.GameViewState.EGameViewStateRovolute);
	}
}
