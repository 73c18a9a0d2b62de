/*
 * Tests the UI helper components by building small hierarchies in code, running engine frames and
 * sending UI events through UICamera.Notify, then checking labels, sprites, active states and
 * callbacks. The page-list tests share the PageList builder, which puts the list under
 * UI_Root/Anchor beside a Panel_Dialog. The button tests share the Button builder and
 * GameViewProbe, which records what UIBtnAction sends. One test writes a prefab into a temporary
 * folder and points Resources.folder at it, and Dispose undoes that and clears the hovered object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests.Scripts
{
	/// <summary>The game view's receiver of UIBtnAction's messages.</summary>
	public class GameViewProbe : MonoBehaviour
	{
		/// <summary>
		/// Each received message is stored as "kind:name" in arrival order, so a test can check the
		/// whole sequence with one assert.
		/// </summary>
		public readonly List<string> got = new List<string>();
		/// <summary>
		/// These handlers are reached by message name, never by a direct call: the hover test sets
		/// functionName to "OnShowTip" and gets "tip:btn_sign".
		/// </summary>
		void OnPressDown(BtnRequset r) { got.Add("down:" + r.btnName); }
		void OnPressUp(BtnRequset r) { got.Add("up:" + r.btnName); }
		void OnShowTip(GameObject from) { got.Add("tip:" + from.name); }
	}

	/// <summary>UIPageList with UIFloatTxt, UITabRoot, UICheckboxRoot, UITimeBar, TweenSlider, UIRollText and UIBtnAction's triggers.</summary>
	public class UiHelperTests : EngineTest
	{
		/// <summary>
		/// Set only by the tip test, so Dispose deletes a folder only when one was made.
		/// </summary>
		string views;

		public override void Dispose()
		{
			// UICamera.hoveredObject is static, so a value left by one test would carry into the
			// next.
			UICamera.hoveredObject = null;
			if (views != null)
			{
				// Resources.folder is cleared before the folder is deleted, so no later load looks
				// in a removed directory.
				Resources.folder = null;
				Directory.Delete(views, true);
			}
			base.Dispose();
		}

		// A page list as a second-layer view holds it: UI_Root/Anchor/{Panel_Dialog, Panel_Second/view/pageview/pagelist}.
		static UIPageList PageList(out GameObject dialog, out UIButton down, out UILabel pageNum)
		{
			// Panel_Dialog sits beside Panel_Second under the same Anchor, and the tip test
			// expects the floating tip as a child of this dialog.
			var anchor = Make.Obj("Anchor", new GameObject("UI_Root"));
			dialog = Make.Obj("Panel_Dialog", anchor);
			var pageview = Make.Obj("pageview", Make.Obj("cardui_pub", Make.Obj("Panel_Second", anchor)));
			var upl = Make.Obj("pagelist", pageview).AddComponent<UIPageList>();
			upl.btnPageUp = Make.Obj("btn_up", pageview).AddComponent<UIButton>();
			upl.btnPageDown = down = Make.Obj("btn_down", pageview).AddComponent<UIButton>();
			upl.txtPageNum = pageNum = Make.Obj("txt_page", pageview).AddComponent<UILabel>();
			// One frame runs the list's start-up after its buttons and label are wired.
			EngineLoop.RunFrame();
			return upl;
		}

		[Fact]
		public void PageListLaysItemsOutInPagesAndTurnsThem()
		{
			var upl = PageList(out _, out UIButton down, out UILabel pageNum);
			// Five items at two per page give ceil(5/2) = 3 pages. Item 4 is alone on page 3, and
			// item 3 fills the second slot of page 2 at x = 1 × 50.
			upl.numPerPage = 2;
			upl.cellWidth = 50;
			var items = new GameObject[5];
			for (int i = 0; i < 5; i++) upl.Add(items[i] = new GameObject("item" + i));
			upl.Reset();
			Assert.Equal(3, upl.GetAllPageCount());
			Assert.Equal("1/3", pageNum.text);
			// Items are moved under a per-page object named by its 1-based page number.
			Assert.Equal("3", items[4].transform.parent.name);
			Make.Near(new Vector3(50, 0, 0), items[3].transform.localPosition);
			// Turning to page 2 hides page 1's items and shows item 2.
			UICamera.Notify(down.gameObject, "OnClick", null);
			Assert.Equal("2/3", pageNum.text);
			Assert.False(items[0].activeInHierarchy);
			Assert.True(items[2].activeInHierarchy);
		}

		[Fact]
		public void PastTheLastPageATipFloatsUpAndGoes()
		{
			// A unique folder keeps runs from sharing the prefab, and Dispose deletes it.
			views = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid().ToString("N"));
			string dlg = Path.Combine(views, "Mt", "2DUI", "GameNGUI", "Dlg");
			Directory.CreateDirectory(dlg);
			// The tip prefab has a root with UIFloatTxt and a TweenPosition of 0.1 s, plus a child
			// label named tip.
			File.WriteAllText(Path.Combine(dlg, "cardui_buttontip.prefab"), "cardui_buttontip UIFloatTxt TweenPosition(duration=0.1)\n  tip UILabel\n");
			Resources.folder = views;
			var upl = PageList(out GameObject dialog, out UIButton down, out UILabel pageNum);
			upl.numPerPage = 2;
			upl.Add(new GameObject("item"));
			upl.Reset();
			// With one item there is one page, so this click goes past the last page. The page
			// stays 1/1, and the tip is spawned under Panel_Dialog.
			UICamera.Notify(down.gameObject, "OnClick", null);
			Assert.Equal("1/1", pageNum.text);
			GameObject tip = dialog.transform.Find("cardui_buttontip").gameObject;
			Assert.Equal("当前是最后页", tip.transform.Find("tip").GetComponent<UILabel>().text);
			// The tip removes itself after its tween, and up to 15 frames are allowed for that.
			Assert.True(EngineLoop.RunUntil(() => tip == null, 15));
		}

		[Fact]
		public void BatchPageReportsChoicesUpToItsLimit()
		{
			var upl = PageList(out _, out _, out UILabel pageNum);
			// Multi-select limited to one: a second choice beyond the limit is refused.
			upl.selectType = UIPageList.SelectType.Multi;
			upl.maxSelect = 1;
			// The batch layout is declared before any item exists, so the page count is already 2
			// and IsNeedToAddAnsy reports that the page still wants items.
			upl.Init_Ansy(2, 3, 50);
			Assert.Equal(2, upl.GetAllPageCount());
			Assert.True(upl.IsNeedToAddAnsy());
			GameObject a = new GameObject("a"), b = new GameObject("b");
			upl.AddToCurPageAnsy(a);
			upl.AddToCurPageAnsy(b);
			upl.ShowCurPageAnsy();
			Assert.Equal("1/2", pageNum.text);
			// This frame lets the added items' toggles start before they are clicked.
			EngineLoop.RunFrame();
			var said = new List<string>();
			upl.OnItemChangeSelect = (list, item, on) => said.Add(item.name + (on ? "+" : "-"));
			// The first click on a selects it (a+). Then b is refused and reports nothing, and a
			// second click on a clears it (a-), leaving no selection.
			UICamera.Notify(a, "OnClick", null);
			UICamera.Notify(b, "OnClick", null);
			Assert.False(b.GetComponent<UIToggle>().value);
			UICamera.Notify(a, "OnClick", null);
			Assert.Equal(new[] { "a+", "a-" }, said);
			Assert.Empty(upl.GetCurSelectMulti());
		}

		[Fact]
		public void TabRootShowsTheContentOfTheTabThatIsOn()
		{
			var root = new GameObject("tab_root");
			var tabs = root.AddComponent<UITabRoot>();
			// Tab 1 is on at start, and OnTabChange fires for it on the first frame.
			tabs.defaultIndex = 1;
			Func<int, UITabPage> page = i =>
			{
				// Each page gets a tab toggle and a content object, and only the content of the
				// tab that is on stays active.
				var p = Make.Obj("page" + i, root).AddComponent<UITabPage>();
				p.index = i;
				p.tab = Make.Obj("tab", p.gameObject).AddComponent<UIToggle>();
				p.content = Make.Obj("content", p.gameObject);
				return p;
			};
			UITabPage p0 = page(0), p1 = page(1), changed = null;
			tabs.OnTabChange = p => changed = p;
			EngineLoop.RunFrame();
			Assert.Same(p1, changed);
			Assert.True(p1.content.activeSelf && !p0.content.activeSelf);
			// Clicking page 0's tab changes the current page and swaps which content is shown.
			UICamera.Notify(p0.tab.gameObject, "OnClick", null);
			Assert.Same(p0, tabs.GetCurPage());
			Assert.True(p0.content.activeSelf && !p1.content.activeSelf);
		}

		[Fact]
		public void CheckboxRootMakesItsChildrenOneGroupWithTheFirstChecked()
		{
			var grid = new GameObject("uigrid");
			var boxes = grid.AddComponent<UICheckboxRoot>();
			var check = new GameObject("check");
			check.AddComponent<UISprite>();
			// The check sprite is cloned into each child, as "check(Clone)" under item1 shows.
			boxes.checkSprite = check;
			// With startInit the root sets up its children itself, and two frames let it add
			// toggles and select the first one.
			boxes.startInit = true;
			var items = new GameObject[3];
			for (int i = 0; i < 3; i++) items[i] = Make.Obj("item" + i, grid);
			UIToggle selected = null;
			boxes.OnItemSelected = t => selected = t;
			EngineLoop.RunFrames(2);
			Assert.Equal(3, boxes.GetCount());
			Assert.NotNull(items[1].transform.Find("check(Clone)"));
			Assert.Same(items[0].GetComponent<UIToggle>(), selected);
			// Checking item2 unchecks item0, as in a radio group, and OnItemSelected reports
			// item2.
			UICamera.Notify(items[2], "OnClick", null);
			Assert.Same(items[2].GetComponent<UIToggle>(), boxes.GetCurrentChecked());
			Assert.Same(boxes.GetCurrentChecked(), selected);
			Assert.False(items[0].GetComponent<UIToggle>().value);
		}

		[Fact]
		public void TimeBarCountsDownEachSecondAndCallsTheEnd()
		{
			var go = new GameObject("timebar");
			var slider = go.AddComponent<UISlider>();
			var bar = go.AddComponent<UITimeBar>();
			bar.txtTime = Make.Obj("txt", go).AddComponent<UILabel>();
			// Counting down from 1 of 2 seconds, the slider starts at 1/2 = 0.5 and the label at
			// 00:00:01. At zero they show 0 and 00:00:00, and OnTimeEnd runs.
			bar.allTime = 2;
			bar.curTime = 1;
			bar.isIncrease = false;
			bool ended = false;
			bar.OnTimeEnd = () => ended = true;
			bar.StartTime();
			Assert.Equal(0.5f, slider.value);
			Assert.Equal("00:00:01", bar.txtTime.text);
			// Up to 60 frames are allowed for the countdown to reach its end.
			Assert.True(EngineLoop.RunUntil(() => ended, 60));
			Assert.Equal(0f, slider.value);
			Assert.Equal("00:00:00", bar.txtTime.text);
		}

		[Fact]
		public void TweenSliderRunsTheValueToItsEnd()
		{
			var go = new GameObject("exp");
			var slider = go.AddComponent<UISlider>();
			slider.value = 0.2f;
			// The tween runs from 0.2 to 1 over 0.3 s. An in-between value must be seen, showing
			// gradual motion, and the value must be exactly 1 once the tween disables itself.
			var tween = TweenSlider.Begin(go, 0.3f, 1f);
			var seen = new List<float>();
			Assert.True(EngineLoop.RunUntil(() => { seen.Add(slider.value); return !tween.enabled; }, 60));
			Assert.Contains(seen, v => v > 0.2f && v < 1f);
			Assert.Equal(1f, slider.value);
		}

		[Fact]
		public void RollTextScrollsLeftAndGoesAfterItsRolls()
		{
			var roll = new GameObject("cardui_rolltxt");
			// The background sprite is 20 wide and the label is 30 wide.
			roll.AddComponent<UISprite>().width = 20;
			var txt = Make.Obj("txt", roll).AddComponent<UILabel>();
			txt.width = 30;
			var rt = roll.AddComponent<UIRollText>();
			rt.rollnum = 1;
			rt.speed = 10f;
			EngineLoop.RunFrame();
			// After start the text sits at x = 30, and the lowest x seen before the roll is
			// destroyed must be -50.
			Assert.Equal(30f, txt.transform.localPosition.x);
			float left = 0f;
			// The lowest x is tracked until the roll object is destroyed, which the null
			// comparison detects.
			Assert.True(EngineLoop.RunUntil(() => { if (roll == null) return true; left = Math.Min(left, txt.transform.localPosition.x); return false; }, 20));
			Assert.Equal(-50f, left);
		}

		// A button of a view, with its background sprite, and the game view it reports to.
		static GameObject Button(out UIBtnAction act, out UISprite bg, out GameViewProbe view)
		{
			view = new GameObject("GameView").AddComponent<GameViewProbe>();
			var btn = new GameObject("btn_sign");
			btn.AddComponent<BoxCollider>();
			act = btn.AddComponent<UIBtnAction>();
			act.bgTarget = bg = Make.Obj("bg", btn).AddComponent<UISprite>();
			// The three sprite names let each test read the button's state from bg.spriteName.
			act.normalSprite = "btn_n";
			act.hoverSprite = "btn_h";
			act.pressedSprite = "btn_p";
			EngineLoop.RunFrame();
			return btn;
		}

		[Fact]
		public void ButtonHoverSendsItsFunctionAndShowsTheHoverSprite()
		{
			var btn = Button(out UIBtnAction act, out UISprite bg, out GameViewProbe view);
			// Hover on sends functionName once and shows the hover sprite. Hover off only puts
			// back the normal sprite, so view.got gets one entry.
			act.trigger = UIBtnAction.Trigger.OnMouseOver;
			act.functionName = "OnShowTip";
			UICamera.Notify(btn, "OnHover", true);
			Assert.Equal("btn_h", bg.spriteName);
			UICamera.Notify(btn, "OnHover", false);
			Assert.Equal("btn_n", bg.spriteName);
			Assert.Equal(new[] { "tip:btn_sign" }, view.got);
		}

		[Fact]
		public void ButtonPressSendsDownAndUpRequestsAndShowsThePressedSprite()
		{
			var btn = Button(out UIBtnAction act, out UISprite bg, out GameViewProbe view);
			// Empty requests are enough, because the probe's "down:btn_sign" shows that btnName
			// arrives as the button's name.
			act.SetBtnRequestPressDown(new BtnRequset());
			act.SetBtnRequestPressUp(new BtnRequset());
			UICamera.Notify(btn, "OnPress", true);
			Assert.Equal("btn_p", bg.spriteName);
			UICamera.Notify(btn, "OnPress", false);
			Assert.Equal("btn_n", bg.spriteName);
			Assert.Equal(new[] { "down:btn_sign", "up:btn_sign" }, view.got);
		}

		[Fact]
		public void ButtonDoubleClickSendsItsFunction()
		{
			var btn = Button(out UIBtnAction act, out _, out GameViewProbe view);
			act.trigger = UIBtnAction.Trigger.OnDoubleClick;
			act.functionName = "OnShowTip";
			// The plain click comes first to show that it does not fire the double-click trigger.
			UICamera.Notify(btn, "OnClick", null);
			UICamera.Notify(btn, "OnDoubleClick", null);
			Assert.Equal(new[] { "tip:btn_sign" }, view.got);
		}
	}
}
