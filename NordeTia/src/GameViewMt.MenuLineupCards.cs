/*
 * Fills the main-menu header and the lineup screen from save data and config JSON. UpdateMenuUser
 * writes the name, level, experience, stamina, currencies and reward badge under mUI_Main, then
 * hands off to UpdateMenuUser_Leadership, which totals leadership and combat power over
 * v2_teamlist_json. UpdateLineUp calls SpitUserJson first to turn text-encoded fields of
 * save_json["user"] into JSON nodes. It then rebuilds the six player slots, and in friend or PvP
 * battles the six opponent slots, under mUI_Second. Each filled slot gets a card item built by
 * NGUISetHeroCard, which loads the hero model, a colour frame and a job icon from hero_json.
 * ChangeLineUp swaps cards between two of those slots, and the remaining helpers load bases,
 * effects, level labels and asset indexes for the same hero records.
 */
using UnityEngine;
using System;
using SimpleJSON;
using NordeTia;

public partial class GameViewMt : MonoBehaviour
{
	/// <summary>
	/// Reads the player fields from save_json["user"] and writes them into labels and sliders found
	/// by path under mUI_Main. It returns at once when the main UI is not built, and ends by
	/// refreshing leadership and power.
	/// </summary>
	void UpdateMenuUser ()
	{
		// 基本数据
		if (mUI_Main == null) {
			return;
		}

		int _level = save_json["user"]["level"].AsInt;
		int _max_exp = save_json["user"]["max_exp"].AsInt;
		// A save without max_exp (value 0) falls back to the gamec_json levelexp table, indexed by
		// level minus one, so level 1 reads entry 0.
		if (_max_exp == 0) {
			_max_exp = gamec_json["levelexp"] [_level - 1].AsInt;
		}
		int _exp = save_json["user"]["exp"].AsInt;
		string _name = save_json["user"]["nickname"];
		int _tili = save_json["user"]["tl"].AsInt;
		// Stamina is capped at 120 for display only, so a stored 150 shows as 120/120 with a full
		// bar.
		if (_tili > 120) {
			_tili = 120;
		}
		int _tl_max = 120;

		int _fund = 0;
		int _diamond = 0;
		gIsFirstUpdateMenuUser = true;
		if (gIsFirstUpdateMenuUser) {
			_fund = save_json["user"]["money"].AsInt;
			_diamond = save_json["user"]["diamond"].AsInt;
			gIsFirstUpdateMenuUser = false;

			// Diamond and cash labels, the VIP display and the VIP button are all set inside this
			// block.
			UILabel comDiamond = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/diamond/txt_num", true);
			comDiamond.text = _diamond.ToString ();
			UILabel comCash = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/cash/txt_num", true);
			comCash.text = _fund.ToString ();
			SetVIP (VIPLevel, VIPEXP);

			GameObject btnVip = GTools.GetGameObjectInChildByPathSimple (mUI_Main, "main_head/vip");
			// The VIP button opens the shop state, and its event data travels as a serialized JSON
			// string carrying defIndex 5.
			JSONNode eventData = new JSONClass ();
			eventData ["defIndex"].AsInt = 5;
			GTools.AddBtnAction (btnVip, EBtnType.BTN_TYPE_LOCAL, GameViewState.EGameViewStateShop, eventData.ToString ());
		}

		// 控件绑定数据
		UILabel com = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/txt_name", true);
		com.text = _name;
		UILabel com1 = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/level/txt_num", true);
		com1.text = _level.ToString ();
		UILabel com2 = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/exp/info/txt_cur", true);
		UILabel com3 = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/exp/info/txt_total", true);
		com2.text = _exp.ToString ();
		com3.text = "/" + _max_exp;
		// Example: exp 30 with max_exp 120 gives a slider value of 0.25.
		float rate = ((float)_exp) / ((float)_max_exp);
		UISlider progbar = GTools.GetComponentInChildByPath<UISlider> (mUI_Main, "main_head/exp/probar", true);
		progbar.value = rate;

		UILabel com4 = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/energy/info/txt_cur", true);
		UILabel com5 = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/energy/info/txt_total", true);
		com4.text = _tili.ToString ();
		com5.text = "/" + _tl_max;
		float rate1 = ((float)_tili) / ((float)_tl_max);
		UISlider progbar1 = GTools.GetComponentInChildByPath<UISlider> (mUI_Main, "main_head/energy/progbar", true);
		progbar1.value = rate1;

		UISprite awardSprite = GTools.GetComponentInChildByPath<UISprite> (mUI_Main, "ui_menu_btns/ui_main_btn_reward/bg", true);
		// SetGAwardList refreshes gAwardList before the count. The reward button's bg sprite is
		// enabled only when at least one entry has state "Done".
		SetGAwardList ();
		RewardClass mreward;
		int awardNum = 0;
		for (int i = 0; i < gAwardList.Count; ++i) {
			mreward = (RewardClass)gAwardList [i];
			if (mreward.state == "Done") {
				++awardNum;
			}
		}

		if (awardNum > 0) {
			awardSprite.enabled = true;
		} else {
			awardSprite.enabled = false;
		}

		GameObject powerTimeObj = GTools.GetGameObjectInChildByPathSimple (mUI_Main, "main_head/power_time");
		// This reads the raw tl value, not the capped one: at 120 or more the power_time object is
		// hidden, and below 120 it is shown.
		if (save_json["user"]["tl"].AsInt >= 120) {
			powerTimeObj.SetActive (false);
		} else {
			powerTimeObj.SetActive (true);
		}
		UpdateMenuUser_Leadership ();
	}

	/// <summary>
	/// Walks the team list once and sums leadership, blood and attack over every filled slot. The
	/// first filled slot supplies the captain-skill text, and the totals then feed the leadership
	/// and power labels.
	/// </summary>
	void UpdateMenuUser_Leadership ()
	{
		if (mUI_Main != null) {
			UILabel comGx = null;	// 统御力
			UILabel comZl = null;	// 队长技能
			UILabel comPower = null;	// 战斗力
			
			// 查找界面对象
			GameObject gobj = GTools.GetGameObjectInChildByPathSimple (mUI_Main, "main_head");
			// If main_head is missing, all three labels stay null and the later label writes that
			// check for null are skipped.
			if (gobj != null) {
				comPower = GTools.GetComponentInChildByPath<UILabel> (gobj, "fighting/txt_num", true);
				comGx = GTools.GetComponentInChildByPath<UILabel> (gobj, "leadership/txt_num", true);
				comZl = GTools.GetComponentInChildByPath<UILabel> (gobj, "teamskill/txt_num", true);
			}

			// 计算
			int j, heroid;
			int cardCount = 0;
			int blood = 0;
			int attack = 0;
			int skill = 0;

			int totalleader = 0;
			for (int i = 0; i < v2_teamlist_json.Count; ++i) {
				
				// 查找玩家编队中的英雄
				heroid = v2_teamlist_json [i].AsInt;
				// A team entry of -1 marks an empty slot. Any other value is a card id looked up
				// in v2_cardlist_json by its string form.
				if (heroid != -1) {
					CardData mCardData = new CardData (v2_cardlist_json [""+heroid]);
					int leader = GetLeaderByHeroId (mCardData.cardid, mCardData.cardsublevel);
					totalleader += leader;
					// cardCount is still 0 only for the first filled slot, so the captain's team
					// skill is taken from that card alone.
					if (cardCount == 0) {
						if (mCardData.cardteamskill > 0) {
							int levelm = GetTeamSkillLevel ();
							string strm = string.Empty;
							// Appends one "+" per team-skill level, so level 2 renders as "Name++"
							// inside an NGUI colour tag closed by "[-]".
							for (j = 0; j < levelm; ++j) {
								strm += "+";
							}
							comZl.text = "[" + mCardData.cardteamskillcolor + "]" + mCardData.cardteamskillname + strm + "[-]";
						} else {
							// With no team skill, the label joins two localized global strings.
							comZl.text = (string)strings_global_json["GLOBAL_LABEL_NONE"] + (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
						}
					}

					blood += mCardData.blood;
					attack += mCardData.attack;
					cardCount++;
				}
			}

			// 统御力
			if (comGx != null) {
				gTotalLeaderShip = totalleader;
				// The leadership cap comes from the gamec_json leadership table at level minus one
				// and is also kept in gLevelLeaderShip. Example: total 55 against a cap of 50
				// shows "55/50" in red.
				gLevelLeaderShip = gamec_json["leadership"] [save_json["user"]["level"].AsInt - 1].AsInt;
				comGx.text = string.Empty + totalleader + "/" + gLevelLeaderShip;
				if (totalleader > gLevelLeaderShip) {
					comGx.color = Color.red;
				} else {
					comGx.color = Color.white;
				}
			}
			
			// 战斗力
			if (comPower != null) {
				// Power is (blood*0.115 + attack*0.385)*1.145, truncated to an int. Example: blood
				// 1000 and attack 200 give (115+77)*1.145 = 219.84, shown as 219.
				int tmesss = (int)((blood * 0.115f + attack * 0.385f) * 1.145f);
				comPower.text = string.Empty + tmesss;
			}
		}
	}

	/// <summary>
	/// Swaps cards between the slot at lineupitemidx and the slot at lineidxTarget; both are
	/// 0-based, and the slot objects are named lineup_member1 to lineup_member6. The method expects
	/// a "card" child under the lineupitemidx slot.
	/// </summary>
	private void ChangeLineUp ()
	{
		GameObject pObjTarget = mUI_Second.transform.FindChild ("lineup_member" + (lineupitemidx + 1)).gameObject;
		GameObject pObjPlayer = mUI_Second.transform.FindChild ("lineup_member" + (lineidxTarget + 1)).gameObject;
		GameObject heroitemplayer = GTools.GetGameObjectInChildByPathSimple (pObjTarget, "card");
		GameObject heroitemtarget = GTools.GetGameObjectInChildByPathSimple (pObjPlayer, "card");
		
		# region 换一个框格子
		// The card from the lineupitemidx slot moves to the other slot. Any card already there
		// moves back and tweens into place, while the moved card snaps at once.
		heroitemplayer.transform.parent = pObjPlayer.transform;
		if (heroitemtarget != null) {
			heroitemtarget.transform.parent = pObjTarget.transform;
			Vector3 fromPos = heroitemtarget.transform.localPosition;
			Vector3 toPos;
				// The row is picked from the destination slot: indexes 3 to 5 (members 4 to 6) are
				// the back row at gLineupBackPosY with z 100, and the rest are the front row at z
				// 0.
				if (lineupitemidx + 1 > 3) {
					toPos = new Vector3 (+0, gLineupBackPosY, 100);
				} else {
					toPos = new Vector3 (+0, gLineupFrontPosY, 0);
				}
			// Each swap adds a new TweenPosition that runs for 0.5 seconds from the card's current
			// local position.
			TweenPosition tpos = heroitemtarget.AddComponent<TweenPosition> ();
			tpos.from = fromPos;
			tpos.to = toPos;
			tpos.duration = 0.5f;
			tpos.Play ();
		}
		
		if (lineidxTarget + 1 > 3) {
			heroitemplayer.transform.localPosition = new Vector3 (+0, gLineupBackPosY, 100);
		} else {
			heroitemplayer.transform.localPosition = new Vector3 (+0, gLineupFrontPosY, 0);
		}
		#endregion
	}

	/// <summary>
	/// Rebuilds every lineup slot from scratch: the old "card" child is destroyed and a new item is
	/// created for each filled slot.
	/// </summary>
	void UpdateLineUp ()
	{
		// SpitUserJson runs first so that save_json["user"] holds parsed nodes before anything
		// below reads it.
		SpitUserJson ();
		
		// 显示我方队形
		Transform member;
		for (int j = 0; j < 6; ++j) {
			member = mUI_Second.transform.FindChild ("lineup_member" + (j + 1));
			Transform child = member.transform.FindChild ("card");	//hero
			
			// 删掉以前的头像
			if (child != null) {
				UnityEngine.Object.DestroyObject (child.gameObject);
			}
			
			bool isLeader = false;
			bool isSubLeader = false;
			int heroid;
			int herolevel = 0;
			int herosublevel = 0;
			// Slot codes in lineupteam: -1 is empty, and -2 is the friend helper taken from the
			// herofriend fields. Any other value is a card id, and that card is the captain when
			// it equals v2_teamlist_json[0].
			if (lineupteam [j] == -1) {
				heroid = -1;
			} else if (lineupteam [j] == -2) {
				isSubLeader = true;
				heroid = herofriendindex;
				herolevel = herofriendlevel;
				herosublevel = herofriendsublevel;
			} else {
				if (v2_teamlist_json [0].AsInt == lineupteam [j]) {
					isLeader = true;
				}

				CardData mCardData = new CardData (v2_cardlist_json [""+lineupteam [j]]);
				heroid = mCardData.cardid;
				herolevel = mCardData.cardlevel;
				herosublevel = mCardData.cardsublevel;
			}
			
			// Slots 0 to 2 are the front row and slots 3 to 5 the back row, with the same y and z
			// values ChangeLineUp uses.
			if (heroid >= 0) {
				glinemember = GTools.AddNGUIChild (member.gameObject, "Mt/2DUI/GameNGUI/Ui/ui_lineup/ui_hero_item_lineup");
				GameObject gobjItem = GTools.GetGameObjectInChildByPathSimple (glinemember, "heroitem");
				NGUISetHeroCard (heroid, gobjItem, "3DItem");
				StartCoroutine(ChangeDiZuo(glinemember, "3DItem"));
				if (j < 3) {	// 前排
					glinemember.transform.localPosition = new Vector3 (+0, gLineupFrontPosY, 0);
				} else {	// 后排
					glinemember.transform.localPosition = new Vector3 (+0, gLineupBackPosY, 100);
				}
				glinemember.transform.localEulerAngles = Vector3.zero;
				// The item must be named "card" because both this method and ChangeLineUp find
				// slot contents by that name.
				glinemember.name = "card";
				glinemember.transform.localEulerAngles = new Vector3 (342.981f, 0, 0);	//NGUI模型视角调整
				
				UILabel comLevel = GTools.GetComponentInChildByPath<UILabel> (gobjItem, "level/txt_num", true);
				comLevel.text = herolevel.ToString ();

				// The captain and helper markers are shared objects; they are reparented onto the
				// card item so that they follow it.
				if (isLeader) {	// 队长
					gTssLeader.transform.parent = glinemember.transform;
					gTssLeader.transform.localPosition = new Vector3 (7f, -18.5f, 0);
					gTssLeader.transform.localScale = new Vector3 (1f, 1f, 1f);
				}
				
				if (isSubLeader) {	// 助战
					gTssSubLeader.transform.parent = glinemember.transform;
					gTssSubLeader.transform.localPosition = new Vector3 (7f, -18.5f, 0);
					gTssSubLeader.transform.localScale = new Vector3 (1f, 1f, 1f);
				}
			} else {
				// For an empty slot, z is reset to 0 and ActiveGameObjectExcept is called with
				// false and "Leader_Icon".
				member.position = new Vector3 (member.position.x, member.position.y, 0);
				gkUtility.ActiveGameObjectExcept (member.gameObject, false, "Leader_Icon");
			}
		}

		// 显示对手队形
		if (mBattleState == BattleState.EBattleFriend || mBattleState == BattleState.EBattlePvp) {
			// Opponent data is read from gFriendHeroData. lineuporder maps display position i to
			// source index j; for example, order [3,4,5,0,1,2] puts source entry 3 in slot 1. Each
			// heros entry is an array of hero id, level, star and sublevel.
			int[] teamlist = new int[6];
			int[] herolist = new int[6];
			int[] heroleveypro = new int[6];	// 等级
			int[] herostarpro = new int[6];	// 升星
			int[] herosublevelpro = new int[6];	// 超越等级
			JSONNode tlist = gFriendHeroData ["teamlist"];
			JSONNode hlist = gFriendHeroData ["heros"];
			// 顺序紊乱的阵形列表
			for (int i = 0; i < 6; ++i) {
				int j = gFriendHeroData ["lineuporder"] [i].AsInt;
				teamlist [i] = tlist [j].AsInt;
				herolist [i] = hlist [j] [0].AsInt;
				heroleveypro [i] = hlist [j] [1].AsInt;
				herostarpro [i] = hlist [j] [2].AsInt;
				herosublevelpro [i] = hlist [j] [3].AsInt;
			}
			// 刷新阵形列表
			for (int i = 0; i < 6; ++i) {
				member = mUI_Second.transform.FindChild ("up").FindChild ("lineup_member" + (i + 1));
				Transform child = member.transform.FindChild ("card");	//hero
				// 删掉以前的头像
				if (child != null) {
					UnityEngine.Object.DestroyObject (child.gameObject);
				}
				
				int heroid;
				if (teamlist [i] == -1) {
					heroid = -1;
				} else {
					// The opponent captain is the entry equal to tlist[0]. j mirrors the row, so
					// display slot 1 becomes 4, giving x = 0.548-0.48 = 0.068 and y = 1.41-0.582 =
					// 0.828 before the marker is reparented and rescaled by 300.
					if (tlist [0].AsInt == teamlist [i]) {
						int j = i < 3 ? i + 3 : i - 3;
						if (j == 2 || j == 5) {
							gTssSubLeader.position = new Vector3 ((j % 3) * 0.53f - 0.48f, 1.41f - (j / 3) * 0.582f, -10);
						} else {
							gTssSubLeader.position = new Vector3 ((j % 3) * 0.548f - 0.48f, 1.41f - (j / 3) * 0.582f, -10);
						}
						gTssSubLeader.transform.parent = mUI_Second.transform.FindChild ("up").FindChild ("lineup_member" + (i + 1));
						gTssSubLeader.transform.localPosition = new Vector3 (7f, 15.5f, 0);
						gTssSubLeader.transform.localScale = new Vector3 (300.0f, 300.0f, 300.0f);
					}
					
					heroid = herolist [i];
				}
				
				if (heroid >= 0) {
					glinemember = GTools.AddNGUIChild (member.gameObject, "Mt/2DUI/GameNGUI/Ui/ui_lineup/ui_hero_item_lineup");
					GameObject gobjItem = GTools.GetGameObjectInChildByPathSimple (glinemember, "heroitem");
					NGUISetHeroCard (heroid, gobjItem, "3DItem");
					StartCoroutine(ChangeDiZuo(glinemember, "3DItem"));
					if (i < 3) {	// 前排
						// Opponent cards use a fixed y of 35, with z 100 for the back row.
						glinemember.transform.localPosition = new Vector3 (+0, 35f, 0);
					} else {	// 后排
						glinemember.transform.localPosition = new Vector3 (+0, 35f, 100);
					}
					glinemember.transform.localEulerAngles = Vector3.zero;
					glinemember.name = "card";
					
					NGuiSetLevelText (gobjItem, heroid, heroleveypro [i], herostarpro [i]);
				} else {
					gkUtility.ActiveGameObjectExcept (member.gameObject, false, "Leader_Icon");
				}
			}
		}
	}

	private void NGuiSetLevelText (GameObject go, int heroid, int level, int sublevel, bool isSubLevelAdd = false,bool isNoAdd = false)
	{
	}

	/// <summary>
	/// Scans the direct children, skipping any named "effect", and returns the Animation found
	/// under the last child searched; it returns null when there are no children.
	/// </summary>
	private Animation GetAnimationByModel (GameObject cardmodel)
	{
		Animation anim = null;
		
		for (int i = 0; i < cardmodel.transform.GetChildCount(); i++) {
			Transform child = cardmodel.transform.GetChild (i);
			if (child.name != "effect") {
				anim = child.GetComponentInChildren<Animation> ();
			}
		}

		return anim;
	}

	/// <summary>
	/// Some user fields hold JSON as text, so ToString yields a quoted string. When the first
	/// character is a quote, the outer two characters are cut off and the rest is parsed; for
	/// example, "[1,2]" in quotes becomes the array [1,2].
	/// </summary>
	private void SpitUserJson ()
	{
		string jhomestr = save_json ["user"] ["setitems"].ToString ();
		if (jhomestr.Substring (0, 1) == "\"") {
			jhomestr = jhomestr.Substring (1, jhomestr.Length - 2);
		}
		// setitems goes into setitems_json, while every other field is written back into
		// save_json. A second call then sees node text with no leading quote and parses it
		// unchanged.
		setitems_json = JSONNode.Parse (jhomestr);

		jhomestr = save_json ["user"] ["reward"].ToString ();
		if (jhomestr.Substring (0, 1) == "\"") {
			jhomestr = jhomestr.Substring (1, jhomestr.Length - 2);
		}
		save_json ["user"] ["reward"] = JSONNode.Parse (jhomestr);

		// A memtask that is missing or the literal text "null" becomes an empty array, so later
		// readers always find an array node.
		if ((string)save_json["user"]["memtask"] == "null" || (string)save_json["user"]["memtask"] == null) {
			save_json ["user"] ["memtask"] = JSONNode.Parse ("[]");
		} else {
			jhomestr = save_json ["user"] ["memtask"].ToString ();
			if (jhomestr.Substring (0, 1) == "\"") {
				jhomestr = jhomestr.Substring (1, jhomestr.Length - 2);
			}
			save_json ["user"] ["memtask"] = JSONNode.Parse (jhomestr);
		}

		jhomestr = save_json ["user"] ["taskscript"].ToString ();
		if (jhomestr.Substring (0, 1) == "\"") {
			jhomestr = jhomestr.Substring (1, jhomestr.Length - 2);
		}
		save_json ["user"] ["taskscript"] = JSONNode.Parse (jhomestr);

		jhomestr = save_json ["user"] ["script"].ToString ();
		if (jhomestr.Substring (0, 1) == "\"") {
			jhomestr = jhomestr.Substring (1, jhomestr.Length - 2);
		}
		save_json ["user"] ["script"] = JSONNode.Parse (jhomestr);

		jhomestr = save_json ["user"] ["gameguide"].ToString ();
		if (jhomestr.Substring (0, 1) == "\"") {
			jhomestr = jhomestr.Substring (1, jhomestr.Length - 2);
		}
		save_json ["user"] ["gameguide"] = JSONNode.Parse (jhomestr);
		
		// newteamskill is copied from ntskill on every refresh.
		newteamskill = save_json["user"]["ntskill"].AsInt;
	}

	/// <summary>
	/// Both values are scaled by 2*gYAxis. Example: gYAxis 100, view.y 50 and view.w 40 give y =
	/// 0.2 and x = (100+10)/200 = 0.55.
	/// </summary>
	private void GetCameraArg (Vector4 view)
	{
		gCameraY.y = view.w / (2f * gYAxis);
		gCameraY.x = (gYAxis + (view.y - view.w)) / (2f * gYAxis);
	}
	
	/// <summary>
	/// Loads the hero model from hero_json heros[heroid].model into the item's "model" child,
	/// scales its particles and starts the idle animation. It then loads a frame prefab for the
	/// colour tier (heroattr[1]), adds the job icon (heroattr[0]) and moves the item to layerName.
	/// The frame's settings are cached in a DataCache.
	/// </summary>
	private void NGUISetHeroCard(int heroid, GameObject gobjItem, string layerName, bool hasAdd = false)
	{
		JSONNode heroData = hero_json ["heros"] [heroid];

		GameObject obj3D;
		GameObject gobjModel = GTools.GetGameObjectInChildByPathSimple (gobjItem, "model");
		string ppath = IPath3D_CardModel + ( string )heroData["model"];
		obj3D = GTools.LoadResourcesGameObject (ppath, gobjModel);
		SetParticleScale (obj3D, 0.3f, false);
		GamePerformanceOptimization (obj3D);
		// When the model has a ParticleScaler, its scale is set to 0.4 with changeScale on, in
		// addition to the 0.3 passed to SetParticleScale.
		ParticleScaler ss = obj3D.GetComponent<ParticleScaler>();
		if(ss != null)
		{
			ss.particleScale = 0.4f;
			ss.changeScale = true;
		}
		
		if (obj3D == null) {
			return;
		}
		
		float rotatey = heroData["rotateY"].AsFloat;

		obj3D.transform.localScale = Vector3.one;
		obj3D.transform.localPosition = new Vector3( 0f, 0f, 0f);
		obj3D.transform.localEulerAngles = new Vector3(0f, rotatey, 0f);
		StartCoroutine(CoPlayAnimation(obj3D, "idle"));
		
		// hero name
		int heroattr = heroData["heroattr"][1].AsInt;
		string heroname = heroData["heroname"];
		// A "+" anywhere in the hero name selects the "_gold" frame variant.
		bool isAdd = heroname.Contains ("+");
		
		string namepre = string.Empty;
		// Ids below 0 or from 93 upward use the "monster_" prefab set; for example, hero 93 at
		// tier 4 loads "monster_card_blue".
		if (heroid < 0 || heroid >= 93) {
			namepre = "monster_";
		}
		GameObject gobjHeroName = null;
		// Tiers 1 and 2 share the white frame, 3 is green, 4 is blue and 5 is purple. Any other
		// tier only logs an error.
		if (heroattr == 1 || heroattr == 2) {
			if (isAdd) {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_white_gold", gobjItem); 
				gobjHeroName.name = namepre + "card_white_gold";
				// Gold frames carry a "zhuangshi" child, which is placed at z 10 with no rotation.
				if (gobjHeroName.transform.FindChild ("zhuangshi").gameObject != null) {
					gobjHeroName.transform.FindChild ("zhuangshi").localPosition = new Vector3 (0, 0, 10);
					gobjHeroName.transform.FindChild ("zhuangshi").localEulerAngles = Vector3.zero;
				}

			} else {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_white", gobjItem);
				gobjHeroName.name = namepre + "card_white";
			}
		} else if (heroattr == 3) {
			if (isAdd) {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_green_gold", gobjItem);
				gobjHeroName.name = namepre + "card_green_gold";
				if (gobjHeroName.transform.FindChild ("zhuangshi").gameObject != null) {
					gobjHeroName.transform.FindChild ("zhuangshi").localPosition = new Vector3 (0, 0, 10);
					gobjHeroName.transform.FindChild ("zhuangshi").localEulerAngles = Vector3.zero;
				}
			} else {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_green", gobjItem);
				gobjHeroName.name = namepre + "card_green";
			}
		} else if (heroattr == 4) {
			if (isAdd) {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_blue_gold", gobjItem);
				gobjHeroName.name = namepre + "card_blue_gold";
				if (gobjHeroName.transform.FindChild ("zhuangshi").gameObject != null) {
					gobjHeroName.transform.FindChild ("zhuangshi").localPosition = new Vector3 (0, 0, 10);
					gobjHeroName.transform.FindChild ("zhuangshi").localEulerAngles = Vector3.zero;
				}
			} else {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_blue", gobjItem);
				gobjHeroName.name = namepre + "card_blue";
			}
		} else if (heroattr == 5) {
			if (isAdd) {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_purple_gold", gobjItem);
				gobjHeroName.name = namepre + "card_purple_gold";
				if (gobjHeroName.transform.FindChild ("zhuangshi").gameObject != null) {
					gobjHeroName.transform.FindChild ("zhuangshi").localPosition = new Vector3 (0, 0, 10);
					gobjHeroName.transform.FindChild ("zhuangshi").localEulerAngles = Vector3.zero;
				}
			} else {
				gobjHeroName = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_purple", gobjItem);
				gobjHeroName.name = namepre + "card_purple";
			}
		} else {
			Debug.LogError ("Error");//error
		}

		if (gobjHeroName.transform.FindChild ("zhiye").gameObject == null) {
			return;
		}
		gobjHeroName.transform.FindChild ("zhiye").localPosition = Vector3.zero; 
		gobjHeroName.transform.localScale = new Vector3 (250f, 250f, 250f);
		gobjHeroName.transform.localRotation = new Quaternion (0, 180f, 0, 0);
		gobjHeroName.transform.localPosition = new Vector3 (0, 0, 250f);

		int pro = heroData["heroattr"][0].AsInt;
		string path = string.Empty;
		GameObject gobjzhiye = gobjHeroName.transform.FindChild ("zhiye").gameObject;
		// Job values 0 to 8 map to job_* material names; any other value leaves the path empty.
		if (pro == 0) {
			path = "job_qs";
		} else if (pro == 1) {
			path = "job_zs";
		} else if (pro == 2) {
			path = "job_sm";
		} else if (pro == 3) {
			path = "job_lr";
		} else if (pro == 4) {
			path = "job_dz";
		} else if (pro == 5) {
			path = "job_xd";
		} else if (pro == 6) {
			path = "job_fs";
		} else if (pro == 7) {
			path = "job_ss";
		} else if(pro == 8)
		{
			path = "job_ms";
		}
		GTools.SetGameObjMaterial(gobjzhiye, path);
		gobjzhiye.transform.localPosition = new Vector3 (0f, 0f, 0.1f);
		GTools.ChangeLayersRecursively(gobjItem, layerName);
		// The HeroCard stored on the item records the tier (as nstar), the gold flag, the job and
		// the frame name chosen above.
		DataCache dc = gobjItem.AddComponent<DataCache> ();
		HeroCard hc = new HeroCard ();
		hc.nstar = heroattr;
		hc.isHeroAdd = isAdd;
		hc.pro = pro;
		hc.cardname = gobjHeroName.name;
		dc.data = hc;
	}

	/// <summary>
	/// Loads a hero model and a matching base prefab ("dizuo") into gobjItem. When gIsCreateHero is
	/// set, heroid is an index from 0 to 2 into fixed lists; for example, 1 maps to hero 6 with the
	/// model "bloodthirsty_shaman_idle".
	/// </summary>
	private void NGUISetHeroCardBase (int heroid, GameObject gobjItem, string layerName)
	{
		String tModeID = String.Empty;
		if (gIsCreateHero) {
			int[] herolistnew = new []{0, 6, 18};
			String[] modelIds = new[]{"royal_guard_idle", "bloodthirsty_shaman_idle", "sniper_master_idle"};
			tModeID = modelIds [heroid];
			heroid = herolistnew [heroid];
		}
		
		GameObject gobjCardModel = gobjItem;
		
		JSONNode heroData = hero_json ["heros"] [heroid];
		GameObject gobjModel = GTools.GetGameObjectInChildByPathSimple( gobjItem, "model" );
		GameObject obj3D = null;
		if (gIsCreateHero) {
			obj3D = GTools.LoadResourcesGameObject (IPath3D_CardModel + tModeID, gobjModel);
		} else {
			obj3D = GTools.LoadResourcesGameObject (IPath3D_CardModel + ( string )heroData["model"], gobjModel);
		}
		if (obj3D == null) {
			return;
		}

		//no using line trail renderer in this game
		TrailRenderer[] arrTrailRenderer = obj3D.GetComponentsInChildren<TrailRenderer>();
		ActiveTrailRenderer(arrTrailRenderer, false);
		
		GamePerformanceOptimization(obj3D);
		
		// gcardmodel keeps the most recently loaded model for other code in the class.
		gcardmodel = obj3D;
		
		obj3D.transform.localScale = Vector3.one;
		obj3D.transform.localPosition = new Vector3(0f, 0f, 0f);
		// Creation models keep zero rotation and get no idle coroutine, while other heroes use
		// rotateY from their data.
		if (gIsCreateHero) {
			obj3D.transform.localEulerAngles = Vector3.zero;
		} else {
			obj3D.transform.localEulerAngles = new Vector3 (0f, heroData["rotateY"].AsFloat, 0f);
		}
		if (!gIsCreateHero) {
			StartCoroutine( CoPlayAnimation(obj3D, "idle") );
		}
		GTools.ChangeLayersRecursively( obj3D, layerName );
		
		if (gobjCardModel != null) {
			string path = string.Empty;
			int pro = heroData["heroattr"][0].AsInt;
			int heroattr = heroData["heroattr"][1].AsInt;
			string heroname = heroData["heroname"];
			bool isAdd = heroname.Contains ("+");
			if (pro == 0) {
				path = "job_qs";
			} else if (pro == 1) {
				path = "job_zs";
			} else if (pro == 2) {
				path = "job_sm";
			} else if (pro == 3) {
				path = "job_lr";
			} else if (pro == 4) {
				path = "job_dz";
			} else if (pro == 5) {
				path = "job_xd";
			} else if (pro == 6) {
				path = "job_fs";
			} else if (pro == 7) {
				path = "job_ss";
			} else if(pro == 8)
			{
				path = "job_ms";
			} 

			string namepre = string.Empty;
			if (heroid < 0 || heroid >= 93) {
				namepre = "monster_";
			}
			GameObject gobjdizuo = null;
			// The base prefab follows the same tier, gold and "monster_" rules as the frames in
			// NGUISetHeroCard.
			if (heroattr == 1 || heroattr == 2) {
				if (isAdd) {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_white_gold_dizuo",
					                                            gobjCardModel); 
				} else {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_white_dizuo",
					                                            gobjCardModel);
				}
			} else if (heroattr == 3) {
				if (isAdd) {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_green_gold_dizuo",
					                                            gobjCardModel);
				} else {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_green_dizuo",
					                                            gobjCardModel);
				}
			} else if (heroattr == 4) {
				if (isAdd) {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_blue_gold_dizuo",
					                                            gobjCardModel);
				} else {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_blue_dizuo",
					                                            gobjCardModel);
				}
			} else if (heroattr == 5) {
				if (isAdd) {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_purple_gold_dizuo",
					                                            gobjCardModel);
				} else {
					gobjdizuo = GTools.LoadResourcesGameObject ("Mt/2DUI/CardHero/new/" + namepre + "card_purple_dizuo",
					                                            gobjCardModel);
				}
			} else {
				Debug.LogError ("Error");//error
			}
			// The base is named "DiZuo", its "zhiye" child gets the job material, and it is turned
			// 180 degrees on y.
			gobjdizuo.name = "DiZuo";
			GameObject gobjzhiye = gobjdizuo.transform.FindChild ("zhiye").gameObject;
			GTools.SetGameObjMaterial(gobjzhiye, path);
			gobjdizuo.transform.localScale = Vector3.one;
			gobjdizuo.transform.localPosition = Vector3.zero; 
			gobjdizuo.transform.localEulerAngles = new Vector3 (0, 180, 0);
			GTools.ChangeLayersRecursively(gobjdizuo, layerName);
		}
	}

	/// <summary>
	/// Loads the particle effect for the hero's colour tier (same white/green/blue/purple grouping)
	/// into gobjModel at z 60 and puts it on the "3DItem" layer.
	/// </summary>
	private void NGUISetHeroAperture (int heroid, GameObject gobjModel, string layerName)
	{
		JSONNode heroData = hero_json ["heros"] [heroid];
		int color = heroData ["heroattr"] [1].AsInt;
		GameObject apertureObj = null;
		if (color == 1 || color == 2) {
			apertureObj = GTools.LoadResourcesGameObject ("Mt/Effect/new/ui_pub_lizi_white", gobjModel);
		} else if (color == 3) {
			apertureObj = GTools.LoadResourcesGameObject ("Mt/Effect/new/ui_pub_lizi_green", gobjModel);
		} else if (color == 4) {
			apertureObj = GTools.LoadResourcesGameObject ("Mt/Effect/new/ui_pub_lizi_blue", gobjModel);
		} else if (color == 5) {
			apertureObj = GTools.LoadResourcesGameObject ("Mt/Effect/new/ui_pub_lizi_purple", gobjModel);
		} else {
			Debug.LogError ("Error");//error
		}
		apertureObj.transform.localPosition = new Vector3 (0f, 0f, 60f);
		gkUtility.SetGameObjectLayer (apertureObj, "3DItem");
	}

	/// <summary>
	/// Shows the item's "level" child and writes the level number into its txt_num label.
	/// </summary>
	private void GeneralSetHeroCardLv (int heroid, int level, GameObject gobjItem, string layerName)
	{
		GameObject gobjlevel = GTools.GetGameObjectInChildByPathSimple (gobjItem, "level");
		gobjlevel.SetActive (true);
		UILabel comLevel = GTools.GetComponentInChildByPath<UILabel> (gobjlevel, "txt_num", true);
		comLevel.text = level.ToString ();
	}

	/// <summary>
	/// Resolves hero_list_json[hindex] to a hero id, then reads its colour tier and quality[2].
	/// quality[2] is also kept in grovoluteheroidr, and a negative value is returned as is.
	/// </summary>
	private int GetAssetIndexByHeroListIndex (int hindex)
	{
		int heroid = hero_list_json [hindex].AsInt;
		
		int herotype = hero_json ["heros"] [heroid] ["heroattr"] [1].AsInt;
		int grovol = hero_json["heros"][heroid]["quality"][2].AsInt;
		
		grovoluteheroidr = grovol;
		if (grovoluteheroidr < 0) {
			return grovoluteheroidr;
		}
		
		// Tier 2 gives 0, tier 4 gives 3, tier 5 gives 4, and any other tier (including 1) gives
		// -1. Tier 3 gives 2 when the hero at id quality[2] is also tier 3, and otherwise 1; for
		// example, quality[2] = 12 with hero 12 at tier 3 returns 2.
		if (herotype == 2) {
			return 0;
		} else if (herotype == 3) {
			int herotypepro = hero_json["heros"][grovol]["heroattr"][1].AsInt;
			if (herotypepro == herotype) {
				return 2;
			}
			return 1;
		} else if (herotype == 4) {
			return 3;
		} else if (herotype == 5) {
			return 4;
		} else
			return -1;
	}
}
