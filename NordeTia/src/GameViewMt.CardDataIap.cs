/*
 * Holds part of the game view: two small data holders, a guide-step lookup, and coroutines that
 * stage card, skill and level-up effects. It also shows a PvP rank swap, tracks in-app purchase
 * serials, and defines CardData over a JSON array. Purchases flow from
 * Response_Diamond_IAPBuy_CheckSerial into the mGoodsSerialNumbers dictionary, then to a per-user
 * file via SaveGoodsSerialNumbers, then to the polling loop started by StarGoodsSerialTimer. The
 * server's success reply removes a serial from both the dictionary and the file. Level-up display
 * runs coUpgradeHeroPro, then coUpgradeHeroExpProAnimation, then DestryLevelUpIdle, which
 * re-enables UI colliders and advances the game state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
public partial class GameViewMt : MonoBehaviour
{

    /// <summary>
    /// Pairs a card id with a vboss value; it only stores the two constructor arguments.
    /// </summary>
    public class CBattleHeroData
    {
        public int cardid;
        public int vboss;

        public CBattleHeroData(int acardid, int avboss)
        {
            cardid = acardid;
            vboss = avboss;
        }
    }

    /// <summary>
    /// Built from one JSON node, reading "times" as an int and "content" as a string; NUM and INFO
    /// read and write the same public fields, so either access path sees the same value.
    /// </summary>
    public class RollInfo
    {
        public int num;
        public string info;

        public RollInfo(JSONNode data)
        {
            NUM = data["times"].AsInt;
            INFO = (string)data["content"];
        }

        public int NUM
        {
            get { return num; }
            set { num = value; }
        }

        public string INFO
        {
            get { return info; }
            set { info = value; }
        }
    }
    /// <summary>
    /// 引导模块
    /// </summary>

    public GuideInfo GetGuideInfo(int aGuideSection, int aGuideStep)
    {
        // Two-step lookup: guide_base, keyed by the section number as a string, names a data
        // table, and the step number as a string selects the entry in that table; for example
        // section 1, step 58 reads guide_base["1"]["data_name"] and then that table's "58" entry.
        string mDataName = (string)guide_json["guide_base"][aGuideSection + ""]["data_name"];
        JSONNode json = guide_json[mDataName][aGuideStep + ""];

        GuideInfo info = new GuideInfo(json);

        return info;
    }

    /// <summary>
    /// Hides the hero item's card child, shows a click effect built from the card name, and
    /// prepares a hidden "DiZuo" pedestal. After 0.8 seconds it shows the pedestal and destroys the
    /// effect. If the coroutine is stopped before the wait ends, the effect stays and the pedestal
    /// stays hidden.
    /// </summary>
    IEnumerator ChangeDiZuo(GameObject gobj, string mLayer = "3DItem")
    {
        GameObject gobjHeroItem = GTools.GetGameObjectInChildByPathSimple(gobj, "heroitem");
        GameObject gobjHeromodel = GTools.GetGameObjectInChildByPathSimple(gobjHeroItem, "model");
        // The collider on gobj is disabled while the objects are swapped and re-enabled only
        // inside the gobjHeroItem block below, before the 0.8 second wait.
        BoxCollider bx = gobj.GetComponent<BoxCollider>();
        if (bx != null){
            bx.enabled = false;
        }

        var dc = gobjHeroItem.GetComponent<DataCache>();
        var hc = new NordeTia.HeroCard();
        // The DataCache on the hero item must hold a NordeTia.HeroCard; any other type makes this
        // cast throw.
        hc = (NordeTia.HeroCard)dc.data;
        var nstar = hc.nstar;
        var isHeroAdd = hc.isHeroAdd;
        var pro = hc.pro;
        var cardname = hc.cardname;  
        
        // The child named exactly like cardname must exist under the hero item, since FindChild's
        // result is dereferenced directly.
        gobjHeroItem.transform.FindChild(cardname).gameObject.SetActive(false);
        // The effect prefab path is the card name with "_click_1" appended, so each card needs its
        // own prefab under that folder.
        var go = GTools.LoadResourcesGameObject("Mt/2DUI/CardHero/new/" + cardname + "_click_1");
        go.name = "EffToDiZuo";
        string strCardJobMaterialName = string.Empty;
        GameObject gobjCradJobIcon = go.transform.FindChild("card_purple_1").FindChild("zhiye").gameObject;
        
        // The effect's own "pedestal" child is hidden here, so the only pedestal that appears is
        // the separately loaded DiZuo.
        var t = go.transform.FindChild("pedestal").gameObject;
        t.SetActive(false);
        // pro values 0 to 8 map to job material names; any other value leaves the name empty when
        // it is passed to SetGameObjMaterial.
        if (pro == 0){
            strCardJobMaterialName = "job_qs";
        }else if (pro == 1){
            strCardJobMaterialName = "job_zs";
        }else if (pro == 2){
            strCardJobMaterialName = "job_sm";
        }else if (pro == 3){
            strCardJobMaterialName = "job_lr";
        }else if (pro == 4){
            strCardJobMaterialName = "job_dz";
        }else if (pro == 5){
            strCardJobMaterialName = "job_xd";
        }else if (pro == 6){
            strCardJobMaterialName = "job_fs";
        }else if (pro == 7){
            strCardJobMaterialName = "job_ss";
        }else if (pro == 8){
            strCardJobMaterialName = "job_ms";
        }
        GTools.SetGameObjMaterial(gobjCradJobIcon, strCardJobMaterialName);

        go.transform.parent = gobjHeroItem.transform;
        go.transform.localPosition = gobjHeromodel.transform.localPosition;
        // Scale 250 and the model's local position are also applied to the pedestal below, so the
        // effect and the pedestal occupy the same spot.
        go.transform.localScale = new Vector3(250, 250, 250);

        // Moves the effect and all its children onto mLayer, which defaults to "3DItem"; the
        // pedestal gets the same call.
        GTools.ChangeLayersRecursively(go, mLayer);

        GameObject gobjDiZuo = null;
        if (gobjHeroItem != null){

            string strJobMaterialName = string.Empty;
            // Repeats the pro-to-material mapping for the pedestal's job icon; editing only one of
            // the two tables would give the effect and the pedestal different icons.
            if (pro == 0){
                strJobMaterialName = "job_qs";
            }else if (pro == 1){
                strJobMaterialName = "job_zs";
            }else if (pro == 2){
                strJobMaterialName = "job_sm";
            }else if (pro == 3){
                strJobMaterialName = "job_lr";
            }else if (pro == 4){
                strJobMaterialName = "job_dz";
            }else if (pro == 5){
                strJobMaterialName = "job_xd";
            }else if (pro == 6){
                strJobMaterialName = "job_fs";
            }else if (pro == 7){
                strJobMaterialName = "job_ss";
            }else if (pro == 8){
                strJobMaterialName = "job_ms";
            }


            // A null result skips all pedestal setup, and the effect is still destroyed after the
            // wait.
            gobjDiZuo = GTools.LoadResourcesGameObject("Mt/2DUI/CardHero/new/" + cardname + "_dizuo", gobjHeroItem);
            if (gobjDiZuo != null){
                gobjDiZuo.name = "DiZuo";
                gobjDiZuo.SetActive(false);
                GameObject gobjJobIcon = gobjDiZuo.transform.FindChild("zhiye").gameObject;
                GTools.SetGameObjMaterial(gobjJobIcon, strJobMaterialName);

                gobjDiZuo.transform.localScale = new Vector3(250, 250, 250);
                gobjDiZuo.transform.localPosition = gobjHeromodel.transform.localPosition;
                GTools.ChangeLayersRecursively(gobjDiZuo, mLayer);
            }
            if (bx != null){
                bx.enabled = true;
            }           
        }

        // The pedestal only appears after this wait, which is why it was deactivated when created.
        yield return new WaitForSeconds(0.8f);
        if (gobjDiZuo != null){
            gobjDiZuo.SetActive(true);
        }
        Destroy(go);
    }
    /// <summary>
    /// Clears isFirstStudy and adds the skill effect under the second panel's "skillscence(Clone)"
    /// child. After 5 seconds it destroys the effect and re-enables the main and second UI
    /// colliders. Unlike TeamerSkillStudy, it does not check that the skill scene child exists.
    /// </summary>
    IEnumerator TeamerSkill()
    {
		isFirstStudy = false;
        GameObject gobjEffectSkill = GTools.AddNGUIChild(_UIPanel_Second.transform.FindChild("skillscence(Clone)").gameObject, "Mt/Effect/new/effect_skill");
        
        yield return new WaitForSeconds(5f);
        Destroy(gobjEffectSkill);
        //技能释放完后打开弹出选择框的碰撞
        gkUtility.ActiveBoxCollider(mUI_Main, true);
        //设置可以返回弹出框
        gkUtility.ActiveBoxCollider(mUI_Second, true);
    }
   
    /// <summary>
    /// Timeline of 2 seconds, then the light effect, then 0.5 seconds, then the card model's attack
    /// through coNGUIPlayNs, then 1 second before the light is destroyed, 3.5 seconds in all; the
    /// light is only created when the skill scene child is found.
    /// </summary>
    IEnumerator TeamerSkillStudy()
    {
        yield return new WaitForSeconds(2f);
        Transform skillscence = _UIPanel_Second.transform.FindChild("skillscence(Clone)");
        GameObject gobjEffectSkill = null;
        if (skillscence != null) { 
            gobjEffectSkill = GTools.AddNGUIChild(skillscence.gameObject, "Mt/Effect/new/effect_skill_light");
        }
        
        
        yield return new WaitForSeconds(0.5f);
        if (gcardmodel != null){
            
            StartCoroutine(coNGUIPlayNs(gcardmodel.transform, "attack"));
        }
        yield return new WaitForSeconds(1f);
        GameObject.Destroy(gobjEffectSkill);
        
    }

    #region 卡牌升级页面 专门添加的代码


    /// <summary>
    /// Animates a level-up as one full bar pass per gained level, then a final pass to the new
    /// card's exp ratio, then the hero's attack and idle clips. For example, old level 3 and new
    /// level 5 give two full passes, with the label showing 4 and then 5. The last pass is the one
    /// that hands off to DestryLevelUpIdle.
    /// </summary>
    IEnumerator coUpgradeHeroPro()
    {
        // Clone re-parses the JSON text, so cardold keeps the old values even if mCardList[0]'s
        // node is changed later.
        CardData cardold = mCardList[0].Clone();
        // The new card is read from v2_cardlist_json using eat_json[0] as a string key; CardData
        // keeps the node reference, so cardnew wraps that stored entry itself.
        CardData cardnew = new CardData(v2_cardlist_json[""+eat_json[0].AsInt]);

		isGradeLevelHint = false;


        int oldlevel = cardold.cardlevel;
        int newlevel = cardnew.cardlevel;
        int oldlevel_curr = oldlevel;
        // If the new level is not above the old one, the loop is skipped; a negative count also
        // skips the block below, so no final bar or attack animation plays.
        int count = newlevel - oldlevel;
        TweenScale ts = GTools.GetComponentInChildByPath<TweenScale>(mUI_Second, "probar/txt_level_tip", true);
        while (count > 0)
        {
            // Passing 1 and 1 selects the full-bar mode of coUpgradeHeroExpProAnimation, and
            // yielding on StartCoroutine waits for each pass to finish before the level label
            // changes.
            yield return StartCoroutine(coUpgradeHeroExpProAnimation(0.2f, 1, 1, ts));
            mAudioManager.Play("Mt/music/sound_cardlvup", false);
            count--;
            oldlevel_curr++;
            UILabel txt_level_tip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second, "probar/txt_level_tip", true);
            txt_level_tip.text = "" + oldlevel_curr;
        }


        if (count == 0)
        {
            yield return StartCoroutine(coUpgradeHeroExpProAnimation(0.2f, cardnew.cardexp, cardnew.cardlevelexp, ts));
            mAudioManager.Play("Mt/music/sound_pose", false);

            var hero_ain = GetAnimationByModel(gcardmodel);
            if (hero_ain != null){
                // A null "attack" clip selects the three-part chain; each part waits until the
                // Animation stops playing before the next one starts.
                var clipname = hero_ain.GetClip("attack");
                string clipName = "attack";
                var anispeed = 1f;

                // 为了不影响其他英雄动画,特别增加针对主角三连击的处理
                if (clipname == null){
                    if (hero_ain != null)
                    {
                        hero_ain["attack_1"].speed = anispeed;
                        hero_ain.Play("attack_1");
                    }
                    while (hero_ain != null && hero_ain.isPlaying){
                        yield return 0;
                    }

                    if (hero_ain != null)
                    {
                        hero_ain["attack_2"].speed = anispeed;
                        hero_ain.Play("attack_2");
                    }
                    while (hero_ain != null && hero_ain.isPlaying){
                        yield return 0;
                    }

                    if (hero_ain != null)
                    {
                        hero_ain["attack_3"].speed = anispeed;
                        hero_ain.Play("attack_3");
                    }                   
                }else {
                    hero_ain[clipName].speed = anispeed;
                    hero_ain.Play(clipName);
                }

                // Waits for whichever attack clip is last before switching the model back to idle.
                while (hero_ain != null && hero_ain.isPlaying){
                    yield return 0;
                }

                if (hero_ain != null)
                {
                    hero_ain["idle"].speed = anispeed;
                    hero_ain.Play("idle");
                }               
            }
            else{
                Debug.Log(" ---not find Animation component---");
            }

        }




        yield return 0;
    }

    /// <summary>
    /// Has two modes. With curr_exp 1 and max_exp 1, the TweenScale is enabled and the slider fills
    /// from 0 to 1 over dur_time. With other values, the first loop breaks on its first iteration,
    /// and the second loop raises the slider to curr_exp/max_exp before starting DestryLevelUpIdle.
    /// If ts is null, nothing happens and DestryLevelUpIdle is not started from here.
    /// </summary>
    IEnumerator coUpgradeHeroExpProAnimation(float dur_time, int curr_exp, int max_exp, TweenScale ts)
    {
        if (ts != null)
        {

            UISlider uiSlider = GTools.GetComponentInChildByPath<UISlider>(mUI_Second, "probar", true);
            float stime = 0;
            while (stime < dur_time)
            {
                stime += Time.deltaTime;

                //当前当前等级和最大等级相等的时候，进度条
                if (curr_exp == 1 && max_exp == 1)
                {
                    ts.enabled = true;

                    // percent is a shared field; a nonzero value is used once as the starting time
                    // and then cleared, so it jumps the bar forward a single time.
                    if (percent != 0)
                    {
                        stime = percent;
                        percent = 0;
                    }
                    uiSlider.value = stime / dur_time;
                }
                else
                {
                    break;
                }
                yield return 0;
            }

            //关闭进度条TweenScale
            if (ts.enabled)
            {
                ts.enabled = false;
            }

            stime = 0;


            //当前当前等级和最大等级相等
            if (max_exp == 0)
            {
                // With max_exp 0 the bar is shown full at once.
                uiSlider.value = 1;
                StartCoroutine(DestryLevelUpIdle());
            }



            //如果相等，则进度条的当前要显示 进度条的最大值
            while (stime < (float)curr_exp / (float)max_exp && !(curr_exp == 1 && max_exp == 1))
            {

                if (percent != 0)
                {
                    stime = percent;
                    percent = 0;
                }

                stime += Time.deltaTime;
                // The slider takes stime directly, so this phase advances one full bar per second
                // regardless of dur_time.
                uiSlider.value = stime;
                yield return 0;
            }

            //当前当前等级和最大等级相等
            if (curr_exp == 0 && max_exp == 0)
            {
                uiSlider.value = 1f;
                StartCoroutine(DestryLevelUpIdle());
            }
            else if(stime >= (float)curr_exp / (float)max_exp && !(curr_exp == 1 && max_exp == 1))
            {
                // Snaps to the exact ratio because stime overshoots by the last frame's deltaTime.
                uiSlider.value = (float)curr_exp / (float)max_exp;
                StartCoroutine(DestryLevelUpIdle());

            }

            yield return 0;
        }

    }

    /// <summary>
    /// Stops three particle emitters, waits 1 second, then destroys the level-up effect and clears
    /// its field. It then re-enables the main and second UI colliders and adds the UpgradeHero
    /// state. When gobjLevelUpIdle is already null, the colliders and state change happen at once,
    /// with no wait.
    /// </summary>
    IEnumerator DestryLevelUpIdle()
    {
        if (gobjLevelUpIdle != null)
        {

            // Setting emit to false stops new particles while the existing ones keep going, and
            // the 1 second wait lets them fade before the object is destroyed.
            gobjLevelUpIdle.transform.FindChild("levelup").FindChild("levelup").FindChild("star_3").GetComponent<ParticleEmitter>().emit = false;

            gobjLevelUpIdle.transform.FindChild("levelup").FindChild("levelup").FindChild("star").FindChild("star_1").GetComponent<ParticleEmitter>().emit = false;

            gobjLevelUpIdle.transform.FindChild("levelup").FindChild("levelup").FindChild("star").FindChild("star_2").GetComponent<ParticleEmitter>().emit = false;
            yield return new WaitForSeconds(1f);
            Destroy(gobjLevelUpIdle);
            // Clearing the field makes later calls skip the teardown and go straight to
            // re-enabling input.
            gobjLevelUpIdle = null;
        }

        //打开碰撞
        gkUtility.ActiveBoxCollider(mUI_Main, true);
        gkUtility.ActiveBoxCollider(mUI_Second, true);

        AddGameState(NordeTia.GameViewState.EGameViewStateUpgradeHero);
        // Only guide section 1, step 58 is marked ready to advance after a level-up.
        if (gIsInGuide && gGuideSection == 1 && gGuideStep == 58)
        {
            var info = GetGuideInfo(gGuideSection, gGuideStep);
            info.is_readytonext = 1;
        }
    }

    IEnumerator SetLevelUpIdle()
    {
        // Stores the effect in the field that DestryLevelUpIdle later tears down.
        gobjLevelUpIdle = GTools.LoadResourcesGameObject("Mt/Effect/new/levelup_idle", gobjUpgradeBg);

        yield return 0;
    }

    /// <summary>
    /// 设置英雄升级的技能图片变化
    /// 说明 gobj 继承ＩＧＡＭＥＦＯＲＭ接口
    /// </summary>
    /// <param name="gobj"></param>
    /// <returns></returns>
    IEnumerator SetUpgradeSkill(GameObject gobj)
    {
        // The skill level-up effect is parented to gobj and destroyed after 1.5 seconds.
        GameObject gobjLeveUpSkill = GTools.LoadResourcesGameObject("Mt/Effect/new/leveup_skill", gobj);
        yield return new WaitForSeconds(1.5f);
        Destroy(gobjLeveUpSkill);
    }

    /// <summary>
    /// Clears isFirstStudynew, then shows the reset light under gobj at unit scale for 1 second.
    /// </summary>
    IEnumerator SetSkillReset(GameObject gobj)
    {
        isFirstStudynew = false;
        GameObject gobjEffectSkillLight = GTools.LoadResourcesGameObject("Mt/Effect/new/effect_light_reset", gobj);
        gobjEffectSkillLight.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(1);
        Destroy(gobjEffectSkillLight);
    }



    #endregion

    /// <summary>
    /// Shows a floating tip on the dialog panel; a null txt shows nothing.
    /// </summary>
    private void GeneralFloatText(string txt)
    {
        if (txt != null)
        {
            GameObject go = GTools.AddNGUIChild(_UIPanel_Dialog, "Mt/2DUI/GameNGUI/Dlg/cardui_buttontip");
            UISprite sprBg = GTools.GetComponentInChildByPath<UISprite>(go, "bg", true);
            if (go != null)
            {
                UIFloatTxt uf = go.GetComponent<UIFloatTxt>();
                UILabel lbltxt = GTools.GetComponentInChildByPath<UILabel>(go, "tip", true);
                TweenPosition ts = go.GetComponent<TweenPosition>();

                lbltxt.text = "" + txt;
                // The background width is 26 per UTF-16 character, so a 5-character text gives a
                // width of 130.
                sprBg.width = txt.Length * 26;
                ts.Play();
                // NGUI calls UIFloatTxt.OnFinish by name when the position tween ends.
                ts.onFinished.Add(new EventDelegate(uf, "OnFinish"));
            }
        }
    }

    /// <summary>
    /// After 1 second, a guide session moves to the home page and marks the current guide step
    /// ready; otherwise the reward state is added.
    /// </summary>
    IEnumerator DelayGameview()
    {
        yield return new WaitForSeconds(1f);
		if (gIsInGuide)
		{
			AddGameState(NordeTia.GameViewState.EGameViewStateHomePage);
			var info = GetGuideInfo(gGuideSection, gGuideStep);
			info.is_readytonext = 1;
		}
		else{
			 AddGameState(NordeTia.GameViewState.EGameViewStateReward);
		}

    }
	/// <summary>
	/// Fills both panels with names and ranks, then turns on icons: rank 1 gets the crown, ranks
	/// above 3 get green, and the rest get red. When the user's rank number is larger than the
	/// enemy's, the animation plays and, after 1.2 seconds, the two panels swap rank numbers and
	/// icons. Otherwise the panels are placed with the user above the enemy.
	/// </summary>
	IEnumerator PvpRollInfo(GameObject gobj)
	{
		GameObject gobjEnemy = GTools.GetGameObjectInChildByPathSimple(gobj, "animation/enemy");
		GameObject gobjMe = GTools.GetGameObjectInChildByPathSimple(gobj, "animation/me");
		UILabel txt_enemyname = GTools.GetComponentInChildByPath<UILabel>(gobjEnemy, "name", true);
		UILabel txt_enemyrank = GTools.GetComponentInChildByPath<UILabel>(gobjEnemy, "rank", true);
		UILabel txt_username = GTools.GetComponentInChildByPath<UILabel>(gobjMe, "name", true);
		UILabel txt_userrank = GTools.GetComponentInChildByPath<UILabel>(gobjMe, "rank", true);
		txt_enemyrank.text = "" + json_enemy["rank"].AsInt;
		txt_enemyname.text = "" + (string)json_enemy["name"];
		txt_username.text = "" + (string)json_me["user_name"];
		txt_userrank.text = "" + json_me["user_rank"].AsInt;
		GameObject gobjIconEnemyGreen = GTools.GetGameObjectInChildByPathSimple(gobjEnemy, "icon/icon_green");
		GameObject gobjIconEnemyRed = GTools.GetGameObjectInChildByPathSimple(gobjEnemy, "icon/icon_red");
		GameObject gobjIconEnemyHuangGuan = GTools.GetGameObjectInChildByPathSimple(gobjEnemy, "icon/icon_huangguan");
		GameObject gobjIconMeGreen = GTools.GetGameObjectInChildByPathSimple(gobjMe, "icon/icon_green");
		GameObject gobjIconMeRed = GTools.GetGameObjectInChildByPathSimple(gobjMe, "icon/icon_red");
		GameObject gobjIconMeHuangGuan = GTools.GetGameObjectInChildByPathSimple(gobjMe, "icon/icon_huangguan");
		if (json_me["user_rank"].AsInt == 1)
		{
			gobjIconMeHuangGuan.SetActive(true);
		}
		if (json_me["user_rank"].AsInt > 3)
		{
			gobjIconMeGreen.SetActive(true);
		}
		else
		{
			gobjIconMeRed.SetActive(true);
		}
		if (json_enemy["rank"].AsInt == 1)
		{
			gobjIconEnemyHuangGuan.SetActive(true);
		}
		if (json_enemy["rank"].AsInt > 3)
		{
			gobjIconEnemyGreen.SetActive(true);
		}
		else
		{
			gobjIconEnemyRed.SetActive(true);
		}
		// Example: user rank 5 and enemy rank 2 show user green and enemy red, then after the swap
		// the user panel shows 2 in red and the enemy panel shows 5 in green.
		if (json_me["user_rank"].AsInt > json_enemy["rank"].AsInt)
		{
			
			Animation animation = GTools.GetComponentInChildByPath<Animation>(gobj, "animation", true);
			animation.Play();
		}
		else
		{
			gobjMe.transform.localPosition = new Vector3(0, 27.4f, 0);
			gobjEnemy.transform.localPosition = new Vector3(0, -37.4f, 0);
		}
		yield return new WaitForSeconds(1.2f);
		if (json_me["user_rank"].AsInt > json_enemy["rank"].AsInt)
		{
			txt_enemyrank.text = "" + json_me["user_rank"].AsInt;
			txt_userrank.text = "" + json_enemy["rank"].AsInt;
			// All six icons are cleared before the swap so that only the icons for the exchanged
			// ranks stay on.
			gobjIconMeHuangGuan.SetActive(false);
			gobjIconMeGreen.SetActive(false);
			gobjIconMeRed.SetActive(false);
			gobjIconEnemyGreen.SetActive(false);
			gobjIconEnemyHuangGuan.SetActive(false);
			gobjIconEnemyRed.SetActive(false);
			if (json_me["user_rank"].AsInt == 1)
			{
				gobjIconEnemyHuangGuan.SetActive(true);
			}
			if (json_me["user_rank"].AsInt > 3)
			{
				gobjIconEnemyGreen.SetActive(true);
			}
			else
			{
				gobjIconEnemyRed.SetActive(true);
			}
			if (json_enemy["rank"].AsInt == 1)
			{
				gobjIconMeHuangGuan.SetActive(true);
			}
			if (json_enemy["rank"].AsInt > 3)
			{
				gobjIconMeGreen.SetActive(true);
			}
			else
			{
				gobjIconMeRed.SetActive(true);
			}
		}
	}

    /// <summary>
    /// 发送请求是否可以进入商城购买钻石
    /// </summary>
    /// <param name="data"></param>
    public void Response_Diamond_IAPBuy_CheckSerial(JSONNode data)
    {
        // iap_state 1 records a pending order; 0 and any other value only run the reset at the
        // end.
        int mIapState = data["iap_state"].AsInt;
        if (mIapState == 0)
        {
            //提示不能进入游戏
        }
        else if (mIapState == 1)
        {

            string check_data = (string)data["iap_data"];
            //装载数据
            PayOrder order = new PayOrder();
            //最后一次保存的商品ID
            order.serial = mGoodsSerialNumber;
            order.check_data = check_data;
            order.check_state = 0;

            // A serial already present keeps its first order, and the new check_data is not
            // stored.
            if (!mGoodsSerialNumbers.ContainsKey(order.serial))
            {
                mGoodsSerialNumbers.Add(order.serial, order);
            }

            SaveGoodsSerialNumbers();

            // Saving first means the polling timer, which re-reads the file, sees this order.
            StarGoodsSerialTimer();
        }
        //购买完成之后如果不在成功返回票据服务器品序列，重新进服务器查看是否成功
        mGoodsSerialNumber = null;
        gameViewState = NordeTia.GameViewState.EGameViewStateChongZhi;
    }

    /// <summary>
    /// 保存商品的流水，由于断线重连的问题，需要保存。
    /// </summary>
    private void SaveGoodsSerialNumbers()
    {
        // The file is per user under persistentDataPath. Entries already in the file are merged
        // into the dictionary first, and dictionary entries win on duplicates. Then the whole file
        // is rewritten from the dictionary.
        string url = Application.persistentDataPath + "/key_goods_serial_" + userID;
        if (System.IO.File.Exists(url))
        {
            string str = ZoFileTools.ReadStringFromFile(url, false);
            JSONNode json = SimpleJSON.JSON.Parse(str);

            for (int i = 0; i < json.Count; i++)
            {
                PayOrder order = PayOrder.JsonToObject(json[i]);

                if (!mGoodsSerialNumbers.ContainsKey(order.serial))
                {
                    mGoodsSerialNumbers.Add(order.serial, order);
                }
            }
        }


        // Only serial and check_data are written for each order; check_state is not saved.
        JSONNode goodsSerialJson = new JSONArray();

        int index = 0;
        foreach (KeyValuePair<string, PayOrder> kvp in mGoodsSerialNumbers)
        {
            // Indices run from 0 to count minus 1 in dictionary enumeration order, one array
            // element per order.
            goodsSerialJson[index]["serial"] = kvp.Value.serial;
			goodsSerialJson[index]["check_data"] = kvp.Value.check_data;
            index++;
        }
        ZoFileTools.WriteStringToFile(url, goodsSerialJson.ToString(), false);

    }

    public void Response_IAPBuy_CheckSerial_Server(JSONNode data)
    {
        string serial = (string)data["serial"];
        int mStatus = data["status"].AsInt;
        // Only status 1 settles an order; 0, 3 and other values leave the serial pending in both
        // the dictionary and the file.
        switch (mStatus)
        {
            case 0:
                //错误
                break;
            case 1:
                //成功,进入游戏并更新
                if (mGoodsSerialNumbers.ContainsKey(serial))
                {
                    mGoodsSerialNumbers.Remove(serial);
                }

                RemoveGoodsSerialNumbers(serial);

                // Animates the diamond count from the locally saved value to the server's
                // curr_diamond.
                StartCoroutine(coAnimateDiamond(save_json["user"]["diamond"].AsInt, data["curr_diamond"].AsInt));
                break;
            case 3:
                //已经结算
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 移除流水池里的某单流水
    /// </summary>
    /// <param name="serial"></param>
    private void RemoveGoodsSerialNumbers(string serial)
    {
        //删除之前先读取以前存在的值
        string url = Application.persistentDataPath + "/key_goods_serial_" + userID;
        // A missing file means nothing is read or written.
        if (System.IO.File.Exists(url))
        {
            string str = ZoFileTools.ReadStringFromFile(url, false);
            JSONNode json = SimpleJSON.JSON.Parse(str);

            for (int i = 0; i < json.Count; i++)
            {
                PayOrder order = PayOrder.JsonToObject(json[i]);

                if (order.serial == serial)
                {
                    json.Remove(i);
                }
            }
            // The file is rewritten with whatever entries remain after the matching indices are
            // removed.
            ZoFileTools.WriteStringToFile(url, json.ToString(), false);

        }
    }

    /// <summary>
    /// Clears the polling flag, merges the saved file into the dictionary, then sets the flag again
    /// and starts a new polling coroutine.
    /// </summary>
    public void StarGoodsSerialTimer()
    {
        //检测之前是否启动过
        CloseTimer_GoodsSerial();

        //删除之前先读取以前存在的值
        string url = Application.persistentDataPath + "/key_goods_serial_" + userID;
        if (System.IO.File.Exists(url))
        {
            string str = ZoFileTools.ReadStringFromFile(url, false);
            JSONNode json = SimpleJSON.JSON.Parse(str);

            for (int i = 0; i < json.Count; i++)
            {
                PayOrder order = PayOrder.JsonToObject(json[i]);

                if (!mGoodsSerialNumbers.ContainsKey(order.serial))
                {
                    mGoodsSerialNumbers.Add(order.serial, order);
                }
            }
        }

        mTimedEventGoodsSerial = true;
        StartCoroutine(coTimedEventGoodsSerial());
    }

    /// <summary>
    /// Runs while the static flag is set: with pending orders it looks only at the first entry and
    /// then waits 10 seconds; with none it clears the flag, so the loop ends after the next yield.
    /// </summary>
    IEnumerator coTimedEventGoodsSerial()
    {
        while (mTimedEventGoodsSerial)
        {
            int count = mGoodsSerialNumbers.Count;
            if (count > 0)
            {
                foreach (KeyValuePair<string, PayOrder> kvp in mGoodsSerialNumbers)
                {
                    var payOrder = kvp.Value;

                    if (payOrder.check_state == 0)
                    {
                    }
					break;
                }
                yield return new WaitForSeconds(10);
            }
            else
            {
                CloseTimer_GoodsSerial();
            }
            yield return 0;
        }
    }


    /// <summary>
    /// 隔0.4s后才打开宝箱的功能
    /// </summary>
    /// <returns></returns>
    IEnumerator coDown_UI_Menu_BTN_Delay()
    {
        // The flag stays false for 0.4 seconds, so code that checks it ignores menu presses during
        // that time.
        isDown_UI_Menu_BTN = false;

        yield return new WaitForSeconds(0.4f);

        isDown_UI_Menu_BTN = true;
    }

    /// <summary>
    /// 移除定时器流水
    /// </summary>

    public static void CloseTimer_GoodsSerial()
    {
        // Static, so it stops the polling loop started from any instance at that loop's next
        // check.
        mTimedEventGoodsSerial = false;
    }

    public partial class CardData{
        /// <summary>
        /// Wraps a JSON array by position: 0 id, 1 level, 2 exp, 3 sublevel, 4 skill level, 5 team
        /// skill, 6 protected. Setters write into the wrapped node. Derived values come from
        /// hero_json["heros"][cardid].
        /// </summary>
        private JSONNode _cardjson;
        public CardData(JSONNode ajson)
        {
            _cardjson = ajson;
        }
        public CardData Clone()
        {
            var json = JSON.Parse(_cardjson.ToString());
            var cdata = new CardData(json);
            return cdata;
        }
        private static int gMaxLevelExp = 2;
        public int cardid
        {
            set
            {
                _cardjson[0].AsInt = value;
            }
            get
            {
                return _cardjson[0].AsInt;
            }
        }
        public int cardlevel
        {
            set
            {
                _cardjson[1].AsInt = value;
            }
            get
            {
                return _cardjson[1].AsInt;
            }
        }
        public int cardexp
        {
            set
            {
                _cardjson[2].AsInt = value;
            }
            get
            {
                return _cardjson[2].AsInt;
            }
        }
        public int cardsublevel
        {
            set
            {
                _cardjson[3].AsInt = value;
            }
            get
            {
                return _cardjson[3].AsInt;
            }
        }
        public bool isSubMax
        {
            get
            {
                // True only at sublevel 3, and only for card ids up to 92 or for 4-star and 5-star
                // heroes.
                if(cardid<=92 && cardsublevel == 3)
                {
                    return true;
                }
                if (nstar == 4 && cardsublevel == 3)
                {
                    return true;
                }
                if (nstar == 5 && cardsublevel == 3)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The action depends on quality[2]. With -1, a 4-star card at sublevel 3 resets to
        /// sublevel 0 and becomes the id in quality[3][2], and any other card gains one sublevel.
        /// With -2, the card always gains a sublevel. A positive value becomes the new id with the
        /// sublevel unchanged. 0 and other negatives do nothing.
        /// </summary>
        public void RovoluteCard()
        {
             if (cardrovoluterid == -1) // 普通副本
            {
                if(nstar == 4 && cardsublevel == 3)
                {
                    cardsublevel = 0;
					// The right side is read with the old cardid, so the new id comes from the
					// current hero's quality table.
					cardid = hero_json["heros"][cardid]["quality"][3][2].AsInt;
                }
                else
				{
                    cardsublevel += 1;
                }
            }
            else if (cardrovoluterid == -2)//精英副本 
            {
                cardsublevel += 1;
            }
            else if (cardrovoluterid > 0)//上级卡反 
            {
                cardid = cardrovoluterid;
            }
        }
        public string cardname
        {
            get
            {
				// Appends the sublevel digit when nonzero, so heroname with sublevel 2 becomes
				// heroname plus "2".
				return (string)hero_json["heros"][cardid]["heroname"] + cardsubstr;
            }
        }
        public int nstar
        {
            get
            {
				return hero_json["heros"][cardid]["heroattr"][1].AsInt;
            }
        }
        public int attack
        {
            get
            {
				// Base attack plus growth per level above 1. For example, base 100, growth 5 and
				// level 11 give 150; a sublevel percent of 120 then gives 180 with integer
				// truncation.
				int result = hero_json["heros"][cardid]["heroattr"][4].AsInt + (cardlevel - 1) * hero_json["heros"][cardid]["quality"][1].AsInt;
                if (cardsublevel > 0)
                {
                    int mper = 0;
                    if (nstar == 4)
                    {
                        // 4-star cards use suba4 and every other star count uses suba5, indexed by
                        // sublevel.
                        mper = suba4[cardsublevel];
                    }
                    else
                    {
                        mper = suba5[cardsublevel];
                    }
                    result = result * mper / 100;
                }
                return result;
            }
        }

        public int blood
        {
            get
            {
				// Same formula as attack, but with heroattr[3] as the base and quality[0] as the
				// growth per level.
				int result = hero_json["heros"][cardid]["heroattr"][3].AsInt + (cardlevel - 1) * hero_json["heros"][cardid]["quality"][0].AsInt;
                if (cardsublevel > 0)
                {
                    int mper = 0;
                    if (nstar == 4)
                    {
                        mper = suba4[cardsublevel];
                    }
                    else
                    {
                        mper = suba5[cardsublevel];
                    }
                    result = result * mper / 100;
                }
                return result;
            }
        }
        public int cardskilllevel
        {
            set
            {
                _cardjson[4].AsInt = value;
            }
            get
            {
                return _cardjson[4].AsInt;
            }
        }
        public string cardskillname
        {
            get
            {
				// Looks up the hero's second skill id in mSkills and returns that entry's first
				// element.
				return (string)mSkills[hero_json["heros"][cardid]["skills"][1].AsInt][0];
            }
        }
        public int cardskill
        {
            get
            {
                
				return hero_json["heros"][cardid]["skills"][1].AsInt;
            }
        }
        public int cardteamskill
        {
            set
            {
                _cardjson[5].AsInt = value;
            }
            get
            {
                return _cardjson[5].AsInt;
            }
        }
        public int cardprotected
        {
            set
            {
                _cardjson[6].AsInt = value;
            }
            get
            {
                return _cardjson[6].AsInt;
            }
        }
        public string cardsubstr
        {
            get
            {
                return cardsublevel == 0 ? "" : "" + cardsublevel;
            }
        }
        public string cardteamskillname
        {
            get
            {
				string skillname = (string)mSkills[cardteamskill][0];
				// Wraps the name in NGUI color tags, giving "[color]name[-]".
				return "[" + cardteamskillcolor + "]" + skillname + "[-]";
            }
        }
        public string cardteamskillcolor
        {
            get
            {
				// The color cycles every 5 team skills; team skill 7 uses color index 2.
				return (string)const_json["skillcolors"][cardteamskill % 5];
            }
        }
        private static int[] percents1 = {10, 20, 30, 40};
        private static int[] percents2 = {17,34, 51, 68};
        public bool isCanRovolute
        {
            get
            {
				// quality[2] is the same value that RovoluteCard uses to decide what a rovolute
				// does.
				var mHeroRoat = hero_json["heros"][cardid]["quality"][2].AsInt;
				var mStarLevel = hero_json["heros"][cardid]["heroattr"][1].AsInt;
                // -99 always blocks. -1 blocks only for a 5-star card at sublevel 3. -2 blocks at
                // sublevel 3. Every other case allows it; for example -1 with 4 stars at sublevel
                // 3 returns true.
                if (mHeroRoat != -99)
                {
                    if (mHeroRoat != -1 || mStarLevel != 5 || cardsublevel != 3)
                    {
                        if (mHeroRoat != -2 || cardsublevel != 3)
                        {
                            return true;
                        }
                    }
                }
                return false;

            }
        }
        public int cardrovoluteheroid
        {
            get
            {
				return hero_json["heros"][cardid]["quality"][2].AsInt;
            }
        }
        public int cardassetindex
        {
            get
            {
                // Negative quality[2] values are returned as they are. Otherwise 2-star gives 0,
                // 4-star gives 3, 5-star gives 4 and unknown star counts give -1. A 3-star card
                // gives 2 when its target hero has the same star count and 1 when it does not.
                if (cardrovoluteheroid < 0)
                {
                    return cardrovoluteheroid;
                }
                if (nstar == 2)
                {
                    return 0;
                }
                if (nstar == 3)
                {
					int rovoluteNstar = hero_json["heros"][cardrovoluteheroid]["heroattr"][1].AsInt;
					return nstar == rovoluteNstar ? 2 : 1;
                }
                if (nstar == 4)
                {
                    return 3;
                }
                if (nstar == 5)
                {
                    return 4;
                }
                return -1;


            }
        }
        public bool isHeroAdd
        {
            get
            {
                // Only heroname can supply the "+", since cardsubstr adds digits alone.
                return cardname.Contains("+");
            }
        }
        public int cardrovoluterid
        {
            get
            {
				return hero_json["heros"][cardid]["quality"][2].AsInt;
            }
        }
        public int cardmaxlevel
        {
            get
            {
                // Ids from 212 upward are capped at level 1 whatever their star count.
                if (cardid >= 212)
                {
                    return 1;
                }
                if (nstar == 1)
                {
                    return 15;
                }
                if (nstar == 2)
                {
                    return 25;
                }
                if (nstar == 3)
                {
                    return 30;
                }
                if (nstar == 4)
                {
                    if (!isHeroAdd)
                    {
                        return 60;
                    }
                    // A 4-star "+" card at sublevel 2 gets 60 + 2 * 5 = 70; 5-star works the same
                    // from a base of 75.
                    return 60 + cardsublevel * 5;
                }
                if (nstar == 5)
                {
                    if (!isHeroAdd)
                    {
                        return 75;
                    }
                    return 75 + cardsublevel * 5;
                }
                return 25;
            }
        }
        public int cardmaxexp
        {
            get
            {
                int num;
                int num2;
                // 1 to 3 star cards scale each level's exp by 2/3, while 4-star and higher use the
                // table value unchanged.
                if (nstar == 1 || nstar == 2)
                {
                    num = 2;
                    num2 = 3;
                }
                else if (nstar == 3)
                {
                    num = 2;
                    num2 = 3;
                }
                else if (nstar == 4)
                {
                    num = 1;
                    num2 = 1;
                }
                else
                {
                    num = 1;
                    num2 = 1;
                }
                int num3 = 0;
                // Sums the exp still needed from the current level to the maximum, with each term
                // truncated. For example, a 2-star at level 23 of 25 with entries 30 and 45 gives
                // 20 + 30 = 50. At the maximum level the loop is empty and the result is 0.
                for (int i = this.cardlevel - 1; i < this.cardmaxlevel - 1; i++)
                {
                    num3 += heroexplevel_json[i].AsInt * num / num2;
                }
                return num3;
            }
        }
    }
    
}
