/*
 * Runs one segment of a multi-segment card battle as a Unity coroutine, and re-enters itself for
 * each later segment. On the first entry, while gLoadBattleRes is false, it builds the battle UI,
 * loads the scene and music, and flips the player's six lineup cards into the 3D view. On every
 * segment it rebuilds the six enemy slots from gamec_json["battleup"], walks the player's row and
 * camera cube forward by nscene_dz, and replays gBattleData["S"] step by step through coAttackEx.
 * Afterwards it goes to the area task list on a loss. On a final win it either adds the battle-end
 * state or sends command 9. Otherwise it greys the survivors, increments gBattleStep and starts
 * the next segment. GetTaskHeroData decodes one digit of a packed lineup number into a
 * CBattleHeroData.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour
{

	/// <summary>
	/// Called once per segment, with gBattleStep counting up from 0, and called again from its own
	/// last branch for the next segment. Shared fields (ui_battle, aniObj, gCube, linesup,
	/// linesupe, gIsHeroDeaths) carry state between the nested calls.
	/// </summary>
	IEnumerator coBattleYongBing () {

		gbattleContinue = false;

		Object.DestroyObject (gobjUpgradeBg);//强化card时出现的底部
		// Width over height, kept for the 4:3 camera check further down; 1024x768 gives 1.333.
		float ws = (float)Screen.width / Screen.height;
		gkUtility.ActiveGameObject (mUiMainTexture.gameObject, false);
		
		// inf动画加速
		Time.timeScale = gAniScale [gAniSpeed - 1];
		
		if (gIsInGuide) { // 引导时不加速
			Time.timeScale = gAniScale [0];
		}

		gSubBloodText = 0;
		gGuideSubStepReady = false;
		gItemStepIndex = 0;
		
		string fustr;
		if (gss == GameScriptState.EScriptEasy) {
			fustr = "tasks";
		} else if (gss == GameScriptState.EScriptHard) {
			fustr = "tasksj";
		} else {
			fustr = "activity";
		}
		
		
		GameObject bgobj = null;
		// One-time setup; gLoadBattleRes is set true at the end of the card entry animation, so
		// later segments reuse the UI, scene and card objects.
		if (!gLoadBattleRes) {
			gReliveCount = 1;
			gIsDownBtnUse = true;
			// battle_top
			objTitle = GTools.AddNGUIChild (_UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/battletitleyb");
			objTitle.name = "title";
			
			UIAnchor ui_battle_top = GTools.GetComponentInChildByPath<UIAnchor> (objTitle, "ui_battle_top",true);
			
			GameObject objRt = GTools.GetGameObjectInChildByPathSimple (objTitle, "ui_battle_top/battlerotate");
			gkUtility.ActiveGameObject(objRt,false);
			ui_battle_top.uiCamera = mNGUI_2DCamera; 
			UIAnchor CarduiIrons = GTools.GetComponentInChildByPath<UIAnchor> (objTitle, "cardui_irons",true);
			CarduiIrons.uiCamera = mNGUI_2DCamera; 
		
			// Money is cleared only in the first segment, so it adds up across the segments of one
			// battle.
			if (gBattleStep == 0) {
				gBattleMoney = 0;
			}
			Object.DestroyObject (aniObj);
			aniObj = null;
			// Fresh parent for the effect objects (buzhen, fubenjindu) loaded later in this
			// method.
			aniObj = new GameObject ("GAnimationObj");
			
			
			isBattleLose = false;
			wscreen = (float)Screen.width / Screen.height;
			r = new System.Random (GetRandomSeed ());
			ui_battle = GTools.LoadResourcesGameObject ("Mt/2DUI/Prefab/Other/ui_battle");

		
			// 场景颜色消失
			color_script = new coloranics[2];
			color_script [0] = GTools.GetComponentInChildByPath<coloranics> (ui_battle, "bg/animation/Cube/Camera3D/Plane",true);
			color_script [1] = GTools.GetComponentInChildByPath<coloranics> (ui_battle, "bg/animation/Cube/Camera3DF/Plane",true);
			camani = GTools.GetComponentInChildByPath<Animation> (ui_battle, "bg/animation",true);
			color_ping = new color_pingcs[1];
			color_ping [0] = GTools.GetComponentInChildByPath<color_pingcs> (ui_battle, "bg/animation/Cube/Camera3D/Plane",true);
			
			// utm is a scratch label reference, reassigned several times below to fill different
			// labels.
			utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("round").GetComponent<UILabel> ();
			// info
			utm.text = (string)const_json ["uitext"] [72];
			
			// guide
			if (gIsInGuide && gGuideSection == 8) {
				// Guide section 8 forces auto off, which routes the start of the battle through
				// the arrow prompt further down.
				record_json["auto"].AsInt = 0;
				utm.gameObject.SetActive(false);
			}
			// Three speed buttons cardui_iron_x1..x3; only the one for the current speed stays
			// visible, and each posts EHandleAni with its speed, e.g. {"ani_speed":2} for the
			// second.
			for (int i = 0; i < 3; i++) {
				ui_aniSpeed [i] = _UIPanel_Second.transform.FindChild ("title").FindChild ("cardui_irons").FindChild ("cardui_iron_x" + (i + 1)).gameObject;
				if (ui_aniSpeed [i] != null) {
					if(i != gAniSpeed-1) {
						gkUtility.ActiveGameObject(ui_aniSpeed [i],false);
					}
					JSONNode jn = new JSONClass ();
					jn ["ani_speed"].AsInt = i + 1;
					GTools.AddBtnAction (ui_aniSpeed [i], EBtnType.BTN_TYPE_LOCAL, (int)ETaskHandleType.EHandleAni, jn.ToString ());
					if(gIsInGuide && gGuideSection == 8) {
						ui_aniSpeed [i].SetActive(false);
					}
				}
			}
			
			// battle_3d
			if (mBattleState == NordeTia.BattleState.EBattleNone) {
				string scenes_name = (string)save_json["user"]["memyb"]["scenename"];
				if(scenes_name == "forest" || scenes_name == "snow" || scenes_name == "elf") {
					mAudioManager.PlayBG("Mt/music/sound_battlemusic_silence");
				} else if(scenes_name == "volcano" || scenes_name == "stonepass" || scenes_name == "mountainpass") {
					mAudioManager.PlayBG("Mt/music/sound_battlemusic_intense");
				} else {
					mAudioManager.PlayBG("Mt/music/battlebg");
				}
				
				bgobj = GTools.LoadResourcesGameObject (IPath2GameScenes + scenes_name);
			}
			
			gkUtility.SetGameObjectLayer (bgobj, "3DBattle");
			bgobj.name = "scene";

			// Hides the Cube's mesh, which per the existing comment is the arrow under the camera.
			ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").GetComponent<MeshRenderer> ().enabled = false;//关闭镜头下箭头
			gkUtility.SetGameObjectLayer (bgobj, "3DBattle");
			bgobj.transform.parent = ui_battle.transform.FindChild ("bg").transform;
			
			// Blue-card count and accumulated battle money are written into the top bar.
			utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("battleinfoup").FindChild ("bluecard").FindChild ("value").GetComponent<UILabel> ();
			utm.text = "" + GetHuizCount ();
			utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("battleinfoup").FindChild ("money").FindChild ("value").GetComponent<UILabel> ();
			utm.text = "" + gBattleMoney;
		}
		bool isAnimateJiuYuan = false;
		
		string vtype;
		// segmentcount is the stored count minus 1, so it equals the gBattleStep of the last
		// segment: a count of 3 gives 2. maxRounds stays 30 unless the type is "速攻" or "坚守" and
		// this is that last segment.
		int segmentcount = 2;
		int maxRounds = 30;
		// The mode data comes from gYongBingHero_json when IsMemTask is false, and from
		// gBattleData otherwise.
		if (!IsMemTask (DataResponse_HeroList)) {                                  // 勇兵传说战斗回合控制
			vtype = (string)gYongBingHero_json ["type"];
			segmentcount = gYongBingHero_json ["segmentcount"].AsInt - 1;
			if (vtype == "速攻" || vtype == "坚守") {
				if (gBattleStep == segmentcount) {
					maxRounds = gYongBingHero_json ["rounds"].AsInt;			
				}			
			}
		} else {                                                                      // checkpoint战斗回合控制
			vtype = (string)gBattleData ["VType"];
			segmentcount = gBattleData["segmentcount"].AsInt-1;
			if (vtype == "速攻" || vtype == "坚守") {
				if (gBattleStep == segmentcount) {
					maxRounds = gBattleData["rounds"].AsInt;			
				}
			} else {
				maxRounds = 30;
			}
		}			
		
		
		utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("yb_type").GetComponent<UILabel> ();
		utm.text = "" + vtype;
		if (isAnimateJiuYuan) {
			StartCoroutine (coRescueModel ()); // 勇兵传说救援动画
		}
		float glifescale = 0.9f / cardscale;//由于battlescene缩放统一1.3 所觉得模型
		// round
		UILabel tmRound = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("round").FindChild ("value").GetComponent<UILabel> ();
		// Round label starts at "1/" plus the cap, e.g. "1/30".
		tmRound.text = "1/" + maxRounds;
		
		// Snapshot of the death flags taken at the start of each segment.
		for (int i = 0; i < 6; i++) {
			gIsHeroHasDeaths [i] = gIsHeroDeaths [i];
		}
		
		Camera gameTextureCamera = null;
		Animation[] ani = new Animation[6];
		GameObject[] cardmodels = new GameObject[6];
		if (!gLoadBattleRes) {
			if (bgobj != null) {
				gCube = ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").gameObject;
				gameCamera = ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").FindChild ("Camera3D").GetComponent<Camera> ();
				Camera gameCameraF = ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").FindChild ("Camera3DF").GetComponent<Camera> ();
				// 4:3 屏幕
				if (ws <= 1.34 && ws > 1.33) {
					gameCamera.transform.localPosition = new Vector3 (-35f, 20f, -1f);
					gameCamera.fieldOfView = 26f;
					gameCameraF.transform.localPosition = new Vector3 (-35f, 20f, -1f);
					gameCameraF.fieldOfView = 26f;
				}
				gBattleCameraAnimation = ui_battle.transform.FindChild ("bg").FindChild ("animation").GetComponent<Animation> ();
				gBattle3DCamera = gameCamera;
				gameuiCamera = sUI_Root.transform.FindChild ("2D_Camera").GetComponent<Camera> ();
				gameTextureCamera = ui_battle.transform.FindChild ("come_on_animation").FindChild ("2DTexture_make_Camera").GetComponent<Camera> ();
				// The cube and the come_on animation are shifted by nscene_dz once per finished
				// segment, so segment 2 starts two offsets along.
				gCube.transform.position += nscene_dz * gBattleStep;
			}
			GameObject come_on = ui_battle.transform.FindChild ("come_on_animation").transform.gameObject;
			come_on.transform.position += nscene_dz * gBattleStep;
			mAudioManager.Play ("Mt/music/sound_appear", false);
			// Builds lineup_member1..6 with a click collider. Empty slots (linesup -1) are hidden
			// and only placed. Filled slots get a card model rendered into one of six textures
			// while card_move_xuanzhuan plays, with 0.25 s between cards.
			for (int i = 0; i < 6; i++) {
				GameObject linemember = new GameObject ("lineup_member" + (i + 1));
				BoxCollider bc = linemember.AddComponent<BoxCollider> ();
				bc.size = new Vector3 (0.6f, 0.7f, 0f);
				bc.center = new Vector3 (0f, 0f, 0f);
				linemember.transform.parent = ui_battle.transform.FindChild ("down");
				if (linesup [i] == -1) {
					gkUtility.ActiveGameObjectChild (linemember, false);
					// Grid formula: column i % 3 times battle_dx, and row (1 - i / 3) times
					// battle_dy. For i = 4 this gives x = battle_dx + battle_x and z = battle_y1,
					// plus the segment offset.
					linemember.transform.position =
						new Vector3 (i % 3 * battle_dx + battle_x, gBattleModelY, (1 - i / 3) * battle_dy + battle_y1)
							+ nscene_dz * gBattleStep;
				} else {
					int heroid = linesup [i];
					JSONNode hero = hero_json ["heros"] [heroid];
					GameObject cardmodel = CreateCardModel (linemember, i, hero, gameCamera, gameuiCamera, false, false);
					cardmodels [i] = cardmodel;
					Transform first_weizhi = ui_battle.transform.FindChild ("come_on_animation").FindChild ("first_weizhi");
					cardmodel.transform.localPosition = first_weizhi.position;
					gkUtility.SetGameObjectLayer (cardmodel, "Temper2D");
					gameTextureCamera = ui_battle.transform.FindChild ("come_on_animation").FindChild ("2DTexture_make_Camera").GetComponent<Camera> ();
					gk2DTexture m2DTexture = gameTextureCamera.GetComponent<gk2DTexture> ();
					// Clears the texture camera's target, then points it at card_texture_1..6 for
					// slot i + 1, so each card's flip is drawn into its own texture.
					gameTextureCamera.targetTexture = null;
					ani [i] = ui_battle.transform.FindChild ("come_on_animation").FindChild ("Card_animation_" + (i + 1)).GetChild (0).GetComponent<Animation> ();
					if (i == 0) {
						gameTextureCamera.targetTexture = m2DTexture.card_texture_1;
					}
					if (i == 1) {
						gameTextureCamera.targetTexture = m2DTexture.card_texture_2;
					}
					if (i == 2) {
						gameTextureCamera.targetTexture = m2DTexture.card_texture_3;
					}
					if (i == 3) {
						gameTextureCamera.targetTexture = m2DTexture.card_texture_4;
					}
					if (i == 4) {
						gameTextureCamera.targetTexture = m2DTexture.card_texture_5;
					}
					if (i == 5) {
						gameTextureCamera.targetTexture = m2DTexture.card_texture_6;
					}
					ani [i].Play ("card_move_xuanzhuan");
					yield return new WaitForSeconds (0.25f);
					gameTextureCamera.targetTexture = null;
					cardmodel.transform.localPosition = Vector3.zero;
					linemember.transform.position =
						new Vector3 (i % 3 * battle_dx + battle_x, gBattleModelY, (1 - i / 3) * battle_dy + battle_y1)
							+ nscene_dz * gBattleStep;
					Vector3 ls = linemember.transform.localScale;
					// The container is scaled up by cardscale and the model down by 1 / cardscale,
					// so the model keeps its size while the collider and info bar grow.
					linemember.transform.localScale = new Vector3 (ls.x * cardscale, ls.y * cardscale, ls.z * cardscale);
					// talise
					TrailList tl = linemember.GetComponentInChildren<TrailList> ();
					// Only the slot gHsIndex shows the mode name, and only for "护送", "支援" or "觉醒";
					// every other card's label is cleared.
					if (i == gHsIndex && (vtype == "护送" || vtype == "支援" || vtype == "觉醒")) {
						tl.cardinfo.transform.FindChild ("Label").GetComponent<UILabel> ().text = vtype;
					} else {
						tl.cardinfo.transform.FindChild ("Label").GetComponent<UILabel> ().text = "";
					}
					cardmodel.transform.localScale = Vector3.one / cardscale;
					tl.ls = new Vector3 (cardmodel.transform.localScale.x, cardmodel.transform.localScale.y, cardmodel.transform.localScale.z);
				}
			}
			yield return new WaitForSeconds (1f);
			// After a second, every created card moves to the 3DBattleF layer and plays
			// card_click_3.
			for (int i = 0; i < 6; i++) {
				if (cardmodels [i] != null) {
					gkUtility.SetGameObjectLayer (cardmodels [i], "3DBattleF");
					if (ani [i] != null) {
						ani [i].Play ("card_click_3");
					}
				}
			}
			yield return new WaitForSeconds (1f);
			CreateBattleCardBk (blood_y1);
			// The buzhen effect plays only before the first segment, and this coroutine waits for
			// coEffect to finish.
			if (gBattleStep == 0) {
				GameObject gboss = GTools.LoadResourcesGameObject ("Mt/Effect/new/buzhen");
				gboss.transform.parent = aniObj.transform;
				yield return StartCoroutine (coEffect (gboss, "buzhen"));
			}
			gLoadBattleRes = true;
		}
		
		GameObject mCarduiIrons1 = GTools.GetGameObjectInChildByPathSimple (objTitle, "cardui_irons");
		if (!gIsInGuide) {
			NGUITools.SetActive (mCarduiIrons1, true);
		}
		
		// Manual mode, the first segment, or gYBTaskIndex != -1 shows the arrow prompt and waits
		// for it. Otherwise, outside a mem battle, ToStateBattle is called and the loop spins
		// until something else sets gbattleContinue. A mem battle only restores the speed and
		// clears its flag.
		if (record_json ["auto"].AsInt == 0 || gBattleStep == 0 || gYBTaskIndex != -1) {//第一关必须centour
			gbattleContinue = false;
			CreateBattleCardBk (blood_y1);
			gkUtility.ActiveGameObject (gbattlecard_bk, true);
			yield return StartCoroutine (coBattleShowArrow ());
		} else if (!isMemBattle) {
			ToStateBattle ();//非mem任务cotour
			gbattleContinue = false;
			while (!gbattleContinue) {
				yield return 0;
			}
		} else {	
			Time.timeScale = gAniScale [gAniSpeed - 1];
			isMemBattle = false;
		}
		
		if (isAnimateJiuYuan) {
			while (!gYongBingWalk) {
				yield return 0;
			}
		}
		
		gameViewState = NordeTia.GameViewState.EGameViewStateBattle1Start;

		float stime = 0.0f;
		Transform tsdown = ui_battle.transform.FindChild ("down");
		Transform tsup = ui_battle.transform.FindChild ("up");
		// Start positions are saved before the walk, so each slot can be snapped to start plus
		// nscene_dz afterwards.
		Vector3[] downspos = new Vector3[6];
		int[] downheros = new int[6];
		Transform ts;
		for (int i = 0; i < 6; i++) {
			ts = tsdown.FindChild ("lineup_member" + (i + 1));
			downspos [i] = new Vector3 (ts.position.x, ts.position.y, ts.position.z);
			if (linesup[i] < 0) {
				gkUtility.ActiveGameObject(ts.gameObject,false);
				continue;
			}
			bool isFriendIn = false;
			if (!isFriendIn) {
				downheros [i] = linesup [i];
			}
			
			int heroid = downheros [i];
			
			TrailList tl = ts.GetComponentInChildren<TrailList>();
			gkUtility.ActiveGameObject (tl.cardinfo, true);
			SetObjectUiSprite (tl.cardinfo, 1f);
			
			// A hero that is already dead keeps a relive click, an empty health slider and a reset
			// rotation.
			if(gIsHeroDeaths[i]){
				// bk
				AddClickRelive(ts,i, false);
				// talise
				tl = ts.GetComponentInChildren<TrailList>();
				UISlider slider = tl.cardinfo.GetComponentInChildren<UISlider>();
				slider.value = 0f;
				SetObjectUiSprite(tl.cardinfo,0f);
				SetTrailLSize(tl,1f);
				tl.cardmodel.transform.localEulerAngles = new Vector3(0,0,0);
			}
		}
		
		int script = save_json["user"]["script"][0].AsInt;
		int subscript = save_json["user"]["script"][1].AsInt;
		JSONNode task = gBattleData ["task"];
		JSONNode lineup = task ["lineup"];
		int ilineup = System.Convert.ToInt32 ((string)lineup [gBattleStep]);
		int ilineboss = (gBattleStep == 2) ? System.Convert.ToInt32 ((string)lineup [3]) : 0;
		// gVCount is the running index GetTaskHeroData uses into gBattleData["H"]; it restarts at
		// 0 each segment.
		gVCount = 0;
		int[] ups = new int[]{1,2,3,4,5,6};
		for (int i = 0; i < 6; i ++) {
			
			// The enemy slot objects of the previous segment are destroyed together with their
			// cardinfo, then rebuilt from gamec_json["battleup"].
			ts = tsup.transform.FindChild ("lineup_member" + ups [i]);
			if(ts != null) {
				TrailList tl = ts.GetComponentInChildren<TrailList>();
				if(tl != null){
					Object.DestroyObject (tl.cardinfo);
				}
				Object.DestroyObject (ts.gameObject);
			}
			GameObject linemember = new GameObject ("lineup_member" + ups [i]);
			linemember.transform.parent = ui_battle.transform.FindChild ("up");
			ts=linemember.transform;
			int iindex = i;
			int heroid = gamec_json ["battleup"] [i] ["heroid"].AsInt;
			int theroid = gamec_json ["battleup"] [i] ["theroid"].AsInt;
			
			// heroid -1 marks an empty enemy slot: it is placed, hidden, and linesupe for it is
			// set to -1.
			if (heroid != -1) {
				JSONNode hero = hero_json ["heros"] [heroid];
				GameObject cardmodel = CreateCardModel (linemember, iindex, hero, gameCamera, gameuiCamera, false, true);
				
				//临时模型翻转
				cardmodel.transform.localEulerAngles = new Vector3 (0f, 180f, 0f);
				
				// Enemy rows use battle_y2 and move -5 on z per (gBattleStep + 1), so segment 1
				// sits at -10.
				ts.transform.position =
					new Vector3 (iindex % 3 * battle_dx + battle_x, gBattleModelY, (1-i/3) * battle_dy + battle_y2)
						+ new Vector3(0,0,-5) * (gBattleStep+1);
				Vector3 ls = linemember.transform.localScale;
				
				GameObject glife = ts.FindChild ("life").gameObject;
				
				// Column 4 of the H row flags a boss. The boss is scaled 1.5 times and its life
				// bar's local y is divided by 1.5, so the bar ends up at the same height as a
				// normal one.
				if (gBattleData ["H"] [i] [4].AsInt == 1) {// boss
					linemember.transform.localScale = new Vector3 (ls.x * cardscale * 1.5f, ls.y * cardscale * 1.5f, ls.z * cardscale * 1.5f);
					glife.transform.localPosition = new Vector3(0f,blood_y2/1.5f,0f);
				} else {
					linemember.transform.localScale = new Vector3 (ls.x * cardscale, ls.y * cardscale, ls.z * cardscale);
					glife.transform.localPosition = new Vector3(0f,blood_y2,0f);
				}
				// talise
				TrailList tl = ts.GetComponentInChildren<TrailList>();
				// With "拦截" or "救援" and a non-empty column 3, the label shows the mode name;
				// otherwise it shows column 3 as it is.
				if (vtype == "拦截" &&(string)gBattleData ["H"] [i] [3] != "") {
					tl.cardinfo.transform.FindChild ("Label").GetComponent<UILabel> ().text ="拦截";
				} else if(vtype=="救援"&& (string)gBattleData ["H"] [i] [3] != ""){
					tl.cardinfo.transform.FindChild ("Label").GetComponent<UILabel> ().text ="救援";
				} else{
					tl.cardinfo.transform.FindChild ("Label").GetComponent<UILabel> ().text = (string)gBattleData ["H"] [i] [3];
				}
				
				cardmodel.transform.localScale = Vector3.one / cardscale;
				glife.transform.localScale = Vector3.one*2f;
				// battle scene
				gkUtility.SetGameObjectLayer (linemember, "3DBattleF");
			} else {
				ts.transform.position =
					new Vector3 (iindex % 3 * battle_dx + battle_x, gBattleModelY, (1-i/3) * battle_dy + battle_y2)
						+ new Vector3(0,0,-5) * (gBattleStep+1);
				
				gkUtility.ActiveGameObject (ts.gameObject, false);
				linesupe[iindex]=-1;
			}
		}

		mAudioManager.Play ("Mt/music/sound_battlefoot", false);

		yield return 0;
		
		for (int i = 0; i < 6; i++) {
			Transform tsc = tsdown.FindChild ("lineup_member" + (i + 1));
			if(linesup[i] != -1){
				PlayRun (tsc);
			}
		}
		
		Vector3 ocubepos = gCube.transform.position;
		
		stime = 0f;
		// Each frame moves all six player slots and the cube by -5 * dtime / timeOfWalk on z,
		// about -5 in total over the walk; the snap below then removes the frame rounding.
		while (stime<timeOfWalk) {
			float dtime = Time.deltaTime;
			stime += dtime;
			float scale = 0.25f;
			float sstime = stime / scale;
			float angz = 0.0f;
			int ntime = (int)Mathf.Floor (sstime + 0.5f);
			float df = sstime - (float)ntime;
			float sc = (-0.5f + df) * 0.1f;
			Vector3 dpos = new Vector3 (0, 0, dtime * -5 / timeOfWalk);
			
			for (int i = 0; i < 6; i++) {
				Transform tsc = tsdown.FindChild ("lineup_member" + (i + 1));
				
				tsc.transform.position += dpos;
			}
			gCube.transform.position += dpos;
			
			yield return 0;
		}
		for (int i = 0; i < 6; i++) {
			Transform tsc = tsdown.FindChild ("lineup_member" + (i + 1));
			tsc.transform.position = downspos [i] + nscene_dz;
		}
		gCube.transform.position = ocubepos + nscene_dz;
		for (int i = 0; i < 6; i++) {
			Transform tsc = tsdown.FindChild ("lineup_member" + (i + 1));
			if(linesup[i] != -1){
				PlayIdle (tsc);
			}
		}

		mAudioManager.Play ("Mt/music/sound_battlebegin", false);

		// The progress effect name carries gBattleStep + 1, e.g. fubenjindu_2 in the second
		// segment.
		if (gBattleStep == 2) {
			GameObject gboss = GTools.LoadResourcesGameObject ("Mt/Effect/new/fubenjindu_3");
			gboss.transform.parent = aniObj.transform;
			yield return StartCoroutine (coEffect (gboss, "fubenjindu"));
		} else {
			GameObject gboss = GTools.LoadResourcesGameObject ("Mt/Effect/new/fubenjindu_" + (gBattleStep + 1));
			gboss.transform.parent = aniObj.transform;
			yield return StartCoroutine (coEffect (gboss, "fubenjindu"));
		}
		
		gkUtility.SetGameObjectLayer (tsup.gameObject, "3DBattleF");
		
		stime = 0.0f;
		int step = 0;
		int troundstep = 0;
		// A step runs each time the summed frame time passes sactiontime. Each S entry holds the
		// actor in [0] and the skill in [1]. When the step number equals the next entry of
		// gBattleData["round"], the round label moves on: with round [0, 5], step 5 shows "2/30".
		while (step < gBattleData["S"].Count) {
			stime += Time.deltaTime;
			if (stime > sactiontime) {
				stime = 0;
				JSONNode snode = gBattleData ["S"] [step];
				gHeroSkill = (GameHeroSkill)snode [1].AsInt;
				
				if (step == gBattleData ["round"] [troundstep].AsInt) {
					troundstep++;
					tmRound.text = "" + troundstep + "/" + maxRounds;
				}
				
				// The method waits for the whole attack before moving on, so steps never overlap.
				yield return StartCoroutine (coAttackEx (snode [0].AsInt, snode));
				step+=1;
			}
			
			yield return 0;
		}
		// Waits until floating text (iAniText) and far animations (gAniFarCount) have all
		// finished.
		while (true) {
			if (iAniText == 0 && gAniFarCount == 0) {
				break;
			}
			yield return 0;
		}
		
		// 是否战斗失败
		if (isBattleLose||gBattleData["ibl"].AsInt==1) {
			mAudioManager.Play ("Mt/music/sound_lose", false);
			
			// Resets the speed so the 3 s result effect runs at normal time.
			Time.timeScale = 1f;

			GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/battlelose");
			gcard.transform.parent = ui_battle.transform;

			gRebornBtnList.Clear ();
			DataResponse_HeroList = null;
			
			yield return new WaitForSeconds (3);
			Object.DestroyObject (gcard);
			gcard = null;
			//end battle
			Object.DestroyObject (ui_battle);
			ui_battle = null;
			DestroyObjectChild (_UIPanel_Second);
			
			mAudioManager.StopBG ();
			mAudioManager.PlayBG ("Mt/music/menubg");
			// After a loss the battle objects are torn down and the area task list is requested
			// again.
			RequestAreaTask(save_json ["user"] ["memyb"] ["area"].AsInt);
		} else if ( ( mBattleState == NordeTia.BattleState.EBattleNone  && gBattleStep == segmentcount ) || 
			(mBattleState == NordeTia.BattleState.EBattleFriend ||mBattleState == NordeTia.BattleState.EBattlePvp )) {
			mAudioManager.Play ("Mt/music/sound_win", false);
			
			Time.timeScale = 1f;
			
			GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/battlewin");
			gcard.transform.parent = ui_battle.transform;
			gRebornBtnList.Clear ();
			DataResponse_HeroList = null;
			
			yield return new WaitForSeconds (3);
			Object.DestroyObject (gcard);
			gcard = null;
			
			//end battle
			DestroyObjectChild (_UIPanel_Second);
			
			// Offline play only adds the end state. Online play sends command 9 with the user id,
			// the friend id, the script array and memyb.
			if (!isUseNet) {
				AddGameState (NordeTia.GameViewState.EGameViewStateBattleEnd);
				Object.DestroyObject (ui_battle);
				ui_battle = null;
			} else {
				Object.DestroyObject (ui_battle);
				JSONNode njd = new JSONClass ();
				njd.Add ("ID", (JSONNode)("" + userID));
				// These four modes send "-1" as FID instead of herofriendid.
				if (vtype == "觉醒" || vtype == "护送" || vtype == "错乱" || vtype== "夺旗") {
					njd.Add ("FID", (JSONNode)"-1");
				} else {
					njd.Add ("FID", (JSONNode)("" + herofriendid));
				}
				// Slot 2 of the saved script array is set to the current difficulty before it is
				// sent.
				save_json ["user"] ["script"] [2].AsInt = (int)gss;
				njd.Add ("S", (JSONNode)save_json ["user"] ["script"]);
				if (gIsInGuide) {
					save_json ["user"] ["memyb"].Add("area",(JSONNode)("" + 1));
				}
				njd.Add ("memyb", (JSONNode)save_json ["user"] ["memyb"]);
				
				SendCommand (9, njd.ToString ());
			}
		} else {
			// For a segment cleared before the last, dead heroes get a relive click and their card
			// back, and survivors are greyed to 0.4 with a full slider.
			for (int i = 0; i < 6; i++) {
				ts = tsdown.transform.FindChild ("lineup_member" + (i + 1));

				TrailList tl = ts.GetComponentInChildren<TrailList> ();
				if (tl != null) {
					if(gIsHeroDeaths[i]){
						SetObjectUiSprite (tl.cardinfo, 0f);
						// death
						Transform tsdeath = ts.FindChild("death");
						if( tsdeath != null){
							GameObject godeath = ts.FindChild("death").gameObject;
							godeath.transform.parent = null;
							Object.DestroyObject(godeath);
							godeath = null;
						}
						AddClickRelive(ts,i,true);
						gkUtility.ActiveGameObject(tl.cardback,true);
						SetTrailLSize(tl,1f);
						tl.cardmodel.transform.localEulerAngles = new Vector3(0,0,0);
					}else{
						SetObjectUiSprite (tl.cardinfo, 0.4f); // 战斗完置灰
						UISlider usl = tl.cardinfo.GetComponentInChildren<UISlider> ();
						usl.value = 1.0f;
					}
				}
				
			}
			gbattleContinue = false;
			gBattleStep++;
			// The next segment runs nested inside this call; when it returns, every level goes on
			// to ShowUiMainTextureBG.
			yield return StartCoroutine (coBattleYongBing ());
		}
		
		ShowUiMainTextureBG ();
		
	}

	/// <summary>
	/// Slot digits are packed in decimal, with digit i belonging to slot itype = 5 - i. For ilineup
	/// 123456, i = 0 reads 6 for slot 5. A 0 digit returns null, and i must be 0..5 for dxs. In
	/// segment 2, type 0 copies linesupe into battleup and takes the last matching "special" entry,
	/// while type 1 reads the next H id. In other segments, type 1 also reads H and any other type
	/// uses digit - 1 into "hero".
	/// </summary>
	private CBattleHeroData GetTaskHeroData(JSONNode task, int i, int ilineup, int ilineboss)
	{
		int itype = 5 - i;

		int[] dxs = { 1, 10, 100, 1000, 10000, 100000 };
		int iheroid = (ilineup / dxs [i]) % 10;
		int nType = task ["type"].AsInt;
		int nStoryOriginalBoss = 0;
		if (gBattleStep == 2)
		{
			nStoryOriginalBoss = (ilineboss / dxs [i]) % 10;
		}
		int nStrideId = 0;
		if (iheroid > 0)
		{
			if (gBattleStep == 2)
			{
				JSONNode special = task ["special"];
				if (nType == 0)
				{
					gamec_json ["battleup"] [itype] ["heroid"].AsInt = linesupe[itype];
					
					for (int k = 0; k < special.Count; k++)
					{
						int pos = special [k] [0].AsInt;

						if (itype == pos)
						{
							nStrideId = special [k] [1].AsInt;
						}
					}
				}
				else if (nType == 1)
				{
					int id = gBattleData ["H"] [gVCount].AsInt;
					gVCount++;					
					nStrideId = (nStoryOriginalBoss == 1) ? task ["special"] [id] [0].AsInt : task ["hero"] [id] [0].AsInt;
				}
			}
			else
			{
				int id = -1;
				if (nType == 1)
				{
					id = gBattleData ["H"] [gVCount].AsInt;
					gVCount++;
				}
				else
				{
					id = iheroid - 1;
				}
				if (id == -1)
				{
					id = 0;
				}
				nStrideId = task ["hero"] [id] [0].AsInt;
			}
			
			return new CBattleHeroData (nStrideId, nStoryOriginalBoss);
		}
		return null;
	}
}
