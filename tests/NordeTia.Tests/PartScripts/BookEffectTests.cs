/*
 * Tests of the page-turn effect and its key harness. Each test starts from a reset engine loop
 * with the static gate open, and Dispose closes it before End. Book builds the effect, runs a
 * frame so Start creates the page view, then gives the animation a one-second clip named book for
 * play and Rewind to drive. Frames then polls for each expected state.
 */
using System;
using UnityEngine;
using Xunit;
using static NordeTia.Tests.PartScripts.Rig;

namespace NordeTia.Tests.PartScripts
{
	// The page-turn effect (BookEffectjs on the view Mt/Book_effect/book_effect) and its key test harness animation111.
	public class BookEffectTests : IDisposable
	{
		public BookEffectTests() { EngineLoop.Reset(); BookEffectjs.@bool = true; }   // the gate that lets the effect stay in the scene

		public void Dispose()
		{
			// The gate is static, so it must be reset here or it carries over into the next test.
			BookEffectjs.@bool = false;
			End();
		}

		static BookEffectjs Book()
		{
			var fx = new GameObject("book").AddComponent<BookEffectjs>();
			EngineLoop.RunFrame();   // Start loads the page view under the object
			// The clip lasts one second, so the times and speeds checked below are fractions of
			// one second.
			fx.ani.AddClip(new AnimationClip { length = 1f }, "book");
			return fx;
		}

		[Fact]
		public void PlayCapturesTheScreenOntoThePageAndTurnsIt()
		{
			var fx = Book();
			Assert.False(fx.targer.gameObject.activeSelf);   // pages hidden while the clip rests

			fx.StartCoroutine(fx.play());
			Assert.True(Frames(() => fx.targer.gameObject.activeSelf, 0.8f));
			Assert.Same(fx.tex, fx.targer.renderer.material.mainTexture);
			// The capture is sized from the screen width alone: at 1280 wide, 1252 by 495.
			Assert.Equal((int)(Screen.width * 0.978125f), fx.tex.width);
			Assert.Equal((int)(Screen.width * 0.3868f), fx.tex.height);
			Assert.Equal(1.2f, fx.ani["book"].speed);
			Assert.True(Frames(() => Plays(fx.ani, "book"), 0.5f));

			// ani_bool falls once the turn is over, and the page must then be hidden again.
			Assert.True(Frames(() => !fx.ani_bool, 3));
			Assert.False(fx.targer.gameObject.activeSelf);
			Assert.True(Frames(() => fx.tex_old != null && fx.targer_old.renderer.material.mainTexture == fx.tex_old, 1.4f));
		}

		[Fact]
		public void RewindShowsTheOldPageAndTurnsBack()
		{
			var fx = Book();
			fx.StartCoroutine(fx.Rewind());
			Assert.True(Frames(() => fx.targer_old.gameObject.activeSelf, 0.5f));
			Assert.True(fx.targer.gameObject.activeSelf);
			// A negative speed plays the clip backwards; the last argument compares to four
			// decimal places.
			Assert.Equal(-0.96f, fx.ani["book"].speed, 4);
			Assert.True(Frames(() => fx.ani["book"].time > 0 && fx.ani["book"].time < 0.35f, 0.5f));   // runs back from 40 % of the clip

			Assert.True(Frames(() => !fx.ani_bool, 3));
			Assert.False(fx.targer_old.gameObject.activeSelf);
		}

		[Fact]
		public void KeysPlayTheBookClipForwardAndBackFromHalfway()
		{
			var go = new GameObject("book");
			var ani = Anim(go, ("book", 1f));
			go.AddComponent<animation111>();

			Press(KeyCode.Alpha1);
			Assert.Equal(1f, ani["book"].speed);
			Assert.True(Frames(() => Plays(ani, "book"), 0.5f));
			Assert.True(Frames(() => !ani.isPlaying, 3));

			Press(KeyCode.Alpha2);
			// From halfway, the 0.5 seconds of clip left at speed -2 last 0.25, so the wait below
			// is shorter than the forward one.
			Assert.Equal(-2f, ani["book"].speed);
			Assert.True(Frames(() => ani["book"].time > 0 && ani["book"].time < 0.45f, 0.5f));   // back from halfway
			Assert.True(Frames(() => !ani.isPlaying, 1));
		}
	}
}
