/*
 * Checks the smaller effect components one at a time, each on a bare GameObject built in the test.
 * Tests set public fields directly, run frames with EngineLoop or the Rig helpers, and read
 * results from material colours, shader names, render queues, particle values, playing clips and
 * spawned clones. Every test starts with EngineLoop.Reset and ends with End. The test that uses
 * main's static attack and hit clears them first.
 */
using System;
using UnityEngine;
using Xunit;
using static NordeTia.Tests.PartScripts.Rig;

namespace NordeTia.Tests.PartScripts
{
	// The battle-effect helpers of part: colour fades and flashes, particle effects, hero clips, keyed effect spawns.
	public class BattleEffectTests : IDisposable
	{
		public BattleEffectTests() { EngineLoop.Reset(); }
		public void Dispose() { End(); }

		/// <summary>
		/// The GameObject constructor adds the listed components first, so T joins an object that
		/// already has, for example, its MeshRenderer or ParticleSystem.
		/// </summary>
		static T On<T>(string name, params Type[] others) where T : Component
		{
			var go = new GameObject(name, others);
			return go.AddComponent<T>();
		}

		[Fact]
		public void ColorGoFadesInUnderTheTransparentShaderThenTurnsOpaqueAndFadesOn()
		{
			var c = On<color>("flash", typeof(MeshRenderer));
			c.fk = new[] { new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), Color.red };
			EngineLoop.RunFrame();   // Start finds the two shaders
			c.go();
			Material m = c.renderer.material;
			// Right after go, the material uses the transparent shader at fk[1]. Once jieduan
			// reaches 1, the shader must be Specular and the colour must move on to fk[2], red.
			Assert.Equal("Transparent/Diffuse", m.shader.name);
			Assert.Equal(c.fk[1], m.color);
			Assert.True(Frames(() => c.jieduan == 1, 1));
			Assert.Equal("Specular", m.shader.name);
			Assert.True(Frames(() => m.color == Color.red, 1));
		}

		[Fact]
		public void ColoraniHidesAndRevealsOverHalfASecondAndFlashes()
		{
			var c = On<colorani>("fade", typeof(MeshRenderer));
			Anim(c.gameObject, ("shanpin", 0.5f));
			c.color = new[] { Color.white, new Color(0, 0, 0, 0) };
			c.hide = c.lerp = true;
			EngineLoop.RunFrame();
			// The colours run from opaque white to transparent black. One frame with hide and lerp
			// set must leave alpha strictly between 0 and 1, so the fade is gradual.
			Assert.True(c.renderer.material.color.a < 1 && c.renderer.material.color.a > 0);
			Assert.True(Frames(() => c.renderer.material.color == c.color[1], 2));
			c.hide = false;
			// hide is cleared and time is set to the current Time.time before the reveal back to
			// white is awaited.
			c.time = Time.time;
			Assert.True(Frames(() => c.renderer.material.color == Color.white, 2));
			c.shanping();
			Assert.True(Frames(() => Plays(c.animation, "shanpin"), 0.5f));
		}

		[Fact]
		public void ColorPingOldFlashesEachPairThenRestoresTheOldColour()
		{
			var p = On<color_ping>("flash", typeof(MeshRenderer));
			p.colorStart = new[] { Color.red };
			p.colorEnd = new[] { Color.blue };
			p.old = Color.grey;
			// Old returns an enumerator, so it runs only when started as a coroutine. One frame
			// then turns its flash on.
			p.StartCoroutine(p.Old());
			EngineLoop.RunFrame();
			Assert.True(p.shan);
			// With a single pair, the colour must be the lerp from red to blue at
			// PingPong(Time.time, 1).
			Assert.Equal(Color.Lerp(Color.red, Color.blue, Mathf.PingPong(Time.time, 1)), p.renderer.material.color);
			Assert.True(Frames(() => !p.shan, 3));
			Assert.Equal(Color.grey, p.renderer.material.color);
		}

		[Fact]
		public void EffectPlayPlaysEveryParticleSystemOfTheEffect()
		{
			var fx = On<effectPlay>("effect", typeof(ParticleSystem));
			var child = Obj("sparks", default(Vector3), fx.gameObject).AddComponent<ParticleSystem>();
			// SendMessage calls Play by name. Effect then holds two systems: the object's own and
			// the child's.
			fx.SendMessage("Play");
			Assert.Equal(2, fx.Effect.Length);
			Assert.True(fx.GetComponent<ParticleSystem>().isPlaying && child.isPlaying);
		}

		[Fact]
		public void EffectSizeRescalesTheParticlesOfTheCardModelEffects()
		{
			var all = Resources.LoadAll("Mt/CardModel/new");
			// The index is searched for rather than fixed, because what LoadAll returns depends on
			// the folder's contents. makemax is set one past it.
			int mine = Array.FindIndex(all, o => o.name == "card_effect");
			var tool = new GameObject("tool").AddComponent<effectSize>();
			tool.@bool = true;
			tool.makemax = mine + 1;
			EngineLoop.RunFrame();
			Assert.Equal(1.2f, tool.PartiSys[0].startSize, 4);     // 2 x 0.6
			Assert.Equal(2.4f, tool.PartiSys[0].startSpeed, 4);
			Assert.Equal(50f, tool.PartiSys[0].emissionRate, 3);   // 30 / 0.6
			Assert.Equal(0.6f, tool.EllipPEs[0].maxSize, 4);
			Near(new Vector3(0, 1.2f, 0), tool.EllipPEs[0].localVelocity);
			Assert.Equal(2f, ((GameObject)all[mine]).GetComponentsInChildren<ParticleSystem>(true)[0].startSize);   // the loaded model stays
			Assert.Null(GameObject.Find("card_effect(Clone)"));   // the edited copy is gone
		}

		[Fact]
		public void BhOptimizeHidesItsObjectsOnceAndRemovesItself()
		{
			var b = new GameObject("optimizer").AddComponent<bh>();
			b.games = new[] { Obj("tree"), Obj("rock") };
			b.SendMessage("optimize");
			Assert.All(b.games, g => Assert.False(g.activeSelf));
			EngineLoop.RunFrame();
			Assert.Null(GameObject.Find("optimizer").GetComponent<bh>());
		}

		[Fact]
		public void QuesharderDrawsItsParticlesAfterEverythingAndRemovesItself()
		{
			var go = new GameObject("effect");
			var a = Obj("a", default(Vector3), go).AddComponent<ParticleRenderer>();
			var b = Obj("b", default(Vector3), go).AddComponent<ParticleRenderer>();
			go.AddComponent<quesharder>();
			EngineLoop.RunFrame();
			// Both renderers must end at 5000, above Unity's built-in queues, whose highest,
			// Overlay, is 4000.
			Assert.Equal(5000, a.material.renderQueue);
			Assert.Equal(5000, b.material.renderQueue);
			Assert.Null(go.GetComponent<quesharder>());
		}

		[Fact]
		public void HeroAniFallsWeakWakesUpThenIdles()
		{
			var go = new GameObject("hero");
			var ani = Anim(go, ("beweak", 0.5f), ("weakup", 0.5f), ("idle", 1));
			var h = go.AddComponent<hero_ani>();
			// Short waits keep the test brief. The fall clip must start within 0.8.
			h.yield_1 = h.yield_2 = h.yield_3 = 0.1f;
			Assert.True(Frames(() => Plays(ani, "beweak"), 0.8f));
			Assert.True(Frames(() => Plays(ani, "weakup"), 2));
			Assert.True(Frames(() => Plays(ani, "idle"), 2));
		}

		[Fact]
		public void MainKeysSpawnTheAttackThenItsHitUnlessNull()
		{
			// attack and hit are static on main, so they are cleared first. Otherwise a clone left
			// by an earlier test could satisfy the main.hit check.
			main.attack = main.hit = null;
			var m = new GameObject("demo").AddComponent<main>();
			m.path = "Mt/Effect/attack/";
			m.attack_attack = new[] { "attack_0", "attack_1" };
			// The second hit name is the text "null", and the final count shows that no hit spawns
			// for it.
			m.attack_hit = new[] { "hit_0", "null" };
			m.yield_time = new[] { 0.2f, 0.2f };
			m.attack_ve = new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0) };
			m.hit_ve = new[] { new Vector3(5, 0, 0), new Vector3(6, 0, 0) };
			Input.SetKey(KeyCode.Alpha1, true);
			// Key 1 is held and key 2 pressed, and both attacks spawn: attack_0 at x 1 and
			// attack_1 at x 2, which main.attack then refers to.
			Press(KeyCode.Alpha2);
			Near(new Vector3(1, 0, 0), GameObject.Find("attack_0(Clone)").transform.position);
			Near(new Vector3(2, 0, 0), main.attack.transform.position);
			Assert.True(Frames(() => main.hit != null, 1));
			Near(new Vector3(5, 0, 0), GameObject.Find("hit_0(Clone)").transform.position);
			EngineLoop.RunFrames(5);
			// After five more frames exactly one hit_ object exists: hit_0 from key 1, and none
			// for key 2's "null".
			Assert.Equal(1, Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), o => o.name.StartsWith("hit_")).Length);
		}
	}
}
