/*
 * Drives battle visual effects as Unity coroutines, most of which follow one pattern: load or
 * receive an effect object, usually parent it under aniObj, play its Animation clips, wait frame
 * by frame until the clips or particles stop or a timer runs out, then destroy it. Several
 * coroutines raise a shared counter on entry and lower it on exit, so gAniFarCount, iAniText and
 * gEffectBloodCount stay raised while those effects are in flight. PlayRun, PlayIdle and
 * GetAnimation locate a unit's "cardmodel" child and store it in gVBatObj. coPlayStartAttack then
 * records that object's position and scale and grows it, and coPlaySmall shrinks it back and
 * restores both, so the start coroutine has to run first. coPlayAttackEffect reads the current
 * skill's config row and starts Play coroutines for screen-colour, flash and camera effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
public partial class GameViewMt : MonoBehaviour
{
    #region 动画特效

    /// <summary>
    /// Shows gani for gtime seconds, then rains pairs of falling projectiles, each of which turns
    /// into a hit effect when it lands. ftime keeps counting from the end of the gtime wait, so
    /// stime is measured from the start of the coroutine, not from the first spawn.
    /// </summary>
    private IEnumerator coEffectLiuXin(GameObject gani, float gtime, string effectname, string hitname, float sntime, float stime)
    {
        float ftime = 0;
        gkUtility.ActiveGameObject(gani, true);
        while (ftime < gtime)
        {
            ftime += Time.deltaTime;
            yield return 0;
        }
        DestroyObject(gani);
        gani = null;
        // nmitter counts the pairs spawned so far, and the four lists are parallel. timeList[i] is
        // the age of objList[i], and hitTimeList[i] is the age of objHitList[i].
        int nmitter = 0;
        ArrayList objList = new ArrayList();
        ArrayList timeList = new ArrayList();
        ArrayList objHitList = new ArrayList();
        ArrayList hitTimeList = new ArrayList();
        float vy = -0.75f;

        // Reseeds the shared field r, so any other code that draws from r afterwards continues
        // from this new seed.
        int rseed = GetRandomSeed();
        r = new System.Random(rseed);

        float mvtime = 0.48f;
        float mvhtime = 0.16f;
        while (true)
        {
            ftime += Time.deltaTime;
            // ntime is the number of whole sntime intervals elapsed. For example, sntime 0.2 and
            // ftime 0.45 give ntime 2, so a pair spawns if fewer than 3 pairs exist yet. If a long
            // frame skips intervals, one pair spawns per frame until nmitter catches up.
            int ntime = (int)(ftime / sntime);
            if (ntime >= nmitter && ftime < stime)
            {
                for (int i = 0; i < 2; i++)
                {
                    GameObject go = GTools.LoadResourcesGameObject(effectname);
                    gkUtility.SetGameObjectLayer(go, "3DBattleF");
                    if (isDownAttack)
                    {
                        SetParticleScale(go, 1.0f, false, false);
                        // x is (0..99)*0.016-1, which ranges from -1 to 0.584. z gets a jitter of
                        // 0 to 0.0999 on top of -2.25 here, or on top of 1.75 for the other side.
                        go.transform.position = new Vector3(r.Next() % 100 * 0.016f - 1f, 0.5f, -2.25f + r.Next() % 1000 * 0.0001f);

                    }
                    else
                    {
                        SetParticleScale(go, 1.0f, false, false);
                        go.transform.position = new Vector3(r.Next() % 100 * 0.016f - 1f, 0.5f, 1.75f + r.Next() % 1000 * 0.0001f);

                    }
                    // Shifts the spawn point forward by one scene step beyond the current
                    // gBattleStep, through the nscene_dz offset.
                    go.transform.position += nscene_dz * (gBattleStep + 1);

                    objList.Add(go);
                    timeList.Add(0f);
                }
                nmitter++;
            }
            for (int i = 0; i < objList.Count; i++)
            {
                GameObject go = (GameObject)objList[i];
                timeList[i] = (float)timeList[i] + Time.deltaTime;
                if (isDownAttack)
                {
                    go.transform.position += new Vector3(0, vy * Time.deltaTime, 0);
                }
                else
                {

                    go.transform.position += new Vector3(0, vy * Time.deltaTime, 0);
                }

                // After mvtime (0.48 s) of falling at vy (-0.75 units/s, about 0.36 units in all),
                // the projectile is swapped for a hit effect at its final position.
                if ((float)timeList[i] >= mvtime)
                {
                    GameObject gohit = GTools.LoadResourcesGameObject(hitname);
                    gohit.transform.parent = aniObj.transform;
                    gohit.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z);
                    objHitList.Add(gohit);
                    hitTimeList.Add(0f);
                    objList.RemoveAt(i);
                    timeList.RemoveAt(i);
                    DestroyObject(go);
                    go = null;
                    // The element at i was just removed, so i steps back and the next element, now
                    // at index i, is not skipped.
                    i--;
                }
            }

            // Hit effects only start ageing once spawning has ended and every projectile has
            // landed. Until then their mvhtime (0.16 s) countdown does not advance. The coroutine
            // exits once no remaining hit is younger than mvhtime.
            if (objList.Count == 0 && ftime >= stime)
            {
                bool isAniEnd = true;
                for (int i = 0; i < objHitList.Count; i++)
                {
                    GameObject ohit = (GameObject)objHitList[i];
                    hitTimeList[i] = (float)hitTimeList[i] + Time.deltaTime;
                    if ((float)hitTimeList[i] < mvhtime)
                    {
                        isAniEnd = false;
                    }
                    else
                    {
                        DestroyObject(ohit);
                        ohit = null;
                        objHitList.RemoveAt(i);
                        hitTimeList.RemoveAt(i);
                    }
                }
                if (isAniEnd)
                {
                    break;
                }
            }
            yield return 0;
        }

    }
    /// <summary>
    /// Loads the named effect from IPath2DEffect, places it at bpos and plays every child
    /// Animation's default clip. It destroys the effect once none of those clips is playing. With
    /// no clip at all, the loop breaks before yielding and the effect is destroyed in the same
    /// frame.
    /// </summary>
    private IEnumerator coPlayEffectPaticaleHit(string bclipName, Vector3 bpos)
    {
        GameObject ghit = GTools.LoadResourcesGameObject(IPath2DEffect + bclipName);
        gkUtility.SetGameObjectLayer(ghit, "3DBattleF");
        ghit.transform.parent = aniObj.transform;
        ghit.transform.position = bpos;

        Animation[] ans = ghit.GetComponentsInChildren<Animation>();
        for (int i = 0; i < ans.Length; i++)
        {
            if (ans[i].clip != null)
            {
                ans[i].Play(ans[i].clip.name);
            }
        }
        while (true)
        {
            bool isPlayEnd = true;
            for (int i = 0; i < ans.Length; i++)
            {
                if (ans[i].clip != null && ans[i].isPlaying)
                {
                    isPlayEnd = false;
                }
            }
            if (isPlayEnd)
            {
                break;
            }
            yield return 0;
        }
        DestroyObject(ghit);
        ghit = null;
    }
    private IEnumerator coEffectPaticaleFar(GameObject gani, Vector3 dpos, float stime, GameObject subblood, GameObject attacked, Transform ts, string bclipName, Vector3 bpos,int daidx,JSONNode snode,int ai,Vector3 aorgpos,GameObject gtar=null)
    {
        // Both counters are lowered again only at the very end, after the hit text and damage
        // logic have run.
        gAniFarCount++; iAniText++;
        float ftime = 0;
        // The last entry of the current skill's config row supplies timing. Index 0 overrides the
        // stime argument as the flight duration, and index 1 is the extra delay used by the
        // ShengShenZhiCai skills below.
        JSONNode lnode = mSkills[(int)gHeroSkill][mSkills[(int)gHeroSkill].Count - 1];
        stime = lnode[0].AsFloat;
        if (gani != null)
        {
            gkUtility.SetGameObjectLayer(gani, "3DBattleF");
            if(gIsNeedBig)
            {
                SetParticleScale(gani, 1.0f, false, false);
            }
            
            gkUtility.ActiveGameObject(gani, true);
            gani.transform.parent = aniObj.transform;
            Vector3 orgpos = gani.transform.position;
            // dapos is a velocity. For example, dpos (0,0,3) with stime 0.5 gives 6 units/s, so at
            // ftime 0.25 the effect sits 1.5 units from orgpos. Because ftime can pass stime on
            // the last frame, the effect may end slightly beyond dpos.
            Vector3 dapos = dpos / stime;
            if (gtar != null)
            {
                gkUtility.ActiveGameObject(gtar, true);
                gtar.transform.parent = aniObj.transform;
                // gtar stays at the target's position for the length of the flight and is
                // destroyed when the flight ends.
                gtar.transform.position = new Vector3(ts.transform.position.x, ts.transform.position.y, ts.transform.position.z);
            }
            while (ftime < stime)
            {
                float dtime = Time.deltaTime;
                ftime += dtime;
                gani.transform.position = orgpos + dapos * ftime;
                yield return 0;
            }
            if (gtar != null)
            {
                DestroyObject(gtar);
                gtar = null;
            }
            if (gani != null)
            {
                // A moving projectile is removed as soon as it arrives. A stationary effect (speed
                // of 0.001 or less) is left to play for 2 more seconds before Unity destroys it.
                if (dapos.magnitude > 0.001f)
                {
                    DestroyObject(gani);
                    gani = null;
                }
                else
                {
                    DestroyObject(gani, 2);
                    gani = null;
                }
            }
        }
        // When gani is null, the flight wait is skipped entirely and the hit below happens in the
        // same frame.
        if (gHeroSkill == GameHeroSkill.EHeroSkillHuiXuan
			|| gHeroSkill == GameHeroSkill.EHeroSkillGaoJiHuiXuan
			|| gHeroSkill == GameHeroSkill.EHeroSkillShanDianMao
			|| gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShanDianMao)
        {
            gHuiXuanFlag = true;
        }
        Animation a = GetAnimationByMember(ts);
        TrailRenderer tr = a.GetComponentInChildren<TrailRenderer>();
        bool isSpecialSkill = false;
        if (gHeroSkill == GameHeroSkill.EHeroSkillShengShenZhiCai || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShengShenZhiCai)
        {
            isSpecialSkill = true;
        }
        // The target normally plays "hit" at once, followed by "idle". The ShengShenZhiCai skills
        // instead delay the hit until after gHitWaitSeconds plus lnode[1].
        if (!isSpecialSkill)
        {
            if (tr != null)
                tr.enabled = false;
            a.Play("hit");
            a.PlayQueued("idle", QueueMode.CompleteOthers);
        }
        if (bclipName != string.Empty)
        {
            StartCoroutine(coPlayEffectPaticaleHit(bclipName, bpos));
        }
        float otimeScale = Time.timeScale;
        // Chooses the impact sound by skill, with "ybs" played for any skill not listed.
        if (gHeroSkill == GameHeroSkill.EHeroSkillBingZhuiShu)
        {
            mAudioManager.Play("Mt/music/battle/bzs", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillBingHuanShu || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiBingHuanShu)
        {
            mAudioManager.Play("Mt/music/battle/bhs", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillGuangQiuShu)
        {
            mAudioManager.Play("Mt/music/battle/gqs", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillYangBaoShu)
        {
            mAudioManager.Play("Mt/music/battle/hqhb", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillGaoJiYangBaoShu)
        {
            mAudioManager.Play("Mt/music/battle/hqhb", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillLeiDianQiu)
        {
            mAudioManager.Play("Mt/music/battle/ldq", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillShanDianMao || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShanDianMao)
        {
            mAudioManager.Play("Mt/music/battle/sdm", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillShenPanZhiChui || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShenPanZhiChui)
        {
            mAudioManager.Play("Mt/music/battle/spzc", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillShengShenZhiCai || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShengShenZhiCai)
        {
            mAudioManager.Play("Mt/music/battle/sszc", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillGuangJiZheng || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiGuangJiZheng)
        {
            mAudioManager.Play("Mt/music/battle/gjz", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillLuoLeiZheng || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiLuoLeiZheng)
        {
            mAudioManager.Play("Mt/music/battle/llz", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillZhengKongRe || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiZhengKongRe)
        {
            mAudioManager.Play("Mt/music/battle/zkr", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillRuoDianSheJi || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiRuoDianSheJi)
        {
            mAudioManager.Play("Mt/music/battle/rdsj", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillLianXuSheJi || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiLianXuSheJi)
        {
            mAudioManager.Play("Mt/music/battle/lxsj", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillHuiXuan || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiHuiXuan)
        {
            mAudioManager.Play("Mt/music/battle/hxb", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillSheJi)
        {
            mAudioManager.Play("Mt/music/battle/sj", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillBaoNuJi || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiBaoNuji)
        {
            mAudioManager.Play("Mt/music/battle/bnj", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillBeiCi || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiBeiCi)
        {
            mAudioManager.Play("Mt/music/battle/bc", false);
        }
        else if (gHeroSkill == GameHeroSkill.EHeroSkillYanShiShu)
        {
            mAudioManager.Play("Mt/music/battle/yss", false);
        }
        else
        {
            mAudioManager.Play("Mt/music/battle/ybs", false);
        }

        yield return new WaitForSeconds(gHitWaitSeconds);
        if (isSpecialSkill)
        {
            yield return new WaitForSeconds(lnode[1].AsFloat);
            if (tr != null)
                tr.enabled = false;
            a.Play("hit");
            a.PlayQueued("idle", QueueMode.CompleteOthers);
        }
        gkHUCText huc = subblood.GetComponent<gkHUCText>();
        // fontAnim selects the floating-text animation: 1 gives "bloodanim_hit", 3 gives
        // "bloodanim_miss", and any other value gives "bloodanim_hit_baoji".
        StartCoroutine(coText(ts, huc.strs, huc.fontAnim == 1 ? "bloodanim_hit" : huc.fontAnim == 3 ? "bloodanim_miss" : "bloodanim_hit_baoji"));
        DoLogicDBlood(ts, daidx, aorgpos, snode, ai);
        DestroyObject(huc.obj);
        // In melee, the attacked effect is played through coEffectHit before it is destroyed. For
        // far attacks it is destroyed without playing.
        if (!gIsFarAttack)
        {
            StartCoroutine(coEffectHit(attacked));
        }
        else 
        {
            DestroyObject(attacked);
            attacked = null;
        }
        iAniText--; gAniFarCount--;
    }
    /// <summary>
    /// Restarts each child Animation's default clip from time 0. It then waits until every clip has
    /// stopped and every child ParticleSystem reports not playing, and only then unparents and
    /// destroys the effect.
    /// </summary>
    private IEnumerator coEffectHit(GameObject gani)
    {
        gani.transform.parent = aniObj.transform;
        gkUtility.ActiveGameObject(gani, true);
        Animation[] anis = gani.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anis.Length; i++)
        {
            if (anis[i].clip != null)
            {
                anis[i][anis[i].clip.name].time = 0f;
                anis[i].Play(anis[i].clip.name);
            }
        }
        ParticleSystem[] ps = gani.GetComponentsInChildren<ParticleSystem>();
        while (true)
        {
            bool playEnd = true;
            for (int i = 0; i < anis.Length; i++)
            {
                if (anis[i].clip != null && anis[i].isPlaying)
                {
                    playEnd = false;
                }
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].isPlaying)
                {
                    playEnd = false;
                }
            }
            if (playEnd)
            {
                break;
            }
            yield return 0;
        }
        gani.transform.parent = null;
        DestroyObject(gani);
        gani = null;
    }
    /// <summary>
    /// Plays the named clip on the first Animation found under gani. After the clip stops it waits
    /// another 0.3 s, then destroys the object.
    /// </summary>
    private IEnumerator coEffect(GameObject gani, string clipName)
    {
        gani.transform.parent = aniObj.transform;
        gkUtility.ActiveGameObject(gani, true);
        Animation ani = gani.GetComponentInChildren<Animation>();
        ani.Play(clipName);
        while (ani != null && ani.isPlaying)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(0.3f);
        if (gani != null)
        {
            gani.transform.parent = null;
            DestroyObject(gani);
            gani = null;
        }

        // In guide section 1, step 19, finishing this effect marks the guide step ready to
        // advance.
        if (gIsInGuide && gGuideSection == 1 && gGuideStep == 19)
        {
            GetGuideInfo(gGuideSection, gGuideStep).is_readytonext = 1;
        }
    }
    /// <summary>
    /// Starts every child default clip at starttime seconds in and destroys gani once all of them
    /// stop. gEffectBloodCount brackets the whole run.
    /// </summary>
    private IEnumerator coEffect(GameObject gani, string clipName, float stime, float starttime = 0)
    {
        gEffectBloodCount++;
        gani.transform.parent = aniObj.transform;
        Animation[] anis = gani.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anis.Length; i++)
        {
            if (anis[i].clip != null)
            {
                anis[i][anis[i].clip.name].time = starttime;
                anis[i].Play(anis[i].clip.name);
            }
        }
        while (true)
        {
            bool playEnd = true;
            for (int i = 0; i < anis.Length; i++)
            {
                if (anis[i].clip != null && anis[i].isPlaying)
                {
                    playEnd = false;
                }
            }
            if (playEnd)
            {
                break;
            }
            yield return 0;
        }

        DestroyObject(gani);
        gEffectBloodCount--;
    }
    /// <summary>
    /// Same flow as the coEffect overload above, but first moves the effect onto the "3DBattleF"
    /// layer.
    /// </summary>
    private IEnumerator coEffectTreat(GameObject gani, string clipName, float stime, float starttime = 0)
    {
        gEffectBloodCount++;
        gkUtility.SetGameObjectLayer(gani, "3DBattleF");

        gani.transform.parent = aniObj.transform;
        Animation[] anis = gani.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anis.Length; i++)
        {
            if (anis[i].clip != null)
            {
                anis[i][anis[i].clip.name].time = starttime;
                anis[i].Play(anis[i].clip.name);
            }
        }
        while (true)
        {
            bool playEnd = true;
            for (int i = 0; i < anis.Length; i++)
            {
                if (anis[i].clip != null && anis[i].isPlaying)
                {
                    playEnd = false;
                }
            }
            if (playEnd)
            {
                break;
            }
            yield return 0;
        }

        DestroyObject(gani);
        gEffectBloodCount--;
    }

    /// <summary>
    /// Unlike the clip-driven variants, this one ends after stime seconds whether or not the clips
    /// have finished. A shorter clip simply stops early, and a longer one is cut off.
    /// </summary>
    private IEnumerator coEffectTime(GameObject gani, string clipName, float stime, float starttime = 0)
    {
        gEffectBloodCount++;

        gani.transform.parent = aniObj.transform;
        gkUtility.SetGameObjectLayer(gani, "3DBattleF");
        Animation[] anis = gani.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anis.Length; i++)
        {
            if (anis[i].clip != null)
            {
                anis[i][anis[i].clip.name].time = starttime;
                anis[i].Play(anis[i].clip.name);
            }
        }
        float time = 0;
        while (time < stime)
        {
            time += Time.deltaTime;
            yield return 0;
        }
        DestroyObject(gani);
        gEffectBloodCount--;
    }
    /// <summary>
    /// Plays the default clips and destroys gani after stime seconds. It does not touch
    /// gEffectBloodCount.
    /// </summary>
    private IEnumerator coEffectLoop(GameObject gani, string clipName, float stime)
    {
        gani.transform.parent = aniObj.transform;
        Animation[] anis = gani.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anis.Length; i++)
        {
            if (anis[i].clip != null)
            {
                anis[i].Play(anis[i].clip.name);
            }
        }
        float ttime = 0;
        while (ttime < stime)
        {
            ttime += Time.deltaTime;
            yield return 0;
        }

        DestroyObject(gani);
        gani = null;
    }
    /// <summary>
    /// The first arrow is placed at the current scene step, and later ones at the next step. Each
    /// arrow waits until gbattleContinue becomes true, then hides the card background and every
    /// reborn button.
    /// </summary>
    private IEnumerator coEffectArrow(GameObject gani, string clipName, bool isFirst = false)
    {
        if (isFirst)
        {
            gani.transform.position += nscene_dz * gBattleStep;
        }
        else
        {
            gani.transform.position += nscene_dz * (gBattleStep + 1);
        }
        while (!gbattleContinue)
        {
            yield return 0;
        }
        gkUtility.ActiveGameObject(gbattlecard_bk, false);
        DestroyObject(gani);
        gani = null;

        for (int i = 0; i < gRebornBtnList.Count; i++)
        {
            GameObject go = (GameObject)gRebornBtnList[i];
            gkUtility.ActiveGameObject(go, false);
        }
    }
    /// <summary>
    /// Only the BaoNuJi, BeiCi and ShenPanZhiChui skill families get a value. sublevel indexes the
    /// multiplier table 0..5; for example, attack 100 at sublevel 2 gives (int)(100*1.78) = 178.
    /// Any other skill returns 0, and a sublevel outside 0..5 throws IndexOutOfRangeException.
    /// </summary>
    private int GetAttackValue(int attack, int sublevel)
    {
        float bvalue = 1f;
        float[] acc = new float[]{ 1.48f, 1.63f,1.78f,1.93f,2.08f ,2.23f};
    if (gHeroSkill == GameHeroSkill.EHeroSkillBaoNuJi || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiBaoNuji ||
            gHeroSkill == GameHeroSkill.EHeroSkillBeiCi || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiBeiCi ||
            gHeroSkill == GameHeroSkill.EHeroSkillShenPanZhiChui || gHeroSkill == GameHeroSkill.EHeroSkillGaoJiShenPanZhiChui)
        {
            return (int)(attack * acc[sublevel]);
        }
        return 0;
    }
    private IEnumerator coPlaySmall(Transform ts)
    {
        if (gIsNeedBig)
        {
            float stime = gVBTime;
            float time = 0f;
            if (gVBatObj != null)
            {
                while (time < stime)
                {
                    // vs falls from 1+gVBatValue towards 1. For example, with gVBatValue 0.2 it is
                    // 1.1 at half of gVBTime.
                    float vs = 1f + (1f - time / stime) * gVBatValue;
                    time += Time.deltaTime;
                    gVBatObj.transform.localScale = gVBatScale * vs;
                    yield return 0;
                }
                // Sets the exact scale after the loop, because the last frame's vs is computed
                // before time is advanced and stays a little above 1. It also restores the
                // position saved by coPlayStartAttack.
                gVBatObj.transform.localScale = gVBatScale;
                gVBatObj.transform.position = new Vector3(gVBatPos.x, gVBatPos.y, gVBatPos.z);
            }

        }
    }
    /// <summary>
    /// Spawns the heal effect at the unit's position, scales it and plays its clips while coPlay
    /// runs on the unit. When all clips stop, it puts the unit and the effect back at the starting
    /// position and destroys the effect.
    /// </summary>
    private IEnumerator coPlayTreat(Transform ts, string ganiStr, string musicStr, int aidx)
    {
        float gAniASc = 1.0f;
        GameObject gani = GTools.LoadResourcesGameObject(IPath2DEffect + ganiStr);
        Vector3 orgpos = new Vector3(ts.transform.position.x,
            ts.transform.position.y,
            ts.transform.position.z);
        gkUtility.SetGameObjectLayer(gani, "3DBattleF");
        gani.transform.position = new Vector3(orgpos.x,
            orgpos.y,
            orgpos.z);
        if (gIsNeedBig)
        {
            // When gIsNeedBig is set, the effect gets a 2.5 scale first, with the flag true only
            // for aidx below 6. gHealScale is then applied unconditionally.
            SetParticleScale(gani, 2.5f, aidx < 6 ? true : false, false);
        }
        mAudioManager.Play(musicStr, false);
        SetParticleScale(gani, gHealScale, false, false);
        gani.transform.parent = aniObj.transform;
        Animation[] anis = gani.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anis.Length; i++)
        {
            if (anis[i].clip != null)
            {
                anis[i].Play(anis[i].clip.name);
            }
        }
        float timeOfAttack = 0.25f;
        float otime = timeOfAttack / gAniASc;
        float scaleOfMove = 1.25f;
        float smtime = 0;

        StartCoroutine(coPlay(ts));
        while (true)
        {
            bool playEnd = true;
            for (int i = 0; i < anis.Length; i++)
            {
                if (anis[i].clip != null && anis[i].isPlaying)
                {
                    playEnd = false;
                }
            }
            if (playEnd)
            {
                // Any movement applied to ts during the effect, such as by coPlay, is undone here.
                ts.transform.position = orgpos;
                gani.transform.position = new Vector3(orgpos.x, orgpos.y, orgpos.z);
                break;
            }
            yield return 0;
        }
        DestroyObject(gani);
        gani = null;
    }
    #endregion

    #region  动画
    /// <summary>
    /// Searches ts for a child named "cardmodel" and stores it in gVBatObj. It takes the Animation
    /// from that child's children not named "effect", and when several match, the last one wins.
    /// </summary>
    void PlayRun(Transform ts)
    {
        Animation a = null;
        if (ts != null)
        {
            for (int i = 0; i < ts.GetChildCount(); i++)
            {
                Transform tshead = ts.GetChild(i);
                if (tshead.name == "cardmodel")
                {
                    gVBatObj = tshead.gameObject;
                    for (int j = 0; j < tshead.GetChildCount(); j++)
                    {
                        Transform child = tshead.GetChild(j);
                        if (child.name != "effect")
                        {
                            a = child.GetComponentInChildren<Animation>();
                        }
                    }
                }
            }
            // "run" is played only if the model has that clip. gVBatScale is reset to one whenever
            // ts is not null.
            if (a != null && a["run"] != null)
            {
                a.Play("run");
            }
            gVBatScale = Vector3.one;
        }
    }
    /// <summary>
    /// Uses the same cardmodel search as PlayRun, then cross-fades to "idle" and turns off the
    /// trail renderers listed on the model's TrailList.
    /// </summary>
    void PlayIdle(Transform ts)
    {
        Animation a = null;
        if (ts != null)
        {
            for (int i = 0; i < ts.GetChildCount(); i++)
            {
                Transform tshead = ts.GetChild(i);
                if (tshead.name == "cardmodel")
                {
                    gVBatObj = tshead.gameObject;
                    for (int j = 0; j < tshead.GetChildCount(); j++)
                    {
                        Transform child = tshead.GetChild(j);
                        if (child.name != "effect")
                        {
                            a = child.GetComponentInChildren<Animation>();
                        }
                    }
                }
            }
            a.CrossFade("idle");
            ActiveTrailRenderer(a.GetComponent<TrailList>().trs, false);
        }
    }
    IEnumerator coPlayAttackEffect()
    {
        float stime = 0;
        // Only config rows with 6 or 11 entries carry an attack-effect entry, stored second to
        // last. Type 0 is a single [type, id, delay, optional args] entry. Type 1 holds an array
        // at index 1, with each element shaped as [id, delay, optional args].
        if (mSkills[(int)gHeroSkill].Count == 6 || mSkills[(int)gHeroSkill].Count == 11)
        {
            JSONNode attackEffect = mSkills[(int)gHeroSkill][mSkills[(int)gHeroSkill].Count - 2];
            int attackEffectType = attackEffect[0].AsInt;
            int attackEffectWhich = attackEffect[1].AsInt;

            if (attackEffectType == 0)
            {
                StartCoroutine(Play(attackEffectWhich, attackEffect[2].AsFloat, attackEffect.Count == 4 ? attackEffect[3].AsInt : 0));
            }
            else if (attackEffectType == 1)
            {
                JSONNode effectArray = attackEffect[1];
                for (int i = 0; i < effectArray.Count; i++)
                {
                    StartCoroutine(Play(effectArray[i][0].AsInt, effectArray[i][1].AsFloat, effectArray[i].Count == 3 ? effectArray[i][2].AsInt : 0));
                }
            }
        }
        // Every Play coroutine is started concurrently, and this coroutine itself finishes after
        // one frame.
        yield return 0;
    }
    /// <summary>
    /// 特效
    /// </summary>
    IEnumerator Play(int ID, float yield_time, int args = 0)
    {
   
            // ID 0 hides through color_script[0], waits yield_time, then unhides, with both steps
            // lerped. ID 1 waits, then plays the camera animation. ID 3 hands args and yield_time
            // to color_script[1].color_effect without waiting here. ID 6 flashes colour args
            // through color_ping[0] for yield_time, then resets it. Any other ID does nothing.
            switch (ID)
            {
                case 0:
                    color_script[0].enabled = true;
                    color_script[0].hide = true;
                    color_script[0].time = Time.time;
                    color_script[0].lerp = true;
                    yield return new WaitForSeconds(yield_time);
                    color_script[0].enabled = true;
                    color_script[0].hide = false;
                    color_script[0].time = Time.time;
                    color_script[0].lerp = true;
                    break;
                case 1:
                    yield return new WaitForSeconds(yield_time);
                    camani.Play("camera_ani");
                    break;
                case 3:
                    StartCoroutine(color_script[1].color_effect(args, yield_time));
                    color_script[1].lerp = false;
                    break;
                case 6:
                    color_ping[0].shan = true;
                    color_ping[0].id = args;
                    yield return new WaitForSeconds(yield_time);
                    color_ping[0].chongzhi();
                    color_ping[0].shan = false;
                    break;
            }

     
    }
    Animation GetAnimation(Transform ts)
    {
 
            // Same cardmodel search as PlayRun, so it also overwrites gVBatObj as a side effect.
            // It returns null when no cardmodel or matching Animation is found.
            Animation a = null;
            for (int i = 0; i < ts.GetChildCount(); i++)
            {
                Transform tshead = ts.GetChild(i);
                if (tshead.name == "cardmodel")
                {
                    gVBatObj = tshead.gameObject;
                    for (int j = 0; j < tshead.GetChildCount(); j++)
                    {
                        Transform child = tshead.GetChild(j);
                        if (child.name != "effect")
                        {
                            a = child.GetComponentInChildren<Animation>();
                        }
                    }
                }
            }
            return a;
    }
    IEnumerator coPlayStartAttack(Transform ts)
    {
        Animation a = GetAnimation(ts);
        // gVBatScale defaults to one, so coPlaySmall has a value to restore even when gIsNeedBig
        // is off.
        gVBatScale = Vector3.one;
        if (gIsNeedBig)
        {
            float time = 0f;
            float stime = gVBTime;
            // Saves the model's position and current scale, which coPlaySmall later restores.
            gVBatPos = gVBatObj.transform.position;
            gVBatObj.transform.position = new Vector3(gVBatPos.x, gVBatPos.y, gVBatPos.z);
            if (gVBatObj != null)
            {
                gVBatScale = gVBatObj.transform.localScale;
                while (time < stime)
                {
                    // vs grows from 1 towards 1+gVBatValue over gVBTime. For example, with
                    // gVBatValue 0.2 it is 1.1 at half time, and it ends just under 1.2 because
                    // time advances after vs is computed.
                    float vs = 1f + time / stime * gVBatValue;
                    time += Time.deltaTime;
                    gVBatObj.transform.localScale = gVBatScale * vs;
                    yield return 0;
                }
            }
        }
    }
	#endregion
}
