/*
 * Builds the hero-strengthening screen and the two paged pickers that feed it.
 * OnShowUISecond_UpgradeHero opens the secondary UI, fills its labels and loads or resets a
 * reusable 3D background scene. It then calls SpitUserJson and reads eat_json, where entry 0 is
 * the base hero and later entries are cards to be eaten. From these it fills mCardList and stores
 * a preview of gained experience, levels, stats and skill chance in shared fields such as gexp,
 * gradeheroaddlevel, gSkillPercent and gUpgradeHeroState. The card picker keeps the combined size
 * of mutiChooseIndex and mutiChooseIndexAdd to six, and the team-leader picker locks cards by
 * leadership totals.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq.Expressions;
using System.Linq;
public partial class GameViewMt : MonoBehaviour
{
	#region 强化界面
	/// <summary>
	/// All work happens only when General_ShowView_UISecond returns true for the prefab path, and
	/// the rest of the method reads mUI_Second. Nothing is done when it returns false.
	/// </summary>
	public void OnShowUISecond_UpgradeHero()
	{
		if (General_ShowView_UISecond("Mt/2DUI/GameNGUI/Ui/cardui_upgradehero"))
		{
			UILabel heroName = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_bg/txt_blood_tip", true);
			heroName.text = (string)strings_global_json["GLOBAL_LABEL_HERO_HP"];
			UILabel heroLevelTip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_bg/txt_atk_tip", true);
			heroLevelTip.text = (string)strings_global_json["GLOBAL_LABEL_HERO_ATTACK_POWER"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_bg/txt_jingyan_tip", true).text = (string)strings_global_json["GLOBAL_LABEL_EXPERIENCE"];
			UILabel gettedExp = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_bg/txt_exp_tip", true);
			gettedExp.text = (string)strings_global_json["GLOBAL_LABEL_GET_EXPERIENCE"];
			UILabel needExp = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_bg/txt_needexp_tip", true);
			needExp.text = (string)strings_global_json["GLOBAL_LABEL_FULL_NEED_EXPERIENCE"];
			UILabel txt_chewMoney = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_bg/txt_money_tip", true);
			txt_chewMoney.text = (string)strings_global_json["GLOBAL_LABEL_CAST_MONEY"];

			UILabel txt_EatBtnTitle = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_upgradehero/txt", true);
			txt_EatBtnTitle.text = (string)strings_global_json["GLOBAL_BUTTON_SELECT_EAT"];
			UILabel txt_OKBtnTitle = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_ok/info/txt", true);
			txt_OKBtnTitle.text = (string)strings_global_json["GLOBAL_BUTTON_SELECT_HERO"];
			UILabel txt_UpgradeBtnTitle = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_upgrade/txt", true);
			txt_UpgradeBtnTitle.text = (string)strings_global_json["GLOBAL_BUTTON_UPGRADE_HERO"];
			UILabel txt_CancelBtnTitle = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_cancel/txt", true);
			txt_CancelBtnTitle.text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];

			UILabel txt_UpgradeSkillNameTip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skillname/txt_skillname", true);
			txt_UpgradeSkillNameTip.text = (string)strings_global_json["GLOBAL_LABEL_SKILL_NAME"];
			UILabel txt_UpgradeHeroLevelTip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Sprite/txt_level_tip", true);
			txt_UpgradeHeroLevelTip.text = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			UILabel txt_UpgradeSkillTimeTip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "Sprite/txt_skill_tip", true);
			txt_UpgradeSkillTimeTip.text = (string)strings_global_json["GLOBAL_LABEL_SKILL_PROMOTE_PROBABILITY"];

			// Both action buttons start disabled. btn_upgradehero is enabled once a base hero card
			// is placed (i == 0 below), and btn_upgrade once at least one card to eat exists
			// (chooseCount > 1).
			NGuiSetButtonDisable(mUI_Second.transform.FindChild("btn_upgrade").gameObject);
			NGuiSetButtonDisable(mUI_Second.transform.FindChild("btn_upgradehero").gameObject);
			mUI_Main.transform.FindChild("ui_menu_btns").gameObject.SetActive(false);

			// 场景载入
			if (gobjUpgradeBg == null)
			{
				// The scene is created only once and kept in gobjUpgradeBg. Later openings reuse
				// it and only clear the models on its six platforms.
				gobjUpgradeBg = GTools.AddNGUIChild(_UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/cardui_levelupscence");
				gobjUpgradeBg.transform.localScale = new Vector3(400, 400, 400);
				// Only aspect ratios from 1.330 to 1.340 move the scene camera; for example
				// 1024x768 gives 1.333 and matches, while 16:9 gives 1.778 and keeps the prefab
				// position.
				float ratio = Screen.width * 1.0f / Screen.height;
				if (ratio > 1.330f && ratio <= 1.340f)
				{
					Transform cam = gobjUpgradeBg.transform.FindChild("Camera");
					cam.localPosition = new Vector3(0, 0.28f, -2.3f);
				}
				GamePerformanceOptimization(gobjUpgradeBg);
			}
			else
			{
				// Slots 1..6 are the same platforms that get card models at the effects loop
				// further down. Removing child 0 clears the model added on an earlier opening, so
				// models do not pile up.
				for (int i = 1; i <= 6; i++)
				{
					GameObject obj = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "levelupscence/levelupscence_thing/levelupscence_yunapan_" + i);
					if (obj != null && obj.transform.childCount != 0)
						Destroy(obj.transform.GetChild(0).gameObject);
				}
			}

			isGradeLevelHint = false;
			GameObject heroBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok/item");
			GameObject heroBtnInfo = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok/info");
			GameObject skillName = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "skillname");
			GameObject info = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "info");
			UILabel level = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_level", true);
			UILabel blood = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_blood", true);
			UILabel attack = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_atk", true);
			UILabel skillLevel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skillname/txt_level", true);
			UILabel skillname = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skillname/txt_skillname", true);
			UILabel needexp = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_needexp", true);
			UISlider pr = GTools.GetComponentInChildByPath<UISlider>(mUI_Second, "probar", true);

			SpitUserJson();
			// With an empty eat_json the stats panels, the progress bar and the skill name are
			// hidden. Any other count shows them.
			int chooseCount = eat_json.Count;
			if (chooseCount == 0)
			{
				NGUITools.SetActive(pr.gameObject, false);
				info.SetActive(false);
				isHaveGpgradeHero = true;
				skillName.SetActive(false);
				GameObject leftSpirite = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "Sprite");
				GameObject middleSpirite = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_bg");
				if (leftSpirite != null && middleSpirite != null)
				{
					NGUITools.SetActive(leftSpirite, false);
					NGUITools.SetActive(middleSpirite, false);
				}
			}
			else
			{
				NGUITools.SetActive(pr.gameObject, true);
				info.SetActive(true);
				isHaveGpgradeHero = false;
				skillName.SetActive(true);
				GameObject leftSpirite = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "Sprite");
				GameObject middleSpirite = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_bg");
				if (leftSpirite != null && middleSpirite != null)
				{
					NGUITools.SetActive(leftSpirite, true);
					NGUITools.SetActive(middleSpirite, true);
				}
			}
			gEatenObjList.Clear();
			int totalDemoExp = 1;
			int totalNeedExp = 1;
			CardData rCards = null;
			mCardList.Clear();
			// The loop runs seven times but only does work for i < chooseCount. Each card is
			// stored in mCardList under its position, so mCardList[0] is always the base hero.
			for (int i = 0; i < 7; i++)
			{
				if (i < chooseCount)
				{
					// The card id from eat_json is turned into a string key for v2_cardlist_json.
					CardData rCard = new CardData(v2_cardlist_json[string.Empty + eat_json[i].AsInt]);
					mCardList.Add(i, rCard);
					if (i == 0)
					{
						int exp = heroexplevel_json[rCard.cardlevel - 1].AsInt * totalDemoExp / totalNeedExp;
						if (rCard.cardlevel >= rCard.cardmaxlevel)
						{
							rCard.cardexp = 0;
						}

						skillname.text = rCard.cardskillname;
						level.text = string.Empty + rCard.cardskilllevel + "/6";
						// IsUpgradeSkill holds the last skill level shown. 0 means none has been
						// recorded yet, so the first opening only stores the level. A later
						// change, for example 2 to 3 after an upgrade, stores the new level and
						// starts the SetUpgradeSkill coroutine.
						if (IsUpgradeSkill != rCard.cardskilllevel && IsUpgradeSkill == 0)
						{
							IsUpgradeSkill = rCard.cardskilllevel;
						}
						else if (IsUpgradeSkill != rCard.cardskilllevel && IsUpgradeSkill != 0)
						{
							IsUpgradeSkill = rCard.cardskilllevel;
							StartCoroutine(SetUpgradeSkill(mUI_Second));
						}

						// The bar is full at max level; otherwise it is cardexp / cardlevelexp,
						// for example 30 / 120 = 0.25.
						if (rCard.cardlevel == rCard.cardmaxlevel)
						{
							percent = 1f;
						}
						else
						{
							percent = rCard.cardexp * 1f / rCard.cardlevelexp;
						}
						pr.value = percent;
						UILabel txt_leveltip = GTools.GetComponentInChildByPath<UILabel>(pr.gameObject, "txt_level_tip", true);
						txt_leveltip.text = string.Empty + rCard.cardlevel;

						blood.text = string.Empty + rCard.blood;
						attack.text = string.Empty + rCard.attack;
						// This label shows experience within the current level, not a skill level.
						// A cardmaxlevel of 0 is also shown as MAX/MAX.
						if (rCard.cardlevel >= rCard.cardmaxlevel || rCard.cardmaxlevel == 0)
						{
							skillLevel.text = "MAX/MAX";
						}
						else
						{
							skillLevel.text = string.Empty + rCard.cardexp + "/" + rCard.cardlevelexp;
						}
						if (rCard.cardlevel >= rCard.cardmaxlevel)
						{
							needexp.text = "0";
						}
						else
						{
							// Remaining experience to full is cardmaxexp - cardexp, and it is
							// forced to 0 at or above max level.
							needexp.text = string.Empty + (rCard.cardmaxexp - rCard.cardexp);
						}
					}

					GameObject item = null;
					if (i == 0)
					{
						heroBtnInfo.SetActive(false);
						// The base hero's item goes under btn_ok/item. Its name label is placed
						// over the scene's "gameobject" anchor by projecting through the scene
						// camera into the 2D UI camera.
						item = GTools.AddNGUIChild(heroBtn, "Mt/2DUI/GameNGUI/ListItem/upgradechoosehero_item");
						UILabel txtName = GTools.GetComponentInChildByPath<UILabel>(item, "name", true);
						txtName.text = rCard.cardname;
						GameObject heroitem = GTools.GetGameObjectInChildByPathSimple(item, "name");
						GTools.SetUIPosBy3DGameObj(heroitem, GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "gameobject"),
							gobjUpgradeBg.transform.FindChild("Camera").camera, mNGUI_2DCamera, new Vector3(0, 0, 0));
						NGUISetHeroCardBase(rCard.cardid, item, "3DTop");
						JSONNode hero = hero_json["heros"][rCard.cardid];
						// The model is turned by the negative of the hero's rotateY value from
						// hero_json.
						float angleHero = -hero["rotateY"].AsFloat;
						GameObject model = GTools.GetGameObjectInChildByPathSimple(item, "model");
						model.transform.localEulerAngles = new Vector3(0, angleHero, 0);
						NGuiSetButtonEnable(mUI_Second.transform.FindChild("btn_upgradehero").gameObject);
						item.transform.FindChild("model").localPosition = new Vector3(0f, -132f, 0f);
						item.transform.FindChild("DiZuo").localScale = new Vector3(300f, 300f, 300f);
						item.transform.FindChild("DiZuo").localPosition = new Vector3(0f, -123f, 0f);

						if (item != null)
						{
                            NGuiSetLevelText(item, rCard.cardid, rCard.cardlevel, rCard.cardsublevel, false,false );
						}
					}
				}
			}

			// 动画
			GameObject heroItem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "heroItem");
			// The preview (cost, experience, levels, stat gains, skill chance) is built only when
			// at least one card besides the base hero is chosen.
			if (chooseCount > 1)
			{
				UILabel itemMoney = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_money", true);
				// Cost is base level × 100 × number of eaten cards; for example level 5 with 3
				// cards gives 5 * 100 * 3 = 1500.
				itemMoney.text = string.Empty + mCardList[0].cardlevel * 100 * (chooseCount - 1);
				int skillpercenttotal = 0;
				int eatHeroExp = 0;
				int eatSkillExp = 0;
				// The level-up simulation works on a clone so that mCardList[0] keeps the current
				// values. The stat gains further down are the clone's blood and attack minus the
				// original's.
				CardData heroBase = mCardList[0].Clone();
				for (int i = 1; i < chooseCount; i++)
				{
					NGuiSetButtonEnable(mUI_Second.transform.FindChild("btn_upgrade").gameObject);
					// Eaten card i is shown on platform levelupscence_yunapan_i, which matches the
					// six slots cleared at the top of the method.
					GameObject effects = GTools.GetGameObjectInChildByPathSimple(gobjUpgradeBg, "levelupscence/levelupscence_thing/levelupscence_yunapan_" + i);
                    JSONNode hero = hero_json["heros"][mCardList[i].cardid];
					GameObject hero_effect = GTools.LoadResourcesGameObject(IPath3D_CardModel + (string)hero["model"], effects);
					StartCoroutine(CoPlayAnimation(hero_effect, "idle"));
					hero_effect.transform.localScale = Vector3.one;
					hero_effect.transform.localPosition = new Vector3(0f, 0f, 0f);
					hero_effect.transform.localEulerAngles = new Vector3(270f, 180f, 0f);
					GTools.ChangeLayersRecursively(hero_effect, "3DTop");
					GamePerformanceOptimization(hero_effect);
					// Only eaten cards whose cardskill equals the base hero's add their
					// cardskilleatenpercent to the skill chance.
					if (mCardList[i].cardskill == mCardList[0].cardskill)
					{
						skillpercenttotal = skillpercenttotal + mCardList[i].cardskilleatenpercent;
					}
					eatHeroExp += mCardList[i].cardeatenexp;
				}
				// The summed chance is capped, so 40 + 70 = 110 becomes 100.
				if (skillpercenttotal > 100)
				{
					skillpercenttotal = 100;
				}
				gSkillPercent = skillpercenttotal;
				UILabel skillpercent = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_skill", true);
				if (skillpercenttotal > 0)
				{
					skillpercent.text = string.Empty + skillpercenttotal + "%";
					skillpercent.color = Color.green;
				}
				else
				{
					skillpercent.text = "0%";
					skillpercent.color = Color.green;
				}

				// Eaten experience is raised by the user's hexpaddp percent using integer math;
				// 250 with hexpaddp 20 gives 250 * 120 / 100 = 300.
				gexp = eatHeroExp * (100 + save_json["user"]["hexpaddp"].AsInt) / 100;
				int restexp = gexp + (mCardList[0].cardexp);
				int restlevelexp = 0;
				gGradeLevelList.Clear();
				gradeherolevel = mCardList[0].cardlevel;
				// A base hero already at max level gains no levels. The state becomes
				// EUpgradeHeroMaxLevel while its skill level is below 6, and EUpgradeHeroMaxAll
				// otherwise.
				if (mCardList[0].cardlevel >= mCardList[0].cardmaxlevel)
				{
					gradeheroaddlevel = 0;
					gradeherorestexp = 0;
					if (mCardList[0].cardskilllevel < 6)
					{
						gUpgradeHeroState = TUpgradeHeroState.EUpgradeHeroMaxLevel;
					}
					else
					{
						gUpgradeHeroState = TUpgradeHeroState.EUpgradeHeroMaxAll;
					}
				}
				else
				{
					// Each pass spends one level's cardlevelexp while the pool strictly exceeds
					// it. With cardexp 50, gexp 300 and cardlevelexp staying 120, the pool goes
					// 350 → 230 → 110, which is two levels with 110 left over. A pool exactly
					// equal to cardlevelexp does not level up.
					while (restexp > heroBase.cardlevelexp)
					{
						// Reaching max level during the simulation throws away any experience that
						// is left.
						if (heroBase.cardlevel >= heroBase.cardmaxlevel)
						{
							restexp = 0;
							gradeherorestexp = 0;
							restlevelexp = 0;
							break;
						}
						restexp = restexp - heroBase.cardlevelexp;
						heroBase.cardlevel++;
					}
					gUpgradeHeroState = TUpgradeHeroState.EUpgradeHeroNormal;
					gradeheroaddlevel = heroBase.cardlevel - mCardList[0].cardlevel;
					// restlevelexp is left at 0 when the simulated level is maxed, and that makes
					// the label below show MAX/MAX.
					if (heroBase.cardlevel >= heroBase.cardmaxlevel)
					{
						gradeherorestexp = 0;
						restlevelexp = 0;
					}
					else
					{
						gradeherorestexp = restexp;
						restlevelexp = heroBase.cardlevelexp;
					}
				}
				heroBase.LogErr();
				mCardList[0].LogErr();
				gradeheroaddblood = heroBase.blood - mCardList[0].blood;
				gradeheroaddattack = heroBase.attack - mCardList[0].attack;
				// 经验上涨
				if (gradeherorestexp > restlevelexp || restlevelexp == 0)
				{
					skillLevel.text = "MAX/MAX";
				}
				else
				{
					skillLevel.text = string.Empty + gradeherorestexp + "/" + restlevelexp;
				}
				UILabel txtGettedExp = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_exp", true);
				txtGettedExp.text = string.Empty + gexp;
				UILabel txtHeroBlood = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_addblood", true);
				txtHeroBlood.text = "+" + gradeheroaddblood;
				UILabel txthHeroAtk = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "info/txt_addatk", true);
				txthHeroAtk.text = "+" + gradeheroaddattack;
				// coLevelHint starts after every preview field is set; isGradeLevelHint was reset
				// to false earlier in the method.
				StartCoroutine(coLevelHint());
			}

			GameObject transcardbtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
			// Every button below sends a local event id. The six hero slots get the same event as
			// btn_upgradehero, and they are wired only when a base hero exists.
			GTools.AddBtnAction(transcardbtn, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_CHCKHEROS_TRANS.ToInt(), null);

			if (chooseCount > 0)
			{
				for (int i = 1; i <= 6; i++)
				{
					GameObject herobtn_new = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "heroItem/hero" + i);
					GTools.AddBtnAction(herobtn_new, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_CHCKHEROS_HEROS.ToInt(), null);
				}
			}

			GameObject upgradehero = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_upgradehero");
			GTools.AddBtnAction(upgradehero, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_CHCKHEROS_HEROS.ToInt(), null);

			GameObject btn_upgrade = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_upgrade");
			GTools.AddBtnAction(btn_upgrade, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_UPGRADE_HERO.ToInt(), null);

			GameObject btn_cancel_new = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_cancel");
			// The cancel button's anchor is bound to the 2D UI camera.
			UIAnchor anchor2 = GTools.GetComponentInChildByPath<UIAnchor>(mUI_Second, "btn_cancel", true);
			anchor2.uiCamera = mNGUI_2DCamera;
			GTools.AddBtnAction(btn_cancel_new, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_OPEN_MENU_FROM_CARDS.ToInt(), null);
		}
	}

	#region 选择卡片强化

	/// <summary>
	/// On a page turn the page's items are created only when the list asks for them. Locks are then
	/// refreshed to the current selection count before the page is shown.
	/// </summary>
	private void OnPageChangeDemoHero(UIPageList upl)
	{
		mAudioManager.Play("Mt/music/sound_nextpage", false);
		if (upl.IsNeedToAddAnsy())
		{
			AddItem_ChooseHeroEaten(upl);
		}
		SetHeroIsFull(upl);
		upl.ShowCurPageAnsy();
	}
	//滑动添加
	public void AddItem_ChooseHeroEaten(UIPageList upl)
	{
		// The page maps to a range of gHeroIfList. Page p with n per page starts at (p - 1) * n;
		// for example page 3 with 8 per page starts at 16.
		int count1 = (upl.GetCurPageIndex() - 1) * upl.numPerPage;
		for (int i = count1; i < count1 + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); i++)
		{
			CardData hero = new CardData(v2_cardlist_json[string.Empty + (int)gHeroIfList[i]]);
			GameObject herolist = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
			GameObject item = GTools.AddNGUIChild(herolist, "Mt/2DUI/GameNGUI/ListItem/upgradeheroeaten_item");
			// In guide mode items are named by index, and every item but index 0 loses its
			// collider, so only the first card can be tapped.
			if (gIsInGuide)
			{
				item.name = i.ToString();
				if (i != 0)
				{
					gkUtility.ActiveBoxCollider(item, false);
				}
			}
			GameObject photos = GTools.GetGameObjectInChildByPathSimple(item, "heroitem");
			UILabel level = GTools.GetComponentInChildByPath<UILabel>(item, "level/level_txt", true);
			UILabel blood = GTools.GetComponentInChildByPath<UILabel>(item, "blood/blood_txt", true);
			UILabel exp = GTools.GetComponentInChildByPath<UILabel>(item, "exp/exp_txt", true);
			int heroId = (int)gHeroIfList[i];

			level.text = string.Empty + hero.cardlevel;
			blood.text = string.Empty + hero.blood;
			exp.text = string.Empty + hero.cardeatenexp;

			// The base hero is rebuilt from eat_json[0] for every item. This page assumes at least
			// one chosen card, and names whose skill name matches the base hero's get a different
			// colour.
			CardData heroDemo = new CardData(v2_cardlist_json[string.Empty + eat_json[0].AsInt]);

			UILabel skillname = GTools.GetComponentInChildByPath<UILabel>(item, "txt_heroname", true);
			skillname.text = hero.cardname;
			if (heroDemo.cardskillname.Equals(hero.cardskillname))
			{
				skillname.color = new Color(0f, 102f, 0f);
			}
			NGUISetHeroCard(hero.cardid, photos, "3DItem", false);
			// The card id kept in DataCache is read back by the selection handler and by
			// SetHeroIsFull.
			DataCache dc = item.AddComponent<DataCache>();
			dc.data = (int)gHeroIfList[i];
			bool isSelect = false;
			bool isBtnDisable = false;
			bool isBtnDisableByFull = false;
			// Items are first locked here by mutiChooseIndex alone. When it already holds six,
			// every card not in it shows the full_Stuff overlay and is disabled. SetHeroIsFull
			// later rechecks using both lists.
			if (mutiChooseIndex.Count >= 6)
			{
				if (mutiChooseIndex.Contains(heroId))
				{
					isSelect = true;
				}
				else
				{
					isBtnDisableByFull = true;
					isBtnDisable = true;
				}
			}
			else
			{
				if (mutiChooseIndex.Contains(heroId))
				{
					isSelect = true;
				}
			}
			if (isBtnDisableByFull && isBtnDisable)
			{
				GameObject lockitem = GTools.GetGameObjectInChildByPathSimple(item, "full/full_Stuff");
				lockitem.SetActive(true);
			}

			//检索
			SimpleJSON.JSONNode getJSON = new SimpleJSON.JSONClass();
			getJSON["i"].AsInt = i;
			GameObject btngetUseSkill = GTools.GetGameObjectInChildByPathSimple(item, "btn_search");
			GTools.AddBtnAction(btngetUseSkill, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_GET_HERO_SKILL.ToInt(), getJSON.ToString());

			upl.AddToCurPageAnsy(item, isSelect, isBtnDisable);
		}
	}
	/// <summary>
	/// In guide section 1 every selection change is ignored except at step 56. During any guide,
	/// deselection is always ignored.
	/// </summary>
	private void OnItemChangeSelect_ChooseHeroEaten(UIPageList upl, GameObject gobjTarget, bool isSelect)
	{
		if (gIsInGuide && gGuideSection == 1 && gGuideStep != 56)
		{
			return;
		}
		DataCache dc = gobjTarget.GetComponent<DataCache>();
		if (isSelect)
		{
			// A new card is refused once both lists hold six ids together. A card already in
			// mutiChooseIndex still passes, and ids go into mutiChooseIndexAdd only if neither
			// list has them, so no id is stored twice.
			int length = mutiChooseIndexAdd.Count + mutiChooseIndex.Count;
			if (!mutiChooseIndex.Contains((int)dc.data) && length >= 6)
			{
				return;
			}
			if (!mutiChooseIndexAdd.Contains((int)dc.data) && !mutiChooseIndex.Contains((int)dc.data))
			{
				mutiChooseIndexAdd.Add((int)dc.data);
			}
			mAudioManager.Play("Mt/music/sound_choice", false);
			StartCoroutine(ChangeDiZuo(gobjTarget, "3DItem"));
		}
		else
		{
			if (gIsInGuide)
			{
				return;
			}
			// Deselecting removes the id from whichever list holds it.
			if (mutiChooseIndexAdd.Contains((int)dc.data))
			{
				mutiChooseIndexAdd.Remove((int)dc.data);
			}
			if (mutiChooseIndex.Contains((int)dc.data))
			{
				mutiChooseIndex.Remove((int)dc.data);
			}
			mAudioManager.Play("Mt/music/sound_unchoice", false);
			StartCoroutine(ChangeCard(gobjTarget));
		}
		SetHeroIsFull(upl);
	}
	/// <summary>
	/// When both lists together reach six ids, each item on the current page whose id is in neither
	/// list is locked and shows the overlay. Below six, all items are unlocked. Items without
	/// full/full_Stuff are skipped.
	/// </summary>
	private void SetHeroIsFull(UIPageList upl)
	{
		GameObject[] allItems = upl.GetItemsGobjInCurPage();
		bool isLock = false;
		int length = mutiChooseIndexAdd.Count + mutiChooseIndex.Count;
		if (length >= 6)
		{
			isLock = true;
		}
		for (int i = 0; i < allItems.Length; i++)
		{
			DataCache dc = allItems[i].GetComponent<DataCache>();
			int heroId = (int)dc.data;
			GameObject lockitem = GTools.GetGameObjectInChildByPathSimple(allItems[i], "full/full_Stuff");
			if (lockitem != null)
			{
				if (isLock)
				{
					if (mutiChooseIndexAdd.Contains(heroId) || mutiChooseIndex.Contains(heroId))
					{
						upl.SetIsLock(allItems[i], false);
						lockitem.SetActive(false);
					}
					else
					{
						upl.SetIsLock(allItems[i], true);
						lockitem.SetActive(true);
					}
				}
				else
				{
					upl.SetIsLock(allItems[i], false);
					lockitem.SetActive(false);
				}
			}
		}
	}

	#endregion

	#region 队长选择
	private void OnPageChangeSelectTeamLeader(UIPageList upl)
	{
		mAudioManager.Play("Mt/music/sound_nextpage", false);
		if (upl.IsNeedToAddAnsy())
		{
			AddItem_SelectTeamLeader(upl);
		}
		upl.ShowCurPageAnsy();
	}
	// OnChange
	public void OnItemSelectChange_TeamLeader(UIPageList upl, GameObject gobjTarget, bool isSelect)
	{
		if (isSelect)
		{
			mAudioManager.Play("Mt/music/sound_choice", false);
			DataCache dc = gobjTarget.GetComponent<DataCache>();
			NordeTia.SelectMember_Item item = dc.data as NordeTia.SelectMember_Item;
			NguiListViewChangedTeamLeader(item.posid);
		}
		else
		{
			mAudioManager.Play("Mt/music/sound_unchoice", false);
		}
	}
	//添加Item
	public void AddItem_SelectTeamLeader(UIPageList upl)
	{
		// Team slots holding -1 are skipped, so d_teamList has only the ids of cards in the team.
		// Slot 0 of v2_teamlist_json is compared below as the current leader.
		ArrayList d_teamList = new ArrayList();
		for (int i = 0; i < v2_teamlist_json.Count; i++)
		{
			if (v2_teamlist_json[i].AsInt != -1)
			{
				d_teamList.Add(v2_teamlist_json[i].AsInt);
			}
		}
		int count1 = (upl.GetCurPageIndex() - 1) * upl.numPerPage;
		for (int i = count1; i < count1 + upl.GetItemCountInCurPage(upl.GetCurPageIndex()); i++)
		{
			CardData card = new CardData(v2_cardlist_json[string.Empty + (int)gHeroIfList[i]]);
			GameObject member = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "pageview/pagelist");
			GameObject item = GTools.AddNGUIChild(member, "Mt/2DUI/GameNGUI/Ui/ui_team_member/member_itemnew");
			item.name = item.name + i;
			GameObject photos = GTools.GetGameObjectInChildByPathSimple(item, "heroitem");
			UILabel members_atks = GTools.GetComponentInChildByPath<UILabel>(item, "atk/txt", true);
			UILabel members_hps = GTools.GetComponentInChildByPath<UILabel>(item, "hp/txt", true);
			UILabel leader_power = GTools.GetComponentInChildByPath<UILabel>(item, "leader_power/txt", true);
			UILabel leader_power_tip = GTools.GetComponentInChildByPath<UILabel>(item, "leader_power/txt_tip", true);
			int attack = card.attack;
			int hp = card.blood;
			int subLevel = card.cardsublevel;
			members_atks.text = string.Empty + attack;
			members_hps.text = string.Empty + hp;
			int count = card.cardleader;
			leader_power.text = string.Empty + count;
			leader_power_tip.text = (string)const_json["uitext"][4];

			UILabel lev = GTools.GetComponentInChildByPath<UILabel>(item, "name/txt", true);
			lev.text = card.cardname;
			UILabel lv = GTools.GetComponentInChildByPath<UILabel>(item, "lv/txt", true);
			lv.text = card.cardlevel.ToString();
			NGUISetHeroCard(card.cardid, photos, "3DItem", false);
			string skillname = card.cardteamskillname;
			int skill = card.cardteamskill;
			// A team skill of 0 means the card has none, and the label is built from the NONE and
			// CAPTAIN_SKILL strings.
			if (skill == 0)
			{
				skillname = (string)strings_global_json["GLOBAL_LABEL_NONE"] + (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
			}

			GameObject skillitem = GTools.GetGameObjectInChildByPathSimple(item, "txt_skill");
			skillitem.SetActive(true);
			UILabel members_skill = skillitem.GetComponent<UILabel>();
			members_skill.text = skillname;

			bool IsSelected = false;
			bool IsFull = false;
			bool isLock = false;
			// The current leader (slot 0) is selected and locked, and it shows the isleader mark.
			if (v2_teamlist_json[0].AsInt == (int)gHeroIfList[i])
			{
				IsSelected = true;
				isLock = true;
			}
			if (IsSelected == false)
			{
				// Leadership if this card replaced the leader is total - leader's cost + this
				// card's cost. With total 40, leader 10 and limit 45, a card costing 15 gives 45
				// and stays open, while one costing 16 gives 46 and is locked with the power mark.
				if (gTotalLeaderShip - gLeaderShipTeamLeader + count > gLevelLeaderShip)
				{
					isLock = true;
					IsFull = true;
				}
			}
			// Cards already in the team, other than the leader, are never locked by the leadership
			// limit.
			if (v2_teamlist_json[0].AsInt != (int)gHeroIfList[i])
			{
				if (d_teamList.Contains((int)gHeroIfList[i]))
				{
					isLock = false;
					IsFull = false;
				}
			}
			if (isLock)
			{
				GameObject gobjlock = GTools.GetGameObjectInChildByPathSimple(item, "lock_qizi");
				gobjlock.SetActive(true);
				if (IsSelected)
				{
					GameObject gobjlead = GTools.GetGameObjectInChildByPathSimple(gobjlock, "isleader");
					gobjlead.SetActive(true);
				}
				else if (IsFull)
				{
					GameObject gobjower = GTools.GetGameObjectInChildByPathSimple(gobjlock, "power");
					gobjower.SetActive(true);
				}
			}

			//检索
			SimpleJSON.JSONNode getJSON = new SimpleJSON.JSONClass();
			getJSON["i"].AsInt = i;
			GameObject btngetUseSkill = GTools.GetGameObjectInChildByPathSimple(item, "btn_check");
			// The check button gets its skill-lookup action only outside the guide.
			if (!gIsInGuide)
			{
				GTools.AddBtnAction(btngetUseSkill, EBtnType.BTN_TYPE_LOCAL, EventIDSecond.ID_SECOND_GET_TEAM_SKILL.ToInt(), getJSON.ToString());
			}

			// Items are always added unselected. DataCache is attached after AddToCurPageAnsy, and
			// its posid is the index into gHeroIfList.
			upl.AddToCurPageAnsy(item, false, isLock);
			NordeTia.SelectMember_Item i_item = new NordeTia.SelectMember_Item();
			i_item.heroid = card.cardid;
			i_item.posid = i;
			DataCache dc = item.AddComponent<DataCache>();
			dc.data = i_item;
		}
	}
	#endregion
	#endregion
}
