/*
 * Runs the colour and intro scripts on plain objects and checks material colours, shaders, playing
 * animations, render settings and scene loads. Dispose restores the fog colour, ambient light and
 * ZentenexLib.WIN_DEBUG captured when the test object is built, because the intro and header tests
 * change them.
 */
using NordeTiaPlayer;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests.Scripts
{
	/// <summary>coloranics, color_pingcs, a, MoveCs (the intro) and HeaderScript (the first scene).</summary>
	public class EffectScriptsTests : EngineTest
	{
		readonly Color fog = RenderSettings.fogColor, ambient = RenderSettings.ambientLight;
		readonly bool winDebug = ZentenexLib.WIN_DEBUG;

		public override void Dispose()
		{
			RenderSettings.fogColor = fog;
			RenderSettings.ambientLight = ambient;
			ZentenexLib.WIN_DEBUG = winDebug;
			base.Dispose();
		}

		// The battle background's plane: a renderer, its animation clips and the colour script, started.
		static coloranics Plane(out Material mat, out Animation anim)
		{
			var go = new GameObject("Plane");
			go.AddComponent<MeshRenderer>();
			anim = go.AddComponent<Animation>();
			foreach (var clip in new[] { "effect", "shanpin", "shanpin1" }) anim.AddClip(new AnimationClip { length = 5f }, clip);
			var c = go.AddComponent<coloranics>();
			c.color = new[] { Color.white, new Color(1, 1, 1, 0), Color.red };
			c.speed = 4f;
			EngineLoop.RunFrame();
			mat = go.renderer.material;
			return c;
		}

		[Fact]
		public void PlaneFadesOutAndBackInFromTheGivenTime()
		{
			var c = Plane(out Material mat, out _);
			// With hide on and time set to now, the plane fades to color[1]. Turning hide off with
			// a fresh time fades it back to color[0].
			c.hide = true;
			c.time = Time.time;
			c.lerp = true;
			Assert.True(EngineLoop.RunUntil(() => mat.color == c.color[1], 30));
			c.hide = false;
			c.time = Time.time;
			Assert.True(EngineLoop.RunUntil(() => mat.color == c.color[0], 30));
		}

		[Fact]
		public void PlaneEntranceFadesInThenTurnsToItsThirdColour()
		{
			var c = Plane(out Material mat, out _);
			// go switches to a transparent shader at color[1], then to Specular and color[2].
			c.go();
			Assert.Equal("Transparent/Diffuse", mat.shader.name);
			Assert.True(mat.color == c.color[1]);
			Assert.True(EngineLoop.RunUntil(() => mat.shader.name == "Specular", 30));
			Assert.True(EngineLoop.RunUntil(() => mat.color == c.color[2], 30));
		}

		[Fact]
		public void PlaneTintPlaysTheEffectForItsTimeAndFlashes()
		{
			var c = Plane(out Material mat, out Animation anim);
			// The tint turns red and the effect clip plays, then both clear when the clip stops.
			c.StartCoroutine(c.color_effect(2, 0.2f));
			Assert.True(mat.GetColor("_TintColor") == Color.red);
			Assert.True(anim.isPlaying);
			Assert.True(EngineLoop.RunUntil(() => !anim.isPlaying, 30));
			Assert.True(mat.GetColor("_TintColor") == new Color(0, 0, 0, 0));
			c.shanping();
			Assert.True(anim.isPlaying);
		}

		[Fact]
		public void PingFlashesBetweenItsPairAndResets()
		{
			var go = new GameObject("Plane");
			go.AddComponent<MeshRenderer>();
			var ping = go.AddComponent<color_pingcs>();
			ping.colorStart = new[] { Color.black, Color.black };
			ping.colorEnd = new[] { Color.white, Color.red };
			ping.old = Color.grey;
			ping.shan = true;
			ping.id = 7;
			EngineLoop.RunFrames(2);
			Color now = go.renderer.material.color;
			Assert.Equal(1, ping.id);
			// Only the red channel is lit, as in the black-to-red pair at index 1, which is the
			// index id holds after two frames. chongzhi puts the old grey back.
			Assert.True(now.r > 0f && now.g == 0f && now.b == 0f);
			ping.chongzhi();
			Assert.True(go.renderer.material.color == Color.grey);
		}

		[Fact]
		public void XKeyPlaysTheEntranceAnimation()
		{
			var go = new GameObject("hero");
			var anim = go.AddComponent<Animation>();
			anim.AddClip(new AnimationClip { length = 1f }, "chuchang");
			go.AddComponent<global::a>();
			EngineLoop.RunFrame();
			Assert.False(anim.isPlaying);
			// The entrance clip chuchang stays idle until X is held.
			Input.SetKey(KeyCode.X, true);
			EngineLoop.RunFrame();
			Assert.True(anim.isPlaying);
		}

		[Fact]
		public void IntroShowsItsShotsInTurnThenLoadsMt()
		{
			EngineLoop.RegisterScene("mt", 1, () => new GameObject("GameView"));
			var intro = new GameObject("intro");
			var shots = new[] { Make.Obj("shot0", intro), Make.Obj("shot1", intro), Make.Obj("shot2", intro) };
			var move = intro.AddComponent<MoveCs>();
			move.move_obj = shots;
			// Each shot gets a 0.15 s clip. The shots are children of the intro object, which is
			// gone once "mt" has loaded.
			move.move_ani = new[] { new AnimationClip { length = 0.15f }, new AnimationClip { length = 0.15f }, new AnimationClip { length = 0.15f } };
			move.color = Color.blue;
			EngineLoop.RunFrame();
			Assert.True(RenderSettings.fogColor == Color.blue && RenderSettings.ambientLight == Color.blue);
			Assert.True(shots[0].activeSelf && !shots[1].activeSelf);
			Assert.True(EngineLoop.RunUntil(() => shots[1].activeSelf, 30));
			Assert.False(shots[0].activeSelf);
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "mt", 60));
			// The fog colour and ambient light return to the captured values, replacing the
			// intro's blue.
			Assert.True(RenderSettings.fogColor == fog && RenderSettings.ambientLight == ambient);
			Assert.True(intro == null);
			Assert.NotNull(GameObject.Find("GameView"));
		}

		[Fact]
		public void HeaderStartsTheSdkObjectAndLoadsMtKeepingIt()
		{
			ZentenexLib.WIN_DEBUG = true;
			Scenes.Register();
			EngineLoop.RegisterScene("mt", 1, () => new GameObject("GameView"));
			// Build index 0 is the header scene registered by Scenes.Register. With WIN_DEBUG on,
			// it creates the ZentenexLib object and then loads "mt", which leaves Header behind
			// while ZentenexLib and AudioManager carry over.
			EngineLoop.LoadLevel(0);
			EngineLoop.RunFrame();
			Assert.NotNull(GameObject.Find("ZentenexLib").GetComponent<ZentenexLib>());
			Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "mt", 60));
			Assert.Null(GameObject.Find("Header"));
			Assert.NotNull(GameObject.Find("ZentenexLib"));
			Assert.NotNull(GameObject.Find("AudioManager"));
		}
	}
}
