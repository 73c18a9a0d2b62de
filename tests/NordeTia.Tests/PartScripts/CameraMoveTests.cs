/*
 * Drives each intro and cut-scene script through the EngineLoop frame loop and checks what it
 * changes in the scene, the render settings and the loaded level. Every test builds its objects
 * with the Rig helpers. It then runs frames with Frames until a condition holds or a real-time
 * budget runs out, and asserts on the result. Dispose puts back the render settings read when the
 * test class was built. End then resets the engine and fails the test if any script logged an
 * error or threw, so that check covers every test here.
 */
using System;
using UnityEngine;
using Xunit;
using static NordeTia.Tests.PartScripts.Rig;

namespace NordeTia.Tests.PartScripts
{
	// The intro and cut-scene scripts of part: heroes running in, cards flipping, drops flying to the camera,
	// lerped moves, shots played in turn before the level "mt", and typed captions.
	public class CameraMoveTests : IDisposable
	{
		/// <summary>
		/// These field initializers run before the constructor's EngineLoop.Reset. Dispose uses
		/// them to restore the fog and light the scripts change, and the Move_ test compares the
		/// restored light against them.
		/// </summary>
		readonly bool fog = RenderSettings.fog;
		readonly Color ambient = RenderSettings.ambientLight, fogColor = RenderSettings.fogColor;

		public CameraMoveTests() { EngineLoop.Reset(); }
		public void Dispose()
		{
			RenderSettings.fog = fog;
			RenderSettings.ambientLight = ambient;
			RenderSettings.fogColor = fogColor;
			// End asserts only after the settings are restored, so a failing error check still
			// leaves the render settings as they were.
			End();
		}

		/// <summary>
		/// Each of the three heroes gets a start, a goal 10 units ahead in z, and an inactive model
		/// child whose Animation holds 1 s run and idle clips. The sky and camera get 5 s clips so
		/// the speed set from sp can be read back.
		/// </summary>
		static piantou Intro()
		{
			var p = new GameObject("intro").AddComponent<piantou>();
			p.sp = 1.5f;
			p.ambient_light2 = new Color(0.1f, 0.2f, 0.3f, 1);
			p.ani_speed = new[] { Anim(Obj("sky"), ("animation", 5)), Anim(Obj("camera"), ("ani_main", 5)) };
			p.heroObj = new Transform[3];
			p.heroAni = new Animation[3];
			p.Weizhi = new GameObject[3];
			p.heroTarger = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				p.Weizhi[i] = Obj("start" + i, new Vector3(i, 0, 0));
				p.heroTarger[i] = Obj("goal" + i, new Vector3(i, 0, 10));
				p.heroObj[i] = Obj("hero" + i, new Vector3(i, 0, 0)).transform;
				var model = Obj("model", default(Vector3), p.heroObj[i].gameObject);
				model.SetActive(false);
				p.heroAni[i] = Anim(model, ("run", 1), ("idle", 1), ("idle1", 1), ("idle2", 1));
			}
			return p;
		}

		[Fact]
		public void PiantouSetsTheSceneThenHeroesRunInAfterTwoSeconds()
		{
			var p = Intro();
			EngineLoop.RunFrame();
			Assert.True(RenderSettings.fog);
			Assert.Equal(p.ambient_light2, RenderSettings.ambientLight);
			Assert.Equal(1.5f, p.ani_speed[0]["animation"].speed);
			Assert.Equal(1.5f, p.ani_speed[1]["ani_main"].speed);
			Assert.False(p.heroAni[0].gameObject.activeSelf);

			// Waits up to 5.4 s of real time for Strat, which leaves room over the two seconds in
			// the test name for slow frames.
			Assert.True(Frames(() => p.Strat, 5.4f));
			Assert.All(p.heroAni, a => Assert.True(a.gameObject.activeSelf));
			Assert.True(Frames(() => Time.time - p.TimeSave > 0.3f, 1));
			Assert.True(Plays(p.heroAni[2], "run"));
			// The expected z is the time since TimeSave times 0.2 times the distance of 10. For
			// example, 0.5 s gives 0.5 * 0.2 * 10 = 1, so hero 2 should sit at (2, 0, 1), partway
			// to its goal.
			float z = (Time.time - p.TimeSave) * 0.2f * 10;
			Assert.InRange(z, 0.1f, 9f);
			Near(new Vector3(2, 0, z), p.heroObj[2].position);

			// change_render switches to the fixed piantou.ambient_light and turns the fog off.
			p.change_render();
			Assert.False(RenderSettings.fog);
			Assert.Equal(piantou.ambient_light, RenderSettings.ambientLight);
		}

		[Fact]
		public void PiantouPlaySpawnsTheNextObjectAndRemovesItAfterItsTime()
		{
			var p = Intro();
			// Each Play message spawns the next object under p at local zero, so after two calls
			// id is 2. The banner, with a time of 0, is still there once the smoke is gone.
			p.play = new play { new_obj = new[] { Obj("smoke"), Obj("banner") }, dele_time = new[] { 0.2f, 0 } };
			p.SendMessage("Play");
			p.SendMessage("Play");
			Assert.Equal(2, p.id);
			var smoke = p.transform.Find("smoke(Clone)");
			Assert.NotNull(smoke);
			Near(Vector3.zero, smoke.localPosition);
			Assert.True(Frames(() => p.transform.Find("smoke(Clone)") == null, 1));
			Assert.NotNull(p.transform.Find("banner(Clone)"));
		}

		[Fact]
		public void AfCapturesEachMonsterThenFlipsTheCardsAndSetsThemOnTheirPlaces()
		{
			var a = new GameObject("cards").AddComponent<af>();
			a.cam = new GameObject("cardcam").AddComponent<Camera>();
			a.old_rendertext = a.cam.targetTexture = new RenderTexture();
			a.rendertxture = new[] { new RenderTexture(), new RenderTexture(), new RenderTexture() };
			a.guaiwu = new[] { Obj("m0"), Obj("m1"), Obj("m2") };
			a.guaiwu[2].SetActive(false);   // no monster in the third place
			a.targer = new GameObject[3];
			a.weizhi = new GameObject[3];
			// Only places 1 and 2 get a card, with a 0.3 s flip clip, a nam child and a particle
			// child, so slot 0 stays null.
			for (int i = 1; i < 3; i++)
			{
				a.targer[i] = Obj("card" + i);
				Anim(a.targer[i], ("card_move_xuanzhuan", 0.3f), ("card_click_3", 2));
				Obj("nam", default(Vector3), a.targer[i]);
				Obj("spark", default(Vector3), a.targer[i]).AddComponent<ParticleSystem>();
				a.weizhi[i] = Obj("place" + i, new Vector3(i * 2, 5, 0));
			}
			var m1 = a.guaiwu[1];
			// The asserts that follow run before any RunFrame, so they see the state the coroutine
			// reaches when it starts.
			a.StartCoroutine("renderTexture");
			Assert.True(m1.activeSelf);   // the frame that shows the first monster renders into its texture
			Assert.Same(a.rendertxture[1], a.cam.targetTexture);
			EngineLoop.RunFrame();
			// After one frame, the slot of the inactive third monster has been cleared to null.
			Assert.Null(a.guaiwu[2]);

			// Within 4 s, monster 1 is parented to its place, scaled to 0.75 and at local y 0, and
			// the camera is back on its old texture.
			Assert.True(Frames(() => m1.transform.parent == a.weizhi[1].transform, 4));
			Assert.Same(a.old_rendertext, a.cam.targetTexture);
			Assert.True(m1.activeSelf);
			Near(Vector3.one * 0.75f, m1.transform.localScale);
			Assert.Equal(0f, m1.transform.localPosition.y);
			Assert.False(a.targer[1].transform.Find("nam").gameObject.activeSelf);
			Assert.True(a.targer[1].GetComponentInChildren<ParticleSystem>().isPlaying);
			Assert.True(Frames(() => Plays(a.targer[1].animation, "card_click_3"), 0.5f));
			// Card 2 has no monster, so its nam child stays visible.
			Assert.True(a.targer[2].transform.Find("nam").gameObject.activeSelf);
		}

		[Fact]
		public void MoveTargerFliesDropsToTheirCameraCornerShrinkingAndEndsTheAsh()
		{
			// The camera tagged 3Dcamera holds Left, middle and right. Gold picks right with a
			// cscale of 0.4, and the ash removes itself.
			var cam = Obj("camera3d");
			cam.tag = "3Dcamera";
			Obj("Left", new Vector3(-2, 0, 0), cam);
			Obj("middle", new Vector3(0, 2, 0), cam);
			var right = Obj("right", new Vector3(2, 0, 0), cam);
			var gold = Obj("gold").AddComponent<move_targer>();
			gold.droptapy = dropTapy.drop_gold;
			var ash = Obj("ash").AddComponent<move_targer>();
			ash.droptapy = dropTapy.drop_huiji;
			EngineLoop.RunFrame();
			Assert.Same(right.transform, gold.Targer);
			Assert.Equal(0.4f, gold.cscale);
			Near(Vector3.zero, gold.transform.position);

			Assert.True(Frames(() => gold.effectStart, 3));
			Assert.True(Frames(() => ash == null, 3));   // the ash is removed 2 s after its start
			// Gold shrinks to cscale and ends at right's world position (2, 0, 0).
			Assert.True(Frames(() => gold.transform.localScale.x < 0.4001f, 2));
			Near(right.transform.position, gold.transform.position);
		}

		[Fact]
		public void MoveLerpBlendsFromStartToEndOverTheFirstSecond()
		{
			var m = Obj("mover").AddComponent<Move_lerp>();
			m.start = Obj("a").transform;
			m.end = Obj("b", new Vector3(10, 0, 0)).transform;
			EngineLoop.RunFrame();
			// The expected position is 10 times Time.time in x. For example, Time.time 0.05 gives
			// (0.5, 0, 0).
			Near(new Vector3(10 * Time.time, 0, 0), m.transform.position);
			Assert.True(Frames(() => Time.time >= 1, 4));
			Near(new Vector3(10, 0, 0), m.transform.position);
		}

		static move_ Shots()
		{
			// Registers the level mt with a loader that creates GameView, so a load shows in
			// Application.loadedLevelName and in that object. Each of the three shots has a 0.1 s
			// clip.
			EngineLoop.RegisterScene("mt", 1, () => new GameObject("GameView"));
			var m = new GameObject("intro").AddComponent<move_>();
			m.move_obj = new[] { Obj("shot0"), Obj("shot1"), Obj("shot2") };
			m.move_ani = new[] { new AnimationClip { length = 0.1f }, new AnimationClip { length = 0.1f }, new AnimationClip { length = 0.1f } };
			m.color = new Color(0.5f, 0, 0, 1);
			m.assetbuddle = new AssetBundle();
			return m;
		}

		[Fact]
		public void Move_ShowsEachShotForItsClipThenRestoresTheLightAndLoadsMt()
		{
			var m = Shots();
			EngineLoop.RunFrame();
			Assert.True(m.move_obj[0].activeSelf);
			Assert.False(m.move_obj[1].activeSelf);
			Assert.Equal(m.color, RenderSettings.ambientLight);
			Assert.Equal(m.color, RenderSettings.fogColor);
			Assert.True(Frames(() => m.move_obj[1].activeSelf, 0.8f));
			Assert.False(m.move_obj[0].activeSelf);

			// After the last shot, mt loads within 1.4 s, and the light and fog are back to the
			// values captured when the class was built.
			Assert.True(Frames(() => Application.loadedLevelName == "mt", 1.4f));
			Assert.NotNull(GameObject.Find("GameView"));
			Assert.Equal(ambient, RenderSettings.ambientLight);
			Assert.Equal(fogColor, RenderSettings.fogColor);
		}

		[Fact]
		public void Move_ClickLoadsMtAtOnce()
		{
			var m = Shots();
			EngineLoop.RunFrame();
			// Press, then release; mt loads at once and the intro object is gone.
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			Input.SetMouseButton(0, false);
			EngineLoop.RunFrame();
			Assert.Equal("mt", Application.loadedLevelName);
			Assert.Null(GameObject.Find("intro"));
			Assert.Equal(m.color, RenderSettings.ambientLight);   // the light is left as the intro set it
		}

		[Fact]
		public void TextTypesTheCaptionLineByLineThenHandsOverToTheNext()
		{
			var lines = Obj("lines");
			var t = Obj("caption").AddComponent<text_>();
			// With these settings, abcde comes out as the lines ab, cd and e. Each line is a copy
			// of ch under lines, placed at y 0, -10 and -20 because jianju is 10. The caption then
			// hides and enables next.
			t.leixing = true;
			t.neirong = "abcde";
			t.lins_str = 1;
			t.jianju = 10;
			t.lifetime = 0.2f;
			t.weizhi = lines;
			t.ch = new GameObject("line", typeof(TextMesh));
			var next = Obj("caption2").AddComponent<text_>();
			next.enabled = false;
			t.next_text = next.gameObject;

			Assert.True(Frames(() => !t.gameObject.activeSelf, 2));
			Assert.True(next.enabled);
			Assert.Equal(3, lines.transform.childCount);
			for (int i = 0; i < 3; i++)
			{
				var line = lines.transform.GetChild(i);
				Assert.Equal(new[] { "ab", "cd", "e" }[i], line.GetComponent<TextMesh>().text);
				Near(new Vector3(0, -10 * i, 0), line.localPosition);
			}
		}

		[Fact]
		public void TextWithoutTypingShowsTheNextCaptionAfterItsClip()
		{
			var t = Obj("caption").AddComponent<text_>();
			// With typing off, the 0.2 s clip decides when the next caption shows and this one
			// hides.
			t.ani = new AnimationClip { length = 0.2f };
			t.next_text = Obj("caption2");
			t.next_text.SetActive(false);
			EngineLoop.RunFrame();
			Assert.True(t.gameObject.activeSelf);
			Assert.True(Frames(() => t.next_text.activeSelf, 1));
			Assert.False(t.gameObject.activeSelf);
		}
	}
}
