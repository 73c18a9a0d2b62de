/*
 * Runs a whole multi-wave card battle as one Unity coroutine. The scene, title UI and player cards
 * are built on the first entry. Each wave then animates the player lineup, waits for a guide,
 * manual or auto start, walks the formation forward and spawns that wave's enemies from
 * gBattleData. It then replays the precomputed action list gBattleData["S"] through coAttackEx. A
 * loss ends the battle, or runs a scripted replay in the guide. A win either ends the battle or
 * raises gBattleStep and yields into a nested coBattle for the next wave. The waves share state
 * through fields such as gBattleStep, gLoadBattleRes, gbattleContinue, linesup, linesupe,
 * ui_battle and gBattleData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour {

	/// <summary>
	/// Each call handles one wave. When a wave is won and more waves follow, the method yields into
	/// a nested call, so the campaign becomes a chain of nested coroutines. The tail of the method
	/// (gIsDownBtnAuto reset and ShowUiMainTextureBG) therefore runs once per nesting level as the
	/// chain unwinds.
	/// </summary>
	IEnumerator coBattle()
	{

  		gIsDownBtnAuto = false;
		Destroy(gobjUpgradeBg);
		// Aspect ratio of the screen, used below to give 4:3 screens a fixed camera pose. For
		// example, 1024x768 gives 1.3333, which falls inside the range (1.33, 1.34].
		float ws = Screen.width*1.0f/Screen.height;
		gkUtility.ActiveGameObject(mUiMainTexture.gameObject,false);
		gSubBloodText = 0;

		// Starts true. Each wait point below sets it false before pausing, and the auto branch
		// loops until it becomes true again.
		gbattleContinue = true;
		gGuideSubStepReady = false;
		gItemStepIndex = 0;
		string fustr;
		// Picks the task_json table by difficulty: normal uses "tasks", hard uses "tasksj", and
		// any other script state falls back to "activity". It is used only to look up the scene
		// background name.
		if(gss == GameScriptState.EScriptNormal)
		{
			fustr = "tasks";
		}
		else if(gss == GameScriptState.EScriptHard)
		{
			fustr = "tasksj";
		}
		else
		{
			fustr = "activity";
		}

		GameObject bgobj = null; 
		// Resource setup runs only while gLoadBattleRes is false. The flag is set to true at the
		// end of the arrival block below, so nested calls for later waves reuse the same title,
		// scene and player cards.
		if(!gLoadBattleRes)
		{
			// The relive count and button-use flag are reset once per battle, not once per wave,
			// because later waves skip this block.
			gReliveCount = 1;
			gIsDownBtnUse = true;

			objTitle = GTools.AddNGUIChild (_UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/battletitle");
			objTitle.name = "title";

			UIAnchor ui_battle_top = GTools.GetComponentInChildByPath<UIAnchor> (objTitle, "ui_battle_top", true);
			GameObject objRt = GTools.GetGameObjectInChildByPathSimple (objTitle, "ui_battle_top/battlerotate");
			ui_battle_top.uiCamera = mNGUI_2DCamera;
			gkUtility.ActiveGameObject (objRt, false);

			//操作面板
			UIAnchor mCarduiIrons = GTools.GetComponentInChildByPath<UIAnchor> (objTitle, "cardui_irons", true);
			mCarduiIrons.uiCamera = mNGUI_2DCamera;
			//自动战斗
			UIAnchor mAutobtn = GTools.GetComponentInChildByPath<UIAnchor>(objTitle, "autobtn", true);
			mAutobtn.uiCamera = mNGUI_2DCamera;

			// On the first wave the money counter is zeroed and the speed and auto panels are
			// hidden. They are shown again after the lineup has arrived, unless the guide is
			// running.
			if (gBattleStep == 0) 
			{
				gBattleMoney = 0;
				NGUITools.SetActive (mCarduiIrons.gameObject, false);
				NGUITools.SetActive (mAutobtn.gameObject, false);
			}

			// aniObj parents short-lived effects such as buzhen and fubenjindu. Recreating it
			// discards any effect left over from an earlier battle.
			Destroy(aniObj);
			aniObj = null;
			aniObj = new GameObject("GAnimationObj");
			isBattleLose = false;
			wscreen = Screen.width*1.0f/Screen.height;
			 r = new System.Random(GetRandomSeed());
			ui_battle = GTools.LoadResourcesGameObject ("Mt/2DUI/Prefab/Other/ui_battle");

			color_script = new coloranics[2];
			color_script[0] = GTools.GetComponentInChildByPath<coloranics>(ui_battle,"bg/animation/Cube/Camera3D/Plane",true);
			color_script[1] = GTools.GetComponentInChildByPath<coloranics>(ui_battle,"bg/animation/Cube/Camera3DF/Plane",true);
			camani = GTools.GetComponentInChildByPath<Animation>(ui_battle,"bg/animation",true);
			color_ping = new color_pingcs[1];
			color_ping[0] = GTools.GetComponentInChildByPath<color_pingcs>(ui_battle,"bg/animation/Cube/Camera3D/Plane",true);
			
			
			
			utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("autobtn").GetComponent<UILabel> ();
			// The label is picked by adding the saved auto flag to a fixed uitext index, so the
			// two auto labels must be adjacent entries in const_json["uitext"].
			utm.text = (string)const_json ["uitext"] [163 + record_json ["auto"].AsInt];
			GTools.AddBtnAction (utm.gameObject, EBtnType.BTN_TYPE_LOCAL, 200164, null);
			// During the guide the saved auto flag is forced to 0 and the button is hidden.
			if (gIsInGuide)
			{
				record_json ["auto"].AsInt = 0;
				utm.gameObject.SetActive (false);
			}
			
			
			utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("round").GetComponent<UILabel> ();
			utm.text = (string)const_json ["uitext"] [72];
			
			// There are three speed buttons, cardui_iron_x1 to cardui_iron_x3. Only the one
			// matching the 1-based gAniSpeed stays visible; for example, gAniSpeed 2 keeps index
			// 1. Each button carries a JSON payload {"ani_speed": i+1} for local action 200163.
			for (int i=0; i<3; i++) {
				ui_aniSpeed[i] = _UIPanel_Second.transform.FindChild ("title").FindChild ("cardui_irons").FindChild ("cardui_iron_x" + (i + 1)).gameObject;
				if (ui_aniSpeed[i]!=null)
				{
					if (i!=gAniSpeed-1)
					{
						gkUtility.ActiveGameObject(ui_aniSpeed[i],false);
					}
					
					JSONNode jn = new JSONClass();
					jn ["ani_speed"].AsInt = i + 1;
					GTools.AddBtnAction (ui_aniSpeed[i], EBtnType.BTN_TYPE_LOCAL, 200163, jn.ToString ());
					if (gIsInGuide && gGuideSection == 1)
					{
						ui_aniSpeed[i].SetActive (false);
					}
				}
				
			}
			
			// Only EBattleNormal loads a background scene here. Its name comes from the task entry
			// indexed by the first value of the saved script array.
			if (mBattleState == NordeTia.BattleState.EBattleNormal) 
			{
				string scenes_name = (string)task_json [fustr] [save_json ["user"] ["script"] [0].AsInt] ["bg"];
				// Music is chosen by scene name. Any name not listed falls back to the generic
				// battle background track.
				if (scenes_name == "forest" || scenes_name == "snow" || scenes_name == "elf") {
					mAudioManager.PlayBG ("Mt/music/sound_battlemusic_silence");
				} else if (scenes_name == "volcano" || scenes_name == "stonepass" || scenes_name == "mountainpass") {
					mAudioManager.PlayBG ("Mt/music/sound_battlemusic_intense");
				} else {
					mAudioManager.PlayBG ("Mt/music/battlebg");
				}

				
				bgobj = GTools.LoadResourcesGameObject (IPath2GameScenes + scenes_name);
				
			}


			gkUtility.SetGameObjectLayer(bgobj,"3DBattle");
			bgobj.name = "scene";
			ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").GetComponent<MeshRenderer> ().enabled = false;
			// When record_json["Music"][2] is 1, the scene's "optimization" child is hidden, if it
			// exists, and GamePerformanceOptimization is applied to the scene.
			if(record_json ["Music"][2].AsInt==1)
			{
				var optimization = bgobj.transform.FindChild("optimization");
				if(optimization!=null)
				{
					gkUtility.ActiveGameObject(optimization.gameObject,false);
				}
				GamePerformanceOptimization(bgobj);
			}
			gkUtility.SetGameObjectLayer(bgobj,"3DBattle");
			// The scene is parented under ui_battle/bg, so destroying ui_battle at the end of the
			// battle also removes the scene.
			bgobj.transform.parent = ui_battle.transform.FindChild ("bg").transform;
			

			utm = _UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("battleinfoup").FindChild ("graycard").FindChild ("value").GetComponent<UILabel> ();
			// The header shows the item counts of the "hero" and "suit" lists and the battle
			// money, which was zeroed above on the first wave.
			utm.text = "" + items_json ["hero"].Count;
			utm = this._UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("battleinfoup").FindChild ("bluecard").FindChild ("value").GetComponent<UILabel> ();
			utm.text = "" + items_json ["suit"].Count;
			
			
			utm = this._UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("battleinfoup").FindChild ("money").FindChild ("value").GetComponent<UILabel> ();
			utm.text = "" + gBattleMoney;

	
			Resources.UnloadUnusedAssets ();
		}
		
		
		
		// These constants lay out a 3x2 grid. A player slot i gets x = i%3*battle_dx + battle_x
		// and z = (1 - i/3)*battle_dy + battle_y1. Slot 0 lands at x 0.8, z 0.9, and slot 4 at x
		// 0.0, z 1.8, so slots 0 to 2 form the row nearer the enemy.
		float battle_x = 0.8f;
		float battle_dx = -0.8f;
		float battle_dy = -0.9f;

		float battle_y1 = 1.8f;
		float battle_y2 = -1.2f;

		float camera_sx = 0.085f;
		float camear_sy = 0.25f;
		float camera_dx = 0.5f;
		float camera_dy = 0.68f;
		
		float cardscale = 0.8f;
		float blood_y1 = 1f;
		float blood_y2 = 1f;
		
		float glifescale = 0.9f/cardscale;

		UILabel tmRound = this._UIPanel_Second.transform.FindChild ("title").FindChild ("ui_battle_top").FindChild ("round").FindChild ("value").GetComponent<UILabel> ();
		// The round display resets to 1/30 at the start of every wave. The 30 is fixed text.
		tmRound.text = "1/30";
		// Snapshots the death flags as they stand at the start of the wave.
		for (int i=0; i<6; i++) {
			gIsHeroHasDeaths[i] = gIsHeroDeaths[i];		
		}
		
		
		
		Camera gameTextureCamera = null;
		// ani and cardmodels are reused by the player arrival, the enemy arrival and the guide
		// re-lineup. Each pass overwrites them slot by slot.
		Animation[] ani = new Animation[6];
		GameObject[] cardmodels = new GameObject[6];
		if(!gLoadBattleRes)
		{
			if(bgobj!=null)
			{
				gCube = ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").gameObject;
				gameCamera = ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").FindChild ("Camera3D").GetComponent<Camera> ();
				Camera gameCameraF = ui_battle.transform.FindChild ("bg").FindChild ("animation").FindChild ("Cube").FindChild ("Camera3DF").GetComponent<Camera> ();
				// On 4:3 screens both battle cameras get the same fixed position and field of
				// view.
				if(ws<=1.34&&ws>1.33)
				{
					gameCamera.transform.localPosition = new Vector3(-35,20,-1);
					gameCamera.fieldOfView = 26;
					gameCameraF.transform.localPosition = new Vector3(-35,20,-1);
					gameCameraF.fieldOfView = 26;
				}
				gBattleCameraAnimation = ui_battle.transform.FindChild ("bg").FindChild ("animation").GetComponent<Animation>();
				gBattle3DCamera = gameCamera;
				gameuiCamera = sUI_Root.transform.FindChild ("2D_Camera").GetComponent<Camera> ();
				gameTextureCamera = ui_battle.transform.FindChild ("come_on_animation").FindChild ("2DTexture_make_Camera").GetComponent<Camera> ();
				// The camera rig and the arrival rig are shifted by nscene_dz times gBattleStep so
				// they sit at the current wave's spot along the track. On wave 0 the shift is
				// zero.
				gCube.transform.position += nscene_dz * gBattleStep;
			}	
			GameObject come_on = this.ui_battle.transform.FindChild ("come_on_animation").transform.gameObject;
			GamePerformanceOptimization(come_on);
			
			come_on.transform.position += nscene_dz  * gBattleStep;
			
			mAudioManager.Play ("Mt/music/sound_appear", false);
			come_on.SetActive (true);
			
			// All six slots are created even when empty, so later lookups by "lineup_member"+n
			// always find a child. An empty slot (linesup[i] == -1) gets its children deactivated
			// but is still placed on the grid.
			for(int i=0;i<6;i++)
			{
				GameObject linemember = new GameObject("lineup_member"+(i+1));
				BoxCollider bc = linemember.AddComponent<BoxCollider>();
				bc.size = new Vector3(0.60f,0.7f,0);
				bc.center = new Vector3(0,0,0);
				linemember.transform.parent = ui_battle.transform.FindChild("down");
				if(linesup[i]==-1)
				{
					gkUtility.ActiveGameObjectChild(linemember,false);
					linemember.transform.position = new Vector3(i%3*battle_dx+battle_x,gBattleModelY,(1-i/3)*battle_dy+battle_y1) + nscene_dz * gBattleStep;
				}
				else
				{
					int heroid = linesup[i];
					
					JSONNode hero = hero_json["heros"][heroid];
					GameObject cardmodel = CreateCardModel(linemember,i,hero,gameCamera,gameuiCamera);
					
					cardmodels[i] = cardmodel;
					
					Transform first_weizhi = come_on.transform.FindChild("first_weizhi");
					// The new model starts at the arrival rig's first_weizhi point on the Temper2D
					// layer, while the texture camera renders it into the card texture for this
					// slot.
					cardmodel.transform.localPosition =first_weizhi.position;
					gkUtility.SetGameObjectLayer(cardmodel,"Temper2D");
					gameTextureCamera = come_on.transform.FindChild("2DTexture_make_Camera").GetComponent<Camera>();
					gk2DTexture m2DTexture = gameTextureCamera.GetComponent<gk2DTexture>();
					gameTextureCamera.targetTexture = null;	
					 Transform card_click = come_on.transform.FindChild("Card_animation_"+(i+1)).GetChild(0);
					ani[i] = card_click.GetComponent<Animation>();
					MeshRenderer card_plane = card_click.FindChild("Plane002").GetComponent<MeshRenderer>();
					MeshRenderer card_dowm_icon = card_click.FindChild("card_dowm_icon").GetComponent<MeshRenderer>();
					string color = "gray";
					// Star rank (heroattr[1]) selects the frame material colour and the bottom
					// icon material: ranks 1-2 give gray, 3 green, 4 blue and 5 purple. Any other
					// rank keeps gray with icon 1. Player cards use icons 5 to 8.
					int nstar = hero["heroattr"][01].AsInt;
					int card_down_icon = 1;
					if(nstar == 1 || nstar == 2)
					{
						color = "gray";
						card_down_icon = 5;
					}
					else if(nstar == 3)
					{
						color = "green";
						card_down_icon = 6;
					}
					else if(nstar == 4)
					{
						color = "blue";
						card_down_icon = 7;
					}
					else if(nstar == 5)
					{
						color = "purple";
						card_down_icon = 8;
					}
					Material material_plane = Resources.Load("attack_effect/Materials/kapai_"+color) as Material;
					card_plane.material = material_plane;
					Material material_icon = Resources.Load("attack_effect/Materials/card_dowm_icon"+card_down_icon) as Material;
					card_dowm_icon.material = material_icon;
					// The shared texture camera is pointed at this slot's texture for 0.25 s while
					// card_move_xuanzhuan starts, then cleared so the next slot can reuse the
					// camera. Filled slots therefore appear one after another, 0.25 s apart.
					if(i == 0)
					{
						gameTextureCamera.targetTexture = m2DTexture.card_texture_1;		
					}
					if(i == 1)
					{
						gameTextureCamera.targetTexture = m2DTexture.card_texture_2;		
					}
					if(i == 2)
					{
						gameTextureCamera.targetTexture = m2DTexture.card_texture_3;		
					}
					if(i == 3)
					{
						gameTextureCamera.targetTexture = m2DTexture.card_texture_4;		
					}
					if(i == 4)
					{
						gameTextureCamera.targetTexture = m2DTexture.card_texture_5;		
					}
					if(i == 5)
					{
						gameTextureCamera.targetTexture = m2DTexture.card_texture_6;		
					}
					ani[i].Play("card_move_xuanzhuan");
					yield return new WaitForSeconds(0.25f);
					gameTextureCamera.targetTexture = null;
					// After capture, the member snaps to its grid position and is scaled by
					// cardscale (0.8). The model gets 1/0.8 = 1.25, so its size in the world stays
					// unchanged. tl.ls records that compensated model scale.
					linemember.transform.position = new Vector3(i%3*battle_dx+battle_x,gBattleModelY,(1-i/3)*battle_dy+battle_y1) + nscene_dz * gBattleStep;
					Vector3 ls = linemember.transform.localScale;
					linemember.transform.localScale = new Vector3(ls.x*cardscale,ls.y*cardscale,ls.z*cardscale);
					
					TrailList tl = linemember.GetComponentInChildren<TrailList>();
					cardmodel.transform.localScale = Vector3.one/cardscale;

					tl.ls = new Vector3(cardmodel.transform.localScale.x,cardmodel.transform.localScale.y,cardmodel.transform.localScale.z);
					
				}
			}
			
			// After a 1 s pause, every filled model moves to the 3DBattleF layer and plays
			// card_click_3. It is then reset to the origin of its slot.
			yield return new WaitForSeconds(1.0f);
			for(int i=0;i<6;i++)
			{
				if(cardmodels[i]!=null)
				{
					gkUtility.SetGameObjectLayer(cardmodels[i],"3DBattleF");
					if(ani[i]!=null)
					{
						ani[i].animation.Play("card_click_3");
					}
				}
			}
			for(int i=0;i<6;i++)
			{
				if(cardmodels[i]!=null)
				{
					cardmodels[i].transform.localPosition = Vector3.zero;
				}
				
			}
			yield return new WaitForSeconds(1.0f);
			// The formation effect plays only on the first wave and not when isMemBattle is set.
			// The coroutine waits for coEffect to finish.
			if(gBattleStep == 0 && !isMemBattle)
			{
				
				GameObject gboss = GTools.LoadResourcesGameObject ("Mt/Effect/new/buzhen");
				gboss.transform.parent = aniObj.transform;
				yield return StartCoroutine(coEffect(gboss,"buzhen"));
			}
			CreateBattleCardBk(blood_y1);
			// Setting this flag makes every nested wave skip the whole build block above.
			gLoadBattleRes = true;
			come_on.SetActive (false);
			
			
		}
		if(!gIsInGuide)
		{
			GameObject mCarduiIrons = GTools.GetGameObjectInChildByPathSimple (objTitle, "cardui_irons");
			NGUITools.SetActive (mCarduiIrons, true);
		}

		if(!gIsInGuide)
		{
			GameObject mAutobtn = GTools.GetGameObjectInChildByPathSimple (objTitle, "autobtn");
			NGUITools.SetActive (mAutobtn, true);
		}

		// In the guide, each wave sets gbattleContinue to false, builds the card background and,
		// on waves 0 and 1, polls once per frame until gGuideStep reaches one of the two listed
		// values. It then waits on coBattleShowArrow and hides the speed and auto panels again.
		if(gIsInGuide)
		{
			if(gBattleStep == 0)
			{
				gbattleContinue = false;
				CreateBattleCardBk(blood_y1);
				while(true)
				{
					
					if(gGuideStep == 22 || gGuideStep == 10022)
					{
						break;
					}
					yield return 0;
				}
				//停
				yield return StartCoroutine(coBattleShowArrow());
				
				
			}
			else if(gBattleStep == 1)
			{
				gbattleContinue = false;
				CreateBattleCardBk(blood_y1);
				while(true)
				{
					
					if(gGuideStep == 27 || gGuideStep == 10027)
					{
						break;
					}
					yield return 0;
				}
				//停
				yield return StartCoroutine(coBattleShowArrow());
				
			}
			else 
			{
				gbattleContinue = false;
				CreateBattleCardBk(blood_y1);
				gkUtility.ActiveGameObject(gbattlecard_bk,true);
				//停
				
				yield return StartCoroutine(coBattleShowArrow());
				
			}
			
			
			GameObject mCarduiIrons = GTools.GetGameObjectInChildByPathSimple (objTitle, "cardui_irons");
			NGUITools.SetActive (mCarduiIrons, false);
			GameObject mAutobtn = GTools.GetGameObjectInChildByPathSimple (objTitle, "autobtn");
			NGUITools.SetActive (mAutobtn, false);
		}
		else if(record_json ["auto"].AsInt==0 || gBattleStep == 0)
		{
			
			
			gbattleContinue = false;
			CreateBattleCardBk(blood_y1);
			gkUtility.ActiveGameObject(gbattlecard_bk,true);
			//停
			yield return StartCoroutine(coBattleShowArrow());
			
		}
		else if(!isMemBattle)
		{
			ToStateBattle ();
			gbattleContinue = false;
			while(!gbattleContinue)
			{
				yield return 0;
			}
		}
		else
		{
			// For isMemBattle the wave starts at once. The flag is cleared, so later waves take
			// one of the other branches.
			Time.timeScale = gAniScale[gAniSpeed-1];
			isMemBattle = false;
		}
		
		
		gameViewState = NordeTia.GameViewState.EGameViewStateBattle1Start;
		
		float stime = 0;
		Transform tsdown = ui_battle.transform.FindChild ("down");
		Transform tsup = ui_battle.transform.FindChild ("up");
		
		
		// Slot positions are stored before the walk so they can be restored exactly after it.
		// downheros mirrors linesup.
		Vector3[] downspos = new Vector3[6];
		int[] downheros = new int[6];
		// Time scale comes from gAniScale indexed by the 1-based gAniSpeed. The guide always uses
		// the first entry.
		Time.timeScale = gAniScale[gAniSpeed-1];
		if(gIsInGuide)
		{
			Time.timeScale = gAniScale[0];
		}

		GameObject mCardui_Irons = GTools.GetGameObjectInChildByPathSimple (objTitle, "cardui_irons");
		if(!gIsInGuide)
			NGUITools.SetActive (mCardui_Irons, true);
		GameObject mAuto_btn = GTools.GetGameObjectInChildByPathSimple (objTitle, "autobtn");
		if(!gIsInGuide)
			NGUITools.SetActive (mAuto_btn, true);
		
		// For each filled slot, the card info panel is shown. A hero already marked dead gets a
		// relive click handler, an empty health slider, a reset trail size and an upright model.
		for(int b=0;b<6;b++)
		{
			Transform ts = tsdown.FindChild("lineup_member"+(b+1));
			downspos[b] = new Vector3(ts.position.x,ts.position.y,ts.position.z);
			
			if(linesup[b]==-1)
			{
				gkUtility.ActiveGameObject(ts.gameObject,false);
			}
			else
			{
				bool isFriendIn = false;
				
				downheros[b] = linesup[b];
				
				int heroid = downheros[b];
				
				TrailList tl = ts.GetComponentInChildren<TrailList>();
				gkUtility.ActiveGameObject(tl.cardinfo,true);
				SetObjectUiSprite(tl.cardinfo,1);
				
				//显示复活按钮
				if(gIsHeroDeaths[b])
				{
					AddClickRelive(ts,b);
					tl = ts.GetComponentInChildren<TrailList>();
					UISlider slider = tl.cardinfo.GetComponentInChildren<UISlider>();
					slider.value = 0;
					SetObjectUiSprite(tl.cardinfo,0);
					SetTrailLSize(tl,1);
					tl.cardmodel.transform.localEulerAngles = new Vector3(0,0,0);
				}		
				
			}
			
			
		}	
		mAudioManager.Play ("Mt/music/sound_battlefoot",false);
		yield return 0;
		for(int i=0;i<6;i++)
		{
			Transform tsc = tsdown.FindChild("lineup_member"+(i+1));
			if(linesup[i]!=-1)
			{
				PlayRun(tsc);
			}
		}
		// Set true for the walk and the fight, and reset to false at the end of the method.
		gIsDownBtnAuto = true;
		Vector3 ocubepos = gCube.transform.position;
		
		stime = 0;
		// During the walk, every frame moves all six slots and the camera cube by
		// dtime*-5/timeOfWalk along z, adding up to about -5 over timeOfWalk seconds.
		while(stime < timeOfWalk)
		{
			float dtime = Time.deltaTime;
			
			stime += dtime;
			
			float scale = 0.25f;
			float sstime = stime/scale;
			float angz = 0;
			
			int ntime = (int)Mathf.Floor(sstime+0.5f);
			float df = sstime-ntime;
			
			float sc = (-0.5f+df)*0.1f;
			Vector3 dpos = new Vector3(0,0,dtime*-5/timeOfWalk);

			for(int i=0;i<6;i++)
			{
				Transform tsc = tsdown.FindChild("lineup_member"+(i+1));
				tsc.transform.position += dpos;
			}
			
			gCube.transform.position += dpos;
			yield return 0;
		}	
		
		// After the walk, positions are snapped to their pre-walk values plus nscene_dz, so
		// frame-time rounding does not accumulate over waves.
		for(int i=0;i<6;i++)
		{
			Transform tsc = tsdown.FindChild("lineup_member"+(i+1));
			tsc.transform.position = downspos[i] + nscene_dz;
		}	
		
		gCube.transform.position = ocubepos + nscene_dz;
		
		for(int i=0;i<6;i++)
		{
			Transform tsc = tsdown.FindChild("lineup_member"+(i+1));
			if(linesup[i]!=-1)
			{
				PlayIdle(tsc);
			}
		}
		
		// Wave n loads fubenjindu_(n+1). Wave 2 takes its own branch but loads the same
		// fubenjindu_3 prefab.
		if(gBattleStep == 2)
		{
			GameObject gboss = GTools.LoadResourcesGameObject ("Mt/Effect/new/fubenjindu_3");
			gboss.transform.parent = aniObj.transform;
			yield return StartCoroutine(coEffect(gboss,"fubenjindu"));
		}
		else
		{
			GameObject gboss = GTools.LoadResourcesGameObject ("Mt/Effect/new/fubenjindu_"+(gBattleStep+1));
			gboss.transform.parent = aniObj.transform;
			yield return StartCoroutine(coEffect(gboss,"fubenjindu"));
		}
		
		int script = save_json ["user"] ["script"] [0].AsInt;
		int subscript = save_json ["user"] ["script"] [1].AsInt;
		
		JSONNode task = gBattleData["task"];
		JSONNode lineup = task["lineup"];
		// The lineup entry for this wave is a numeric string; Convert.ToInt32 throws if it is not
		// a number. Only wave 2 also reads lineup[3] as the boss lineup, and other waves pass 0.
		int ilineup = System.Convert.ToInt32((string)lineup[gBattleStep]);
		int ilineboss = gBattleStep==2?System.Convert.ToInt32((string)lineup[3]):0;
		
		gVCount = 0;
		
		GameObject come_on_boss = this.ui_battle.transform.FindChild ("come_on_boss_animation").transform.gameObject;
		GamePerformanceOptimization(come_on_boss);
		// The enemy arrival rig is placed at z = -7.1 - 5*gBattleStep; for example, wave 1 gives
		// -12.1.
		come_on_boss.transform.localPosition = new Vector3 (0,0,-7.1f-gBattleStep*5);
		
		// Enemy slots are mirrored: loop index i creates lineup_member(6-i) with grid index iindex
		// = 5-i, so i = 0 becomes member 6 at index 5. Any member of the same name left from the
		// previous wave is destroyed first.
		for(int i=0;i<6;i++)
		{
			cardmodels[i] = null;
			Transform ts = tsup.transform.FindChild("lineup_member"+(6-i));
			if(ts!=null)
			{
				Destroy(ts.gameObject);
			}
			
			GameObject linemember = new GameObject("lineup_member"+(6-i));
			linemember.transform.parent = ui_battle.transform.FindChild("up");
			
			ts = linemember.transform;
			// A null result means the slot is empty. That slot is still positioned but
			// deactivated, and linesupe marks it -1.
			CBattleHeroData herodata = GetTaskHeroData(task,i,ilineup,ilineboss);
			int iindex = 5-i;
			if(herodata!=null)
			{
				SimpleJSON.JSONNode hero = hero_json["heros"][herodata.cardid];
				GameObject cardmodel = CreateCardModel(linemember,iindex,hero,gameCamera,gameuiCamera,herodata.vboss == 1);
				
				
				// Enemy z is (i/3)*battle_dy + battle_y2 - 5*(gBattleStep+1). For wave 0 with i =
				// 0, that gives x = -0.8 and z = -6.2.
				ts.position = new Vector3(iindex%3*battle_dx+battle_x,gBattleModelY,(i/3)*battle_dy+battle_y2) + new Vector3(0,0,-5)*(gBattleStep+1);
				Vector3 ls = linemember.transform.localScale;
				GameObject glife = ts.FindChild("life").gameObject;
				// The model is turned 180 degrees so the enemy faces the player row.
				cardmodel.transform.localEulerAngles = new Vector3(0,180,0);
				cardmodels[i] = cardmodel;
				
				Transform first_weizhi = come_on_boss.transform.FindChild("first_weizhi");
				
				//复制动画“来了"浮动的卡牌
				cardmodel.transform.position =first_weizhi.position;
				gkUtility.SetGameObjectLayer(cardmodel,"Temper2D");
				gameTextureCamera = come_on_boss.transform.FindChild("2DTexture_make_Camera").GetComponent<Camera>();
				gk2DTexture m2DTexture = gameTextureCamera.GetComponent<gk2DTexture>();
				gameTextureCamera.targetTexture = null;		
				Transform card_click = come_on_boss.transform.FindChild("Card_animation_"+(i+1)).GetChild(0);
				ani[i] = card_click.GetComponent<Animation>();
				MeshRenderer card_plane = card_click.FindChild("Plane002").GetComponent<MeshRenderer>();				
				MeshRenderer card_dowm_icon = card_click.FindChild("card_dowm_icon").GetComponent<MeshRenderer>();
				string color = "gray";
				// Enemy cards use the same rank-to-colour mapping, but with bottom icons 1 to 4.
				int nstar = hero["heroattr"][01].AsInt;
				int card_down_icon = 1;
				if(nstar == 1 || nstar == 2)
				{
					color = "gray";
					card_down_icon = 1;
				}
				else if(nstar == 3)
				{
					color = "green";
					card_down_icon = 2;
				}
				else if(nstar == 4)
				{
					color = "blue";
					card_down_icon = 3;
				}
				else if(nstar == 5)
				{
					color = "purple";
					card_down_icon = 4;
				}
				Material material_plane = Resources.Load("attack_effect/Materials/kapai_"+color) as Material;
				card_plane.material = material_plane;
				Material material_icon = Resources.Load("attack_effect/Materials/card_dowm_icon"+card_down_icon) as Material;
				card_dowm_icon.material = material_icon;
				if(i == 0)
				{
					gameTextureCamera.targetTexture = m2DTexture.card_texture_1;		
				}
				if(i == 1)
				{
					gameTextureCamera.targetTexture = m2DTexture.card_texture_2;		
				}
				if(i == 2)
				{
					gameTextureCamera.targetTexture = m2DTexture.card_texture_3;		
				}
				if(i == 3)
				{
					gameTextureCamera.targetTexture = m2DTexture.card_texture_4;		
				}
				if(i == 4)
				{
					gameTextureCamera.targetTexture = m2DTexture.card_texture_5;		
				}
				if(i == 5)
				{
					gameTextureCamera.targetTexture = m2DTexture.card_texture_6;		
				}
				ani[i].Play("card_move_xuanzhuan");
				yield return new WaitForSeconds(0.25f);
				gameTextureCamera.targetTexture = null;
				
				// A boss (vboss == 1) is scaled a further 1.5x. Its life bar's local y is divided
				// by 1.5 (1 becomes about 0.667), so the bar ends up at the same height as for
				// normal enemies.
				if(herodata.vboss == 1)
				{
					linemember.transform.localScale = new Vector3(ls.x*cardscale*1.5f,ls.y*cardscale*1.5f,ls.z*cardscale*1.5f);
					glife.transform.localPosition = new Vector3(0,blood_y2/1.5f,0);
				}
				else
				{
					linemember.transform.localScale = new Vector3(ls.x*cardscale,ls.y*cardscale,ls.z*cardscale);
					glife.transform.localPosition = new Vector3(0,blood_y2,0);
				}
				
				cardmodel.transform.localScale = Vector3.one/cardscale;
				glife.transform.localScale = Vector3.one*2;
				
				gkUtility.SetGameObjectLayer(linemember,"3DBattleF");
			}
			else
			{
				ts.position = new Vector3(iindex%3*battle_dx+battle_x,gBattleModelY,(i/3)*battle_dy+battle_y2) + new Vector3(0,0,-5)*(gBattleStep+1);
				gkUtility.ActiveGameObject(ts.gameObject,false);
				linesupe[iindex] = -1;
			}
			
		}
		// Same reveal as for the player: after 1 s, each enemy model moves to 3DBattleF, plays
		// card_click_3 and resets to its slot origin.
		yield return new WaitForSeconds(1.0f);
		for(int i=0;i<6;i++)
		{
			if(cardmodels[i]!=null)
			{
				gkUtility.SetGameObjectLayer(cardmodels[i],"3DBattleF");
				if(ani[i]!=null)
				{
					ani[i].animation.Play("card_click_3");
				}
			}
		}
		for(int i=0;i<6;i++)
		{
			if(cardmodels[i]!=null)
			{
				cardmodels[i].transform.localPosition = Vector3.zero;
			}
		}
		
		yield return new WaitForSeconds(1.0f);
		// Enemy life bars are created only after all enemies have arrived.
		CreateBattleEnemyLife();
		mAudioManager.Play ("Mt/music/sound_battlebegin",false);
		gkUtility.SetGameObjectLayer(tsup.gameObject,"3DBattleF");
		
		if(gIsInGuide)
		{
			// On guide wave 2, the current guide step is marked ready, and the coroutine polls
			// until gGuideStep equals 10030 before any attack plays.
			if(gBattleStep == 2)
			{
				//暂停
				GetGuideInfo(gGuideSection,gGuideStep).is_readytonext = 1;
				//等开始攻击
				while(gGuideStep!=10030)
				{
					yield return 0;
				}
			}
		}
		
		
		stime = 0;
		
		// step indexes the action list gBattleData["S"], and troundstep indexes
		// gBattleData["round"].
		int step = 0;
		int troundstep = 0;
		
		
		
		// One action plays each time more than sactiontime seconds of scaled time have passed.
		// Each node passes [0] to coAttackEx and sets gHeroSkill from [1]. Because stime is reset
		// before the attack, time spent inside coAttackEx does not count toward the next action.
		while(step<gBattleData["S"].Count)
		{
			stime += Time.deltaTime;
			if(stime>sactiontime)
			{
				stime = 0;
				
				//正常攻击
				SimpleJSON.JSONNode snode = gBattleData["S"][step];
				
				
				//大招判定 
				gHeroSkill = (GameHeroSkill)snode[1].AsInt;
				
				// gBattleData["round"] lists the step indices where rounds begin. With round = [0,
				// 7, ...], step 0 shows 1/30 and step 7 shows 2/30.
				if(step==gBattleData["round"][troundstep].AsInt)
				{
					troundstep++;
					tmRound.text = ""+troundstep + "/30";
				}
				
				yield return StartCoroutine(coAttackEx(snode[0].AsInt,snode));
				
				step++;
				
			}
			yield return 0;
		}
		
		// After the last action, the coroutine polls until both iAniText and gAniFarCount are zero
		// before judging the result.
		while(true)
		{
			if(iAniText == 0 && gAniFarCount == 0)
			{
				break;
			}
			yield return 0;
		}
		
		// The battle is lost when isBattleLose is set or when the data carries ibl == 1.
		if(isBattleLose || gBattleData["ibl"].AsInt == 1)
		{
			gRebornBtnList.Clear();
			DataResponse_HeroList = null;
			// In the guide a loss is scripted. The player lineup is destroyed and rebuilt from a
			// fixed hero list. gBattleData is replaced with guide_json["guide_battle"] and
			// replayed, the battle always ends in a win, and command 9 is sent.
			if(gIsInGuide)
			{
				gbattleContinue = true;
	
				GetGuideInfo(gGuideSection,gGuideStep).is_readytonext = 1;
				
				while(gGuideStep!=10033)
				{
					yield return 0;
				}
				
				for(int i=0; i<6; i++)
				{
					var tl = tsdown.Find("lineup_member"+(i+1)).GetComponentInChildren<TrailList>();
					if(tl!=null)
					{
						GameObject.Destroy(tl.cardinfo);
					}
					
					Destroy (tsdown.Find("lineup_member"+(i+1)).gameObject);
				}
				GameObject come_on = this.ui_battle.transform.FindChild ("come_on_animation").transform.gameObject;
				// The arrival rig moves forward one more wave, matching the filled slots, which
				// are offset by nscene_dz*(gBattleStep+1).
				come_on.transform.position += nscene_dz * (gBattleStep + 1);
				
				// In this fixed lineup, -1 marks an empty slot, as in linesup.
				int[] tlinesup = new int[]{-1,82,-1,75,-1,47};
				
				for(int i=0;i<6;i++)
				{
					GameObject linemember = new GameObject("lineup_member"+(i+1));
					BoxCollider bc = linemember.AddComponent<BoxCollider>();
					bc.size = new Vector3(0.60f,0.7f,0);
					bc.center = new Vector3(0,0,0);
					linemember.transform.parent = ui_battle.transform.FindChild("down");
					if(tlinesup[i]==-1)
					{
						gkUtility.ActiveGameObjectChild(linemember,false);
						linemember.transform.position = new Vector3(i%3*battle_dx+battle_x,gBattleModelY,(1-i/3)*battle_dy+battle_y1);
					}
					else
					{
						int heroid = tlinesup[i];
						
						JSONNode hero = hero_json["heros"][heroid];
						GameObject cardmodel = CreateCardModel(linemember,i,hero,gameCamera,gameuiCamera);
						cardmodels[i] = cardmodel;
						
						Transform first_weizhi = ui_battle.transform.FindChild("come_on_animation").FindChild("first_weizhi");
						cardmodel.transform.localPosition =first_weizhi.position;
						gkUtility.SetGameObjectLayer(cardmodel,"Temper2D");
						gameTextureCamera = ui_battle.transform.FindChild("come_on_animation").FindChild("2DTexture_make_Camera").GetComponent<Camera>();
						gk2DTexture m2DTexture = gameTextureCamera.GetComponent<gk2DTexture>();
						gameTextureCamera.targetTexture = null;		
						
						
						ani[i] = ui_battle.transform.FindChild("come_on_animation").FindChild("Card_animation_"+(i+1)).GetChild(0).GetComponent<Animation>();
						if(i == 0)
						{
							gameTextureCamera.targetTexture = m2DTexture.card_texture_1;		
						}
						if(i == 1)
						{
							gameTextureCamera.targetTexture = m2DTexture.card_texture_2;		
						}
						if(i == 2)
						{
							gameTextureCamera.targetTexture = m2DTexture.card_texture_3;		
						}
						if(i == 3)
						{
							gameTextureCamera.targetTexture = m2DTexture.card_texture_4;		
						}
						if(i == 4)
						{
							gameTextureCamera.targetTexture = m2DTexture.card_texture_5;		
						}
						if(i == 5)
						{
							gameTextureCamera.targetTexture = m2DTexture.card_texture_6;		
						}
						Transform tsa = ui_battle.transform.FindChild ("come_on_animation").FindChild ("Card_animation_" + (i + 1)).GetChild(0).transform;
						ani[i].Play("card_move_xuanzhuan");
						
						yield return new WaitForSeconds(0.25f);
						gameTextureCamera.targetTexture = null;
						cardmodel.transform.localPosition = Vector3.zero;
						linemember.transform.position = new Vector3(i%3*battle_dx+battle_x,gBattleModelY,(1-i/3)*battle_dy+battle_y1) + nscene_dz * (gBattleStep + 1);
						Vector3 ls = linemember.transform.localScale;
						linemember.transform.localScale = new Vector3(ls.x*cardscale,ls.y*cardscale,ls.z*cardscale);
						cardmodel.transform.localScale = Vector3.one/cardscale;
					}
				}
				
				yield return new WaitForSeconds(1.0f);
				for(int i=0;i<6;i++)
				{
					
					if(cardmodels[i]!=null)
					{
						gkUtility.SetGameObjectLayer(cardmodels[i],"3DBattleF");
						if(ani[i]!=null)
						{
							ani[i].animation.Play("card_click_3");
						}
					}
				}
				
				yield return new WaitForSeconds(1.0f);
				
				// Each rebuilt member records its model scale in tl.ls. Slots with card info get
				// blood and resblood of 30000 in gamec_json["battledown"] and a life bar at
				// blood_y1.
				for(int i=0;i<6;i++)
				{
					Transform ts = tsdown.FindChild("lineup_member"+(i+1));
					TrailList tl = ts.GetComponentInChildren<TrailList>();
					if(tl!=null)
					{
						
						GameObject cardmodel = tl.cardmodel;
						
						tl.ls = new Vector3(cardmodel.transform.localScale.x,cardmodel.transform.localScale.y,cardmodel.transform.localScale.z);
					}
					if(tl!=null && tl.cardinfo!=null)
					{
						gamec_json ["battledown"] [i] ["blood"].AsInt = 30000;
						gamec_json ["battledown"] [i] ["resblood"].AsInt = gamec_json ["battledown"] [i] ["blood"].AsInt;
						
						gkUtility.ActiveGameObject(tl.cardinfo,true);
						
						
						GameObject glife = ts.FindChild("life").gameObject;
						glife.transform.localScale = Vector3.one*2;
						glife.transform.localPosition = new Vector3(0,blood_y1,0);
					}
				}
				
				GetGuideInfo(gGuideSection,gGuideStep).is_readytonext = 1;
				
				
				//蓄力开始攻击
				while(gGuideStep!=10037)
				{
					yield return 0;
				}
				
				stime = 0;
				
				step = 0;
				troundstep = 0;
				
				// Replaces the shared battle data with the guide script, so anything reading
				// gBattleData afterwards sees the guide battle. Enemy resblood is reset to full
				// blood before the replay.
				gBattleData = guide_json["guide_battle"];
				for(int i=0;i<6;i++)
				{
					gamec_json ["battleup"] [i] ["resblood"].AsInt = gamec_json ["battleup"] [i] ["blood"].AsInt;
				}
				while(step<gBattleData["S"].Count)
				{
					stime += Time.deltaTime;
					if(stime>sactiontime)
					{
						stime = 0;
						
						//正常攻击
						SimpleJSON.JSONNode snode = gBattleData["S"][step];
						
						
						//大招判定 
						gHeroSkill = (GameHeroSkill)snode[1].AsInt;
						
						if(step==gBattleData["round"][troundstep].AsInt)
						{
							troundstep++;
							tmRound.text = ""+troundstep + "/30";
						}
						
						yield return StartCoroutine(coAttackEx(snode[0].AsInt,snode));
						
						step++;
						
					}
					yield return 0;
				}
				
				// After the replay, the guide is marked ready and the coroutine polls until
				// gGuideStep equals 10046 before showing the win effect.
				GetGuideInfo(gGuideSection,gGuideStep).is_readytonext = 1;
				
				//3胜了暂停
				while(gGuideStep!=10046)
				{
					yield return 0;
				}
				mAudioManager.Play ("Mt/music/sound_win",false);
				GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/battlewin");
				
				gcard.transform.parent = ui_battle.transform;
				yield return new WaitForSeconds (3.0f);
				Destroy (gcard);
				gcard = null;
				DestroyObjectChild (_UIPanel_Second);
				Destroy (ui_battle);
				
				
				// Command 9 carries the user ID, the friend hero ID and the saved script array.
				// The array's third element is overwritten with the current gss as an int.
				JSONNode njd = new JSONClass ();
				njd.Add ("ID", "" + userID);
				njd.Add ("FID", "" + herofriendid);
				save_json ["user"] ["script"] [2].AsInt = (int)gss;
				njd.Add ("S", save_json ["user"] ["script"]);
				SendCommand (9, njd.ToString (), ""); 
				
				
				mAudioManager.StopBG();
				mAudioManager.PlayBG("Mt/music/menubg");
				
			}
			else
			{
				mAudioManager.Play ("Mt/music/sound_lose",false);
				
				// Time scale returns to 1 so the 3 s lose effect plays in real time. The UI is
				// torn down and control returns to EGameViewStateSubScript.
				Time.timeScale = 1;
				GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/battlelose");
				
				gcard.transform.parent = ui_battle.transform;
				yield return new WaitForSeconds (3.0f);
				Destroy (gcard);
				gcard = null;
				Destroy (ui_battle);
				ui_battle = null;
				DestroyObjectChild (_UIPanel_Second);
				
				
				mAudioManager.StopBG();
				mAudioManager.PlayBG("Mt/music/menubg");
				
				AddGameState (NordeTia.GameViewState.EGameViewStateSubScript);
			}
			
			
			
		}
		else
		{
			Debug.LogError("mBattleState:"+mBattleState);
			// && binds tighter than ||. The battle therefore ends with a win on wave 2 of a normal
			// battle, or after the first wave of a friend or PvP battle. Every other win moves on
			// to the next wave.
			if(mBattleState == NordeTia.BattleState.EBattleNormal && gBattleStep == 2 || mBattleState == NordeTia.BattleState.EBattleFriend || mBattleState == NordeTia.BattleState.EBattlePvp)
			{
				gRebornBtnList.Clear();
				DataResponse_HeroList = null;
				mAudioManager.Play ("Mt/music/sound_win",false);
				Time.timeScale = 1;
				GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/battlewin");
				gcard.transform.parent = ui_battle.transform;
				yield return new WaitForSeconds (3.0f);
				
				Destroy (gcard);
				gcard = null;
				DestroyObjectChild (_UIPanel_Second);
				
				// Offline play switches to EGameViewStateBattleEnd. Online play sends command 9
				// and makes no state change here.
				if(!isUseNet)
				{
					AddGameState (NordeTia.GameViewState.EGameViewStateBattleEnd);
					Destroy (ui_battle);
					ui_battle = null;
				}
				else
				{
					Destroy (ui_battle);
					JSONNode njd = new JSONClass ();
					njd.Add ("ID", "" + userID);
					njd.Add ("FID", "" + herofriendid);
					save_json ["user"] ["script"] [2].AsInt = (int)gss;
					njd.Add ("S", save_json ["user"] ["script"]);
					SendCommand (9, njd.ToString (), ""); 
				}

				
				
			}
			else
			{
				
				// Between waves, dead heroes get relive controls, their card back and an upright
				// model. Living heroes get a 0.4 sprite setting and a full health slider.
				for(int i=0;i<6;i++)
				{
					Transform ts = tsdown.FindChild("lineup_member"+(i+1));
					TrailList tl = ts.GetComponentInChildren<TrailList>();
					
					if(tl!=null)
					{
						if (gIsHeroDeaths [i]) 
						{
							SetObjectUiSprite(tl.cardinfo,0);
							Transform tsdeath = ts.FindChild("death");
							if(tsdeath!=null)
							{
								GameObject godeath = ts.FindChild("death").gameObject;
								// The death object is unparented before Destroy because Destroy is
								// deferred to the end of the frame. Without this,
								// FindChild("death") would still find it this frame.
								godeath.transform.parent = null;
								Destroy(godeath);
								godeath = null;
							}
							AddClickRelive(ts,i,true);
							gkUtility.ActiveGameObject(tl.cardback,true);
							SetTrailLSize(tl,1);
							tl.cardmodel.transform.localEulerAngles = new Vector3(0,0,0);
						}
						else
						{
							SetObjectUiSprite(tl.cardinfo,0.4f);
							UISlider usl = tl.cardinfo.GetComponentInChildren<UISlider>();
							usl.value = 1;
						}
					}
					
				}
				if(gIsInGuide && gBattleStep == 0)
				{
					GetGuideInfo(gGuideSection,gGuideStep).is_readytonext = 1;
				}
				
				gbattleContinue = false;
				
				// The next wave runs as a nested coroutine. The gLoadBattleRes flag makes it skip
				// the build block and reuse the existing player slots.
				gBattleStep++;
				yield return StartCoroutine(coBattle());
				
			}
		}
		// Runs at the end of every nesting level, so it executes once for each wave that was
		// started.
		gIsDownBtnAuto = false;
		ShowUiMainTextureBG();
	}
}
