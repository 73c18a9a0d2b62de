/*
 * Applies step-specific side effects for the tutorial guide. AfterGuideShow looks up the guide
 * entry for the shared gGuideSection and gGuideStep fields and switches on that entry's id. Many
 * cases also require a particular section before they change UI visibility, swap card materials,
 * toggle colliders or start finger-hint coroutines. Several ids come in pairs that undo each
 * other: 21 and 22, 26 and 27, and 30 and 46. The guide must reach those ids in that order for the
 * scene to end in its normal state. coBtnAcion turns a BtnAction into either a local game-state
 * switch or a server command, depending on its two-character header.
 */
using UnityEngine;



using SimpleJSON;



public partial class GameViewMt : MonoBehaviour

{

	#region 调用特殊逻辑

	/// <summary>
	/// Branches on the id of the current guide entry, not on the step number. Ids with no case fall
	/// to the default and do nothing.
	/// </summary>
	public void AfterGuideShow()

	{

		// gInfo is only read here. Case 10 fetches the same entry again in order to write to it.
		GuideInfo gInfo = GetGuideInfo (gGuideSection, gGuideStep);

		int STEP_DYNAMIC = gInfo.id;

		switch (STEP_DYNAMIC) {

		
		case 1: {
				if (gGuideSection == 3) 
				{
					// Rewrites the button path of another entry (section 3, step 10001) so that
					// its target follows _systemFriendInPage. For example, a value of 2 gives
					// "pageview/pagelist/2/myfriend_item/btnDetail". The path is rebuilt every
					// time this id runs.
					GuideInfo flashButton = GetGuideInfo (3, 10001);
					flashButton.btn_path = "pageview/pagelist/"+_systemFriendInPage+"/myfriend_item/btnDetail";
				}
		}
			break;
		case 2: {
				if(gGuideSection == 8)

				{
					// Puts the guide's dark overlay behind the dialog UI. Case 12 does the same
					// without checking the section.
					CreateGuideBlackOnGameObjectBack(mUI_Dialog);
				}

		}			
			break;


		// 将招募界面显示
		case 7: {
				if (gGuideSection == 1) {
						
					// Opens the scroll caption as a secondary view, hides the 3D main texture and
					// waits in coWaitScrollCaption. Case 8 turns the main texture back on.
					General_ShowView_UISecond ("Mt/2DUI/GameNGUI/Ui/cardui_scroll_caption");

					NGUITools.SetActive (mUiMainTexture.gameObject, false);

					StartCoroutine(coWaitScrollCaption ());

				}

		}
			break;


		// 创建模型，摄像机隐藏
		case 8: {
				if (gGuideSection == 1) {

					NGUITools.SetActive( mUiMainTexture.gameObject, true);

					// Starts the hero-creation coroutine, then enables the hero model's light and
					// plays the fly animations on the model and its light. Case 9 replays only the
					// light part.
					StartCoroutine(coWaitForShowGuideWithCreateHero());

					GameObject gobjHeroBody3dLight = GTools.GetGameObjectInChildByPathSimple(mUI_Guide, "Child/hero/hero_3ditem/model/light");

					NGUITools.SetActive (gobjHeroBody3dLight, true);

					Animation aniShown = GTools.GetComponentInChildByPath<Animation>(mUI_Guide, "Child/hero/hero_3ditem/model", true);

					aniShown.Play("archangel_fly");

					Animation aniLight = GTools.GetComponentInChildByPath<Animation>(mUI_Guide, "Child/hero/hero_3ditem/model/light", true);

					aniLight.Play("archangel_fly2");

				}

		}
			break;

		case 9://9: 召唤! 点击出现动效
				if (gGuideSection == 1) {
					GameObject gobjHeroBody3dLight = GTools.GetGameObjectInChildByPathSimple (mUI_Guide, "Child/hero/hero_3ditem/model/light");
					NGUITools.SetActive (gobjHeroBody3dLight, true);

					Animation aniLight = GTools.GetComponentInChildByPath<Animation> (mUI_Guide, "Child/hero/hero_3ditem/model/light", true);

					aniLight.Play ("archangel_fly2");

				}

			break;

		case 10://允许进入下一步
				if (gGuideSection == 1) {

					// Sets the ready flag on the current entry. No other case in this switch
					// writes to it.
					GetGuideInfo (gGuideSection, gGuideStep).is_readytonext = 1;

				}

		
			break;

		case 12: {//12: 招募孙尚香（关）
						
					CreateGuideBlackOnGameObjectBack(mUI_Dialog);

		}
			break;

		#region 战斗
	
		case 18: {
		//18: 升级刘备（关）
				if (gGuideSection == 1) {
					// Turns off the collider on the first grid item's check button so taps on it
					// are ignored, then darkens everything behind mUI_Second.
					GameObject btn_check = GTools.GetGameObjectInChildByPathSimple (mUI_Second, "listview/grid/0/btn_check");
					gkUtility.ActiveBoxCollider (btn_check, false);
					CreateGuideBlackOnGameObjectBack(mUI_Second);
				}

		}
			break;

		//进攻界面 亮色，播手指特效
		case 21:
				if (gGuideSection == 1) {
					// 去掉卡牌上的黑色
					gkMaterials gkm1 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk2/formationbase_1", true);
					gkMaterials gkm2 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk5/formationbase_1", true);
					gkMaterials gkm3 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk2/formationbase_2", true);
					gkMaterials gkm4 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk5/formationbase_2", true);

					// Swaps both formation bases of card slots 2 and 5 to materials2. Case 22 sets
					// the same four objects back to materials1. Each renderer type is checked for
					// null on its own, so a base that has only a skinned or only a plain mesh
					// still gets its materials.
					gkMaterials[] gkms = new gkMaterials[] {gkm1,gkm2,gkm3,gkm4};
					for (int i = 0; i < 4; i++) 
					{
						SkinnedMeshRenderer smr1 = gkms[i].GetComponentInChildren<SkinnedMeshRenderer> ();

						if (smr1 != null) {
							smr1.materials = gkms [i].materials2;
						}

						MeshRenderer mr = gkms[i].GetComponentInChildren<MeshRenderer> ();

						if (mr != null) {
							mr.materials = gkms [i].materials2;
						}
					}

					// 显示手指
					Camera cam = GTools.GetComponentInChildByPath<Camera> (ui_battle, "bg/animation/Cube/Camera3DF", true);

					Camera cam2 = GTools.GetComponentInChildByPath<Camera> (sUI_Root, "2D_Camera_Guide", true);

					GameObject gobjMember8 = GTools.GetGameObjectInChildByPathSimple (ui_battle, "down/lineup_member2");

					GameObject gobjMember1 = GTools.GetGameObjectInChildByPathSimple (ui_battle, "down/lineup_member5");

					// Projects lineup members 2 and 5 from the 3D battle camera into the guide's
					// 2D camera. This gives the start and end points of the finger drag.
					Vector3 posFrom = GTools.GetUIPosBy3DGameObj (gobjMember8, cam, cam2);

					Vector3 posTo = GTools.GetUIPosBy3DGameObj (gobjMember1, cam, cam2);

					StartCoroutine (coShowFingerMove (posFrom, posTo));

				}

			break;

		// 进攻界面 点击箭头，移动卡牌
		case 22:
				if (gGuideSection == 1) {
					// 将黑色加上
					gkMaterials gkm1 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk2/formationbase_1", true);
					gkMaterials gkm2 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk5/formationbase_1", true);
					gkMaterials gkm3 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk2/formationbase_2", true);
					gkMaterials gkm4 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk5/formationbase_2", true);

					gkMaterials[] gkms = new gkMaterials[] {gkm1,gkm2,gkm3,gkm4};
					for (int i = 0; i < 4; i++) 

					{
						SkinnedMeshRenderer smr1 = gkms[i].GetComponentInChildren<SkinnedMeshRenderer> ();

						if (smr1 != null) {
							smr1.materials = gkms [i].materials1;
						}

						MeshRenderer mr = gkms[i].GetComponentInChildren<MeshRenderer> ();

						if (mr != null) {
							mr.materials = gkms [i].materials1;
						}
					}

					// After the materials are restored, the finger hint moves to the arrow.
					StartCoroutine (coFingerActionOnArrow());

				}

		
			break;

		case 23: {// 进攻界面 点击第一个空位

					// Has no section check. Brightens both bases of slot 1 and hides the arrow.
					gkMaterials gkm1 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk1/formationbase_1", true);
					gkMaterials gkm2 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk1/formationbase_2", true);
					gkMaterials[] gkms = new gkMaterials[] {gkm1 ,gkm2};
					for (int i = 0; i < 2; i++) {
						SkinnedMeshRenderer smr1 = gkms [i].GetComponentInChildren<SkinnedMeshRenderer> ();

						if (smr1 != null) {
							smr1.materials = gkms [i].materials2;
						}

						MeshRenderer mr = gkms [i].GetComponentInChildren<MeshRenderer> ();
						if (mr != null) {
							mr.materials = gkms [i].materials2;
						}
					}

					gkUtility.ActiveGameObject (garrow, false);

			}
			break;

		case 24: { // 进攻界面 点击阵位(关)

					gkUtility.ActiveGameObject (garrow, false);
					//确定3D下的模型位置，转化为2D UI上的位置
					Camera cam = GTools.GetComponentInChildByPath<Camera> (ui_battle, "bg/animation/Cube/Camera3DF", true);
					Camera cam2 = GTools.GetComponentInChildByPath<Camera> (sUI_Root, "2D_Camera_Guide", true);
					GameObject gobjMember = GTools.GetGameObjectInChildByPathSimple (ui_battle, "down/lineup_member1");
					Vector3 posFromGobj = GTools.GetUIPosBy3DGameObj (gobjMember, cam, cam2);
					// Offsets the end by (-0.04, 0.02) so that coShowFingerDown animates a short
					// press. For example, a slot projected at (0.30, -0.10, 0) ends at (0.26,
					// -0.08, 0).
					Vector3 posTo = posFromGobj + new Vector3 (-0.04f, 0.02f, 0);

					//手指点击阵位
					StartCoroutine (coShowFingerDown (posFromGobj, posTo));

			}
			break;

		// 进攻界面 明亮化，手指特效
		case 26:
				if (gGuideSection == 1) {
				// 将第六张卡牌 明亮化，手指特效
					gkMaterials gkm1 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk6/formationbase_1", true);
					gkMaterials gkm2 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk6/formationbase_2", true);


					gkMaterials[] gkms = new gkMaterials[]{ gkm1, gkm2 };

					for (int i = 0; i < 2; i++) 
					{
						SkinnedMeshRenderer smr1 = gkms [i].GetComponentInChildren<SkinnedMeshRenderer> ();

						if (smr1 != null) {
							smr1.materials = gkms [i].materials2;
						}

						MeshRenderer mr = gkms [i].GetComponentInChildren<MeshRenderer> ();

						if (mr != null) {
							mr.materials = gkms [i].materials2;
						}
					}

					// 手指特效
					Camera cam = GTools.GetComponentInChildByPath<Camera> (ui_battle, "bg/animation/Cube/Camera3DF", true);
					Camera cam2 = GTools.GetComponentInChildByPath<Camera> (sUI_Root, "2D_Camera_Guide", true);

					GameObject gobjMember1 = GTools.GetGameObjectInChildByPathSimple (ui_battle, "down/lineup_member1");
					GameObject gobjMember6 = GTools.GetGameObjectInChildByPathSimple (ui_battle, "down/lineup_member6");
					Vector3 posFrom = GTools.GetUIPosBy3DGameObj (gobjMember1, cam, cam2);
					Vector3 posTo = GTools.GetUIPosBy3DGameObj (gobjMember6, cam, cam2);

					Transform tran6 = aniObj.transform.FindChild ("battle_cardk").FindChild ("card_btk6");
					// Turns on the collider of card slot 6, which is the drop target of this drag.
					gkUtility.ActiveBoxCollider (tran6.gameObject, true);

					StartCoroutine (coShowFingerMove (posFrom, posTo));
				}

			break;

		case 27: 
		{// 摆阵界面 小手闪，点击阵位
					// Restores materials1 on both bases of slots 1 and 6, then shows the arrow
					// again. It sets gIsFingerFade and hides the hint if one exists.
					gkMaterials gkm1 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk1/formationbase_1", true);
					gkMaterials gkm2 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk6/formationbase_1", true);
					gkMaterials gkm3 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk1/formationbase_2", true);
					gkMaterials gkm4 = GTools.GetComponentInChildByPath<gkMaterials> (aniObj, "battle_cardk/card_btk6/formationbase_2", true);

					gkMaterials[] gkms = new gkMaterials[] {gkm1,gkm2,gkm3,gkm4};
					for (int i = 0; i < 4; i++) 
					{
						SkinnedMeshRenderer smr1 = gkms[i].GetComponentInChildren<SkinnedMeshRenderer> ();

						if (smr1 != null) {
							smr1.materials = gkms [i].materials1;
						}

						MeshRenderer mr = gkms[i].GetComponentInChildren<MeshRenderer> ();

						if (mr != null) {
							mr.materials = gkms [i].materials1;
						}
					}

					gkUtility.ActiveGameObject (garrow,true);
					gIsFingerFade = true;
					if (mUiGuideHint != null) {
						NGUITools.SetActive (mUiGuideHint, false);
					}
					

					// These are fixed 2D positions. Unlike cases 21, 24 and 26, they do not follow
					// the projected 3D model.
					Vector3 posFrom = new Vector3 (0.41f, 0.2f, 0);
					Vector3 posTo = new Vector3 (0.49f, -0.12f, 0.01f);
					StartCoroutine (coShowFingerDown (posFrom, posTo));
			}
			break;

		#endregion


		// 3D模型隐藏
		case 30: {// 显示升阶
					// Hides the 3D main texture. Case 46 shows it again.
					NGUITools.SetActive (mUiMainTexture.gameObject, false);
			}
			break;
		case 46: {// 显示退出升阶
					NGUITools.SetActive (mUiMainTexture.gameObject, true);
			}
			break;
		case 54: {//升阶-回避梅花六（关）
					// The path contains the instantiated "(Clone)" name, so it matches only if the
					// item was created under exactly that name.
					gkUtility.ActiveBoxCollider (GTools.GetGameObjectInChildByPathSimple (mUI_Second, "pageview/pagelist/1/upgradehero_item(Clone)0/btn_search"), false);
				}
				break;
		case 56: {//升阶-解锁所有阶（关）
					gkUtility.ActiveBoxCollider (GTools.GetGameObjectInChildByPathSimple(mUI_Second,"pageview/pagelist/1/0/btn_search"), false);
				}
				break;
		case 63: {//升阶-父卡选择暗红

					// Projects the left upgrade model through the camera under "evolve" into
					// mNGUI_2DCamera, passing an extra (0, 0.2, 0) vector. The end point is then
					// offset by (0.04, -0.04) for the press animation.
					Vector3 posGobj = GTools.GetUIPosBy3DGameObj (GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg,"gameobject_left"), gobjUpgradeBg.transform.FindChild ("evolve").FindChild ("Camera").GetComponent<Camera>(), mNGUI_2DCamera, new Vector3(0,0.2f,0));

					Vector3 posTo = posGobj + new Vector3 (0.04f, -0.04f, 0);

					StartCoroutine (coShowFingerDown (posGobj, posTo));
				}
				break;
		case 64: {//升阶-五虎挑选（关）

					gkUtility.ActiveBoxCollider (GTools.GetGameObjectInChildByPathSimple (mUI_Second, "pageview/pagelist/1/cardui_select_hero_rovolute(Clone)0/btn_search"), false);

				}
				break;
		case 78: {//高亮属性按钮
					GameObject gobj = GTools.GetGameObjectInChild (mUI_Second, "info");
					// Attaches a local button action with state 200126 to the "info" object. Case
					// 81 does the same with state 200127.
					GTools.AddBtnAction (gobj, EBtnType.BTN_TYPE_LOCAL, 200126, null);
				}
			break;
		case 10081: 
			{// 已有属性界面教学

				// 小手移动
				Vector3 posFrom = new Vector3(-0.7f, 0, 0);

				// Drags the finger horizontally at fixed coordinates, from x -0.7 to x 0.7.
				Vector3 posTo = new Vector3(0.7f, 0, 0.01f);

				StartCoroutine (coShowFingerMove (posFrom, posTo));
			}
			break;

		case 81:
			{ // 待加属性界面教学
				GameObject gobj = GTools.GetGameObjectInChild (mUI_Second, "info");
				GTools.AddBtnAction (gobj, EBtnType.BTN_TYPE_LOCAL, 200127, null);
			}
			break;

		case 10065:
			break;
		
		case 999998: {// 漫游时显示无提示的新手梅花六
						if (gGuideSection == 3) {
							gIsFingerFade = true;
							if (mUiGuideHint != null) {
								NGUITools.SetActive (mUiGuideHint, false);
							}
							//小手移动
							Vector3 posFrom = new Vector3 (0.4f, -0.02f, 0);
							// Uses the same (-0.04, 0.02) press offset as case 24, so (0.4, -0.02)
							// ends at (0.36, 0.0).
							Vector3 posTo = posFrom + new Vector3 (-0.04f, 0.02f, 0);
							StartCoroutine (coShowFingerDown (posFrom, posTo));
						}
			}
			break;
		
		case 999999: {// 切换主引导

						// Rebuilds the main UI first, then queues the home page game state.
						this.ReCreateMainUI ();

						//直接跳到HomePage

						AddGameState (NordeTia.GameViewState.EGameViewStateHomePage);

		}
			break;

		default:
			break;
		}
	}



	/// <summary>
	/// Dispatches on btn_head with an exact string match. "L:" switches local state through a
	/// GameStateObj and "S:" sends a command. A null action or an unmatched header does nothing.
	/// </summary>
	private void coBtnAcion(BtnAction action) {

		if (action != null) {
			if (action.btn_head.Equals ("L:")) {
				int state = action.state;
				string request = action.request;
				// Starts from an empty JSONClass so that a null or empty request still yields a
				// node. Only non-empty text is parsed.
				JSONNode requestNode = new JSONClass ();
				if (request != null && request.Length > 0) {
					requestNode = JSONNode.Parse (request);
				}
				GameStateObj gameObj = new GameStateObj (state, requestNode);

				Switch_Local_GameState(gameObj);

			} else if (action.btn_head.Equals ("S:")) {
				int state = action.state;
				string request = action.request;
				JSONNode requestNode = new JSONClass ();
				if (request != null && request.Length > 0) {
					requestNode = JSONNode.Parse (request);
				}			
				// The request is re-serialized with ToString, so the command carries SimpleJSON's
				// output rather than the raw request text. An empty request sends an empty
				// JSONClass.
				SendCommand (state, requestNode.ToString(),string.Empty);
			} else if (action.btn_head.Equals ("T:")) {
				int state = action.state;
				string request = action.request;
				JSONNode requestNode = new JSONClass ();
				if (request != null && request.Length > 0) {
					requestNode = JSONNode.Parse (request);
				}	
			}
		}
	}



	#endregion
}
