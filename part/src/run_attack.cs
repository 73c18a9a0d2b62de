/*
 * Plays a repeating attack on one randomly chosen hiter, either melee or ranged. In melee, the
 * attacker runs in, chains three attack clips and runs back. In ranged, attacker_toushi fires a
 * spawned effect that a Bomb component carries to the target. Update starts coAttack every frame,
 * and the static Attack_bool lets just one sequence run at a time across all instances. The public
 * toggle methods change fields that the next sequence reads.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class run_attack : MonoBehaviour
{
    public GameObject attacker;
    public GameObject attacker_toushi;
    public GameObject attacker_ani;
    public GameObject attacker_pos;
    public GameObject[] hiter;
    public GameObject[] hiter_ani;
    [NonSerialized]
    public static bool Attack_bool;
    public GameObject[] Effect;
    public GameObject camera_ani;
    public int hiter_id;
    public bool jinzhan_bool;
    public GameObject first_pos;
    public bool Effect_close;
    public bool fire_bool;
    /// <summary>
    /// Holds all particle renderers under every hiter, collected once in Start; later changes to
    /// the hierarchy are not reflected.
    /// </summary>
    public ParticleRenderer[] effalls;
    public bool Gaoshe;
    public virtual void Start()
    {
        StartCoroutine_Auto(coAttack());
        var arr = new Array();
        var arr1 = new Array();
        for (var x = 0; x < hiter.Length; x++)
        {
            arr = (Array)hiter[x].GetComponentsInChildren(typeof(ParticleRenderer));
            // concat gathers the renderers of every hiter into one list; an empty hiter array
            // leaves effalls empty.
            arr1 = arr1.concat(arr);
        }

        effalls = (ParticleRenderer[])arr1.ToBuiltin(typeof(ParticleRenderer));
    }

    public virtual void Update()
    {
        // A coroutine that finds Attack_bool already set matches neither branch and ends at once,
        // so the extra starts are cheap.
        StartCoroutine_Auto(coAttack());
    }

    public virtual IEnumerator coAttack()
    {
        int hiter_id = default(int);
        Bomb ps = null;

        if (!Attack_bool && jinzhan_bool)
        {
            // The integer overload of Range excludes its maximum, so indices run from 0 to
            // hiter.Length - 1.
            hiter_id = UnityEngine.Random.Range(0, hiter.Length);
            // The flag is set before the first yield, so coroutines started on the following
            // frames see it and exit.
            Attack_bool = true;
            yield return new WaitForSeconds(1);
            // The clip name is built from the index; for example, hiter_id 2 plays
            // "skill_camera_2", so a camera clip must exist for each index.
            camera_ani.animation.Play("skill_camera_" + hiter_id);
            attacker_ani.animation["run"].speed = 3;
            attacker_ani.animation["attack_1"].speed = 1.5f;
            attacker_ani.animation["attack_2"].speed = 1.5f;
            attacker_ani.animation["attack_3"].speed = 1.5f;
            coShow(0, hiter_id);
            // The move is timed for 2 s but stopped after 0.5 s, so the attacker covers only part
            // of the distance. A bare iTween.Stop() halts every tween in the scene.
            iTween.MoveTo(attacker, iTween.Hash("position", hiter[hiter_id].transform.position, "time", 2));
            attacker_ani.animation.Play("run");
            yield return new WaitForSeconds(0.5f);
            iTween.Stop();
            attacker_ani.animation.Play("attack_1");
            // Each wait equals the clip length (after the speed changes above are applied to these
            // states), so the three attack clips play back to back.
            yield return new WaitForSeconds(attacker_ani.animation["attack_1"].length);
            attacker_ani.animation.Play("attack_2");

            // The hit reaction starts as attack_2 begins; coHit adds its own 0.2 s delay.
            StartCoroutine_Auto(coHit(hiter_id));

            yield return new WaitForSeconds(attacker_ani.animation["attack_2"].length);
            attacker_ani.animation.Play("attack_3");
            yield return new WaitForSeconds(attacker_ani.animation["attack_3"].length);
            iTween.RotateTo(attacker, new Vector3(0, 180, 0), 0.5f);

            yield return new WaitForSeconds(0.3f);

            iTween.MoveTo(attacker, iTween.Hash("position", attacker_pos.transform.position, "time", 2));
            attacker_ani.animation.Play("run");
            yield return new WaitForSeconds(0.6f);
            iTween.Stop();
            iTween.RotateTo(attacker, new Vector3(0, 0, 0), 1);
            attacker_ani.animation.Play("idle");
            // The flag is cleared before the other targets are shown again, so the next frame may
            // already start a new sequence.
            Attack_bool = false;
            coShow(1, hiter_id);
        }
        else if (!Attack_bool && !jinzhan_bool)
        {
            Attack_bool = true;

            GameObject effect_game_btp = null;
            yield return new WaitForSeconds(1);
            hiter_id = UnityEngine.Random.Range(0, hiter.Length);
            // Turns the parent of attacker_toushi towards the target; the turn is undone to a y
            // angle of 180 once the impact effect is placed.
            attacker_toushi.transform.parent.LookAt(hiter[hiter_id].transform.position);
            StartCoroutine_Auto(coplayattack(attacker_toushi));
            // The launch effect is index 4, or 7 when fire_bool is set, and it is destroyed after
            // 1.5 s.
            if (!fire_bool)
            {
                if (!Gaoshe)
                    effect_game_btp = coneweffect(4, 1.5f);
                else
                    effect_game_btp = coneweffect(4, 1.5f);
            }
            else
            {
                if (!Gaoshe)
                    effect_game_btp = coneweffect(7, 1.5f);
                else
                    effect_game_btp = coneweffect(7, 1.5f);
            }

            // Parenting at zero local position starts the effect at first_pos and makes it follow
            // that object.
            effect_game_btp.transform.parent = first_pos.transform;
            effect_game_btp.transform.localPosition = Vector3.zero;
            yield return new WaitForSeconds(0.4f);

            // The component is added by name. Its core is the effect's first child, so effects 4
            // and 7 need at least one child.
            ps = (Bomb)effect_game_btp.AddComponent("Bomb");
            ps.core = effect_game_btp.transform.GetChild(0).gameObject;
            ps.targetPosition = hiter[hiter_id].transform.position;
            // A lob takes 1 s from launch to hit, with the camera clip at its midpoint; a direct
            // shot hits after 0.4 s.
            if (Gaoshe)
            {
                ps.lobHeight = 1.5f;
                ps.lobTime = 1;
                yield return new WaitForSeconds(0.5f);
                camera_ani.animation.Play("skill_gaoshe");
                yield return new WaitForSeconds(0.5f);
                StartCoroutine_Auto(coHit(hiter_id));
            }
            else
            {
                ps.lobHeight = 1.5f;
                ps.lobTime = 0.5f;
                yield return new WaitForSeconds(0.4f);
                StartCoroutine_Auto(coHit(hiter_id));
            }
            yield return new WaitForSeconds(0.1f);
            // The impact effect is index 5 lasting 2 s, or 8 lasting 1.5 s with fire, and it is
            // attached to the target.
            if (!fire_bool)
                effect_game_btp = coneweffect(5, 2);
            else
                effect_game_btp = coneweffect(8, 1.5f);
            effect_game_btp.transform.parent = hiter[hiter_id].transform;
            effect_game_btp.transform.localPosition = Vector3.zero;
            attacker_toushi.transform.parent.eulerAngles = new Vector3(0, 180, 0);
            // The sequence is held for 2 s before release. A direct, non-fire shot therefore takes
            // about 1 + 0.4 + 0.4 + 0.1 + 2 = 3.9 s in total.
            yield return new WaitForSeconds(2);
            Attack_bool = false;
        }
    }

    /// <summary>
    /// Spawns a copy of Effect[id] and schedules its removal after DT seconds; the caller can use
    /// the copy until then. The sequences above use indices up to 8, so Effect needs at least nine
    /// entries.
    /// </summary>
    public virtual GameObject coneweffect(int id, float DT)
    {
        GameObject outer = null;
        outer = (GameObject)UnityEngine.Object.Instantiate(Effect[id]);
        UnityEngine.Object.Destroy(outer, DT);
        return outer;
    }

    /// <summary>
    /// Plays the attack clip, then returns to idle after the clip's length.
    /// </summary>
    public virtual IEnumerator coplayattack(GameObject ani)
    {
        ani.animation.Play("attack");
        yield return new WaitForSeconds(ani.animation["attack"].length);
        ani.animation.Play("idle");
    }

    /// <summary>
    /// Spawns a random Effect entry at the target with the prefab's own rotation and removes the
    /// copy without a delay. It returns the prefab entry, not the spawned copy.
    /// </summary>
    public virtual GameObject coEffect(int hiter_id)
    {
        int rand = default(int);
        GameObject effect = null;
        GameObject btp = null;
        rand = UnityEngine.Random.Range(0, Effect.Length);
        effect = Effect[rand];
        btp = (GameObject)UnityEngine.Object.Instantiate(effect, hiter[hiter_id].transform.position,
            effect.transform.rotation);
        UnityEngine.Object.Destroy(btp);
        return effect;
    }

    /// <summary>
    /// hiter_ani is indexed like hiter, so the two arrays must line up entry for entry.
    /// </summary>
    public virtual IEnumerator coHit(int hiter_id)
    {
       yield return new WaitForSeconds(0.2f);
        hiter_ani[hiter_id].animation.Play("hit");
        yield return new WaitForSeconds(hiter_ani[hiter_id].animation["hit"].length);
        hiter_ani[hiter_id].animation.Play("idle");
    }

    /// <summary>
    /// With tapy 0, every hiter except index id is deactivated; any other tapy reactivates all of
    /// them. For example, with six targets and id 2, only index 2 stays active. id is an object, so
    /// the comparison goes through the Boo runtime equality.
    /// </summary>
    public virtual void coShow(int tapy, object id)
    {
        int i = default(int);
        if (tapy == 0)
        {
            i = 0;
            for (; i < hiter.Length; i++)
            {
                if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(i, id))
                    hiter[i].active = false;
            }
        }
        else
        {
            i = 0;
            for (; i < hiter.Length; i++)
            {
                hiter[i].active = true;
            }
        }
    }

    public virtual void jinzhan()
    {
        jinzhan_bool = true;
    }

    public virtual void yuancheng()
    {
        jinzhan_bool = false;
    }

    public virtual void close_effect_true()
    {
        coeffectclose(true);
    }

    public virtual void close_effect_false()
    {
        coeffectclose(false);
    }

    /// <summary>
    /// Sets the active state of each collected renderer's GameObject, which covers anything else on
    /// those objects too.
    /// </summary>
    public virtual void coeffectclose(bool @bool)
    {
        for (int x = 0; x < effalls.Length; x++)
        {
            effalls[x].gameObject.active = @bool;
        }
    }

    public virtual void fire()
    {
        fire_bool = true;
    }

    public virtual void nofire()
    {
        fire_bool = false;
    }

    /// <summary>
    /// Needs at least six hiter entries. Index 4 is enlarged to 1.5 and the rest shrink to 0.7;
    /// noboss returns all six to a scale of 1.
    /// </summary>
    public virtual void boss()
    {
        hiter[0].transform.localScale = Vector3.one * 0.7f;
        hiter[1].transform.localScale = Vector3.one * 0.7f;
        hiter[2].transform.localScale = Vector3.one * 0.7f;
        hiter[3].transform.localScale = Vector3.one * 0.7f;
        hiter[4].transform.localScale = Vector3.one * 1.5f;
        hiter[5].transform.localScale = Vector3.one * 0.7f;
    }

    public virtual void noboss()
    {
        hiter[0].transform.localScale = Vector3.one;
        hiter[1].transform.localScale = Vector3.one;
        hiter[2].transform.localScale = Vector3.one;
        hiter[3].transform.localScale = Vector3.one;
        hiter[4].transform.localScale = Vector3.one;
        hiter[5].transform.localScale = Vector3.one;
    }

    public virtual void gaoshe()
    {
        // Each call flips the mode; a running ranged sequence reads it at its lob step.
        Gaoshe = !Gaoshe;
    }

    public virtual void Main() {}
}
