/*
 * Builds a scene by hand around attack_main. It has two color screens, a color_ping flash, a
 * camera Animation, and four soldier and four target models, each with named clips of set lengths.
 * All of these are wired into attack_main's fields. Each test presses one key with Press, then
 * uses Frames to run frames until a condition holds or its limit runs out. It checks clips with
 * Plays and spawned effects as "(Clone)" children. EngineLoop.Reset runs before any object is
 * created, and Dispose calls End.
 */
using System;
using UnityEngine;
using Xunit;
using static NordeTia.Tests.PartScripts.Rig;

namespace NordeTia.Tests.PartScripts
{
	// attack_main, the battle-effect key harness: soldiers, targets, screen colour (002's color, color_ping), camera clips, effects.
	public class AttackMainTests : IDisposable
	{
		readonly attack_main am;
		readonly color c0, c1;
		readonly color_ping ping;
		readonly Animation cam;
		readonly Animation[] soldiers = new Animation[4], targets = new Animation[4];
		/// <summary>
		/// Both screens share these colours: fk[0] is opaque white, fk[1] fully transparent black,
		/// then red and blue. The tests compare material colours against these entries.
		/// </summary>
		static readonly Color[] fk = { new Color(1, 1, 1, 1), new Color(0, 0, 0, 0), Color.red, Color.blue };

		public AttackMainTests()
		{
			EngineLoop.Reset();
			am = new GameObject("battle").AddComponent<attack_main>();
			c0 = Obj("screen0").AddComponent<color>();
			c1 = Obj("screen1").AddComponent<color>();
			foreach (var c in new[] { c0, c1 }) { c.gameObject.AddComponent<MeshRenderer>(); c.fk = fk; }
			// Only the second screen gets an effect clip, and key 3 is checked to play it.
			Anim(c1.gameObject, ("effect", 0.5f));
			ping = Obj("flash").AddComponent<color_ping>();
			ping.gameObject.AddComponent<MeshRenderer>();
			// There are two start and end pairs. With effect_id 1, key 6 is expected to flash
			// between the second pair, from green to white.
			ping.colorStart = new[] { Color.red, Color.green };
			ping.colorEnd = new[] { Color.blue, Color.white };
			// old is the colour the flash must leave behind when it ends.
			ping.old = Color.grey;
			cam = Anim(Obj("camera"), ("camera_ani", 1), ("camera_end_ani", 1));
			for (int i = 0; i < 4; i++)
			{
				var post = Obj("soldier" + i);
				// Soldier posts start turned 90 degrees around y, and the R test later checks that
				// this turn is gone.
				post.transform.rotation = Quaternion.Euler(0, 90, 0);
				// Only soldier 1 has three attack clips, matching key 1's chain. The other
				// soldiers have a single attack clip.
				soldiers[i] = i == 1 ? Anim(Obj("model", default(Vector3), post), ("attack_1", 0.3f), ("attack_2", 0.3f), ("attack_3", 0.3f), ("idle", 1))
					: Anim(Obj("model", default(Vector3), post), ("attack", 0.5f), ("idle", 1));
				// Each model sits under its target, which sits under its row, so
				// transform.parent.parent in the R test reaches the row object.
				targets[i] = Anim(Obj("model", default(Vector3), Obj("target" + i, default(Vector3), Obj("row" + i))), ("hit", 0.5f), ("idle", 1));
			}
			am.color_script = new[] { c0, c1 };
			am.color_ping = new[] { ping };
			am.camani = cam;
			am.shibing = soldiers;
			am.shibing2 = targets;
			// There are three attack and three hit effects. Whether fx_attack2 or fx_hit2 appears
			// shows which slot a key or effect_id picked.
			am.effect_attack = new[] { Obj("fx_attack0"), Obj("fx_attack1"), Obj("fx_attack2") };
			am.effect_hit = new[] { Obj("fx_hit0"), Obj("fx_hit1"), Obj("fx_hit2") };
		}

		public void Dispose() { End(); }

		/// <summary>
		/// Spawned effects are looked up as children named with "(Clone)", so null means nothing
		/// was spawned under that holder.
		/// </summary>
		static Transform Fx(Animation holder, string name) { return holder.transform.Find(name + "(Clone)"); }

		[Fact]
		public void Key0HidesTheScreenAttacksWithEffectsAndRevealsAfterTwoSeconds()
		{
			Press(KeyCode.Alpha0);
			Assert.True(c0.hide && c0.lerp);
			// Key 0's attack effect must sit at local z 1.5 in front of soldier 0, while key 3's
			// sits at 0.6.
			Near(new Vector3(0, 0, 1.5f), Fx(soldiers[0], "fx_attack0").localPosition);
			Assert.True(Frames(() => Plays(soldiers[0], "attack"), 0.5f));
			Assert.True(Frames(() => c0.renderer.material.color == fk[1], 2));

			Assert.True(Frames(() => Plays(targets[0], "hit"), 2.8f));
			Assert.NotNull(Fx(targets[0], "fx_hit0"));
			Assert.True(Frames(() => !c0.hide, 4));
			Assert.True(Frames(() => c0.renderer.material.color == fk[0], 2));
		}

		[Fact]
		public void Key1ChainsTheSoldiersThreeAttacksAndMovesTheCamera()
		{
			Press(KeyCode.Alpha1);
			Assert.NotNull(Fx(soldiers[1], "fx_attack2"));
			Assert.True(Frames(() => Plays(soldiers[1], "attack_1"), 0.5f));
			Assert.True(Frames(() => Plays(soldiers[1], "attack_3"), 1));
			Assert.True(Frames(() => Plays(cam, "camera_ani"), 2));
			Assert.True(Frames(() => Plays(targets[1], "hit"), 1.4f));
			Assert.NotNull(Fx(targets[1], "fx_hit2"));
		}

		[Fact]
		public void Key3TintsTheScreenAndPlaysItsEffect()
		{
			Press(KeyCode.Alpha3);
			// Key 3 sets the second screen's _TintColor to fk[2], red, at once, and leaves c0 not
			// lerping.
			Assert.Equal(fk[2], c1.renderer.material.GetColor("_TintColor"));
			Assert.False(c0.lerp);
			Assert.True(Frames(() => Plays(c1.animation, "effect") && Plays(soldiers[2], "attack"), 0.5f));
			Near(new Vector3(0, 0, 0.6f), Fx(soldiers[2], "fx_attack1").localPosition);
		}

		[Fact]
		public void Key6FlashesTheChosenColoursForASecondThenResets()
		{
			am.effect_id = 1;
			Press(KeyCode.Alpha6);
			Assert.True(ping.shan);
			EngineLoop.RunFrame();
			// The colour is compared with the exact value computed from the same Time.time, so the
			// flash must use pair 1 with a ping-pong length of 1.
			Assert.Equal(Color.Lerp(Color.green, Color.white, Mathf.PingPong(Time.time, 1)), ping.renderer.material.color);
			Assert.True(Frames(() => !ping.shan, 3));
			// When the flash ends, the material must show old, the grey set in the constructor.
			Assert.Equal(Color.grey, ping.renderer.material.color);
		}

		[Fact]
		public void Key9TurnsSlowMotionOnAndOff()
		{
			Press(KeyCode.Alpha9);
			Assert.True(am.lear);
			// Slow motion shows as timeScale dropping below 0.5 within the limit. The second press
			// must restore exactly 1.
			Assert.True(Frames(() => Time.timeScale < 0.5f, 4));
			Press(KeyCode.Alpha9);
			Assert.False(am.lear);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void KeyRPlaysTheEndCameraThenAllSoldiersAttackAndTargetsFall()
		{
			Press(KeyCode.R);
			Assert.True(c0.hide && c0.lerp);
			Assert.True(Frames(() => Plays(cam, "camera_end_ani"), 0.5f));
			Assert.True(Frames(() => !targets[3].transform.parent.parent.gameObject.activeSelf, 10));
			for (int i = 0; i < 4; i++)
			{
				Assert.False(targets[i].transform.parent.parent.gameObject.activeSelf);
				// rotation.y is a quaternion component, not an angle. For a turn only around y, 0
				// means the 90 degrees set up are undone.
				Assert.Equal(0f, soldiers[i].transform.parent.rotation.y);
			}
			Assert.True(Frames(() => Plays(soldiers[0], "attack") && Plays(soldiers[1], "attack_1"), 0.5f));
		}

		[Fact]
		public void KeyWPlaysTheChosenEffectWithTheChosenMove()
		{
			am.effect_id = 2;   // effect slot; effect_ID 1 is the move played with it
			Press(KeyCode.W);
			// With effect_id 2, the attack effect is fx_attack2 at the same z 1.5 as key 0's, and
			// the later hit is fx_hit2.
			Near(new Vector3(0, 0, 1.5f), Fx(soldiers[0], "fx_attack2").localPosition);
			Assert.True(Frames(() => Plays(soldiers[1], "attack_1"), 0.5f));
			Assert.True(Frames(() => Plays(cam, "camera_ani"), 0.5f));
			Assert.True(Frames(() => Plays(targets[0], "hit"), 2.8f));
			Assert.NotNull(Fx(targets[0], "fx_hit2"));
		}

		[Fact]
		public void BackQuoteRunsTheWholeSequenceEndingInSlowMotion()
		{
			am.cd = 0.05f;
			// With end_effect on, the sequence must finish by tinting to fk[3], which is checked
			// last.
			am.end_effect = true;
			Press(KeyCode.BackQuote);
			Assert.True(Frames(() => am.lear, 2.8f));
			Assert.Equal(fk[1], c1.renderer.material.GetColor("_TintColor"));   // the last tint before it: key 4's
			Assert.True(c0.hide);
			Assert.True(Frames(() => c1.renderer.material.GetColor("_TintColor") == fk[3], 1.4f));   // then the end effect
		}
	}
}
