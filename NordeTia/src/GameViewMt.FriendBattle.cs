/*
 * Builds and plays out a friend PVP battle, then tears the scene down and routes the player to a
 * follow-up screen. coFriendBattle loads the battle prefab and places six card slots for each
 * side, creating each model through CreateCardModel. It replays the precomputed step list in
 * gBattleData one step at a time through coAttackEx, then shows a win or lose effect.
 * CreateCardModel attaches a TrailList to every model, and AddClickRelive and ReliveCard later
 * read it to switch the card between its two material sets. Outgoing requests go through
 * SendCommand, which starts coSendCommand to record the request in gReCommond, arrange a delayed
 * loading panel and, during the guide, attach guide progress. getTreatHero picks slot indexes from
 * gamec_json by each slot's remaining-health ratio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class GameViewMt : MonoBehaviour
{
	/// <summary>
	/// Shows the revive prompt for slot i, creating it at most once under ts, when txtShow is set.
	/// Whatever txtShow is, it then puts every gkMaterials part of the card model on materials2 and
	/// hides the model's other renderers. ReliveCard reverses both changes. ts must contain the
	/// TrailList that CreateCardModel adds.
	/// </summary>
	private void AddClickRelive(Transform ts, int i, bool txtShow = true)
	{
		if (txtShow)
		{
			Transform transform = ts.FindChild("reborn" + i);
			// The lookup by the name "reborn"+i stops repeated calls for the same slot from
			// stacking prompts; newly created prompts are tracked in gRebornBtnList, which
			// coFriendBattle clears.
			if (transform == null)
			{
				GameObject gameObject = GTools.LoadResourcesGameObject("Mt/Gamescenes/Prefab/clickrevive");
				gkUtility.SetGameObjectLayer(gameObject, "3DBattleF");
				gameObject.transform.parent = ts.transform;
				gameObject.transform.localPosition = new Vector3(0f, 0.05f, 0f);
				gameObject.transform.localScale = Vector3.one;
				gameObject.name = "reborn" + i;
				gkUtility.ActiveGameObject(gameObject, txtShow);
				this.gRebornBtnList.Add(gameObject);
			}
			else
			{
				gkUtility.ActiveGameObject(transform.gameObject, txtShow);
			}
		}
		TrailList componentInChildren = ts.GetComponentInChildren<TrailList>();
		gkMaterials[] componentsInChildren = componentInChildren.cardmodel.GetComponentsInChildren<gkMaterials>();
		for (int j = 0; j < componentsInChildren.Length; j++)
		{
			SkinnedMeshRenderer componentInChildren2 = componentsInChildren[j].GetComponentInChildren<SkinnedMeshRenderer>();
			if (componentInChildren2 != null)
			{
				componentInChildren2.materials = componentsInChildren[j].materials2;
			}
			MeshRenderer componentInChildren3 = componentsInChildren[j].GetComponentInChildren<MeshRenderer>();
			if (componentInChildren3 != null)
			{
				componentInChildren3.materials = componentsInChildren[j].materials2;
			}
		}
		// mrs and smrs hold every renderer captured when the model was built; those without
		// gkMaterials are switched off rather than given new materials, so only the swapped parts
		// stay visible.
		for (int k = 0; k < componentInChildren.mrs.Length; k++)
		{
			if (componentInChildren.mrs[k].GetComponent<gkMaterials>() == null)
			{
				componentInChildren.mrs[k].enabled = false;
			}
		}
		for (int l = 0; l < componentInChildren.smrs.Length; l++)
		{
			if (componentInChildren.smrs[l].GetComponent<gkMaterials>() == null)
			{
				componentInChildren.smrs[l].enabled = false;
			}
		}
	}
	/// <summary>
	/// Restores each gkMaterials part to materials1 and re-enables the renderers that
	/// AddClickRelive switched off; it expects the same TrailList layout.
	/// </summary>
	private void ReliveCard(Transform ts)
	{
		TrailList componentInChildren = ts.GetComponentInChildren<TrailList>();
		gkMaterials[] componentsInChildren = componentInChildren.cardmodel.GetComponentsInChildren<gkMaterials>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SkinnedMeshRenderer componentInChildren2 = componentsInChildren[i].GetComponentInChildren<SkinnedMeshRenderer>();
			if (componentInChildren2 != null)
			{
				componentInChildren2.materials = componentsInChildren[i].materials1;
			}
			MeshRenderer componentInChildren3 = componentsInChildren[i].GetComponentInChildren<MeshRenderer>();
			if (componentInChildren3 != null)
			{
				componentInChildren3.materials = componentsInChildren[i].materials1;
			}
		}
		for (int j = 0; j < componentInChildren.mrs.Length; j++)
		{
			if (componentInChildren.mrs[j].GetComponent<gkMaterials>() == null)
			{
				componentInChildren.mrs[j].enabled = true;
			}
		}
		for (int k = 0; k < componentInChildren.smrs.Length; k++)
		{
			if (componentInChildren.smrs[k].GetComponent<gkMaterials>() == null)
			{
				componentInChildren.smrs[k].enabled = true;
			}
		}
	}
	/// <summary>
	/// Destruction is deferred to the end of the frame, so the child count and indexes stay stable
	/// while this loop runs.
	/// </summary>
	private void DestroyObjectChild(GameObject aobj)
	{
		for (int i = 0; i < aobj.transform.GetChildCount(); i++)
		{
			UnityEngine.Object.DestroyObject(aobj.transform.GetChild(i).gameObject);
		}
	}
	/// <summary>
	/// Loads the scene prefab from IPath2GameScenes plus path and parents it under "bg". The
	/// placeholder Cube mesh is hidden so only the loaded scene renders.
	/// </summary>
	private GameObject CreateBattleBgObj(string path, GameObject ui_battle)
	{
		GameObject gameObject = GTools.LoadResourcesGameObject(GameViewMt.IPath2GameScenes + path);
		gameObject.name = "scene";
		ui_battle.transform.FindChild("bg").FindChild("animation").FindChild("Cube").GetComponent<MeshRenderer>().enabled = false;
		gkUtility.SetGameObjectLayer(gameObject, "3DBattle");
		gameObject.transform.parent = ui_battle.transform.FindChild("bg").transform;
		return gameObject;
	}
	/// <summary>
	/// Builds one card slot inside linemember: a "life" anchor, a HUD info panel under
	/// _UIPanel_Second and the hero model named "cardmodel". It returns the model. A non -1
	/// gYBTaskIndex picks its own panel prefab and takes precedence over isBoss.
	/// </summary>
	private GameObject CreateCardModel(GameObject linemember, int i, JSONNode hero, Camera gameCamera, Camera gameuiCamera, bool isBoss = false, bool isLifeShow = false)
	{
		GameObject gameObject = GTools.LoadResourcesGameObject("Mt/2DUI/GameNGUI/Ui/ui_battle/cardui_life");
		gameObject.name = "life";
		GameObject gameObject2;
		if (this.gYBTaskIndex != -1)
		{
			gameObject2 = GTools.AddNGUIChild(this._UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/battlenpcinfoyb");
		}
		else if (isBoss)
		{
			gameObject2 = GTools.AddNGUIChild(this._UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/battlenpcinfo_boss");
		}
		else
		{
			gameObject2 = GTools.AddNGUIChild(this._UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/battlenpcinfo");
		}
		gameObject2.name = "battlenpcinfo" + i;
		// Parks the panel off-screen at x = -1000 until UIFollowTarget moves it to follow the life
		// anchor through the two cameras.
		gameObject2.transform.position = new Vector3(-1000f, 0f, 0f);
		UIFollowTarget uIFollowTarget = gameObject2.AddComponent<UIFollowTarget>();
		uIFollowTarget.gameCamera = gameCamera;
		uIFollowTarget.uiCamera = gameuiCamera;
		uIFollowTarget.target = gameObject.transform;
		HUDText hUDText = gameObject2.GetComponent<HUDText>();
		gameObject.transform.parent = linemember.transform;
		gkUtility.ActiveGameObjectChild(linemember, true);
		gkUtility.ActiveGameObject(gameObject2, isLifeShow);
		GameObject gameObject3 = GTools.LoadResourcesGameObject("Mt/CardModel/new/" + (string)hero["model"]);
		gkUtility.SetGameObjectLayer(gameObject3, "3DBattleF");
		gameObject3.transform.localPosition = Vector3.zero;
		gameObject3.transform.parent = linemember.transform;
		gameObject3.name = "cardmodel";
		// heroattr[1] is a 1-based index into nstarcolor, so a value of 1 picks nstarcolor[0] for
		// the health-bar background. heroattr[0] indexes const_json["picon"] for the icon sprite.
		int value = hero["heroattr"][1].AsInt;
		UISprite component = gameObject2.transform.FindChild("blood").FindChild("blood").FindChild("Background").GetComponent<UISprite>();
		component.color = this.nstarcolor[value - 1];
		int value2 = hero["heroattr"][0].AsInt;
		GameObject gameObject4 = GTools.AddNGUIChild(gameObject2.transform.FindChild("picon").gameObject, GameViewMt.IPath2DNCard + (string)GameViewMt.const_json["picon"][value2]);
		gameObject4.GetComponent<UISprite>().depth = 3;
		// Only slot indexes below 3 get this depth adjustment; the top team passes 6 - i, so its
		// indexes 1 and 2 qualify too.
		if (i < 3)
		{
			this.SetNGUISpriteDepth(gameObject2, 3);
		}
		this.GamePerformanceOptimization(gameObject3);
		Animation animation = null;
		// The loop keeps the Animation from the last child not named "effect"; matches from
		// earlier children are overwritten.
		for (int j = 0; j < gameObject3.transform.GetChildCount(); j++)
		{
			Transform child = gameObject3.transform.GetChild(j);
			if (child.name != "effect")
			{
				animation = child.GetComponentInChildren<Animation>();
			}
		}
		animation.Play("idle");
		// TrailList stores the model's trails, emitters and renderers, plus each emitter's
		// original min and max size and the model's scale, so later code can restore them. It also
		// links the model, info panel and slot object. Trails start switched off.
		TrailList trailList = animation.gameObject.AddComponent<TrailList>();
		trailList.trs = animation.GetComponentsInChildren<TrailRenderer>();
		trailList.pes = gameObject3.GetComponentsInChildren<ParticleEmitter>();
		trailList.mrs = gameObject3.GetComponentsInChildren<MeshRenderer>();
		trailList.smrs = gameObject3.GetComponentsInChildren<SkinnedMeshRenderer>();
		trailList.minsizes = new float[trailList.pes.Length];
		trailList.maxsizes = new float[trailList.pes.Length];
		trailList.cardmodel = gameObject3;
		trailList.cardinfo = gameObject2;
		trailList.cardback = linemember;
		trailList.ls = new Vector3(gameObject3.transform.localScale.x, gameObject3.transform.localScale.y, gameObject3.transform.localScale.z);
		for (int k = 0; k < trailList.pes.Length; k++)
		{
			trailList.minsizes[k] = trailList.pes[k].minSize;
			trailList.maxsizes[k] = trailList.pes[k].maxSize;
		}
		this.ActiveTrailRenderer(trailList.trs, false);
		return gameObject3;
	}
	/// <summary>
	/// Binds the three speed buttons cardui_iron_x1 to x3. Every button except index gAniSpeed - 1
	/// is hidden, so gAniSpeed is expected to be 1 to 3. Each button carries its speed as JSON;
	/// button 2, for example, sends {"ani_speed":2} with the guide state as its action.
	/// </summary>
	private void SetIronSpeed()
	{
		for (int i = 0; i < 3; i++)
		{
			this.ui_aniSpeed[i] = this._UIPanel_Second.transform.FindChild("title").FindChild("cardui_irons").FindChild("cardui_iron_x" + (i + 1)).gameObject;
			if (this.ui_aniSpeed[i] != null)
			{
				if (i != this.gAniSpeed - 1)
				{
					gkUtility.ActiveGameObject(this.ui_aniSpeed[i], false);
				}
				JSONNode jSONNode = new JSONClass();
				jSONNode["ani_speed"].AsInt = i + 1;
				GTools.AddBtnAction(this.ui_aniSpeed[i], EBtnType.BTN_TYPE_LOCAL, (int)NordeTia.BattleState.EBattleCountionGuide16, jSONNode.ToString());
			}
		}
	}
	/// <summary>
	/// Runs in phases: scene and UI setup, the bottom team from linesup, the arrow intro, the top
	/// team from gBattleData, step playback, waiting for text animations, then the win or lose
	/// handling and cleanup. PvpBattle is started first, and it fills gBattleData after its
	/// two-second delay.
	/// </summary>
	private IEnumerator coFriendBattle()
	{
		this.gYBTaskIndex = -1;
		base.StartCoroutine(this.PvpBattle());
		// ws is the aspect ratio, used only for the 4:3 camera adjustment below.
		float ws = (float)Screen.width * 1f / (float)Screen.height;
		// gAniScale is indexed by gAniSpeed - 1; during the guide the first entry is forced.
		Time.timeScale = this.gAniScale[this.gAniSpeed - 1];
		if (this.gIsInGuide)
		{
			Time.timeScale = this.gAniScale[0];
		}
		this.gGuideSubStepReady = false;
		this.gItemStepIndex = 0;
		this.mAudioManager.PlayBG("Mt/music/battlebg");
		this.gBattleMoney = 0;
		this.gRebornBtnList.Clear();
		this.isBattleLose = false;
		this.wscreen = (float)Screen.width * 1f / (float)Screen.height;
		this.items_json = JSONNode.Parse(GameViewMt.gamec_json["itemsnull"].ToString());
		this.r = new System.Random(this.GetRandomSeed());
		this.ui_battle = GTools.LoadResourcesGameObject("Mt/2DUI/Prefab/Other/ui_battle");
		this.gCube = this.ui_battle.transform.FindChild("bg").FindChild("animation").FindChild("Cube").gameObject;
		// When the Cube has a "cam_pos" child, that child's local transform is copied onto the
		// Cube itself.
		Transform transform = this.gCube.transform.FindChild("cam_pos");
		if (transform != null)
		{
			this.gCube.transform.localPosition = transform.localPosition;
			this.gCube.transform.localEulerAngles = transform.localEulerAngles;
			this.gCube.transform.localScale = transform.localScale;
		}
		this.color_script = new coloranics[2];
		this.color_script[0] = GTools.GetComponentInChildByPath<coloranics>(this.ui_battle, "bg/animation/Cube/Camera3D/Plane", true);
		this.color_script[1] = GTools.GetComponentInChildByPath<coloranics>(this.ui_battle, "bg/animation/Cube/Camera3DF/Plane", true);
		this.camani = GTools.GetComponentInChildByPath<Animation>(this.ui_battle, "bg/animation", true);
		this.color_ping = new color_pingcs[1];
		this.color_ping[0] = GTools.GetComponentInChildByPath<color_pingcs>(this.ui_battle, "bg/animation/Cube/Camera3D/Plane", true);
		Transform tsdown = this.ui_battle.transform.FindChild("down");
		Transform tsup = this.ui_battle.transform.FindChild("up");
		this.objTitle = GTools.AddNGUIChild(this._UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/battletitle");
		this.objTitle.name = "title";
		UIAnchor component = GTools.GetComponentInChildByPath<UIAnchor>(this.objTitle, "ui_battle_top", true);
		component.uiCamera = this.mNGUI_2DCamera;
		this.utm = this._UIPanel_Second.transform.FindChild("title").FindChild("ui_battle_top").FindChild("round").GetComponent<UILabel>();
		this.utm.text = (string)GameViewMt.const_json["uitext"][72];
		UILabel tmRound = this._UIPanel_Second.transform.FindChild("title").FindChild("ui_battle_top").FindChild("round").FindChild("value").GetComponent<UILabel>();
		// The round counter starts at 1/30 and is rewritten during playback as rounds begin.
		tmRound.text = "1/30";
		this.SetIronSpeed();
		// The auto button, the top info bar and the rotate control are hidden in this battle mode.
		GameObject gobTitle = GTools.GetGameObjectInChildByPathSimple(this._UIPanel_Second, "title");
		GameObject btnAuto = GTools.GetGameObjectInChildByPathSimple(gobTitle, "autobtn");
		btnAuto.SetActive(false);
		GameObject battleinfoup = GTools.GetGameObjectInChildByPathSimple(gobTitle, "ui_battle_top/battleinfoup");
		battleinfoup.SetActive(false);
		GameObject battlerotate = GTools.GetGameObjectInChildByPathSimple(gobTitle, "ui_battle_top/battlerotate");
		battlerotate.SetActive(false);
		GameObject bgobj = this.CreateBattleBgObj("PVP", this.ui_battle);
		bgobj.name = "scene";
		Camera gameuiCamera = null;
		if (bgobj != null)
		{
			this.gameCamera = this.ui_battle.transform.FindChild("bg").FindChild("animation").FindChild("Cube").FindChild("Camera3D").GetComponent<Camera>();
			Camera gameCameraF = this.ui_battle.transform.FindChild("bg").FindChild("animation").FindChild("Cube").FindChild("Camera3DF").GetComponent<Camera>();
			// Only aspect ratios in (1.33, 1.34] take this branch, for example 1024x768 = 1.333.
			// Both cameras then move to the same spot with a 26-degree field of view.
			if ((double)ws <= 1.34 && (double)ws > 1.33)
			{
				this.gameCamera.transform.localPosition = new Vector3(-35f, 20f, -1f);
				this.gameCamera.fieldOfView = 26f;
				gameCameraF.transform.localPosition = new Vector3(-35f, 20f, -1f);
				gameCameraF.fieldOfView = 26f;
			}
			this.gBattle3DCamera = this.gameCamera;
			gameuiCamera = this.sUI_Root.transform.FindChild("2D_Camera").GetComponent<Camera>();
		}
		float battle_x = 0.8f;
		float battle_dx = -0.8f;
		float battle_dy = -0.9f;
		float battle_y1 = -3.8f;
		float battle_y2 = -0.8f;
		float camera_sx = 0.085f;
		float camear_sy = 0.25f;
		float camera_dx = 0.5f;
		float camera_dy = 0.68f;
		float cardscale = 0.8f;
		float blood_y1 = 0.7f;
		float blood_y2 = 0.7f;
		float glifescale = 0.9f / cardscale;
		// Bottom team: slot i is filled from linesup[i], and -1 leaves an inactive, empty slot
		// object. Every slot is still positioned so that later lookups by name find it.
		for (int i = 0; i < 6; i++)
		{
			this.gIsHeroDeaths[i] = false;
			GameObject linemember = new GameObject("lineup_member" + (i + 1));
			linemember.transform.parent = tsdown.transform;
			if (this.linesup[i] == -1)
			{
				gkUtility.ActiveGameObject(linemember, false);
			}
			else
			{
				gkUtility.ActiveGameObject(linemember, true);
				int heroid = this.linesup[i];
				JSONNode hero = GameViewMt.hero_json["heros"][heroid];
				GameObject cardmodel = this.CreateCardModel(linemember, i, hero, this.gameCamera, gameuiCamera, false, true);
				GameObject glife = linemember.transform.FindChild("life").gameObject;
				glife.transform.localScale = Vector3.one * 2f;
				glife.transform.localPosition = new Vector3(0f, blood_y1, 0f);
			}
			// x = (i%3)*-0.8 + 0.8 gives columns at 0.8, 0 and -0.8. z = (1 - i/3)*-0.9 - 3.8
			// gives -4.7 for slots 0-2 and -3.8 for slots 3-5. Slots 0-2 then have their local z
			// overwritten to -6.8.
			linemember.transform.position = new Vector3((float)(i % 3) * battle_dx + battle_x, this.gBattleModelY, (float)(1 - i / 3) * battle_dy + battle_y1);
			Vector3 localScale = linemember.transform.localScale;
			linemember.transform.localScale = new Vector3(localScale.x * cardscale, localScale.y * cardscale, localScale.z * cardscale);
			if (i < 3)
			{
				Vector3 localPosition = linemember.transform.localPosition;
				localPosition.z = -6.8f;
				linemember.transform.localPosition = localPosition;
			}
		}
		// gbattleContinue is cleared here, and only PvpBattle sets it again. The arrow intro is
		// awaited before gBattleData is read.
		this.gbattleContinue = false;
		this.CreateBattleCardBk(blood_y1);
		yield return base.StartCoroutine(this.coBattleShowArrow());
		JSONNode dheros = this.gBattleData["lineup"]["dh"]["h"];
		JSONNode uheros = this.gBattleData["lineup"]["uh"]["h"];
		this.gameViewState = NordeTia.GameViewState.EGameViewStateBattle1Start;
		float stime = 0f;
		// The top team is built in reverse: iindex = 5 - i and the object is named lineup_member(6
		// - i), so names still match slot + 1. For i = 0, slot 5 sits at x = 2*-0.8 + 0.8 = -0.8
		// and z = -0.8 plus nscene_dz. The model is turned 180 degrees to face the bottom team.
		for (int i = 0; i < 6; i++)
		{
			int iindex = 5 - i;
			int vi = uheros[iindex][0].AsInt;
			GameObject linemember = new GameObject("lineup_member" + (6 - i));
			linemember.transform.parent = this.ui_battle.transform.FindChild("up");
			Transform ts = linemember.transform;
			if (vi >= 0)
			{
				gkUtility.ActiveGameObject(ts.gameObject, true);
				JSONNode hero = GameViewMt.hero_json["heros"][uheros[iindex][0].AsInt];
				GameObject cardmodel = this.CreateCardModel(linemember, 6 - i, hero, this.gameCamera, gameuiCamera, false, true);
				linemember.transform.position = new Vector3((float)(iindex % 3) * battle_dx + battle_x, this.gBattleModelY, (float)(i / 3) * battle_dy + battle_y2) + this.nscene_dz;
				cardmodel.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
				GameObject glife = linemember.transform.FindChild("life").gameObject;
				glife.transform.localScale = Vector3.one * 2f;
				glife.transform.localPosition = new Vector3(0f, blood_y1, 0f);
			}
			else
			{
				gkUtility.ActiveGameObject(ts.gameObject, false);
			}
		}
		// linesup is reloaded from gamec_json["battledown"], and slots that are now empty are
		// hidden. The bottom slots' world positions are captured in downspos.
		Vector3[] downspos = new Vector3[6];
		int[] downheros = new int[6];
		for (int i = 0; i < 6; i++)
		{
			Transform tsc = tsdown.FindChild("lineup_member" + (i + 1));
			this.linesup[i] = GameViewMt.gamec_json["battledown"][i]["heroid"].AsInt;
			downspos[i] = new Vector3(tsc.position.x, tsc.position.y, tsc.position.z);
			if (this.linesup[i] == -1)
			{
				gkUtility.ActiveGameObject(tsc.gameObject, false);
			}
		}
		stime = 0f;
		int step = 0;
		int troundstep = 0;
		// Elapsed time accumulates until it exceeds sactiontime, then one step runs. snode[1]
		// becomes the current skill, and snode[0] and the node are handed to coAttackEx. The call
		// is awaited, so steps never overlap.
		while (step < this.gBattleData["S"].Count)
		{
			stime += Time.deltaTime;
			if (stime > this.sactiontime)
			{
				stime = 0f;
				JSONNode snode = this.gBattleData["S"][step];
				this.gHeroSkill = (GameViewMt.GameHeroSkill)snode[1].AsInt;
				// gBattleData["round"] lists the step indexes where rounds begin. When step
				// reaches the current entry, troundstep advances and the label shows, for example,
				// "2/30".
				if (step == this.gBattleData["round"][troundstep].AsInt)
				{
					troundstep++;
					tmRound.text = string.Empty + troundstep + "/30";
				}
				yield return base.StartCoroutine(this.coAttackEx(snode[0].AsInt, snode));
				step++;
			}
			yield return 0;
		}
		// The result is held back until iAniText drops to zero.
		while (true)
		{
			if (this.iAniText == 0)
			{
				break;
			}
			yield return 0;
		}
		// The time scale is reset to normal speed before the three-second result display.
		Time.timeScale = 1f;
		// The battle counts as lost if either the local flag isBattleLose or the server flag ibl
		// == 1 is set.
		if (this.isBattleLose || this.gBattleData["ibl"].AsInt == 1)
		{
			this.mAudioManager.Play("Mt/music/sound_lose", false);
			GameObject gcard = GTools.LoadResourcesGameObject("Mt/Effect/new/battlelose");
			gcard.transform.parent = this.ui_battle.transform;
			this.gRebornBtnList.Clear();
			this.DataResponse_HeroList = null;
			yield return new WaitForSeconds(3f);
			UnityEngine.Object.DestroyObject(gcard);
			gcard = null;
			UnityEngine.Object.DestroyObject(this.ui_battle);
			this.ui_battle = null;
			this.DestroyObjectChild(this._UIPanel_Second);
			// From the PVP confirm dialog, json_pvp type 1 returns to BTN_Pvp and any other type
			// returns to BTN_Pvp_Revenge. Otherwise command 12 is sent with the user ID.
			if (this.IsInUIDialog(NordeTia.GameViewState.BTN_Pvp_Ok))
			{
				if (this.json_pvp["type"].AsInt == 1)
				{
					this.AddGameState(NordeTia.GameViewState.BTN_Pvp);
				}
				else
				{
					this.AddGameState(NordeTia.GameViewState.BTN_Pvp_Revenge);
				}
			}
			else
			{
				JSONNode jSONNode = new JSONClass();
				jSONNode.Add("ID", string.Empty + this.userID);
				this.SendCommand(12, jSONNode.ToString(), string.Empty);
			}
		}
		else
		{
			this.mAudioManager.Play("Mt/music/sound_win", false);
			GameObject gcard = GTools.LoadResourcesGameObject("Mt/Effect/new/battlewin");
			gcard.transform.parent = this.ui_battle.transform;
			this.gRebornBtnList.Clear();
			this.DataResponse_HeroList = null;
			yield return new WaitForSeconds(3f);
			// The win path removes the bottom team's info panels before the scene is destroyed;
			// those panels live under _UIPanel_Second, not ui_battle.
			for (int i = 0; i < 6; i++)
			{
				TrailList tl = tsdown.Find("lineup_member" + (i + 1)).GetComponentInChildren<TrailList>();
				if (tl != null)
				{
					gkUtility.ActiveGameObject(tl.cardinfo, false);
					UnityEngine.Object.DestroyObject(tl.cardinfo);
				}
			}
			UnityEngine.Object.DestroyObject(gcard);
			gcard = null;
			UnityEngine.Object.DestroyObject(this.ui_battle);
			this.ui_battle = null;
			this.DestroyObjectChild(this._UIPanel_Second);
			if (this.IsInUIDialog(NordeTia.GameViewState.BTN_Pvp_Ok))
			{
				// The result dialog's OK button routes by json_pvp type exactly as the lose path
				// does, and PvpRollInfo then runs on the dialog.
				if (this.General_ShowView_UIDialog("Mt/2DUI/GameNGUI/Ui/ui_pvp/cardui_pvpaccount"))
				{
					this.SetUILabel(this.mUI_Dialog, "title", "GLOBAL_LABEL_PVP_RESULT");
					this.SetUILabel(this.mUI_Dialog, "btn_ok/txt", "GLOBAL_BUTTON_CONFIRM");
					GameObject gobjBtnOk = GTools.GetGameObjectInChildByPathSimple(this.mUI_Dialog, "btn_ok");
					if (this.json_pvp["type"].AsInt == 1)
					{
						GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_Pvp, null);
					}
					else
					{
						GTools.AddBtnAction(gobjBtnOk, EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_Pvp_Revenge, null);
					}
					base.StartCoroutine(this.PvpRollInfo(this.mUI_Dialog));
				}
			}
			else
			{
				bool bTure = true;
				if (bTure)
				{
					JSONNode jSONNode = new JSONClass();
					jSONNode.Add("ID", string.Empty + this.userID);
					this.SendCommand(12, jSONNode.ToString(), string.Empty);
				}
			}
		}
		// These loops run in the same frame as the DestroyObject call on ui_battle. Destruction
		// waits until the end of the frame, so tsdown and tsup are still reachable here.
		for (int i = 0; i < 6; i++)
		{
			TrailList tl = tsdown.Find("lineup_member" + (i + 1)).GetComponentInChildren<TrailList>();
			if (tl != null)
			{
				gkUtility.ActiveGameObject(tl.cardinfo, false);
				UnityEngine.Object.DestroyObject(tl.cardinfo);
			}
		}
		for (int i = 0; i < 6; i++)
		{
			TrailList tl = tsup.Find("lineup_member" + (i + 1)).GetComponentInChildren<TrailList>();
			if (tl != null)
			{
				gkUtility.ActiveGameObject(tl.cardinfo, false);
				UnityEngine.Object.DestroyObject(tl.cardinfo);
			}
		}
		// Clears the dialog state and swaps the battle music for the menu music.
		this.mGameViewState_UIDialog = NordeTia.GameViewState.EGameViewStateNull;
		this.mAudioManager.StopBG();
		this.mAudioManager.PlayBG("Mt/music/menubg");
	}
	/// <summary>
	/// After two seconds, and only in EBattlePvp, gFriendHeroData becomes the battle data and
	/// gbattleContinue is set.
	/// </summary>
	private IEnumerator PvpBattle()
	{
		yield return new WaitForSeconds(2f);
		if (this.mBattleState == NordeTia.BattleState.EBattlePvp)
		{
			this.gBattleData = this.gFriendHeroData;
			this.gbattleContinue = true;
		}
		yield break;
	}
	/// <summary>
	/// The wait panel is created hidden and shown only after one second. If ui_loading is cleared
	/// within that second, the panel never appears.
	/// </summary>
	private IEnumerator coWait_ShowUILoading()
	{
		yield return new WaitForSeconds(1f);
		if (this.ui_loading != null)
		{
			NGUITools.SetActive(this.ui_loading, true);
		}
		yield break;
	}
	/// <summary>
	/// Uses akey as the package key when it is non-empty and a fresh GUID otherwise. For any state
	/// but 999999, the request is recorded in gReCommond and a wait panel is prepared. The panel is
	/// skipped if one exists, isInLoading is set or the state is 12300. The send time and
	/// isSendCommand are set, and one frame passes before sending.
	/// </summary>
	private IEnumerator coSendCommand(int state, string content, string akey)
	{
		string key = GTools.GetGUID();
		if (state != 999999)
		{
			if (akey != string.Empty)
			{
				key = akey;
			}
			GameViewMt.gReCommond.command = state;
			GameViewMt.gReCommond.data = content;
			GameViewMt.gReCommond.packagekey = key;
			if (this.ui_loading == null && !this.isInLoading && state != 12300)
			{
				this.ui_loading = GTools.AddNGUIChild(this._UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/wait");
				this.SetUILabel(this.ui_loading, "ui_label", "GLOBAL_LABEL_LOADING");
				NGUITools.SetActive(this.ui_loading, false);
				base.StartCoroutine(this.coWait_ShowUILoading());
			}
			this.gSendCommandTime = Time.realtimeSinceStartup;
			this.isSendCommand = true;
			yield return 0;
		}
		if (state == 24)
		{
			this.mAudioManager.Play("Mt/music/sound_sell", false);
		}
		// During the guide, when the current step has is_mark 1, the stored step advances to
		// next_step_id. The whole guide JSON is then merged under "gameguide", so {"ID":"5"}
		// becomes {"ID":"5","gameguide":{...}}, and a null content starts from an empty object.
		// gReCommond is updated to the merged payload.
		if (this.gIsInGuide)
		{
			GuideInfo aInfo = this.GetGuideInfo(this.gGuideSection, this.gGuideStep);
			if (aInfo.is_mark == 1)
			{
				this.mGuide_ServerJson[string.Empty + this.gGuideSection]["step"].AsInt = aInfo.next_step_id;
				JSONNode jSONNode = new JSONClass();
				if (content == null)
				{
					jSONNode = new JSONClass();
				}
				else
				{
					jSONNode = JSONNode.Parse(content);
				}
				jSONNode.Add("gameguide", this.mGuide_ServerJson);
				GameViewMt.gReCommond.data = jSONNode.ToString();
				GameViewMt.gReCommond.packagekey = key;
				GameNetEngineMt.SendCommand(state, jSONNode.ToString(), key);
			}
			else
			{
				GameNetEngineMt.SendCommand(state, content, key);
			}
		}
		else
		{
			GameNetEngineMt.SendCommand(state, content, key);
		}
		yield break;
	}
	/// <summary>
	/// With the default empty key, coSendCommand generates a new GUID for each call.
	/// </summary>
	private void SendCommand(int state, string content = null, string key = "")
	{
		base.StartCoroutine(this.coSendCommand(state, content, key));
	}
	/// <summary>
	/// An adix of 6 or more reads battledown and offsets the returned slots by 6; otherwise
	/// battleup slots 0-5 are returned as they are. array holds each slot's health in thousandths,
	/// resblood*1000/blood: blood 2000 with resblood 500 gives 250, full health gives 1000 and
	/// empty slots stay 0. value records whether any occupied slot is damaged.
	/// </summary>
	private ArrayList getTreatHero(int adix, int heronum)
	{
		ArrayList arrayList = new ArrayList();
		bool value = false;
		int[] array = new int[6];
		string text;
		bool flag = adix >= 6;
		if (adix >= 6)
		{
			text = "battledown";
		}
		else
		{
			text = "battleup";
		}
		for (int i = 0; i < 6; i++)
		{
			if (GameViewMt.gamec_json[text][i]["heroid"].AsInt != -1)
			{
				int value2 = GameViewMt.gamec_json[text][i]["blood"].AsInt;
				int value3 = GameViewMt.gamec_json[text][i]["resblood"].AsInt;
				if (value3 != value2)
				{
					value = true;
					array[i] = value3 * 1000 / value2;
				}
				else
				{
					array[i] = 1000;
				}
			}
		}
		// heronum 6 returns every occupied slot in slot order.
		if (heronum == 6)
		{
			for (int j = 0; j < 6; j++)
			{
				if (flag && GameViewMt.gamec_json[text][j]["heroid"].AsInt != -1)
				{
					arrayList.Add(j + 6);
				}
				else if (!flag && GameViewMt.gamec_json[text][j]["heroid"].AsInt != -1)
				{
					arrayList.Add(j);
				}
			}
		}
		else if (heronum == 3)
		{
			// The hero ids, ratios and slot numbers are swapped in step so that lower ratios move
			// toward the front among occupied positions. The occupied entries among the first
			// three positions are returned, so fewer than three can come back.
			int num = 0;
			int[] array2 = new int[6];
			int[] array3 = new int[6];
			for (int k = 0; k < 6; k++)
			{
				array2[k] = GameViewMt.gamec_json[text][k]["heroid"].AsInt;
				array3[k] = k;
			}
			for (int l = 0; l < 6; l++)
			{
				int num2 = 10000;
				int num3 = -1;
				for (int m = l; m < 6; m++)
				{
					if ((!flag && array2[m] != -1 && array2[l] != -1) || (flag && array2[m] != -1 && array2[l] != -1))
					{
						if (array[l] > array[m])
						{
							int num4 = array2[m];
							array2[m] = array2[l];
							array2[l] = num4;
							num4 = array[m];
							array[m] = array[l];
							array[l] = num4;
							num4 = array3[m];
							array3[m] = array3[l];
							array3[l] = num4;
						}
					}
				}
			}
			for (int n = 0; n < 3; n++)
			{
				if (array2[n] != -1)
				{
					if (adix >= 6)
					{
						arrayList.Add(array3[n] + 6);
					}
					else
					{
						arrayList.Add(array3[n]);
					}
				}
			}
		}
		else if (value)
		{
			// For other heronum values, the occupied slot with the lowest ratio below 1000 is
			// found, but only when some slot is damaged. It is returned only for heronum 1; any
			// other value yields an empty list.
			int num5 = -1;
			int num6 = 1000;
			for (int num7 = 0; num7 < 6; num7++)
			{
				int asInt = GameViewMt.gamec_json[text][num7]["heroid"].AsInt;
				if ((!flag && asInt != -1) || (flag && asInt != -1))
				{
					if (num6 > array[num7])
					{
						num6 = array[num7];
						num5 = num7;
					}
				}
			}
			if (heronum == 1)
			{
				if (adix >= 6)
				{
					arrayList.Add(num5 + 6);
				}
				else
				{
					arrayList.Add(num5);
				}
			}
		}
		return arrayList;
	}
	/// <summary>
	/// gMemberCountCur is set directly here or stepped by one in AddGMemberCountCur.
	/// </summary>
	private void SetGMemberCountCur(int i)
	{
		this.gMemberCountCur = i;
	}
	private void AddGMemberCountCur()
	{
		this.gMemberCountCur++;
	}
}
