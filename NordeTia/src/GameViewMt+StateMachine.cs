/*
 * Plays one battle action from a server step node and keeps the shared battle tables in step with
 * it, then animates currency counters and level-up hints. coAttack reads the node (index 1 is an
 * action code, index 2 the target slots, indices 3 and 4 per-target damage and critical flags). It
 * resolves slot numbers to lineup transforms, animates the attacker, then hands each target to a
 * skill-specific effect or to DoLogicDBlood, which subtracts the damage from "resblood" in
 * gamec_json. Several coroutines coordinate only through shared flags: gHuiXuanFlag, gIsTextOn,
 * iAniText, gIAniMoney, gIAniDiamond and isGradeLevelHint.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using SimpleJSON;

public partial class GameViewMt : MonoBehaviour {
	#region UIButton_Click
	/// <summary>
	/// Slots 0-5 sit on the "up" side as lineup_member1-6 and slots 6 and above on the "down" side,
	/// so slot 8 resolves to down/lineup_member3. The attacker's side is kept in isDownAttack for
	/// the effect code.
	/// </summary>
	IEnumerator coAttack(int aidx,JSONNode snode){
		ArrayList dadixarray = new ArrayList ();
		for (int i = 0; i < snode[2].Count; i++) {
			dadixarray.Add(snode[2][i].AsInt);
		}
		float stime=0.0f;
		Transform tsdown=ui_battle.transform.FindChild("down");
		Transform tsup=ui_battle.transform.FindChild("up");
		Transform ts;
		//attacker
		if(aidx>=6){
			ts=tsdown.FindChild("lineup_member"+(aidx-6+1));
			isDownAttack=true;
		}else{
			ts=tsup.FindChild("lineup_member"+(aidx+1));
			isDownAttack=false;
		}
		bool isFaAttack=isAttackFa();
		gIsNeedBig=false;
		GTools.DebugLog("snode:"+snode.ToString());
		int asnode= snode [1].AsInt;

		// Any action code above 7 sets gIsNeedBig, which is reset to false for every attack just
		// before.
		if(asnode>7){
			gIsNeedBig=true;
		}
		Vector3 oattackpos = Vector3.zero;
		Transform tsattack = ts;
		// Action code 1 is a melee dash: the attacker runs to the first target and stops 0.65
		// short on z, on the side facing its own lineup.
		if(snode[1].AsInt==1){
			int daidx=(int)dadixarray[0];
			oattackpos = new Vector3(ts.gameObject.transform.position.x,ts.gameObject.transform.position.y,ts.gameObject.transform.position.z);
			Vector3 tarpos;
			if(daidx>=6){
				tarpos = tsdown.FindChild("lineup_member"+(daidx-6+1)).position;
				tarpos+=new Vector3(0,0,-0.65f);
			}else{
				tarpos = tsup.FindChild("lineup_member"+(daidx+1)).position;
				tarpos+=new Vector3(0,0,0.65f);
			}
			Animation a = GetAnimationByMember(ts);
			a.Play("run");
			TweenPosition tp = ts.gameObject.AddComponent<TweenPosition>();
			tp.from=ts.transform.localPosition;
			// The tween works in local space, so the world displacement (target minus start) is
			// added to the local start position.
			tp.to=tarpos-oattackpos+tp.from;
			tp.duration=0.25f;
			tp.ignoreTimeScale=false;
			// Waits 0.18 s, slightly less than the 0.25 s tween, and the tween component is
			// removed 0.2 s later, after it has finished.
			yield return new WaitForSeconds(0.25f-0.07f);
			DestroyObject(tp,0.2f);

		}
		// The attack effect runs alongside the rest; only the start animation is awaited before
		// the main animation begins, then codes 22 and 23 hold 1 s and all others 0.5 s.
		StartCoroutine (coPlayAttackEffect());
		yield return StartCoroutine(coPlayStartAttack(ts));
		StartCoroutine(coPlay(ts));
		if(snode[1].AsInt==22 || snode[1].AsInt==23){
			yield return new WaitForSeconds(1f);
		}else{
			yield return new WaitForSeconds(0.5f);
		}

		UnityEngine.Vector3 orgpos = new Vector3(ts.transform.position.x, ts.transform.position.y, ts.transform.position.z);
		Vector3 attackpos=orgpos;
		stime=0.0f;
		ArrayList tss=new ArrayList();
		ArrayList orgposs=new ArrayList();
		ArrayList subbloods=new ArrayList();
		ArrayList subbloodvlist=new ArrayList();
		// Effects flip vertically when the attacker is on the up side.
		gIsNeedFlipY = aidx<6;
		bool isfarattack=isFarAttack();
		gIsFarAttack = isfarattack;
		// First pass over the targets. For every code except 207 it fills tss, orgposs and
		// subbloods in target order, so the second loop can index all three by the same i.
		for (int i = 0; i < dadixarray.Count; i++) {
			int daidx = (int)dadixarray[i];

			//defender
			if (daidx >= 6) {
				ts = tsdown.FindChild ("lineup_member" + (daidx - 6 + 1));
			} else {
				ts = tsup.FindChild ("lineup_member" + (daidx + 1));
			}
			// Code 207 brings a clone into the slot rather than dealing damage. It waits for
			// iAniText to reach zero and, when "theroid" is not -1, copies it into "heroid" and
			// refills "resblood" to "blood". It always reads the up-side table at the raw slot
			// index.
			if(snode[1].AsInt==207){
				int ri=daidx;
				int heroid=gamec_json["battleup"][ri]["theroid"].AsInt;
				int iindex= daidx;
				while(iAniText>0){
					yield return 0;
				}
				//分身产出特殊处理
				if(heroid!=-1){
					gamec_json["battleup"][ri]["heroid"].AsInt=heroid;
					gamec_json["battleup"][ri]["resblood"].AsInt=gamec_json["battleup"][ri]["blood"].AsInt;
					gkUtility.ActiveGameObject(ts.gameObject,true);

					TrailList tl=ts.GetComponentInChildren<TrailList>();
					Animation a = GetAnimationByMember(ts);
					a.Play("idle");;
					gkUtility.ActiveGameObject(tl.cardinfo,true);
					UISlider slider=tl.cardinfo.GetComponentInChildren<UISlider>();
					slider.value=1.0f;
					if(gBattleData["H"][ri][4].AsInt==1){
						// Flag 1 at position 4 of the hero's battle data gives 1.5 times
						// cardscale; the child model is then scaled by 1/cardscale, which cancels
						// the parent's scale on it.
						ts.transform.localScale=new Vector3(cardscale*1.5f,cardscale*1.5f,cardscale*1.5f);
					}else{
						ts.transform.localScale=new Vector3(cardscale,cardscale,cardscale);
					}
					GameObject cardmodel=ts.FindChild("cardmodel").gameObject;
					cardmodel.transform.localScale=Vector3.one/cardscale;
				}

			}else{
				tss.Add(ts);
				orgpos = new Vector3(ts.transform.position.x, ts.transform.position.y, ts.transform.position.z);
				orgposs.Add(orgpos);
				//blood text
				GameObject subblood=new GameObject("subblood");
				gkUtility.ActiveGameObject(subblood,false);
				subblood.transform.parent=ui_battle.transform;
				subbloods.Add(subblood);
				//defender A
				if(!isfarattack){
					Animation a = GetAnimationByMember(ts);
					if(a!=null){
						a.Play ("hit");
						mAudioManager.Play("Mt/music/battle/pg",false);
						TrailRenderer tr=a.GetComponentInChildren<TrailRenderer>();
						if(tr!=null){
							tr.enabled=false;
						}
						a.PlayQueued("idle");
					}
				}
			}

		}
		// Second pass, which applies the damage. gHuiXuanFlag and gIsTextOn are cleared first
		// because the effect coroutines and DoLogicDBlood set them when they finish.
		if(snode[1].AsInt!=207){
			Vector3 gorgpos=Vector3.zero;
			gHuiXuanFlag=false;
			gIsFaAttack = isFaAttack;
			gIsTextOn=false;
			for(int i=0;i<dadixarray.Count;i++){
				orgpos=(Vector3)orgposs[i];
				GameObject attacked = GTools.LoadResourcesGameObject("Mt/Effect/new/hit");
				gkUtility.SetGameObjectLayer(attacked, "3DBattleF");
				gkUtility.ActiveGameObject(attacked,false);
				attacked.transform.parent=aniObj.transform;
				int daidx=(int)dadixarray[i];
				GameObject subblood = (GameObject)subbloods[i];
				//defender
				int fsubbloodv = snode[3][i].AsInt;
				int fcbloodv = snode[4][i].AsInt;
				subblood.transform.position = orgpos;
				gkHUCText huc=subblood.AddComponent<gkHUCText>();
				huc.obj=subblood;
				huc.depth=20;
				// Text choice: the skill name plus damage when isShowSkillText is set; otherwise 0
				// shows a yellow MISS (fontAnim 3), a nonzero critical value at index 4 shows
				// magenta (fontAnim 2), and any other hit shows red (fontAnim 1).
				if(isShowSkillText){
					huc.strs=(string)mSkills[(int)gHeroSkill][0]+"\n-"+fsubbloodv;
				}
				else
				if (fsubbloodv == 0) {
					huc.strs = "MISS";
					huc.color = Color.yellow;
					huc.fontAnim = 3;
				} else {
					huc.strs = "-" + fsubbloodv;
					if (fcbloodv != 0) {
						huc.color = Color.magenta;
						huc.fontAnim = 2;
					} else {
						huc.color = Color.red;
						huc.fontAnim = 1;
					}
				}
				if(daidx>=6){
					attacked.transform.position = orgpos;
				}else{
					attacked.transform.position = orgpos;
				}
				//rotate
				if(gHeroSkill==GameHeroSkill.EHeroSkillHuiXuan ||gHeroSkill==GameHeroSkill.EHeroSkillGaoJiHuiXuan){
					if(i==0){
						gorgpos=orgpos;
						yield return StartCoroutine(AttackHuiXuanEffect(orgpos, attackpos, (Transform)tss[i],subblood,attacked,daidx,snode,i));
					}else{
						AttackFlyEffect (orgpos, gorgpos, (Transform)tss [i], subblood, attacked, daidx, snode, i);
					}
				}else
				//shandianmao
				if(gHeroSkill==GameHeroSkill.EHeroSkillShanDianMao || gHeroSkill==GameHeroSkill.EHeroSkillGaoJiShanDianMao || gHeroSkill==GameHeroSkill.EHeroSkillLuoLeiZheng || gHeroSkill==GameHeroSkill.EHeroSkillGaoJiLuoLeiZheng || gHeroSkill==GameHeroSkill.EHeroSkillLiuXingYu || gHeroSkill==GameHeroSkill.EHeroSKillGaoJiLiuXingYu){
					if(i==0){
						yield return StartCoroutine(AttackHuiXuanEffect(orgpos, attackpos, (Transform)tss[i],subblood,attacked,daidx,snode,i));			
					}else{
						AttackFlyEffect (orgpos, gorgpos, (Transform)tss [i], subblood, attacked, daidx, snode, i);
					}
				}
				else
				if(gHeroSkill==GameHeroSkill.EHeroSkillNuQiBaoFa || gHeroSkill==GameHeroSkill.EHeroSkillSnowStorm || gHeroSkill==GameHeroSkill.EHeroSkillShengGuangPuZhao){
					if(i==0){
						yield return StartCoroutine(AttackHuiXuanEffect(orgpos, attackpos, (Transform)tss[i],subblood,attacked,daidx,snode,i));
					}else{
						AttackFlyEffect (orgpos, gorgpos, (Transform)tss [i], subblood, attacked, daidx, snode, i);
					}
				}
				else
				if(gHeroSkill==GameHeroSkill.EHeroSkillLianXuSheJi || gHeroSkill==GameHeroSkill.EHeroSkillGaoJiLianXuSheJi){
					// Chain shots launch one fly effect per target from the attacker and do not
					// wait between them.
					AttackFlyEffect (orgpos, attackpos, (Transform)tss [i], subblood, attacked, daidx, snode, i);
				}
				else
					if (!AttackFlyEffect (orgpos, attackpos, (Transform)tss [i], subblood, attacked, daidx, snode, i)) {
						if (!AttackNearEffect (orgpos, attackpos, (Transform)tss [i], subblood, attacked, daidx, snode, i)) {
							gkHUCText fhuc = subblood.GetComponent<gkHUCText>();
						
							// The animation name follows fontAnim: 1 gives "bloodanim_hit", 3
							// gives "bloodanim_miss" and anything else gives the critical
							// animation.
							StartCoroutine(coText((Transform)tss[i],huc.strs,huc.fontAnim==1?"bloodanim_hit":(huc.fontAnim==3?"bloodanim_miss":"bloodanim_hit_baoji")));
							DestroyObject(fhuc.obj);
							DoLogicDBlood((Transform)tss[i],daidx,orgpos,snode,i);
							StartCoroutine(coEffectHit(attacked));
						}
					}
			}

			// Blocks until some damage has been applied, because DoLogicDBlood sets gIsTextOn on
			// entry.
			while(!gIsTextOn){
				yield return 0;
			}
		}
		//shoutui包括回退，回到起点
		if (snode [1].AsInt == 1) {
			yield return new WaitForSeconds(0.4f);
			tsattack.transform.position=oattackpos;
			Animation a = GetAnimationByMember(tsattack);
			a.Play ("idle");
		}
		// By this point ts holds the last target looked up, so the attacker comes from tsattack.
		yield return StartCoroutine(coPlaySmall(tsattack));
	}
	/// <summary>
	/// Applies target i's damage from the node to the slot's remaining blood, clamped at zero, and
	/// starts coSubBlood with the before and after fractions. Example: blood 200, resblood 120,
	/// damage 50 gives 0.6, then resblood 70 and 0.35. Damage of 150 clamps to 0 and passes the
	/// dead flag.
	/// </summary>
	void DoLogicDBlood(Transform ts,int daidx,Vector3 orgpos,JSONNode snode,int i){
		int fsubbloodv = snode[3][i].AsInt;
		int fpaddblood=fsubbloodv;
		int fcbloodv = snode[4][i].AsInt;
		string str=String.Empty;
		Color color= Color.white;
		float textsize=1f;
		// Setting this releases the wait at the end of coAttack's damage loop.
		gIsTextOn=true;
		if (fsubbloodv == 0) {
			color=Color.yellow;
			str="MISS";
		} else {
			str= "-";
			str+=fsubbloodv;
			if (fcbloodv != 0) {
				color=Color.magenta;
				textsize=gDigitCritical;
			} else {
				color=Color.red;
				textsize=gDigitNormal;
			}
		}
		// Down-side slots index "battledown" at daidx-6; up-side slots index "battleup" directly.
		if(daidx>=6){
			int alevel=gamec_json["battledown"][daidx - 6]["blood"].AsInt;
			int dlevel=gamec_json["battledown"][daidx - 6]["resblood"].AsInt;
			float apercent=dlevel*1.0f/alevel;
			dlevel -= snode [3] [i].AsInt;
			if (isDebugBlood) {
				GTools.DebugLog ("down[" + (daidx - 6) + "]:" + dlevel);
			}
			if (dlevel < 0) {
				dlevel = 0;
			}
			gamec_json["battledown"][daidx - 6]["resblood"].AsInt=dlevel;
			float dpercent=dlevel*1.0f/alevel;
			StartCoroutine(coSubBlood(apercent, dpercent, ts, daidx, dlevel<=0,orgpos, str,color,textsize));
		}else{
			int alevel=gamec_json["battleup"][daidx]["blood"].AsInt;
			int dlevel=gamec_json["battleup"][daidx]["resblood"].AsInt;
			float apercent=dlevel*1.0f/alevel;
			dlevel -= fpaddblood;
			if (isDebugBlood) {
				GTools.DebugLog ("up[" + daidx + "]:" + dlevel);
			}
			if (dlevel < 0) {
				dlevel = 0;
			}
			float dpercent=dlevel*1.0f/alevel;
			gamec_json["battleup"][daidx]["resblood"].AsInt=dlevel;
			StartCoroutine(coSubBlood(apercent, dpercent, ts, daidx, dlevel<=0,orgpos,str,color,textsize));
		}
		// Puts the target back at the position recorded before any hit movement.
		ts.transform.position=orgpos;
	}
	/// <summary>
	/// Plays the first target's effect for the active area skill. HuiXuan and ShanDianMao start
	/// coEffectPaticaleFar and then spin until gHuiXuanFlag is set, which coAttack has just
	/// cleared. The other skills await their own area coroutine and then start the far-hit handler
	/// with no projectile and zero duration, without waiting for it.
	/// </summary>
	System.Collections.IEnumerator AttackHuiXuanEffect(Vector3 orgpos, Vector3 attackpos, Transform ts, GameObject subblood, GameObject attacked, int daidx, JSONNode snode, int i) {
		//HERO_SKILL
		if (gHeroSkill == GameHeroSkill.EHeroSkillHuiXuan || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiHuiXuan) {
			GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/boomerang_attack_one");
			paticleobj.transform.position = attackpos;
			Vector3 dplaypos = orgpos - attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			// The boomerang starts at the attacker and travels the full attacker-to-target offset
			// in 0.5 s.
			StartCoroutine(coEffectPaticaleFar(paticleobj, dpos, 0.5f, subblood, attacked, ts, "new/boomerang_hit", hitpos, daidx, snode, i,orgpos,null));
			while (!gHuiXuanFlag) {
				yield return 0;
			}
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillShanDianMao || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShanDianMao) {
			GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/lightningspear_hit");
			// The spear is placed at the target's x within the current scene step (nscene_dz times
			// gBattleStep+1) and raised 0.2. It is mirrored when the up side attacks.
			paticleobj.transform.position = new Vector3(orgpos.x, 0, 0) + nscene_dz * (gBattleStep + 1);
			paticleobj.transform.localPosition += new Vector3(0f, 0.2f, 0f);
			if(!isDownAttack){
				SetParticleScale(paticleobj,1,true,true);
			}
			Vector3 dplaypos=orgpos-attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			dpos=Vector3.zero;
			StartCoroutine(coEffectPaticaleFar(paticleobj, dpos, 1.2f, subblood, attacked, ts, "new/lightstrikecircle_hit_halo", hitpos, daidx, snode, i,orgpos,null));
			while (!gHuiXuanFlag) {
				yield return 0;
			}
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillLuoLeiZheng || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiLuoLeiZheng) {
			GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/lightningcircle_attack");
			paticleobj.transform.position = attackpos + new Vector3(0f, 0f, -1.42f);
			Vector3 dplaypos=orgpos-attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			dpos=Vector3.zero;
			gkUtility.SetGameObjectLayer(paticleobj,"3DBattleF");
			yield return StartCoroutine(coEffectLuoLei(paticleobj,0.5f,"Mt/Effect/new/lightningcircle_hit",0.2f,1f));
			StartCoroutine(coEffectPaticaleFar(null, dpos, 0f, subblood, attacked, ts, "new/lightstrikecircle_hit_halo", hitpos, daidx, snode, i,orgpos,null));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillNuQiBaoFa) {
			GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/rage_burst_attack");
			// Down attackers place the burst 0.8 toward positive z. Up attackers place it 0.8
			// toward negative z and turn it 180 degrees to face the other way.
			if(isDownAttack){
				paticleobj.transform.position = nscene_dz * (gBattleStep + 1) + new Vector3(0f, 0f, 0.8f);
			}else{
				paticleobj.transform.localEulerAngles = new Vector3(0f, 180f, 0f);;
				paticleobj.transform.position = nscene_dz * (gBattleStep + 1) + new Vector3(0f, 0f, -0.8f);
			}
			Vector3 dplaypos=orgpos-attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			dpos=Vector3.zero;
			yield return StartCoroutine(coEffectLuoLei(paticleobj,0.8f,"Mt/Effect/new/rage_burst_hit",0.2f,1f));
			StartCoroutine(coEffectPaticaleFar(null, dpos, 0f, subblood, attacked, ts, string.Empty, hitpos, daidx, snode, i,orgpos,null));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillShengGuangPuZhao) {
			GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/holy_light_blaze");
			if(isDownAttack){
				paticleobj.transform.position = nscene_dz * (gBattleStep + 1) + new Vector3(0f, 0f, 0.8f);
			}else{
				paticleobj.transform.localEulerAngles = new Vector3(0f, 180f, 0f);;
				paticleobj.transform.position = nscene_dz * (gBattleStep + 1) + new Vector3(0f, 0f, -0.8f);
			}
			Vector3 dplaypos=orgpos-attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			dpos=Vector3.zero;
			yield return StartCoroutine(coEffectLuoLei(paticleobj,0.8f,"Mt/Effect/new/holy_light_blaze",0.2f,1f));
			StartCoroutine(coEffectPaticaleFar(null, dpos, 0f, subblood, attacked, ts, string.Empty, hitpos, daidx, snode, i,orgpos,null));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillSnowStorm) {
			// This skill has no launch particle, so a null object and zero delay go to
			// coEffectLuoLei, which plays only the storm effect.
			GameObject paticleobj = null;
			Vector3 dplaypos=orgpos-attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			dpos=Vector3.zero;
			yield return StartCoroutine(coEffectLuoLei(paticleobj,0f,"Mt/Effect/new/snowstorm",0.2f,1f));
			StartCoroutine(coEffectPaticaleFar(null, dpos, 0f, subblood, attacked, ts, string.Empty, hitpos, daidx, snode, i,orgpos,null));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillLiuXingYu || gHeroSkill==GameHeroSkill.EHeroSKillGaoJiLiuXingYu) {
			GameObject paticleobj = GTools.LoadResourcesGameObject("Mt/Effect/new/meteorshower_attack");
			paticleobj.transform.position = attackpos;
			// Scaled by 2 and flipped according to the attacker side set in coAttack.
			SetParticleScale(paticleobj,2,gIsNeedFlipY,false);
			Vector3 dplaypos=orgpos-attackpos;
			Vector3 dvpos = orgpos - attackpos;
			Vector3 hitpos = orgpos;
			Vector3 dpos = dvpos;
			dpos=Vector3.zero;
			yield return StartCoroutine(coEffectLiuXin(paticleobj,0.5f,"Mt/Effect/new/meteorshower_hit","Mt/Effect/new/meteorshower_hit_halo",0.2f,1.3f));
			StartCoroutine(coEffectPaticaleFar(null, dpos, 0f, subblood, attacked, ts, "new/meteorshower_hit_halo", hitpos, daidx, snode, i,orgpos,null));
		}
	}

	/// <summary>
	/// True only when each of the first six up-side entries has "blood" at zero or below. It
	/// returns false on the first one that is positive.
	/// </summary>
	bool CheckUpDead(){
		for (int i = 0; i < 6; ++i) {
			if(gamec_json["battleup"][i]["blood"].AsInt>0){
				return false;
			}
		}
		return true;
	}
	#endregion
	#region coCampaignMain
	/// <summary>
	/// heroidx indexes the player's hero list and sublevel list, not the hero table. Ids 212 and
	/// above cap at 1. Rarities 1-5 map to 15, 25, 30, 60 and 75, and anything else falls back to
	/// 25.
	/// </summary>
	int GetMaxLevelByHero(int heroidx){
		int playerid = hero_list_json[heroidx].AsInt;
		JSONNode heroattr = hero_json["heros"][playerid];
		int evv = sublevel_list_json[heroidx].AsInt;
		int rarity2 = heroattr["heroattr"][1].AsInt;
		string heroname2=(string)heroattr["heroname"];
		// A "+" in the hero name raises the rarity 4 and 5 caps by 5 per sublevel: rarity 4 with
		// sublevel 3 gives 75.
		bool is1001=heroname2.Contains("+");
		if(playerid>=212){
			return 1;
		}
		if (rarity2 == 1) {
			return 15;
		}else if(rarity2==2){
			return 25;
		}else if(rarity2==3){
			return 30;
		}else if(rarity2==4){
			if(!is1001){
				return 60;
			}else{
				return 60+evv*5;
			}
		}else if(rarity2==5){
			if(!is1001){
				return 75;
			}else{
				return 75+evv*5;
			}
		}
		return 25;
	}
	/// <summary>
	/// Unlike GetMaxLevelByHero, this takes the hero table id directly and reads the cap from
	/// position 2 of the hero's attributes. Ids 212 and above still return 1.
	/// </summary>
	int GetMaxLevelByHeroId(int heroidx){
		JSONNode heroattr = hero_json["heros"][heroidx];
		int evv = 0;
		int rarity2 = heroattr["heroattr"][1].AsInt;
		if(heroidx>=212){
			return 1;
		}
		return heroattr["heroattr"][2].AsInt;
	}

	/// <summary>
	/// Runs every frame until isGradeLevelHint is cleared. It alternates 0.85 s periods: even
	/// periods fade the labels in and show the current level, odd periods fade them out and show
	/// the level after the gain.
	/// </summary>
	IEnumerator coLevelHint(){
		isGradeLevelHint=true;
		float stime = 0.0f;
		float frametime=0.85f;
		while (true) {
			if(!isGradeLevelHint){
				break;
			}
			stime+=Time.deltaTime;
			float sstime=stime/frametime;
			float angz = 0.0f;
			// Example: stime 1.2 gives ntime 1 and dtime 0.35, an odd period, so the alpha is 0.65
			// and the raised level is shown. dtime stays below 0.85, so the alpha never reaches 1
			// in even periods.
			int ntime=(int)Mathf.Floor(sstime);
			float dtime=stime-ntime*frametime;
			// Labels are looked up again on every frame.
			UILabel txt_addblood = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"info/txt_addblood",true);
			UILabel txt_addatk = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"info/txt_addatk",true);
			UILabel txt_level_tip = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"probar/txt_level_tip",true);
			UILabel txt_skill_level = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"skillname/txt_level",true);
			UILabel txt_skill = GTools.GetComponentInChildByPath<UILabel>(mUI_Second,"info/txt_skill",true);
			if(ntime%2==0){
				txt_addatk.color = new Color(txt_addatk.color.r,txt_addatk.color.g,txt_addatk.color.b,dtime);
				txt_addblood.color = new Color(txt_addblood.color.r,txt_addblood.color.g,txt_addblood.color.b,dtime);
				txt_level_tip.text = string.Empty + gradeherolevel;
				txt_skill_level.color = new Color(txt_skill_level.color.r,txt_skill_level.color.g,txt_skill_level.color.b,dtime);
				txt_skill.color = new Color(txt_skill.color.r,txt_skill.color.g,txt_skill.color.b,dtime);
			}else{
				txt_addatk.color = new Color(txt_addatk.color.r,txt_addatk.color.g,txt_addatk.color.b,1f-dtime);
				txt_addblood.color = new Color(txt_addblood.color.r,txt_addblood.color.g,txt_addblood.color.b,1f-dtime);
				txt_level_tip.text = string.Empty + (gradeherolevel+gradeheroaddlevel);
				txt_skill_level.color = new Color(txt_skill_level.color.r,txt_skill_level.color.g,txt_skill_level.color.b,1f-dtime);
				txt_skill.color = new Color(txt_skill.color.r,txt_skill.color.g,txt_skill.color.b,1f-dtime);
			}
			yield return 0;
		}
	}
	/// <summary>
	/// Shares isGradeLevelHint with coLevelHint, so starting either sets the flag and clearing it
	/// ends both loops. It only keeps time in 0.5 s periods.
	/// </summary>
	IEnumerator coMyFriendHint(){
		isGradeLevelHint=true;
		float stime = 0.0f;
		float frametime=0.5f;
		while (true) {
			if(!isGradeLevelHint){
				break;
			}
			stime+=Time.deltaTime;
			float sstime=stime/frametime;
			float angz = 0.0f;
			int ntime=(int)Mathf.Floor(sstime);
			float dtime=stime-ntime*frametime;
			yield return 0;
		}
	}
	/// <summary>
	/// Loops each frame on its own isGradeBtnChooseHint flag until that flag is cleared.
	/// </summary>
	IEnumerator coChooseHint(){
		isGradeBtnChooseHint=true;
		float stime = 0.0f;
		float frametime=0.5f;
		while (true) {
			if(!isGradeBtnChooseHint){
				break;
			}
			stime+=Time.deltaTime;
			float sstime=stime/frametime;
			float angz = 0.0f;
			int ntime=(int)Mathf.Floor(sstime);
			float dtime=stime-ntime*frametime;
			yield return 0;
		}
	}
	//数值UI同步显示
	IEnumerator coAnimateMoney(int curMoney,int tarMoney){
		while (gIAniMoney>0) {
			yield return 0;
		}
		gIAniMoney++;
		UILabel txt_money = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/cash/txt_num", true);
		float stime=0.0f;
		// The rate is units per second over gDiaAniTime. Example: 100 to 400 with gDiaAniTime 0.5
		// gives 600 per second, so 250 is shown at 0.25 s.
		float fdMoney = (tarMoney-curMoney)/gDiaAniTime;
		while(stime<gDiaAniTime){
			stime+=Time.deltaTime;
			if(mUI_Main!=null && mUI_Main.activeSelf){
				txt_money.text=string.Empty+(int)(curMoney+fdMoney*stime);
			}
			yield return 0;
		}
		// The exact target is written at the end, because the last frame's time step can overshoot
		// or fall short of the target.
		if(mUI_Main!=null){
			txt_money.text=string.Empty+tarMoney;
		}
		gIAniMoney--;
	}
	/// <summary>
	/// Equal values only yield once and do not take the gIAniDiamond slot.
	/// </summary>
	IEnumerator coAnimateDiamond(int curMoney,int tarMoney){
		if(curMoney!=tarMoney){
			while (gIAniDiamond>0) {
				yield return 0;
			}
			gIAniDiamond++;
			UILabel txt_diamond = GTools.GetComponentInChildByPath<UILabel> (mUI_Main, "main_head/diamond/txt_num", true);
			float stime=0.0f;
			int dMoney = tarMoney-curMoney;
			float aniDTime=0.0f;
			// Any change below 100, including every decrease, takes 0.2 s. Example: 50 to 120 runs
			// at 350 per second.
			if(dMoney<100){
				aniDTime = 0.2f;
			}else{
				aniDTime = gDiaAniTime;
			}
			float fdMoney = (tarMoney-curMoney)/aniDTime;
			while(stime<aniDTime){
				stime+=Time.deltaTime;
				if(mUI_Main!=null && mUI_Main.activeSelf){
					txt_diamond.text=string.Empty+(int)(curMoney+fdMoney*stime);
				}
				yield return 0;
			}
			if(mUI_Main!=null){
				txt_diamond.text=string.Empty+tarMoney;
			}
			gIAniDiamond--;
		}else{
			yield return 0;
		}
	}
	#endregion
}
