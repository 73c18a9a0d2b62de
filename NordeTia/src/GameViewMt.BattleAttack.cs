/*
 * Picks targets for a battle action, builds a JSON record for heals, and plays heal and effect
 * animations as Unity coroutines. All combatants share one index space: 0–5 are slots of
 * gamec_json["battleup"], 6–11 are slots of gamec_json["battledown"] (index minus 6), and heroid
 * -1 marks an empty slot. gIsHeroDeaths is checked only for down slots here. AttackEx reads the
 * shared gHeroSkill and chooses targets through getTreatHero, GetAttackIndexByRandom or
 * GetAttackIndex, then returns a node from Treat, Treats or Attack; coAttackEx later plays that
 * node, and coTreats applies the heal amounts to resblood. GetNextAttack and UpdateRoundStep move
 * the turn cursors actdownindex, actupindex and roundstep.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;


public partial class GameViewMt : MonoBehaviour
{
	/// <summary>
	/// Returns the action node for the attacker at global index attackidx, based on the current
	/// gHeroSkill. Heal skills return early through Treat or Treats; every other skill ends in
	/// Attack with a list of target indices.
	/// </summary>
	JSONNode AttackEx(int attackidx)//发动攻击,attackidx表示攻击者的索引
	{
		if (gHeroSkill == GameHeroSkill.EHeroSkillTreatment||gHeroSkill == GameHeroSkill.EHeroSkillXinYangZhiYun||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiXinYangZhiYun||gHeroSkill == GameHeroSkill.EHeroSkillQiangXiaoZhiliao||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQiangXiaoZhiliao) {
			// For one-target heals, when getTreatHero finds no candidate the caster heals itself,
			// so the Treat node always has exactly one target.
			ArrayList daidxarray = getTreatHero (attackidx, 1);
			if (daidxarray.Count == 0) {
				return Treat (attackidx, attackidx);
			} else {
				return Treat (attackidx, (int)daidxarray [0]);
			}
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillQuanYuZhiFeng||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQuanYuZhiFeng) {
			// The two group heals differ only in the count passed to getTreatHero, 6 here and 3
			// below, and both hand the whole list to Treats.
			ArrayList daidxarray = getTreatHero (attackidx, 6);
			return Treats (attackidx, daidxarray);
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillZhiYuBoDong||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiZhiYuBoDong) {
			ArrayList daidxarray = getTreatHero (attackidx, 3);
			return Treats (attackidx, daidxarray);
		}
				ArrayList al = new ArrayList ();
				bool isneedexchange = false;
				// BingHuanShu and ShengShenZhiCai, like LuoLeiZheng below, keep their skill even
				// when the random list is empty; the other area skills fall back to a single
				// target.
				if (gHeroSkill == GameHeroSkill.EHeroSkillBingHuanShu||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiBingHuanShu) {
						al = GetAttackIndexByRandom (attackidx, TRandomType.ERandom3);
				} else if (gHeroSkill == GameHeroSkill.EHeroSkillShengShenZhiCai||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShengShenZhiCai) {
						al = GetAttackIndexByRandom (attackidx, TRandomType.ERandom3);
				} else if (gHeroSkill == GameHeroSkill.EHeroSkillRuoDianSheJi||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiRuoDianSheJi) {
						al = GetAttackIndexByRandom (attackidx, TRandomType.ERandom3Back);
						if (al.Count == 0) {
							// The fallback overwrites the shared gHeroSkill with gNormalSkill, so
							// Attack and any later replay of this action see the normal skill
							// rather than the one first chosen.
							gHeroSkill = gNormalSkill;
							isneedexchange = true;
						}
				} else if (gHeroSkill == GameHeroSkill.EHeroSkillShanDianMao||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShanDianMao) {
						al = GetAttackIndexByRandom (attackidx, TRandomType.ERandom2V);
						if (al.Count == 0) {
							gHeroSkill = gNormalSkill;
							isneedexchange = true;
						}
				} else if (gHeroSkill == GameHeroSkill.EHeroSkillLianXuSheJi||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiLianXuSheJi) {
						al = GetAttackIndexByRandom (attackidx, TRandomType.ERandom2);
						if (al.Count == 0) {
							gHeroSkill = gNormalSkill;
							isneedexchange = true;
						}
				} else if (gHeroSkill == GameHeroSkill.EHeroSkillHuiXuan || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiHuiXuan||gHeroSkill == GameHeroSkill.EHeroSkillZhengKongRe || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiZhengKongRe) {
						al = GetAttackIndexByRandom (attackidx, TRandomType.ERandom3Front);
						if (al.Count == 0) {
							gHeroSkill = gNormalSkill;
							isneedexchange = true;
						}
				} else if (gHeroSkill == GameHeroSkill.EHeroSkillLuoLeiZheng||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiLuoLeiZheng) {
				al = GetAttackIndexByRandom (attackidx, TRandomType.ERandomAll);
				} else {
						// Any skill not listed above is handled as a single-target attack.
						isneedexchange = true;
				}
				// The single target from GetAttackIndex replaces the list, and it is -1 when the
				// opposing side has no valid slot.
				if (isneedexchange) {
						int daidx = GetAttackIndex (attackidx);
						al = new ArrayList ();
						al.Add (daidx);
				}
			return Attack (attackidx, al);
	}

	/// <summary>
	/// Plays a node produced by AttackEx. Heal skills go to coTreats; for other skills the attack
	/// animation is skipped when the node's second entry is 200 or 202.
	/// </summary>
	IEnumerator coAttackEx (int attackidx, JSONNode snode)//发动攻击,attackidx表示攻击者的索引
	{
		// This skill list has to match the heal branches of AttackEx, or a heal node would be sent
		// to coAttack instead.
		if (gHeroSkill == GameHeroSkill.EHeroSkillTreatment||gHeroSkill == GameHeroSkill.EHeroSkillXinYangZhiYun||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiXinYangZhiYun||gHeroSkill == GameHeroSkill.EHeroSkillQiangXiaoZhiliao
			||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQiangXiaoZhiliao||gHeroSkill == GameHeroSkill.EHeroSkillQuanYuZhiFeng||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQuanYuZhiFeng||gHeroSkill == GameHeroSkill.EHeroSkillZhiYuBoDong||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiZhiYuBoDong) {
			yield return StartCoroutine (coTreats (attackidx, snode));
		}else if (snode [1].AsInt != 200&&snode [1].AsInt != 202) {
				yield return StartCoroutine (coAttack (attackidx, snode));
			}
	}

	/// <summary>
	/// Starts the next round. GetNextAttack calls it when the down-side cursor wraps past slot 5,
	/// and it resets that cursor to slot 0.
	/// </summary>
	void UpdateRoundStep ()
	{
		roundstep++;
		actdownindex = 0;
	}

	/// <summary>
	/// Pairs down slot i with up slot (i+3) mod 6 and stops at the first i where either side has a
	/// hero, storing the pair in gAttackDownIndex and gAttackUpIndex. It returns true when the down
	/// hero is present and alive, and false when only the up hero exists. If no pair has anyone, it
	/// returns false and leaves both fields unchanged. Example: down slot 0 empty, up slot 3 filled
	/// gives indices 0 and 3 and returns false.
	/// </summary>
	bool GetAttackIndex ()
	{
		int[] indexs = new int[] {0, 1, 2, 3, 4, 5};
		int[] indexus = new int[] {3, 4, 5, 0, 1, 2};
		for (int i = 0; i < 6; i++) {
			if (gamec_json ["battledown"] [indexs [i]] ["heroid"].AsInt != -1 && !gIsHeroDeaths [i]) {
				gAttackDownIndex = indexs [i];
				gAttackUpIndex = indexus [i];
				return true;
			} else if (gamec_json ["battleup"] [indexus [i]] ["heroid"].AsInt != -1) {
				gAttackDownIndex = indexs [i];
				gAttackUpIndex = indexus [i];
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the global index of the next hero to act but does not move past it, so the caller
	/// must advance actdownindex or actupindex. Empty or dead down slots and empty up slots are
	/// skipped, and each skip also passes the turn to the other side. At least one usable slot must
	/// exist or the loop never ends. Example: isdownact true with actdownindex 5 empty wraps to 0
	/// through UpdateRoundStep, then the up side is checked.
	/// </summary>
	int GetNextAttack (bool isdownact)
	{
		while (true) {
			if (isdownact) {
				if (gamec_json ["battledown"] [actdownindex] ["heroid"].AsInt == -1) {
					actdownindex++;
					if (actdownindex == 6) {
						UpdateRoundStep ();
						actdownindex = 0;
					}
					isdownact = !isdownact;
					continue;
				} else if (gIsHeroDeaths [actdownindex]) {
					actdownindex++;
					if (actdownindex == 6) {
						UpdateRoundStep ();
						actdownindex = 0;
					}
					isdownact = !isdownact;
					continue;
				} else {
					// Down heroes are reported in the 6–11 range, while up heroes come back as
					// their raw slot 0–5.
					return actdownindex + 6;
				}
			} else {
				// Up slots are checked only for emptiness; gIsHeroDeaths is not read on this side.
				if (gamec_json ["battleup"] [actupindex] ["heroid"].AsInt == -1) {
					actupindex++;
					if (actupindex == 6) {
						actupindex = 0;
					}
					isdownact = !isdownact;
					continue;
				} else {
					return actupindex;
				}
			}
		}
	}

	/// <summary>
	/// For a down attacker (aidx &gt;= 6), targets are drawn from occupied up slots 0–5 as rt
	/// selects; these are filtered on heroid alone, with no death check. For an up attacker rt is
	/// ignored. An empty result makes AttackEx fall back to one target for several skills.
	/// </summary>
	ArrayList GetAttackIndexByRandom (int aidx, TRandomType rt)//返回攻击者的攻击目标,随机数目标
	{
		ArrayList daidxarray = new ArrayList ();
		ArrayList cardarray = new ArrayList ();
		if (aidx >= 6) {
			for (int i = 0; i < 6; i++) {
				if (gamec_json ["battleup"] [i] ["heroid"].AsInt != -1) {
					cardarray.Add (i);
				}
			}
			if(rt == TRandomType.ERandomAll){
				return cardarray;
			}
			// Shuffles with as many random pair swaps as there are candidates, then keeps the
			// first three, or all of them if fewer. Example: candidates [0,2,3,5] get four swaps,
			// say to [3,0,5,2], giving targets 3, 0, 5.
			if (rt == TRandomType.ERandom3) {
				for (int i = 0; i < cardarray.Count; i++) {
					swap (cardarray);
				}
				int counttemp = (cardarray.Count < 3) ? cardarray.Count : 3;
				for (int i = 0; i < counttemp; i++) {
					daidxarray.Add ((int)cardarray [i]);
				}
			} else if (rt == TRandomType.ERandom2) {
				// With fewer than two candidates the result is empty rather than a single target.
				if (cardarray.Count >= 2) {
					for (int i = 0; i < cardarray.Count; i++) {
						swap (cardarray);
					}
					int counttemp = (cardarray.Count < 2) ? cardarray.Count : 2;
					for (int i = 0; i < counttemp; i++) {
						daidxarray.Add ((int)cardarray [i]);
					}
				}
			} else if (rt == TRandomType.ERandom3Back) {
				// Keeps the occupied slots 0–2 in slot order, with no shuffling.
				for (int i = 0; i < cardarray.Count; i++) {
					int temp = (int)cardarray [i];
					if (temp < 3) {
						daidxarray.Add (temp);
					}
				}
			} else if (rt == TRandomType.ERandom3Front) {
				for (int i = 0; i < cardarray.Count; i++) {
					int temp = (int)cardarray [i];
					if (temp >= 3) {
						daidxarray.Add (temp);
					}
				}
				// When slots 3, 4 and 5 are all filled the order becomes 4, 3, 5; with fewer, slot
				// order is kept.
				if (daidxarray.Count == 3) {
					int temp = (int)daidxarray [0];
					daidxarray [0] = (int)daidxarray [1];
					daidxarray [1] = temp;
				}
			} else if (rt == TRandomType.ERandom2V) {
				// Looks for columns i from 0 to 2 where both slot i and slot i+3 are occupied,
				// picks one at random and returns that pair. Example: only column 1 qualifies,
				// giving [1, 4]; with no column the list stays empty.
				cardarray.Clear ();
				for (int i = 0; i < 3; i++) {
					if (gamec_json ["battleup"] [i] ["heroid"].AsInt != -1 && gamec_json ["battleup"] [i + 3] ["heroid"].AsInt != -1) {
						cardarray.Add (i);
					}
				}
				if (cardarray.Count > 0) {
					for (int i = 0; i < cardarray.Count; i++) {
						swap (cardarray);
					}
					daidxarray.Add ((int)cardarray [0]);
					daidxarray.Add ((int)cardarray [0] + 3);
				}
			}
		} else {
			// Up attackers always get a shuffled pick of at most three living down heroes, each
			// shifted by 6, even for ERandomAll.
			for (int i = 0; i < 6; i++) {
				if (gamec_json ["battledown"] [i] ["heroid"].AsInt != -1 && !gIsHeroDeaths [i]) {
					cardarray.Add (i);
				}
			}
			for (int i = 0; i < cardarray.Count; i++) {
				swap (cardarray);
			}
			int counttemp = (cardarray.Count < 3) ? cardarray.Count : 3;
			for (int i = 0; i < counttemp; i++) {
				daidxarray.Add ((int)cardarray [i] + 6);
			}
		}
		return daidxarray;
	}

	/// <summary>
	/// Swaps two randomly chosen positions of the list in place; nothing changes when both picks
	/// are equal. Each position is (r.Next() mod count*10000) / 10000, which lies in 0..count-1
	/// because r.Next() is never negative. Example: count 4 and a remainder of 27345 give position
	/// 2. Callers loop count times, so an empty list never reaches the modulo.
	/// </summary>
	void swap (ArrayList cardswap)
	{
		int count = cardswap.Count;
		int idx1 = (r.Next () % (count * 10000)) / 10000;
		int idx2 = (r.Next () % (count * 10000)) / 10000;
		if (idx1 != idx2) {
			int temp = (int)cardswap [idx1];
			cardswap [idx1] = (int)cardswap [idx2];
			cardswap [idx2] = temp;
		}
	}

	/// <summary>
	/// Chooses one target and returns its global index, or -1 when none is found. A down attacker
	/// maps its slot to up slot 3 + (slot mod 3) and scans from there to 5, then 3–5, then 0–2.
	/// Example: aidx 10 is slot 4, so it checks up 4 and 5, then 3, 4, 5, then 0, 1, 2. An up
	/// attacker scans living down slots from its own column (aidx mod 3) up to 2, then all of 0–5,
	/// and returns slot + 6.
	/// </summary>
	int GetAttackIndex (int aidx)//返回攻击者的攻击目标
	{
		if (aidx >= 6) {
			int ix;
			if (aidx >= 9) {
				ix = 3 + (aidx - 6 - 3);
			} else {
				ix = 3 + (aidx - 6);
			}
			for (int i = ix; i < 6; i++) {
				if (gamec_json ["battleup"] [i] ["heroid"].AsInt != -1) {
					return i;
				}
			}
			for (int i = 3; i < 6; i++) {
				if (gamec_json ["battleup"] [i] ["heroid"].AsInt != -1) {
					return i;
				}
			}
			for (int i = 0; i < 3; i++) {
				if (gamec_json ["battleup"] [i] ["heroid"].AsInt != -1) {
					return i;
				}
			}
		} else if (aidx >= 3) {
			for (int i = 6 + (aidx - 3); i < 9; i++) {
				if (gamec_json ["battledown"] [i - 6] ["heroid"].AsInt != -1 && !gIsHeroDeaths [i - 6]) {
					return i;
				}
			}
			for (int i = 6; i < 12; i++) {
				if (gamec_json ["battledown"] [i - 6] ["heroid"].AsInt != -1 && !gIsHeroDeaths [i - 6]) {
					return i;
				}
			}
		} else {
			for (int i = 6 + aidx; i < 9; i++) {
				if (gamec_json ["battledown"] [i - 6] ["heroid"].AsInt != -1 && !gIsHeroDeaths [i - 6]) {
					return i;
				}
			}
			for (int i = 6; i < 12; i++) {
				if (gamec_json ["battledown"] [i - 6] ["heroid"].AsInt != -1 && !gIsHeroDeaths [i - 6]) {
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Builds the heal node [caster, skill, [targets], [amounts]], storing every value as a string
	/// that later AsInt reads parse back. Each target gets the same amount: the caster's attack
	/// times the float at position 3 of the skill's mSkills entry, truncated. Example: attack 155 ×
	/// 0.5 = 77.5, stored as 77.
	/// </summary>
	JSONNode Treats(int aidx, ArrayList daidxarray)
	{	
		JSONNode nd = JSONNode.Parse ("[]");
		nd.Add (string.Empty+aidx);
		nd.Add (string.Empty+(int)gHeroSkill);
		JSONNode ndt = JSONNode.Parse ("[]");
		for (int i = 0; i < daidxarray.Count; i++) {
			ndt.Add (string.Empty+(int)daidxarray [i]);
		}
		nd.Add (ndt);
		int aatt;
		if (aidx >= 6) {
			aatt = gamec_json ["battledown"] [aidx - 6] ["attack"].AsInt;
		} else {
			aatt = gamec_json ["battleup"] [aidx] ["attack"].AsInt;
		}
		int subblood = (int)(aatt * mSkills [(int)gHeroSkill] [3].AsFloat);
		JSONNode ndd = JSONNode.Parse ("[]");
		for (int i = 0; i < daidxarray.Count; i++) {
			ndd.Add (string.Empty+subblood);
		}
		nd.Add (ndd);
		return nd;
	}

	/// <summary>
	/// Plays a heal node in this order: caster highlight, caster and hit effects, a wait, floating
	/// numbers, then the resblood update with its bar animation, and finally coPlaySmall on the
	/// caster. The amounts in snode[3] are applied only here, so resblood changes when the node is
	/// played, not when Treat or Treats builds it.
	/// </summary>
	IEnumerator coTreats(int aidx,JSONNode snode)
    {
		gPlayTreatCount = 0;

		ArrayList daidxarray = new ArrayList ();
		for (int i = 0; i < snode[2].Count; i++) {
			daidxarray.Add (snode [2] [i].AsInt);
		}
		
		// Heroes are found in the battle UI as down/lineup_memberN or up/lineup_memberN, where N
		// is the slot plus 1.
		Transform tsdown = ui_battle.transform.FindChild ("down");
		Transform tsup = ui_battle.transform.FindChild ("up");
		float stime = 0f;
		Transform ts;
		if (aidx >= 6) {
			ts = tsdown.FindChild ("lineup_member" + (aidx-6+1));
		} else {
			ts = tsup.FindChild ("lineup_member" + (aidx+1));
		}

		Transform tsm = ts;
		Vector3 orgpos = Vector3.one;
		// Only the basic treatment skips the enlarged opening from coPlayStartAttack; every other
		// heal waits for that opening to finish.
		if (gHeroSkill == GameHeroSkill.EHeroSkillTreatment) {
			gIsNeedBig = false;
		} else {
			gIsNeedBig = true;
		}
		if(gIsNeedBig){
			yield return StartCoroutine (coPlayStartAttack(ts));
		}
		gIsTextOn = false;
		// The caster effect coroutine runs alongside the rest and is not awaited.
		if (gHeroSkill == GameHeroSkill.EHeroSkillTreatment) {
			StartCoroutine (coPlayTreat(ts, "new/heal_attack", "Mt/Music/Battle/zls", aidx));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillXinYangZhiYun||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiXinYangZhiYun) {
			StartCoroutine (coPlayTreat(ts, "new/faithimprint_attack", "Mt/Music/Battle/xyzy", aidx));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillQiangXiaoZhiliao||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQiangXiaoZhiliao) {
			StartCoroutine (coPlayTreat(ts, "new/greaterheal_attack", "Mt/Music/Battle/qxzl", aidx));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillQuanYuZhiFeng||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQuanYuZhiFeng) {
			StartCoroutine (coPlayTreat(ts, "new/curewind_attack", "Mt/Music/Battle/qyzf", aidx));
		} else if (gHeroSkill == GameHeroSkill.EHeroSkillZhiYuBoDong||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiZhiYuBoDong) {
			StartCoroutine (coPlayTreat(ts, "new/curefluctuations_attack", "Mt/Music/Battle/zybd", aidx));
		}
		stime = 0f;
		ArrayList tss = new ArrayList ();
		ArrayList orgposs = new ArrayList ();
		ArrayList subbloods = new ArrayList ();
		for (int i = 0; i < daidxarray.Count; i++) {
			int daidx = (int)daidxarray [i];
			
			if (daidx >= 6) {
				ts = tsdown.FindChild ("lineup_member" + (daidx-6+1));
			} else {
				ts = tsup.FindChild ("lineup_member" + (daidx+1));
			}
			// Each target's transform and position are stored in parallel lists by target order.
			// The text and health loops below reuse them by the same index and put each transform
			// back at its stored position.
			orgpos = new Vector3 (ts.transform.position.x, ts.transform.position.y, ts.transform.position.z);
			orgposs.Add (orgpos);
			tss.Add (ts);
			if (gHeroSkill == GameHeroSkill.EHeroSkillTreatment) {
				GameObject geffect = GTools.LoadResourcesGameObject("Mt/Effect/new/heal_hit");
				gkUtility.SetGameObjectLayer(geffect, "3DBattleF");
				geffect.transform.position = new Vector3 (orgpos.x, orgpos.y, orgpos.z);
				StartCoroutine (coEffectTreat(geffect, "heal_star", 0.4f, 0.3f));
			} else if (gHeroSkill == GameHeroSkill.EHeroSkillXinYangZhiYun||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiXinYangZhiYun) {
				GameObject geffect = GTools.LoadResourcesGameObject("Mt/Effect/new/faithimprint_hit");
				geffect.transform.position = new Vector3 (orgpos.x, orgpos.y, orgpos.z);
				// A caster that heals itself gets the hit effect at double the usual scale.
				// isFilpY is true for up-side targets and flips the emitters' vertical velocity.
				if(aidx == daidx){
					SetParticleScale(geffect, 2.5f, (daidx<6), false);
				}else{
					SetParticleScale(geffect, 1.25f, (daidx<6), false);
				}
				StartCoroutine (coEffectTreat(geffect, "faithimprint_hit", 0.8f, 0.1f));
			} else if (gHeroSkill == GameHeroSkill.EHeroSkillQiangXiaoZhiliao||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQiangXiaoZhiliao) {
				GameObject geffect = GTools.LoadResourcesGameObject("Mt/Effect/new/greaterheal_hit");
				geffect.transform.position = new Vector3 (orgpos.x, orgpos.y, orgpos.z);
				if(aidx == daidx){
					SetParticleScale(geffect, 2.5f, (daidx<6), false);
				}else{
					SetParticleScale(geffect, 1.25f, (daidx<6), false);
				}
				StartCoroutine (coEffectTreat(geffect, "greaterheal_attack_light", 0.8f, 0.1f));
			} else if (gHeroSkill == GameHeroSkill.EHeroSkillQuanYuZhiFeng||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiQuanYuZhiFeng) {
				GameObject geffect = GTools.LoadResourcesGameObject("Mt/Effect/new/curewind_hit");
				geffect.transform.position = new Vector3 (orgpos.x, orgpos.y, orgpos.z);
				if(aidx == daidx){
					SetParticleScale(geffect, 2f, (daidx<6), false);
				}else{
					SetParticleScale(geffect, 1f, (daidx<6), false);
				}
				StartCoroutine (coEffectTime(geffect, "curewind_hit_wind", 0.8f, 0));
			} else if (gHeroSkill == GameHeroSkill.EHeroSkillZhiYuBoDong||gHeroSkill == GameHeroSkill.EHeroSkillGaoJiZhiYuBoDong) {
				GameObject geffect = GTools.LoadResourcesGameObject("Mt/Effect/new/curefluctuations_hit");
				geffect.transform.position = new Vector3 (orgpos.x, orgpos.y, orgpos.z);
				StartCoroutine (coEffectTime(geffect, "curefluctuations_light", 0.8f, 0));
			}
		}
		// The hit effects get twice gHitWaitSeconds before the numbers appear.
		yield return new WaitForSeconds (gHitWaitSeconds*2);
		for (int i = 0; i < daidxarray.Count; i++) {
			int subbloodv = snode [3] [i].AsInt;
			int bsc = 0;
			string strs;
			// With skill text shown, the label carries the skill name from position 0 of mSkills
			// and bsc stays 0. Otherwise snode[4] sets bsc to 2 when nonzero and 1 when zero. Only
			// bsc 1 selects bloodanim_addHP, so both 0 and 2 play bloodanim_addHP_baoji.
			if(isShowSkillText){
				strs = (string)mSkills[(int)gHeroSkill][0]+"\n+"+subbloodv;
			}else{
				strs = "+"+subbloodv;
				int fcbloodv = snode[4][i].AsInt;
				strs = "+"+subbloodv;
				if(fcbloodv != 0){
					bsc = 2;
				}else{
					bsc = 1;
				}
			}
			StartCoroutine (coText ((Transform)tss [i], strs, bsc == 1 ? "bloodanim_addHP" : "bloodanim_addHP_baoji"));
		}
		for (int i = 0; i < daidxarray.Count; i++) {
			int daidx = (int)daidxarray [i];
			ts = (Transform)tss [i];
			orgpos = (Vector3)orgposs [i];
			int subbloodv = snode [3] [i].AsInt;
			// The heal is capped at the maximum blood. Example: blood 1000, resblood 700 and a
			// heal of 400 give 1100, clamped to 1000, so the bar animates from 0.7 to 1.0; the
			// clamped value is written back to gamec_json.
			if (daidx >= 6) {
				int blood = gamec_json ["battledown"] [daidx - 6] ["blood"].AsInt;
				int resblood = gamec_json ["battledown"] [daidx - 6] ["resblood"].AsInt;
				float olifex = resblood * 1f / blood;
				resblood += subbloodv;
				if (resblood >= blood) {
					resblood = blood;
				}
				float nlifex = resblood * 1f / blood;
				gamec_json ["battledown"] [daidx - 6] ["resblood"].AsInt = resblood;
				StartCoroutine (coSubBlood (olifex, nlifex, ts, daidx, false, orgpos, "+" + snode [3] [i].AsInt, Color.green, 1));
			} else {
				int blood = gamec_json ["battleup"] [daidx] ["blood"].AsInt;
				int resblood = gamec_json ["battleup"] [daidx] ["resblood"].AsInt;
				float olifex = resblood * 1f / blood;
				resblood += subbloodv;
				if (resblood >= blood) {
					resblood = blood;
				}
				float nlifex = resblood * 1f / blood;
				StartCoroutine (coSubBlood (olifex, nlifex, ts, daidx, false, orgpos, "+" + snode [3] [i].AsInt, Color.green, 1));
				gamec_json ["battleup"] [daidx] ["resblood"].AsInt = resblood;
			}
			ts.transform.position = orgpos;
		}

		yield return StartCoroutine (coPlaySmall(tsm));
	}

	JSONNode Treat(int aidx, int daidx)
	{	
		JSONNode nd = JSONNode.Parse ("[]");
		nd.Add (string.Empty+aidx);
		nd.Add (string.Empty+(int)gHeroSkill);
		JSONNode ndt = JSONNode.Parse ("[]");
		ndt.Add (string.Empty+daidx);
		nd.Add (ndt);
		int aatt;
		if (aidx >= 6) {
			aatt = gamec_json ["battledown"] [aidx - 6] ["attack"].AsInt;
		} else {
			aatt = gamec_json ["battleup"] [aidx] ["attack"].AsInt;
		}
		int subblood = (int)(aatt * mSkills [(int)gHeroSkill] [3].AsFloat);
		JSONNode nddd = JSONNode.Parse ("[]");
		nddd.Add (string.Empty+subblood);
		nd.Add (nddd);
		return nd;
	}

	/// <summary>
	/// Counts the floating-text coroutines still on screen: coText adds one when it starts and
	/// removes it after destroying its label.
	/// </summary>
	public int iAniText {
		get {
			return _iAniText;
		}
		set {
			_iAniText = value;
		}
	}

	/// <summary>
	/// Shows strText as a floating label on hero transform ts. The label is created under
	/// _UIPanel_Second, then moved onto the cardinfo of the TrailList under ts at half scale and
	/// depth 20. It lasts exactly the length of the named clip and is then destroyed. ts is
	/// expected to have a TrailList in its children.
	/// </summary>
	IEnumerator coText(Transform ts, string strText, string clipName)
	{
		iAniText++;
		GameObject obj = GTools.AddNGUIChild(_UIPanel_Second, "Mt/2DUI/GameNGUI/Ui/ui_battle/bloodLabel");
		TrailList tl = ts.GetComponentInChildren<TrailList> ();
		obj.transform.parent = tl.cardinfo.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one * 0.5f;
		UILabel label = obj.GetComponentInChildren<UILabel>();
		label.depth = 20;
		label.text = strText;
		Animation a = obj.GetComponentInChildren<Animation>();
		a.Play(clipName);
		yield return new WaitForSeconds(a[clipName].length);
		DestroyObject(obj);
		iAniText--;
	}


/// <summary>
/// When go exists and the third entry of record_json["Music"] is 1, hides the effect by
/// deactivating every object under go that holds a legacy ParticleEmitter or a ParticleSystem, plus
/// the child named effect. GetComponentsInChildren includes go itself, so a particle component on
/// the root deactivates go too.
/// </summary>
void GamePerformanceOptimization (GameObject go){
	if(go !=null && record_json ["Music"][2].AsInt == 1)
	{
		ParticleEmitter[] particleEmitters = go.GetComponentsInChildren<ParticleEmitter>();
		for (int i = 0; i < particleEmitters.Length; i++)
			particleEmitters[i].gameObject.SetActive(false);
		
		ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particles.Length; i++)
			particles[i].gameObject.SetActive(false);
		Transform lightT =  go.transform.FindChild("effect");
		if(lightT != null){
			gkUtility.ActiveGameObject(lightT.gameObject,false);
		}
	}
}

/// <summary>
/// Scales an effect in place by multiplying its current local scale, and each legacy emitter's size
/// range and local velocity, by scale, so repeated calls compound. Example: minSize 0.4 with scale
/// 2.5 becomes 1.0. isFilpY negates the emitters' vertical velocity, while the transform's z is
/// negated only when goneed is also true. ParticleSystem components are left untouched.
/// </summary>
void SetParticleScale(GameObject go ,float scale, bool isFilpY, bool goneed = false){
	Vector3 vs = go.transform.localScale;
	if(isFilpY && goneed){
		go.transform.localScale = new Vector3(vs.x*scale, vs.y*scale, -vs.z*scale);
	}else{
		go.transform.localScale = new Vector3(vs.x*scale, vs.y*scale, vs.z*scale);
	}

	ParticleEmitter[] particleEmitters = go.GetComponentsInChildren<ParticleEmitter>();
	float ncoef = scale;
	for (int i = 0; i < particleEmitters.Length; i++){
		particleEmitters[i].minSize *= scale;
		particleEmitters[i].maxSize *= scale;
		if(isFilpY){
			particleEmitters[i].localVelocity = new Vector3(particleEmitters[i].localVelocity.x*ncoef, -particleEmitters[i].localVelocity.y*ncoef, particleEmitters[i].localVelocity.z*ncoef);
		}else{
			particleEmitters[i].localVelocity = new Vector3(particleEmitters[i].localVelocity.x*ncoef, particleEmitters[i].localVelocity.y*ncoef, particleEmitters[i].localVelocity.z*ncoef);
		}
	}
}

/// <summary>
/// Shows gani for gtime seconds, counted frame by frame with Time.deltaTime, then destroys it. It
/// then spawns effectname shifted on z by +1.42 when isDownAttack is false or -1.42 when true, plus
/// nscene_dz times (gBattleStep + 1).
/// </summary>
IEnumerator coEffectLuoLei(GameObject gani, float gtime, string effectname, float sntime, float stime)
{
	float ftime = 0f;
	if(gani != null){
		gkUtility.ActiveGameObject(gani, true);
	}
	while(ftime<gtime){
		ftime+=Time.deltaTime;
		yield return 0;
	}
	if (gani != null) {
		DestroyObject (gani);
	}
	gani = null;
	GameObject goef = GTools.LoadResourcesGameObject(effectname);
	Animation[] anis = goef.GetComponentsInChildren<Animation>();
	if (!isDownAttack) {
		goef.transform.localPosition += new Vector3 (0, 0, 1.42f);
	} else {
		goef.transform.localPosition += new Vector3 (0, 0, -1.42f);
	}
	goef.transform.localPosition += nscene_dz*(gBattleStep+1);
	// These three skills keep the effect for a fixed 1.2 seconds. Every other skill destroys it
	// once none of its Animation components is playing, which happens at once if it has none.
	if (gHeroSkill == GameHeroSkill.EHeroSkillNuQiBaoFa ||gHeroSkill == GameHeroSkill.EHeroSkillSnowStorm||gHeroSkill == GameHeroSkill.EHeroSkillShengGuangPuZhao) {
		yield return new WaitForSeconds (1.2f);
	} else {
		while (true) {
			bool ais = true;
			for (int i = 0; i < anis.Length; i++) {
				if (anis [i].isPlaying) {
					ais = false;
				}
			}
			if (ais) {
				break;
			}
			yield return 0;
		}
	}
	DestroyObject(goef);
}
}
