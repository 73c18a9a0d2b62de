/*
 * Drives the battle scene's attack and death animations and works out the damage of each hit.
 * Attack builds a record of attacker, skill, targets and one CalcSubBlood result per target.
 * CalcSubBlood combines gamec_json slot data, the team captain skill and the passive skill pairs
 * in mSkills into shared modifier fields, then rolls spread, critical and hit. The coroutines play
 * attack clips, shrink and spin a dying card through SetTrailLSize, and ease a card's health
 * slider before handling death, item drops and the side counters. Slot indices below 6 read
 * "battleup"; 6 and above read "battledown" at index minus 6.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;
using SimpleJSON;
using System.Security.Cryptography;

public partial class GameViewMt : MonoBehaviour
{
				/// <summary>
				/// Plays an attack on the Animation that GetAnimation finds for ts, waiting each
				/// clip's length divided by anispeed. A model with an "attack" clip plays it once
				/// with trails on. A model without one runs attack_1, attack_2 and attack_3 back to
				/// back, with trails lit only during attack_2. If neither form exists, nothing
				/// plays. Afterwards trails are switched off. Idle then starts at once for
				/// EHeroSkillPuTongGongJi, or is queued behind the playing clips for any other
				/// skill.
				/// </summary>
				IEnumerator coPlay (Transform ts)
				{
								//动作加速倍数
								float anispeed = 1f;

								//表示模型的动画长度(ms）
								float atime = 0;
				
								//表示模型的动画对象
								Animation a = GetAnimation (ts);		
				
								AnimationClip ac = a.GetClip ("attack");		
				
								if (ac == null) {
												if (a != null) {

																AnimationClip ac1 = a.GetClip ("attack_1");
																if (ac1 != null) {			

																				a ["attack_1"].speed = anispeed;
																				a.Play ("attack_1");
																				ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, false);
																				// With anispeed 1 the wait equals the clip's own
																				// length; raising anispeed shortens both the
																				// playback and the wait by the same factor.
																				yield return new WaitForSeconds (a ["attack_1"].length / anispeed);

																				a ["attack_2"].speed = anispeed;
																				a.Play ("attack_2");
																				ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, true);
																				yield return new WaitForSeconds (a ["attack_2"].length / anispeed);

																				a ["attack_3"].speed = anispeed;
																				a.Play ("attack_3");
																				ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, false);
																				yield return new WaitForSeconds (a ["attack_3"].length / anispeed);
																		}
																}
												} else if (a != null) {
																a ["attack"].speed = anispeed;
																a.Play ("attack");
																ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, true);
																yield return new WaitForSeconds (a ["attack"].length / anispeed);
												}
				
				
												ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, false);
				
												if (gHeroSkill == GameHeroSkill.EHeroSkillPuTongGongJi) {

																a.Play ("idle");
												} else {

																// QueueMode.CompleteOthers holds idle back until
																// every other clip on this Animation has stopped.
																a.PlayQueued ("idle", QueueMode.CompleteOthers);
												}
				}

				/// <summary>
				/// Scans the children of ts named cardmodel, storing the last one in gVBatObj. It
				/// takes the Animation under that cardmodel's first child not named effect. Only
				/// clipName "attack" starts a clip. The chained attack_1..3 form polls isPlaying
				/// each frame instead of waiting a fixed time. For any clipName it then waits for
				/// playback to end, turns trails off and queues idle.
				/// </summary>
				IEnumerator coPlayNs (Transform ts, string clipName)
				{
								Animation a = null;

								for (int i = 0; i < ts.GetChildCount(); i ++) {
											Transform tsc = ts.GetChild(i);
											if(tsc.name == "cardmodel"){
														gVBatObj = tsc.gameObject;
														for (int j = 0; j < tsc.GetChildCount(); j++) {
																	Transform tscj = tsc.GetChild(j);
																	if(tscj.name != "effect"){
																				a = tscj.GetComponentInChildren<Animation>();
																				// The break leaves only the inner loop, so the outer
																				// scan goes on and a later cardmodel child replaces
																				// both gVBatObj and a.
																				break;
																	}
														}
										}
					}
				

		
						gVBatScale = Vector3.one;

						//动作加速倍数
						float anispeed = 1f;
		
						// Any other clipName skips this block, so the coroutine only waits out
						// what is already playing and then queues idle.
						if (clipName == "attack") {
										AnimationClip ac = a.GetClip ("attack");
										if (ac == null) {
														if (a != null) {							
																		a ["attack_1"].speed = anispeed;
																		a.Play ("attack_1");
																		ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, false);
														}
														// Yielding 0 waits one frame; the loop ends when the
														// clip stops or a becomes null, for example when the
														// model is destroyed.
														while (a != null && a.isPlaying)
																		yield return 0;
														if (a != null) {							
																		a ["attack_2"].speed = anispeed;
																		a.Play ("attack_2");
																		ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, true);
														}
														while (a != null && a.isPlaying)
																		yield return 0;
														if (a != null) {							
																		a ["attack_3"].speed = anispeed;
																		a.Play ("attack_3");
																		ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, false);
														}
				
										} else if (a != null) {
														// Here clipName can only be "attack", since the
														// block is entered for that name alone.
														a [clipName].speed = anispeed;
														a.Play (clipName);
														ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, true);
										}
						}
										
				
				

						while (a != null && a.isPlaying)
										yield return 0;
				
						if (a != null) {
										ActiveTrailRenderer (a.GetComponent<TrailList> ().trs, false);
				
										a.PlayQueued ("idle", QueueMode.CompleteOthers);
						}
				}
		
				/// <summary>
				/// Follows the same flow as coPlayNs for the model found by GetAnimationByModel on
				/// ts's own object. It never touches trail renderers or gVBatObj, and plays the
				/// sound_pose clip through mAudioManager when clipName is attack.
				/// </summary>
				IEnumerator coNGUIPlayNs (Transform ts, string clipName)
				{
								Animation a = null;

						//表示模型的动画对象
						a = GetAnimationByModel(ts.gameObject);		
		
						gVBatScale = Vector3.one;

						//动作加速倍数
						float anispeed = 1f;
		
						if (clipName == "attack") {
										AnimationClip ac = a.GetClip ("attack");
										// The sound is started before the clip choice, so both the
										// single and the chained attack get it.
										mAudioManager.Play("Mt/music/sound_pose", false);
										if (ac == null) {
														if (a != null) {							
																		a ["attack_1"].speed = anispeed;
																		a.Play ("attack_1");
														}
														while (a != null && a.isPlaying)
																		yield return 0;
														if (a != null) {							
																		a ["attack_2"].speed = anispeed;
																		a.Play ("attack_2");
														}
														while (a != null && a.isPlaying)
																		yield return 0;
														if (a != null) {							
																		a ["attack_3"].speed = anispeed;
																		a.Play ("attack_3");
														}
				
										} else if (a != null) {
														a [clipName].speed = anispeed;
														a.Play (clipName);
										}
						}

						while (a != null && a.isPlaying)
										yield return 0;
				
						if (a != null) {
										a.PlayQueued ("idle", QueueMode.CompleteOthers);
						}
				}

				//隐藏拖尾
				void ActiveTrailRenderer (TrailRenderer[] trs, bool enabled)
				{
								// Sets every renderer in the array; an empty array changes
								// nothing.
								for (int i = 0; i < trs.Length; ++i) {
												trs [i].enabled = enabled;
								}
				}

				/// <summary>
				/// Uses the same cardmodel search as coPlayNs but without the break. The result
				/// therefore comes from the last non-effect child of the last cardmodel. Returns
				/// null when ts has no such child.
				/// </summary>
				Animation GetAnimationByMember (Transform ts)
				{
								Animation a = null;
								for (int i = 0; i < ts.GetChildCount(); i ++) {
										Transform tsc = ts.GetChild(i);
										if(tsc.name == "cardmodel"){
												for (int j = 0; j < tsc.GetChildCount(); j++) {
														Transform tscj = tsc.GetChild(j);
														if(tscj.name != "effect"){
																a = tscj.GetComponentInChildren<Animation>();
														}
												}
										}
								}
								return a;
				}

				void SetTrailLSize (TrailList tl, float sc)
				{
								// tl.ls is the base scale, so sc 1 gives full size and sc 0
								// collapses the model.
								tl.cardmodel.transform.localScale = tl.ls * sc;
				
								// Angle in degrees: sc 1 gives 1620, the same facing as 180, and
								// sc 0.2 gives 468. Shrinking from 1 to 0.2 therefore spins the
								// model 3.2 turns about Y, and sc 0 ends at 180.
								tl.cardmodel.transform.localEulerAngles = new Vector3 (0, sc * 360 * 4 + 180, 0);
				
								// Entries of pes are paired by index with minsizes, so minsizes
								// must be at least as long; min and max size both take minsizes[i]
								// times sc.
								for (int i = 0; i < tl.pes.Length; ++i) {
												tl.pes [i].minSize = tl.minsizes [i] * sc;
												tl.pes [i].maxSize = tl.minsizes [i] * sc;
								}
				
				}

				/// <summary>
				/// Sets the alpha of every UISprite under aobj; coDeath passes 0 to fade card info
				/// without deactivating it.
				/// </summary>
				void SetObjectUiSprite (GameObject aobj, float a)
				{
								if (aobj == null)
												return;
								UISprite[] us = aobj.GetComponentsInChildren<UISprite> ();
				
								for (int i = 0; i < us.Length; ++i) {
												us [i].alpha = a;
								}
				}

				/// <summary>
				/// iAniText is raised on entry and lowered on exit, staying raised while this
				/// coroutine runs. For about one second it shows black_hole at the card and shrinks
				/// and spins the model from scale 1 to 0.2. Slots 6 and above then fade their card
				/// info and get a tomb prefab named death parented at the card. Lower slots have
				/// their info, and finally ts itself, deactivated. The animation is stopped, the
				/// black hole destroyed and the model scaled to 0.
				/// </summary>
				IEnumerator coDeath (Transform ts, int which)
				{
								iAniText++;
								TrailList tl = ts.GetComponentInChildren<TrailList> ();
								gkUtility.ActiveGameObjectExcept (tl.cardback, false, "cardmodel");
								float ftime = 0;
								GameObject gblack = GTools.LoadResourcesGameObject ("Mt/Effect/new/black_hole");
				

								gblack.transform.position = ts.position;
								gkUtility.SetGameObjectLayer (gblack, "3DBattleF");
								ParticleSystem[] ps = gblack.GetComponentsInChildren<ParticleSystem> ();								
								while (ftime < 1) {
												ftime += Time.deltaTime;
												// sc falls linearly: ftime 0.5 gives 0.6 and ftime 1
												// gives 0.2. The last frame can push ftime past 1,
												// so sc may end slightly under 0.2.
												float sc = 1 - ftime / 1 * 0.8f;

								
												SetTrailLSize (tl, sc);
												yield return 0;
								}
								GameObject godeath = null;
								// coSubBlood treats slots 6 and above as the player's heroes
								// (gIsHeroDeaths, gmyherocount); those keep a tomb in place, while
								// the other side's cards are hidden.
								if (which >= 6) {
												SetObjectUiSprite (tl.cardinfo, 0);
												godeath = GTools.LoadResourcesGameObject ("Mt/Gamescenes/Prefab/tomb");
												gkUtility.SetGameObjectLayer (godeath, "3DBattleF");
												godeath.name = "death";
												godeath.transform.parent = ts;
												godeath.transform.position = ts.position;
								} else {
												gkUtility.ActiveGameObject (tl.cardinfo, false);
								}
				
								Animation a = GetAnimationByMember (ts);
				
								a.Stop ();
				
								DestroyObject (gblack);
				
				
								SetTrailLSize (tl, 0);
				
								if (which >= 6) {
												godeath.transform.parent = ts.transform;
								} else {
												gkUtility.ActiveGameObject (ts.gameObject, false);
								}
				
								iAniText--;
				
				}

				
				/// <summary>
				/// Thin wrapper over _gBattleMoney; coSubBlood adds gold drops through it and shows
				/// the total on the money label.
				/// </summary>
				public int gBattleMoney {
								get {
												return _gBattleMoney;
								}
								set {
												_gBattleMoney = value;
								}
				}

				/// <summary>
				/// Builds a seed from 4 bytes of cryptographic random data; the int may be
				/// negative, which System.Random's constructor accepts.
				/// </summary>
				int GetRandomSeed ()
				{
								byte[] bytes = new byte[4];
								System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider ();
								rng.GetBytes (bytes);
								return BitConverter.ToInt32 (bytes, 0);
				}
								
				/// <summary>
				/// Returns the damage dealt by slot attack to slot attacked for a base attackvalue.
				/// It reads both heroes' passive skill id from skills[2] and the target's defence
				/// into gDefendWu and gDefendFa. It resets gCritical, gRenXing and gHit, then
				/// applies captain, attacker and target modifiers before the formula and random
				/// rolls. These are shared fields, so each call overwrites the previous target's
				/// values, and gIsFaAttack must already be set.
				/// </summary>
				int CalcSubBlood (int attack, int attacked, int attackvalue)
				{
								int ablood = 0;
				
								int attackskilll = -1;
								int attackedskilll = -1;
				
								

								if (attack < 6)
												attackskilll = gamec_json ["battleup"] [attack] ["skills"] [2].AsInt;
								else
												attackskilll = gamec_json ["battledown"] [attack - 6] ["skills"] [2].AsInt;
				
								if (attacked < 6) {
												attackedskilll = gamec_json ["battleup"] [attacked] ["skills"] [2].AsInt;
												gDefendFa = gamec_json ["battleup"] [attacked] ["defend"] [1].AsInt;
												gDefendWu = gamec_json ["battleup"] [attacked] ["defend"] [0].AsInt;
								} else {
												attackedskilll = gamec_json ["battledown"] [attacked - 6] ["skills"] [2].AsInt;
												gDefendFa = gamec_json ["battledown"] [attacked - 6] ["defend"] [1].AsInt;
												gDefendWu = gamec_json ["battledown"] [attacked - 6] ["defend"] [0].AsInt;
								}
				
								//计算攻击者加成
								//攻击加成%   
								float gAttack = 100;
								float gDefend = 100;
								//暴击加成%
								gCritical = 20;
								//忍性%
								gRenXing = 0;
								//命中%
								gHit = 100;
				
								// Passive skill lists in mSkills hold (skill id, value) pairs
								// starting at index 3.
								int iStart = 3;
								int iCount = 0;
								//队长技能
								if (attacked < 6) {
												// The single code icaptionskill selects both the
												// stat, by which band i it falls in, and the amount,
												// by its position inside that band.
												int icaptionskill = save_json ["teamskilllist"] [team_list_json [0].AsInt].AsInt;
												//频道＋偏移-300（0-50），这个玩家频道－这个玩家能量（300）＋2，转换成偏移数值
												int[] attackindex_offset = new int[]{1, 0, 2, 3, 4, 5, 6, 7, 8};
												for (int i = 0; i < 8; i ++) {
																float value_offset = 0;
																bool ifvalueneedmodify = false;
	
																// Band i starts at ENERGY_RECOVER_TIME +
																// i*mGameChannel. Its first 5 codes give a flat
																// offset+2; for example, offset 3 in band 2 gives 5,
																// which is added to gDefendWu.
																if (icaptionskill >= ENERGY_RECOVER_TIME + i * mGameChannel && icaptionskill < ENERGY_RECOVER_TIME + 5 + i * mGameChannel) {										
																				value_offset = icaptionskill - ENERGY_RECOVER_TIME - i * mGameChannel + 2;
																				ifvalueneedmodify = true;
																} else if (icaptionskill >= ENERGY_RECOVER_TIME + 5 + i * mGameChannel && icaptionskill < ENERGY_RECOVER_TIME + 50 + i * mGameChannel) {
																				//种族判定，神话，机械。。。
																				for (int j = 0; j < attackindex_offset.Length; j ++) {
																								// Codes 5 to 49 into the band form nine sub-bands of
																								// 5, one per j. The bonus applies only if the
																								// attacker's heroattr[0] equals
																								// attackindex_offset[j] (j 0 and 1 map to 1 and 0,
																								// the rest to themselves). It is (position in
																								// sub-band + 2) × 1.8, so from 3.6 to 10.8.
																								if (icaptionskill >= ENERGY_RECOVER_TIME + 5 + j * 5 + i * mGameChannel && icaptionskill < ENERGY_RECOVER_TIME + 10 + j * 5 + i * mGameChannel) {
																												//当前的英雄
																												JSONNode h = hero_json ["heros"] [((int)(gamec_json ["battledown"] [attack - 6] ["heroid"].AsInt))];
																												if (h ["heroattr"] [0].AsInt == attackindex_offset [j]) {										
																																value_offset = (icaptionskill - ENERGY_RECOVER_TIME - 5 - j * 5 - i * mGameChannel + 2) * 1.8f;
	
																																ifvalueneedmodify = true;
																												}
	
																								}
																				}
	
																}
																// Band index picks the stat: 0 gDefend, 1 gAttack, 2
																// gDefendWu, 3 gDefendFa, 4 gCritical, 5 gRenXing, 6
																// lowers gHit, 7 raises it.
																if (ifvalueneedmodify) {
																				if (i == 0) {
																								gDefend = gDefend + value_offset;
																						
																				} else if (i == 1) {
																								gAttack = gAttack + value_offset;
																						
																				} else if (i == 2) {
																								gDefendWu = gDefendWu + value_offset;
																						
																				} else if (i == 3) {
																								gDefendFa = gDefendFa + value_offset;
																						
																				} else if (i == 4) {
																								gCritical = gCritical + value_offset;
																						
																				} else if (i == 5) {
																								gRenXing = gRenXing + value_offset;
																						
																				} else if (i == 6) {
																								gHit = gHit - value_offset;
																						
																				} else if (i == 7) {
																								gHit = gHit + value_offset;
																						
																				}
																}

												}
								}
								//计算目标加成
								//自己身上的技能*******************************************************
								for (iCount =0; iCount < (mSkills[attackskilll].Count - iStart) / 2; iCount ++) {
												// The pair count is (Count − 3)/2 rounded down; a
												// list of 8 entries gives pairs at [3,4] and [5,6],
												// and its last entry is ignored.
												int bidx = mSkills[attackskilll] [iStart + iCount * 2].AsInt;
								int bpar = mSkills[attackskilll] [iStart + iCount * 2 + 1].AsInt;
												//加成影响
												GameHeroBeiSkill heroskill = (GameHeroBeiSkill)bidx;
												if (heroskill == GameHeroBeiSkill.EHeroBeiSkillMoGong) {
																gAttack += bpar;
												} else if (heroskill == 0) {
																gDefend += bpar;
												} else if (heroskill == GameHeroBeiSkill.EHeroBeiSkillBaoJi) {
																gCritical += bpar;
												} else if (heroskill == GameHeroBeiSkill.EHeroBeiSkillMingZhong) {
																// Hit scales multiplicatively: gHit 100 with bpar 10
																// becomes 110, which skips the miss roll.
																gHit = gHit * (100 + bpar) / 100;
												}
				
								}
				
								//计算被攻击者减成
								iStart = 3;
								iCount = 0;
				
								// The target's passive pairs use the same layout; they raise its
								// resistances and lower the attacker's critical and hit.
								for (iCount =0; iCount < (mSkills[attackedskilll].Count - iStart) / 2; iCount++) {
												int bidx = mSkills[attackedskilll] [iStart + iCount * 2].AsInt;
								int bpar = mSkills[attackedskilll] [iStart + iCount * 2 + 1].AsInt;
												//加成影响
												GameHeroBeiSkill hs = (GameHeroBeiSkill)bidx;
												if (hs == GameHeroBeiSkill.EHeroBeiSkillWuKang) {
																gDefendWu += bpar;
												} else if (hs == GameHeroBeiSkill.EHeroBeiSkillFaKang) {
																gDefendFa += bpar;
												} else if (hs == GameHeroBeiSkill.EHeroBeiSkillRenXing) {
																gCritical -= bpar;
												} else if (hs == GameHeroBeiSkill.EHeroBeiSkillHuiBi) {
																// gHit 100 with bpar 15 becomes 85; the later roll
																// then misses when it exceeds 850, 149 of 1000
																// outcomes.
																gHit = gHit * (100 - bpar) / 100;
												}
				
								
								}

								// Magic example: attackvalue 200, gAttack 110, gDefendFa 20 gives
								// 200×110×80/10000 = 176. Physical damage uses gDefend with
								// gDefendWu instead. A defence of 100 or more yields zero or
								// below.
								if (gIsFaAttack) {
												ablood = (int)(attackvalue * gAttack * (100 - gDefendFa) / 10000);
								} else {
												ablood = (int)(attackvalue * gDefend * (100 - gDefendWu) / 10000);
								}
				
								// All operands are int: r.Next()%200 is 0–199, and /100 makes it 0
								// or 1. The factor is therefore 98 or 99 percent, so 176 becomes
								// 172 or 174.
								ablood = (int)(ablood * (98 + r.Next() % 200 / 100) / 100);
				
								if (gCritical > 0)
								{
												// r is replaced by a freshly seeded generator, so
												// later spread rolls at the line above also draw
												// from it.
												r = new System.Random(GetRandomSeed());				
												int v3 = r.Next () % 1000;				
					
												// v3 is 0–999, making gCritical a percent chance:
												// the default 20 crits when v3 < 200, one time in
												// five. A critical hit multiplies by 1.2 and
												// truncates, so 172 becomes 206.
												if (v3 < gCritical * 10) {
																ablood = (int)(ablood * 1.2f);
												}
								}
				
								// The miss check comes after the critical one, so a miss zeroes
								// even a critical hit; gHit of 100 or more skips it.
								if (gHit < 100) {
												r = new System.Random(GetRandomSeed());				
												int v4 = r.Next () % 1000;							
					
												if (v4 > gHit * 10) {
																ablood = 0;
												}
								}	
				
								return ablood;
				}

				/// <summary>
				/// Builds the hit record for attacker aidx under the current gHeroSkill: [aidx,
				/// skill, [target slots], [damage per target]], with numbers stored as strings. The
				/// base attack is the attacker's "attack" scaled by the float at mSkills[skill][3].
				/// Each target gets its own CalcSubBlood call and its own rolls.
				/// </summary>
				JSONNode Attack (int aidx, ArrayList dadixarray)
				{
								JSONNode guodanjd = SimpleJSON.JSONNode.Parse ("[]");
				
								//发动攻击角色
								guodanjd.Add (string.Empty + aidx);
								//角色技能
								guodanjd.Add (string.Empty + (int)gHeroSkill);
				
								//被攻击的角色
								JSONNode taskaryjd = SimpleJSON.JSONNode.Parse ("[]");
								for (int i =0; i < dadixarray.Count; i ++) {
												taskaryjd.Add (string.Empty + (int)dadixarray [i]);
								}
								guodanjd.Add (taskaryjd);
				
								//根据英雄的技能，确定被攻击者的动画和伤害
				
								//是否是法术攻击
								bool isfa = isAttackFa ();
				
								int attackvalue;
				
								//设置伤害数值
								if (aidx >= 6) {
												attackvalue = gamec_json ["battledown"] [aidx - 6] ["attack"].AsInt;
								} else {
												attackvalue = gamec_json ["battleup"] [aidx] ["attack"].AsInt;
								}
				
								// For example, attack 150 with multiplier 1.5 gives 225, truncated
								// to int.
								attackvalue = (int)(attackvalue * mSkills [(int)gHeroSkill] [3].AsFloat);
				
								// Must be set before the damage loop, since CalcSubBlood picks its
								// formula from gIsFaAttack.
								gIsFaAttack = isfa;
				
								JSONNode dps = SimpleJSON.JSONNode.Parse ("[]");
				
								for (int i = 0; i < dadixarray.Count; i ++) {
												int daidx = (int)dadixarray [i];
												int ablood = CalcSubBlood (aidx, daidx, attackvalue);
												dps.Add (string.Empty + ablood);
								}
								guodanjd.Add (dps);

								return guodanjd;
				}
	
				/// <summary>
				/// gSubBloodText stays raised while this runs. Over 0.75 s the card's slider eases
				/// from minf toward maxf. A dead hero in slot 6 or above is flagged in
				/// gIsHeroDeaths, removed from gmyherocount and sent to coDeath. A dead card in a
				/// lower slot also goes to coDeath, may award the next pending drop, and clears its
				/// slot.
				/// </summary>
				IEnumerator coSubBlood (float minf, float maxf, Transform ts, int daidx, bool aDeath, Vector3 orgpos, string strText, Color bcr, float bsc)
				{

								gSubBloodText++;
								float ftime = 0;
								float stime = 0.75f;
								float astime = stime;
				
								
				
								float ddist = maxf - minf;
								// da is the deceleration that covers ddist in astime. With ct the
								// time left, value = maxf − ½·da·ct², which is minf at the start
								// (ct 0.75) and approaches maxf as ct nears 0, moving fast at
								// first and then slowing.
								float da = 2 * ddist / (astime * astime);
				
				
								UISlider slider = ts.GetComponentInChildren<TrailList> ().cardinfo.GetComponentInChildren<UISlider> ();
								while (ftime < astime) {
												float ct = astime - ftime;
												// The slider is fetched every frame; a frame without
												// one skips the update, but time still advances.
												slider = ts.GetComponentInChildren<TrailList> ().cardinfo.GetComponentInChildren<UISlider> ();
												if (slider != null) {
																float blood = maxf - (0.5f) * ct * ct * da;
																float min = 0.03f;
																// Maps 0–1 onto 0.03–1 so an empty bar still shows a
																// sliver: 0 gives 0.03 and 0.5 gives 0.515.
																blood = min + blood * (1f - min);
																slider.value = blood;
												}
												ftime += Time.deltaTime;
												yield return 0;
								}
				
								if (daidx >= 6) {																						
												//死法
												if (aDeath) {
					mAudioManager.Play("Mt/music/sound_dead", false);
																gIsHeroDeaths [daidx - 6] = true;
																StartCoroutine (coDeath (ts, daidx));
																// isBattleLose is set once the count reaches zero or
																// below.
																gmyherocount--;
																if (gmyherocount <= 0)
																				isBattleLose = true;
												}
				
								} else {
												if (aDeath) {
																mAudioManager.Play("Mt/music/sound_dead", false);
																StartCoroutine (coDeath (ts, daidx));
					
																// Drops are consumed in order through
																// gItemStepIndex. Only the next pending entry is
																// checked, and it is used only when its position
																// field equals this slot, so a drop for another slot
																// waits for that slot's death. Its fields start at
																// gConstItemIndex: type, position, then values.
																if (gItemStepIndex < gBattleData ["I"].Count) {
																				JSONNode Innode = gBattleData ["I"] [gItemStepIndex];
																				int iItemType = Innode [gConstItemIndex].AsInt;
																				int iItemPos = Innode [gConstItemIndex + 1].AsInt;
																				if (iItemPos == daidx) {
																								// Type 0 adds the value at +2 to gBattleMoney. Types
																								// 1 and 2 append [value +2, value +3] to items_json
																								// hero or suit and show that list's length. Any
																								// other type only advances the index.
																								if (iItemType == 0) {
																												//加很多钱
																												mAudioManager.Play("Mt/music/sound_battledrop2", false);
																												GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/drop_gold");
																												gkUtility.SetGameObjectLayer(gcard, "3DBattleF");
				
																												gcard.transform.position = new Vector3(orgpos.x, orgpos.y, orgpos.z);
				
																												StartCoroutine (coEffect (gcard, "drop_gold"));
				
																												gBattleMoney += Innode [gConstItemIndex + 2].AsInt;
				
																												utm = _UIPanel_Second.transform.FindChild("title").FindChild("ui_battle_top").FindChild("battleinfoup").FindChild("money").FindChild("value")
																				.GetComponent<UILabel> ();
						
																												utm.text = string.Empty + gBattleMoney;
				
																								} else if (iItemType == 1) {
																												mAudioManager.Play("Mt/music/sound_battledrop1", false);
																												//多张灰卡片
																												GameObject gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/drop_card");
																												gkUtility.SetGameObjectLayer(gcard, "3DBattleF");
				
																												gcard.transform.position = new Vector3(orgpos.x, orgpos.y, orgpos.z);
																												JSONNode njd = SimpleJSON.JSONNode.Parse ("[]");
																												njd.Add (string.Empty + Innode [gConstItemIndex + 2].AsInt);
																												njd.Add (string.Empty + Innode [gConstItemIndex + 3].AsInt);
																												items_json ["hero"].Add (njd);
				
																												StartCoroutine (coEffect (gcard, "drop_card"));
				
																												utm = _UIPanel_Second.transform.FindChild("title").FindChild("ui_battle_top").FindChild("battleinfoup").FindChild("graycard").FindChild("value")
																				.GetComponent<UILabel> ();
																												utm.text = string.Empty + items_json ["hero"].Count;
				
																								} else if (iItemType == 2) {
																												mAudioManager.Play("Mt/music/sound_battledrop1", false);
																												//多张蓝卡片
																												JSONNode njd = SimpleJSON.JSONNode.Parse ("[]");
																												njd.Add (string.Empty + Innode [gConstItemIndex + 2].AsInt);
																												njd.Add (string.Empty + Innode [gConstItemIndex + 3].AsInt);
																												items_json ["suit"].Add (njd);
				
																												GameObject gcard = null;
				
																												// gYBTaskIndex −1 selects drop_box, otherwise
																												// drop_huizhang; the coEffect name follows the same
																												// choice.
																												if (gYBTaskIndex != -1) {
																																gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/drop_huizhang");
																												} else {
																																gcard = GTools.LoadResourcesGameObject ("Mt/Effect/new/drop_box");
																												}
																												gkUtility.SetGameObjectLayer(gcard, "3DBattleF");
				
																												gcard.transform.position = new Vector3(orgpos.x, orgpos.y, orgpos.z);
				
																												if (gYBTaskIndex == -1) {
																																StartCoroutine (coEffect (gcard, "drop_box"));
																												} else {
																																StartCoroutine (coEffect (gcard, "huizhang"));
																												}
				
																												utm = _UIPanel_Second.transform.FindChild("title").FindChild("ui_battle_top").FindChild("battleinfoup").FindChild("bluecard").FindChild("value")
																				.GetComponent<UILabel> ();
																												utm.text = string.Empty + items_json ["suit"].Count;
																								}
																								gItemStepIndex++;
																				}
	
																}
						
																// heroid −1 marks this battleup slot as emptied, and
																// enermy_count falls by one per card killed.
																gamec_json ["battleup"] [daidx] ["heroid"].AsInt = -1;
																enermy_count--;
												}
								}
				
								gSubBloodText--;
				}
}
