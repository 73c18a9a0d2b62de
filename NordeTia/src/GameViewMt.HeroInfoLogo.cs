public partial class GameViewMt : UnityEngine.MonoBehaviour
{

	#region 三级界面逻辑 -------------------------------------------------------

	/// <summary>
	/// 显示三级界面 策略英雄详情
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnShowUIThird_StrategyHeroInfo(SimpleJSON.JSONNode data)
	{
		// The third-level hero card is drawn over the second-level panel, so the second-level
		// panel is hidden first; OnShowUISecond_HeroInfo hides this third-level panel in turn, so
		// only one of the two is visible.
		mUI_Second.SetActive(false);
		// The hero id from the payload is used as the index into hero_json["heros"], as the
		// drop-button match key, and for the leadership and card lookups below.
		int id = data["hero_id"].AsInt;

		string strFile = "Mt/2DUI/GameNGUI/Ui/cardui_hero";

		// Everything below runs only when General_ShowView_Thrid reports success for the
		// cardui_hero prefab, and it fills children of mUI_Thrid; if it fails, nothing is changed
		// on screen.
		if (General_ShowView_Thrid(strFile))
		{
			
			// The static captions are localised first from strings_global_json; each lookup passes
			// true and assigns .text straight away, so every one of these child paths has to exist
			// in the prefab.
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "btn_statehero_back/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_job/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_JOB"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_level/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_life/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_HP"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_attack/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_ATTACK_POWER"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_leadership/name", true).text = (string)strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "evolution/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_UPGRADE_YON"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "getway/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_GET_WAY"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "jineng", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_common/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_NORMAL_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_active/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_INITATIVE_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_passivity/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_PASSIVITY_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_team/name", true).text = (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_step/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_TURN"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_level/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "btn_hero_drop/Label", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_FUBEN_LIST"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "btn_hero_protected/Label", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_CARD_PROTECT"];

			// The "not owned" caption is written only when the payload carries a havenot entry;
			// otherwise the label keeps whatever text the prefab gave it.
			var txt_havenot = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "txt_havenot", true);
			if(data["havenot"] != null){
				txt_havenot.text = (string)strings_global_json["GLOBAL_NONE_THIS_HERO"];
			}

			UnityEngine.GameObject btn_statehero_back = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_statehero_back");

			// The back button's action depends on the shared flag gOnSignSeeCardInfo: 1 selects
			// action 200006 and any other value selects 200149, so callers must set the flag
			// before opening this view.
			if (gOnSignSeeCardInfo == 1)
			{
				GTools.AddBtnAction(btn_statehero_back, EBtnType.BTN_TYPE_LOCAL, 200006, null);
			}
			else
			{
				GTools.AddBtnAction(btn_statehero_back, EBtnType.BTN_TYPE_LOCAL, 200149, null);
			}

            // All hero-specific fields below are read from this single node; heroattr is read by
            // position (0 job, 1 name colour, 2 level shown after "1/", 3 life, 4 attack).
            SimpleJSON.JSONNode jsonHero = hero_json["heros"][id];

            //保护
            UnityEngine.GameObject btn_hero_protected = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_hero_protected");
			// The protect button is always hidden in this view, even though its caption was
			// localised above.
			NGUITools.SetActive(btn_hero_protected, false);
			//掉落
			UnityEngine.GameObject btn_hero_drop = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "btn_hero_drop");
			// The drop button is hidden first and shown again only when the id is in the list
			// below, so heroes not in the list never expose it.
			if(btn_hero_drop!=null){
				NGUITools.SetActive(btn_hero_drop,false);
		        // Fixed list of hero ids that get a drop button; a linear scan is used, and the
		        // loop breaks on the first match.
		        int[] idArr = {93,95,97,99,101,103,105,107,109,111,
                    113,115,117,119,121,123,125,127,129,131,
	                133,135,137,139,141,143,145,147,149,151,
	                153,155,157,159,161,163,165,167,169,171,
	                173,175,177,179,181,183,185,187,189,191,
	                193,195,196,197,198,199,200,201,202,203,
	                204,205,206,207,208,209,210,211};
		        for (int i = 0; i < idArr.Length; i++)
		        {
		            // Example: id 95 matches the second entry, so the button is shown and bound to
		            // action 200172 with the payload {"hero_id":95}; id 94 finds no match and the
		            // button stays hidden.
		            if (id == idArr[i])
		            {
						NGUITools.SetActive(btn_hero_drop,true);
						// The button payload is a fresh JSON object holding only the hero id,
						// serialised to a string for AddBtnAction.
						var reData = new SimpleJSON.JSONClass();
						reData["hero_id"].AsInt = id;
						GTools.AddBtnAction(btn_hero_drop, EBtnType.BTN_TYPE_LOCAL, 200172, reData.ToString());
		                break;
		            }
		        }
			}

            UILabel hero_name = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_name", true);
            if (hero_name != null)
            {
                hero_name.text = "" + (string)jsonHero["heroname"];
                // The name colour is chosen by GetNameColor from heroattr[1], not from the quality
                // node used further down.
                hero_name.color = GetNameColor(jsonHero["heroattr"][1].AsInt);
            }

            UILabel hero_level = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_level/value", true);
            if (hero_level != null)
            {
                // Level always shows 1 as the current value; heroattr[2] gives the part after the
                // slash, e.g. 40 gives "1/40".
                hero_level.text = "" + 1 + "/" + (string)jsonHero["heroattr"][2];
            }

            UILabel hero_attack = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_attack/value", true);
            if (hero_attack != null)
            {
                // Attack and life are read with AsInt and concatenated to text, so a missing value
                // would show as 0.
                int attackNum = jsonHero["heroattr"][4].AsInt;
                hero_attack.text = "" + attackNum;
            }

            UILabel hero_life = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_life/value", true);
            if (hero_life != null)
            {
                int healthNum = jsonHero["heroattr"][3].AsInt;
                hero_life.text = "" + healthNum;
            }

            var hero_leadership = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_leadership/value", true);
            if (hero_leadership != null) {
                // Leadership is not stored in the hero node; GetLeaderByHeroId computes it from
                // the id with a second argument of 0.
                int leadership = GetLeaderByHeroId(id, 0);
                hero_leadership.text = "" + leadership;
            }

            UnityEngine.GameObject hero_3ditem = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "hero_3ditem");
            UnityEngine.GameObject hero_Bg = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "hero_3ditem/heroitem");
            // NGUISetHeroCard draws the hero's card into the heroitem child using the "3DUIThrid"
            // tag and false flag; the same arguments are passed from the second-level view.
            this.NGUISetHeroCard(id, hero_Bg, "3DUIThrid", false);

            UnityEngine.GameObject cardItemLock = GTools.GetGameObjectInChildByPathSimple(mUI_Thrid, "hero_3ditem/heroitem/locking");
            // The lock overlay on the card item is always switched off here; the lookup result is
            // used without a null check, so the prefab must have that path.
            cardItemLock.SetActive(false);

            // The four skill slots are processed in this order, and index j also selects
            // jsonHero["skills"][j], so the slot order has to match the order of the skills array.
            string[] tempSkillKeyStr = new[] { "skill_common", "skill_active", "skill_passivity", "skill_team" };
            for (int j = 0; j < tempSkillKeyStr.Length; j++)
            {
                UILabel skillLabel = GTools.GetComponentInChildByPath<UILabel>(
                    mUI_Thrid, "" + tempSkillKeyStr[j] + "/value", true);

                // The first three slots show the skill name, entry [0] of mSkills for that skill
                // id; only the last slot, the captain skill, takes the else branch.
                if (j != tempSkillKeyStr.Length - 1)
                {
                    skillLabel.text = (string)mSkills[jsonHero["skills"][j].AsInt][0];
                }
                else // Captain Skill
                {
                    int captainRand = jsonHero["skills"][j].AsInt;
                    // The captain slot builds an NGUI colour tag from skillcolors at captainRand %
                    // 5, so skill id 12 picks colour index 2; the modulo keeps the index in 0..4.
                    skillLabel.text = "[" + (string)const_json["skillcolors"][captainRand % 5] + "][-]";
                }
                UILabel skillDescLabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid,
                    "" + tempSkillKeyStr[j] + "/desc", true);
                // Every slot, the captain one included, gets its description from entry [1] of
                // mSkills for its skill id.
                skillDescLabel.text = (string)mSkills[jsonHero["skills"][j].AsInt][1];
            }

            //turn
            UILabel hero_skill_step = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_step/value", true);
            if (hero_skill_step != null)
            {
                // battlestep[0] is shown one-based over battlestep[1], e.g. [0,3] gives "1/3".
                hero_skill_step.text = "" + (jsonHero["battlestep"][0].AsInt + 1) + "/" + jsonHero["battlestep"][1].AsInt;
            }

            //leader skill level
            UILabel hero_skill_level = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "skill_level/value", true);
            if (hero_skill_level != null)
            {
                // The leader-skill level is a fixed "1/6" and is not read from hero data.
                hero_skill_level.text = "1/6";
            }

            UILabel hero_introduce = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_introduce/value", true);
            if (hero_introduce != null)
            {
                hero_introduce.text = (string)jsonHero["des"];
            }

            UILabel hero_job = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "hero_job/value", true);
            if (hero_job != null)
            {
                // The job label looks up const_json["pname"] with heroattr[0] as the index.
                hero_job.text = (string)const_json["pname"][jsonHero["heroattr"][0].AsInt];
            }

            UILabel hero_getway = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "getway/value", true);
            if (hero_getway != null) {
                hero_getway.text = (string)jsonHero["desofget"];
            }

            UILabel hero_evolution = GTools.GetComponentInChildByPath<UILabel>(mUI_Thrid, "evolution/value", true);
            if (hero_evolution != null) {
                // A value of -99 in quality[2] selects infotext[11]; any other value selects
                // infotext[10].
                if (jsonHero["quality"][2].AsInt == -99) {
                    hero_evolution.text = (string)const_json["infotext"][11];
                } else {
                    hero_evolution.text = (string)const_json["infotext"][10];
                }
            }
		}
	}
	#endregion


	#region 二级界面逻辑 -------------------------------------------------------

	/// <summary>
	/// 显示英雄信息界面
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnShowUISecond_HeroInfo(SimpleJSON.JSONNode data)
	{
		// The same fields are filled as in the third-level view, but into mUI_Second and opened
		// through General_ShowView_UISecondSign.
		int id = data["hero_id"].AsInt;

		// The third-level panel may never have been created, so it is checked for null before it
		// is hidden.
		if (mUI_Thrid != null) {
			mUI_Thrid.SetActive(false);
		}

		string strFile = "Mt/2DUI/GameNGUI/Ui/cardui_hero";

		if (General_ShowView_UISecondSign(strFile))
		{
			
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_statehero_back/Label", true).text = (string)strings_global_json["GLOBAL_BUTTON_BACK"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_job/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_JOB"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_level/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_life/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_HP"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_attack/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_ATTACK_POWER"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_leadership/name", true).text = (string)strings_global_json["GLOBAL_LABEL_LEADER_POWER"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "evolution/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_UPGRADE_YON"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "getway/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_GET_WAY"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "jineng", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skill_common/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_NORMAL_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skill_active/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_INITATIVE_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skill_passivity/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_PASSIVITY_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skill_team/name", true).text = (string)strings_global_json["GLOBAL_LABEL_CAPTAIN_SKILL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skill_step/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_TURN"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "skill_level/name", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_LEVEL"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_hero_drop/Label", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_FUBEN_LIST"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "btn_hero_protected/Label", true).text = (string)strings_global_json["GLOBAL_LABEL_HERO_CARD_PROTECT"];

			UnityEngine.GameObject btn_statehero_back = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_statehero_back");
			// The back button here always uses action 200007; unlike the third-level view, no
			// shared flag is checked.
			GTools.AddBtnAction(btn_statehero_back, EBtnType.BTN_TYPE_LOCAL, 200007, null);

            SimpleJSON.JSONNode jsonHero = hero_json["heros"][id];

            //保护
            UnityEngine.GameObject btn_hero_protected = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_hero_protected");
			NGUITools.SetActive(btn_hero_protected, false);
			//掉落
			UnityEngine.GameObject btn_hero_drop = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_hero_drop");
			if(btn_hero_drop!=null){
				NGUITools.SetActive(btn_hero_drop,false);
		        // Same id list and linear match as the third-level view; the two copies must be
		        // kept in step, or a hero's drop button would appear in one view only.
		        int[] idArr = {93,95,97,99,101,103,105,107,109,111,
                    113,115,117,119,121,123,125,127,129,131,
	                133,135,137,139,141,143,145,147,149,151,
	                153,155,157,159,161,163,165,167,169,171,
	                173,175,177,179,181,183,185,187,189,191,
	                193,195,196,197,198,199,200,201,202,203,
	                204,205,206,207,208,209,210,211};
		        for (int i = 0; i < idArr.Length; i++)
		        {
		            if (id == idArr[i])
		            {
						NGUITools.SetActive(btn_hero_drop,true);
						var reData = new SimpleJSON.JSONClass();
						reData["hero_id"].AsInt = id;
						GTools.AddBtnAction(btn_hero_drop, EBtnType.BTN_TYPE_LOCAL, 200172, reData.ToString());
		                break;
		            }
		        }
			}
			
            UILabel hero_name = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "hero_name", true);
            if (hero_name != null)
            {
                hero_name.text = "" + (string)jsonHero["heroname"];
                hero_name.color = GetNameColor(jsonHero["heroattr"][1].AsInt);
            }

            UILabel hero_level = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "hero_level/value", true);

            if (hero_level != null)
            {
                hero_level.text = "" + 1 + "/" + (string)jsonHero["heroattr"][2];
            }

            UILabel hero_attack = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "hero_attack/value", true);

            if (hero_attack != null)
            {
                int attackNum = jsonHero["heroattr"][4].AsInt;
                hero_attack.text = "" + attackNum;
            }

            UILabel hero_life = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "hero_life/value", true);

            if (hero_life != null)
            {
                int healthNum = jsonHero["heroattr"][3].AsInt;
                hero_life.text = "" + healthNum;
            }

            var hero_leadership = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "hero_leadership/value", true);

            if (hero_leadership != null) {
                int leadership = GetLeaderByHeroId(id, 0);
                hero_leadership.text = "" + leadership;
            }

            UnityEngine.GameObject hero_3ditem = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "hero_3ditem");
            UnityEngine.GameObject hero_Bg = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "hero_3ditem/heroitem");
            // The card uses the "3DUIThrid" tag even from this second-level panel, the same call
            // as the third-level view makes.
            this.NGUISetHeroCard(id, hero_Bg, "3DUIThrid", false);

            UnityEngine.GameObject cardItemLock = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "hero_3ditem/heroitem/locking");
            cardItemLock.SetActive(false);

            string[] tempSkillKeyStr = new[] { "skill_common", "skill_active", "skill_passivity", "skill_team" };
            for (int j = 0; j < tempSkillKeyStr.Length; j++)
            {
                UILabel skillLabel = GTools.GetComponentInChildByPath<UILabel>(
                    mUI_Second, "" + tempSkillKeyStr[j] + "/value", true);

                // Slots 0 to 2 show skill names; slot 3 is the captain skill and gets the colour
                // tag indexed by its id modulo 5.
                if (j != tempSkillKeyStr.Length - 1)
                {
                    skillLabel.text = (string)mSkills[jsonHero["skills"][j].AsInt][0];
                }
                else // Captain Skill
                {
                    int captainRand = jsonHero["skills"][j].AsInt;
                    skillLabel.text = "[" + (string)const_json["skillcolors"][captainRand % 5] + "][-]";
                }
                UILabel skillDescLabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                    "" + tempSkillKeyStr[j] + "/desc", true);
                skillDescLabel.text = (string)mSkills[jsonHero["skills"][j].AsInt][1];
            }

            //turn
            UILabel hero_skill_step = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "skill_step/value", true);

            if (hero_skill_step != null)
            {
                // Shown one-based over the total, the same as the third-level view: [2,4] gives
                // "3/4".
                hero_skill_step.text = "" + (jsonHero["battlestep"][0].AsInt + 1) + "/" + jsonHero["battlestep"][1].AsInt;
            }

            //leader skill level
            UILabel hero_skill_level = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "skill_level/value", true);

            if (hero_skill_level != null)
            {
                hero_skill_level.text = "1/6";
            }

            UILabel hero_introduce = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "hero_introduce/value", true);

            if (hero_introduce != null)
            {
                hero_introduce.text = (string)jsonHero["des"];
            }

            UILabel hero_job = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,
                "hero_job/value", true);

            if (hero_job != null)
            {
                hero_job.text = (string)const_json["pname"][jsonHero["heroattr"][0].AsInt];
            }

            UILabel hero_getway = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "getway/value", true);
            if (hero_getway != null) {
                hero_getway.text = (string)jsonHero["desofget"];
            }

            UILabel hero_evolution = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "evolution/value", true);
            if (hero_evolution != null) {
                // quality[2] equal to -99 picks infotext[11], otherwise infotext[10].
                if (jsonHero["quality"][2].AsInt == -99) {
                    hero_evolution.text = (string)const_json["infotext"][11];
                } else {
                    hero_evolution.text = (string)const_json["infotext"][10];
                }
            }
			
		}
	}
	#endregion
    //end function

	#region 二级界面 启动界面 ------------------------------------------

	public void OnShowUISencond_Logo() {
		
		// The login screen is a cardui_logo UI prefab plus a separate scene object kept in
		// m_cardui_logo_scene.
		string strFile = "Mt/2DUI/GameNGUI/Ui/cardui_logo";

		if (General_ShowView_UISecond(strFile)) {
			// The scene object is loaded only after the UI view opens, and its reference is stored
			// in a field, so each call replaces the reference held there.
			m_cardui_logo_scene = GTools.LoadResourcesGameObject("Mt/2DUI/GameNGUI/Ui/cardui_logo_scene");
			
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "server_sel/dianjixuanqu", true).text = (string)strings_global_json["GLOBAL_LABEL_CLICK_SELECTAREA"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "startgame", true).text = (string)strings_global_json["GLOBAL_BUTTON_START_GAME"];
			GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "ui_account_btn/UILabel", true).text = (string)strings_global_json["GLOBAL_BUTTON_SWITCH_ACCOUNT"];
			
	       	// The performance adjustments are applied to the freshly loaded logo scene before the
	       	// buttons are wired.
	       	GamePerformanceOptimization(m_cardui_logo_scene);	       	
	       	
	       	// When background music is off, the begin_voice child is deactivated if the prefab has
	       	// one; with music on it is left untouched.
	       	if (!mAudioManager.isBgOn)
	       	{
	           	UnityEngine.Transform objTransform = mUI_Second.transform.FindChild("begin_voice");
	           	if (objTransform != null)
	           	{
		           	gkUtility.ActiveGameObject(objTransform.gameObject, false);
	           	}
	       	}	       	
	      
	        UIAnchor uiAnchor = GTools.GetComponentInChildByPath<UIAnchor>(mUI_Second, "version", true);
	        // The version anchor is pointed at the 2D NGUI camera so it positions against that
	        // camera.
	        uiAnchor.uiCamera = mNGUI_2DCamera;
	        
	        UILabel uiLabel = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "version", true);
	        // The version text is "v" followed by GAME_VERSION, e.g. "v1.2" for a version of 1.2.
	        uiLabel.text = "v" + GAME_VERSION;

	        //start game 按钮事件
	        UIBtnAction stratGame = GTools.GetComponentInChildByPath<UIBtnAction>(mUI_Second, "startgame", true);
	        // Start game is bound locally to GameViewState.BTN_StartGame through a BtnRequset
	        // built by GTools, rather than through the AddBtnAction helper used elsewhere.
	        BtnAction action = new BtnAction(EBtnType.BTN_TYPE_LOCAL, NordeTia.GameViewState.BTN_StartGame);//开始游戏点击
	        BtnRequset request = GTools.CreateBtnRequset(action);
	        stratGame.SetBtnRequset(request);
	        // The start button's collider is switched off while the server selector is hidden and
	        // the account button is set up, then switched on again below; after this method it is
	        // enabled.
	        gkUtility.ActiveBoxCollider(stratGame.gameObject, false);	        
	
	        UnityEngine.GameObject objSelServer = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "server_sel");
	        // The server selection group is hidden, so its localised caption is never shown on
	        // this path.
	        gkUtility.ActiveGameObject(objSelServer, false);

	        gkUtility.ActiveBoxCollider(stratGame.gameObject, true);

	        UnityEngine.GameObject objAccountBtn = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "ui_account_btn");
	        // The account switch button is hidden as well, even though its caption was localised
	        // above.
	        gkUtility.ActiveGameObject(objAccountBtn, false);
		}
	}
	
	public void OnActivateYinyue() {
		// Each toggle acts only when the state actually changes, so repeated calls neither restart
		// the music nor write the record again.
		if (!mAudioManager.isBgOn) {
			// Music[0] in record_json holds the background music flag (1 on, 0 off); it is saved
			// with RecordSave together with the audio manager state.
			record_json["Music"][0].AsInt = 1;
			mAudioManager.isBgOn = true;
			mAudioManager.PlayBG("Mt/music/menubg");
			RecordSave();
		}
	}
	
	public void OnDeActivateYinyue() {
		if (mAudioManager.isBgOn) {
			// Turning music off stops playback before the flag is cleared and saved.
			mAudioManager.StopBG();
			record_json["Music"][0].AsInt = 0;
			mAudioManager.isBgOn = false;
			RecordSave();
		}
	}
	
	public void OnActivateYinxiao() {
		if (!mAudioManager.isYxOn) {
			// Music[1] holds the sound-effect flag; only the audio manager flag and the record
			// change, and no sound is played or stopped here.
			record_json["Music"][1].AsInt = 1;
			mAudioManager.isYxOn = true;
			RecordSave();
		}
	}
	
	public void OnDeActivateYinxiao() {
		if (mAudioManager.isYxOn) {
			record_json["Music"][1].AsInt = 0;
			mAudioManager.isYxOn = false;
			RecordSave();
		}
	}
	
	public void OnActivateNoeffect() {
		// Music[2] is the no-effect flag, and gCardModelPNum is derived from it: flag 1 gives 0.4
		// - 0.4 = 0, and flag 0 gives 0.4.
		if (record_json["Music"][2].AsInt == 0) {
			record_json["Music"][2].AsInt = 1;
			gCardModelPNum = 0.4f - record_json["Music"][2].AsInt * 0.4f;
			RecordSave();
		}
	}
	
	public void OnDeActivateNoeffect() {
		// Only runs when the flag is 1; clearing it sets gCardModelPNum back to 0.4 before saving.
		if (record_json["Music"][2].AsInt == 1) {
			record_json["Music"][2].AsInt = 0;
			gCardModelPNum = 0.4f - record_json["Music"][2].AsInt * 0.4f;
			RecordSave();
		}
	}
	
	public void OnActivateSpeedup() {
		// Music[3] holds the speed-up flag; it is only stored and saved here, and no runtime value
		// is changed.
		if (record_json["Music"][3].AsInt == 0) {
			record_json["Music"][3].AsInt = 1;
			RecordSave();
		}
	}
	
	public void OnDeActivateSpeedup() {
		if (record_json["Music"][3].AsInt == 1) {
			record_json["Music"][3].AsInt = 0;
			RecordSave();
		}
	}
	
	#endregion

	#region 二级界面 第三方任务 办理界面


	public void OnShowUISecond_MercenaryTaskInfo(SimpleJSON.JSONNode data)
	{		
		// The mercenary task panel is filled from the payload's item node (task data) and mc_data
		// node (the caller's context, which the back button returns).
		string strFile = "Mt/2DUI/GameNGUI/Ui/ui_yb/cardui_mercenaryTaskIF";
		if (General_ShowView_UISecond(strFile))
		{
            SetUILabel(mUI_Second, "btn_back/Label", "GLOBAL_BUTTON_BACK");
            SetUILabel(mUI_Second, "btn_ok/Label", "GLOBAL_BUTTON_CONFIRM");

            SetUILabel(mUI_Second, "lb_winCondition", "GLOBAL_LABEL_WIN_CONDITION");
            SetUILabel(mUI_Second, "lb_taskIntroduce", "GLOBAL_LABEL_TASK_INTRODUCE");
			
			// titleData is modified in place below, so the area added here also reaches the OK
			// button payload.
			SimpleJSON.JSONNode titleData = data["item"];
			SimpleJSON.JSONNode mc_data = data["mc_data"];
			int areaNum = mc_data["area"].AsInt;

			// The area from mc_data is stored as a string under "area", e.g. area 3 becomes "3".
			titleData.Add("area", "" + areaNum);
			int typeIntData = -1;
			string typeStr = (string)titleData["type"];

			// The task type text maps to a template index 0 to 9 in case order; any other text
			// leaves -1.
			switch (typeStr)
			{
				case "护送":
					typeIntData = 0;
					break;
				case "救援":
					typeIntData = 1;
					break;
				case "觉醒":
					typeIntData = 2;
					break;
				case "攻城":
					typeIntData = 3;
					break;
				case "拦截":
					typeIntData = 4;
					break;
				case "错乱":
					typeIntData = 5;
					break;
				case "支援":
					typeIntData = 6;
					break;
				case "夺旗":
					typeIntData = 7;
					break;
				case "坚守":
					typeIntData = 8;
					break;
				case "速攻":
					typeIntData = 9;
					break;
				default:
					break;
			}
			// With an unknown type (-1), the description labels keep their prefab text, but the
			// buttons and the scene below are still set up.
			if (typeIntData != -1)
			{
				GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_taskInfo", true).text = (string)titleData["fdes"];
				// The win condition is a format template from mercenary_module at the type index,
				// with rounds as {0}; e.g. a template "Survive {0} rounds" with rounds 5 gives
				// "Survive 5 rounds".
				GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_winCondition", true).text = string.Format((string)gMercenaryBase_json["mercenary_module"][typeIntData]["vitcond"], titleData["rounds"].AsInt);
				GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_survive", true).text = (string)titleData["pdes1"];
				GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_attack", true).text = (string)titleData["pdes2"];
				GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "txt_tasktitle", true).text = (string)titleData["fudes"];
			}

			UnityEngine.GameObject btn_ok = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_ok");
			// Confirm sends the whole task node, including the added area, as action 200278.
			GTools.AddBtnAction(btn_ok, EBtnType.BTN_TYPE_LOCAL, 200278, titleData.ToString());
			// 返回按钮
			UnityEngine.GameObject btn_back = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "btn_back");
			// Back sends mc_data unchanged as action 200063, so the previous view can be rebuilt
			// from it.
			GTools.AddBtnAction(btn_back, EBtnType.BTN_TYPE_LOCAL, 200063, mc_data.ToString());

            //背景加载
            UnityEngine.GameObject scenePostion = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "battle_pic/Scene");
			string scenenameStr = (string)titleData["scenename"];
			// A task with no scenename falls back to the "forest" scene under IPath2GameScenes.
			if (scenenameStr == null) {
			    scenenameStr = "forest";
			}
			string pathStr = IPath2GameScenes + scenenameStr;
			UnityEngine.GameObject sceneObj = GTools.LoadResourcesGameObject(pathStr);
			// The scene is moved to the 3DBattle layer, parented under battle_pic/Scene and reset
			// to an identity local transform so it sits exactly at that anchor.
			gkUtility.SetGameObjectLayer(sceneObj, "3DBattle");
			sceneObj.transform.parent = scenePostion.transform;
			sceneObj.transform.localPosition = UnityEngine.Vector3.zero;
			sceneObj.transform.localEulerAngles = UnityEngine.Vector3.zero;
			sceneObj.transform.localScale = UnityEngine.Vector3.one;
			UnityEngine.GameObject photoObj = GTools.GetGameObjectInChildByPathSimple(mUI_Second, "battle_pic/Camera");
			UnityEngine.GameObject canearObj = GTools.GetGameObjectInChildByPathSimple(sceneObj, "camera");
			// The panel's camera object is reparented under the scene's own "camera" child with a
			// zero local offset, so it takes that camera's position and rotation; the loaded scene
			// must contain both "camera" and "formation" children.
			photoObj.transform.parent = canearObj.transform;
			photoObj.transform.localPosition = UnityEngine.Vector3.zero;
			photoObj.transform.localEulerAngles = UnityEngine.Vector3.zero;
			photoObj.transform.localScale = UnityEngine.Vector3.one;

            // last_segments holds six slots, one for each formation position; each slot is an
            // array whose first element is a hero id.
            SimpleJSON.JSONNode last_segmentsArr = titleData["last_segments"];
            UnityEngine.Transform formation = GTools.GetTransformInChildByPathSimple(sceneObj, "formation", false);
            int[] formationArrPosKey = new int[] { 1, 2, 3, 4, 5, 6 };
			// Slot i maps to the child pos_(i+1), so slot 0 fills pos_1 and slot 5 fills pos_6.
			for (int i = 0; i < 6; i++) {
				UnityEngine.Transform formationPosObj = formation.transform.FindChild("pos_" + formationArrPosKey[i]);
				int heroID;
				// An empty slot is marked -1 and nothing is placed there; otherwise only the first
				// id in the slot is used.
				if (last_segmentsArr[i].Count == 0) {
					heroID = -1;
				} else {
					heroID = last_segmentsArr[i][0].AsInt;
				}

                if (heroID != -1)
                {
	                SimpleJSON.JSONNode heroInfo = hero_json["heros"][heroID];
	                // The hero model path is IPath3D_CardModel plus the hero's "model" field; the
	                // model gets the battle layer and an identity local transform under its
	                // position marker.
	                UnityEngine.GameObject heroObj = GTools.LoadResourcesGameObject(IPath3D_CardModel + (string)heroInfo["model"]);
	                gkUtility.SetGameObjectLayer(heroObj, "3DBattle");
	                heroObj.transform.parent = formationPosObj;
	                heroObj.transform.localPosition = UnityEngine.Vector3.zero;
	                heroObj.transform.localEulerAngles = new UnityEngine.Vector3(0, 0, 0);
	                heroObj.transform.localScale = UnityEngine.Vector3.one;
                }
			}
		}
	}
	#endregion
    //end function
}
