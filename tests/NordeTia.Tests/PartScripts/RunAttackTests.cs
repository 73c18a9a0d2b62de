/*
 * Builds an arena around run_attack and checks its melee run, its lobbed shot and its button
 * messages by watching which clips play and where objects end up. Arena wires every field the
 * tests rely on. Dispose clears the static Attack_bool so that an attack left running cannot carry
 * over into the next test.
 */
using System;
using UnityEngine;
using Xunit;
using static NordeTia.Tests.PartScripts.Rig;

namespace NordeTia.Tests.PartScripts
{
	// run_attack, the demo attack loop: a melee run to a random target, a shot lobbed by Bomb, and its buttons.
	public class RunAttackTests : IDisposable
	{
		// The scene: the arena with run_attack, the attacker, the thrower, the camera and the targets.
		sealed class Arena
		{
			public readonly run_attack ra;
			public readonly Animation attacker, thrower, cam;
			public readonly Animation[] hitAni;
			public readonly GameObject muzzle;

			/// <summary>
			/// Targets alternate sides: x = 4 for even indices and -4 for odd ones, at z = i.
			/// Effect[4] is the shot with its child "core" and Effect[5] is the blast; the other
			/// Effect slots stay null.
			/// </summary>
			public Arena(int targets)
			{
				ra = new GameObject("arena").AddComponent<run_attack>();
				ra.attacker = Obj("attacker");
				ra.attacker_ani = Obj("model", default(Vector3), ra.attacker);
				attacker = Anim(ra.attacker_ani, ("run", 1), ("attack_1", 0.3f), ("attack_2", 0.3f), ("attack_3", 0.3f), ("idle", 1));
				ra.attacker_pos = Obj("home");
				ra.attacker_toushi = Obj("thrower", default(Vector3), Obj("thrower_base"));
				thrower = Anim(ra.attacker_toushi, ("attack", 0.5f), ("idle", 1));
				muzzle = ra.first_pos = Obj("muzzle");
				cam = Anim(ra.camera_ani = Obj("camera"), ("skill_camera_0", 1), ("skill_camera_1", 1), ("skill_gaoshe", 1));
				ra.hiter = new GameObject[targets];
				ra.hiter_ani = new GameObject[targets];
				hitAni = new Animation[targets];
				for (int i = 0; i < targets; i++)
				{
					ra.hiter[i] = Obj("target" + i, new Vector3(i % 2 == 0 ? 4 : -4, 0, i));
					hitAni[i] = Anim(ra.hiter_ani[i] = Obj("model", default(Vector3), ra.hiter[i]), ("hit", 0.5f), ("idle", 1));
					Obj("aura", default(Vector3), ra.hiter[i]).AddComponent<ParticleRenderer>();
				}
				ra.Effect = new GameObject[9];
				ra.Effect[4] = Obj("shot");
				Obj("core", default(Vector3), ra.Effect[4]);
				ra.Effect[5] = Obj("blast");
			}
		}

		public RunAttackTests() { EngineLoop.Reset(); }
		public void Dispose()
		{
			run_attack.Attack_bool = false;
			End();
		}

		[Fact]
		public void MeleeRunsToOneTargetHidingTheOthersStrikesAndComesBack()
		{
			var a = new Arena(2);
			var ra = a.ra;
			ra.jinzhan_bool = true;
			Assert.True(Frames(() => !ra.hiter[0].activeSelf || !ra.hiter[1].activeSelf, 3));
			// The target left visible is the one under attack, and its index picks the camera
			// clip, skill_camera_0 or skill_camera_1.
			int id = ra.hiter[0].activeSelf ? 0 : 1;
			Assert.True(Frames(() => Plays(a.cam, "skill_camera_" + id), 0.5f));
			Assert.True(Frames(() => Plays(a.attacker, "attack_1"), 2));
			Assert.InRange(Vector3.Distance(ra.attacker.transform.position, ra.hiter[id].transform.position), 2f, 3.9f);   // cut off a quarter of the way
			Assert.True(Frames(() => Plays(a.hitAni[id], "hit"), 1));

			// Attack_bool clearing marks the end of the attack, when the hidden target is shown
			// again and the attacker returns to idle.
			Assert.True(Frames(() => !run_attack.Attack_bool, 4));
			Assert.True(ra.hiter[0].activeSelf && ra.hiter[1].activeSelf);
			Assert.True(Frames(() => Plays(a.attacker, "idle"), 0.5f));
		}

		[Fact]
		public void LobbedShotFliesAboveTheLineAndHitsTheTarget()
		{
			var one = new Arena(1);
			one.ra.Gaoshe = true;
			Assert.True(Frames(() => one.muzzle.transform.childCount > 0, 3));
			Assert.True(Frames(() => Plays(one.thrower, "attack"), 0.5f));
			// The target sits at (4,0,0), so facing it means the thrower's parent points along +x.
			Near(new Vector3(1, 0, 0), one.ra.attacker_toushi.transform.parent.forward);   // turned to the target
			var shot = one.muzzle.transform.GetChild(0).gameObject;
			Assert.True(Frames(() => shot.GetComponent<Bomb>() != null, 1.4f));
			var core = shot.transform.GetChild(0);
			// x = 2 is halfway to the target, which is where the lob height is measured.
			Assert.True(Frames(() => core.position.x >= 2, 3));
			Assert.True(core.position.y > 1);   // lobHeight 1.5 at mid-flight

			Assert.True(Frames(() => Plays(one.cam, "skill_gaoshe"), 1.4f));
			Assert.True(Frames(() => Plays(one.hitAni[0], "hit"), 2.8f));
			Assert.True(Frames(() => one.ra.hiter[0].transform.Find("blast(Clone)") != null, 0.8f));
			// Afterwards the thrower's parent is turned to a yaw of 180 degrees.
			Assert.Equal(180f, one.ra.attacker_toushi.transform.parent.eulerAngles.y, 2);
		}

		[Fact]
		public void ButtonsMakeABossTargetAndSwitchTheTargetsEffects()
		{
			var six = new Arena(6);
			EngineLoop.RunFrame();   // Start collects the targets' particle renderers
			var arena = six.ra.gameObject;
			arena.SendMessage("boss");
			// boss enlarges target 4 to 1.5 and shrinks target 5 to 0.7, and noboss later puts
			// target 4 back to scale one.
			Assert.Equal(Vector3.one * 1.5f, six.ra.hiter[4].transform.localScale);
			Assert.Equal(Vector3.one * 0.7f, six.ra.hiter[5].transform.localScale);
			arena.SendMessage("close_effect_false");
			Assert.All(six.ra.effalls, r => Assert.False(r.gameObject.activeSelf));
			// There is one particle renderer per target's aura, six in all.
			Assert.Equal(6, six.ra.effalls.Length);
			arena.SendMessage("close_effect_true");
			Assert.All(six.ra.effalls, r => Assert.True(r.gameObject.activeSelf));
			arena.SendMessage("noboss");
			Assert.Equal(Vector3.one, six.ra.hiter[4].transform.localScale);
		}
	}
}
