/*
 * Exercises the layout and utility scripts on plain objects: sliding lists, billboards, build-up
 * meshes, the frame counter, generated planes and tabs. It also covers gkUtility's formatting,
 * geometry, tree-switching, file and camera helpers. Each test sets fields or input, runs frames,
 * and asserts on transforms, colliders, meshes or returned values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests.Scripts
{
	/// <summary>gkAnimationList, gkBillBoard, gkBillText, gkBuildAnimation, gkFPSCounter, gkPlane, gkTabControl and gkUtility's helpers.</summary>
	public class LayoutScriptsTests : EngineTest
	{
		[Fact]
		public void AnimationListSlidesOutAndBackAndTakesClicksOnlyWhenOut()
		{
			var go = new GameObject("list");
			var box = go.AddComponent<BoxCollider>();
			var list = go.AddComponent<gkAnimationList>();
			// Collapsed, the list slides to x = -dAnimationValue, here -2, with its collider off.
			// Expanded, it returns to 0 and only then enables the collider.
			list.dAnimationValue = 2f;
			list.scale = 10f;
			list.expand = false;
			Assert.False(box.enabled);
			Assert.True(EngineLoop.RunUntil(() => Math.Abs(go.transform.position.x + 2f) < 1e-4f, 30));
			EngineLoop.RunFrame();
			Assert.False(box.enabled);
			list.expand = true;
			Assert.True(EngineLoop.RunUntil(() => box.enabled, 30));
			Assert.Equal(0f, go.transform.position.x, 4);
		}

		[Fact]
		public void BillBoardSitsAboveTheTrackedObjectAndFacesBackAtTheCamera()
		{
			Camera cam = Make.MainCamera(new Vector3(0, 10, -10), Vector3.zero);
			var house = new GameObject("house");
			house.transform.position = new Vector3(4, 0, 2);
			house.AddComponent<BoxCollider>().size = new Vector3(2, 3, 2);
			var sign = new GameObject("sign").AddComponent<gkBillBoard>();
			sign.trackObj = house;
			sign.viewCamera = cam;
			EngineLoop.RunFrame();
			// The house's collider is 3 high and the sign lands at (4,3,2), that height above the
			// house, facing back along the camera's view.
			Make.Near(new Vector3(4, 3, 2), sign.transform.position);
			Make.Near(-cam.transform.forward, sign.transform.forward);
		}

		[Fact]
		public void BillBoardMaterialIndexPicksItsMaterialAndWakesTheCollider()
		{
			var go = new GameObject("sign");
			go.AddComponent<MeshRenderer>();
			var box = go.AddComponent<BoxCollider>();
			box.enabled = false;
			var sign = go.AddComponent<gkBillBoard>();
			sign.materials = new[] { new Material { name = "wood" }, new Material { name = "gold" } };
			sign.MaterialIdx = 1;
			Assert.Same(sign.materials[1], go.renderer.sharedMaterial);
			Assert.True(box.enabled);
			// Index 5 is out of range for two materials and leaves the current one in place.
			sign.MaterialIdx = 5;
			Assert.Same(sign.materials[1], go.renderer.sharedMaterial);
		}

		[Fact]
		public void BillBoardButtonGrowsWhilePressedAndShrinksBackOnRelease()
		{
			Camera cam = Make.MainCamera(new Vector3(0, 10, -10), Vector3.zero);
			var go = new GameObject("button");
			go.AddComponent<BoxCollider>();
			var sign = go.AddComponent<gkBillBoard>();
			sign.viewCamera = cam;
			sign.isButton = true;
			Input.mousePosition = cam.WorldToScreenPoint(Vector3.zero);
			Input.SetMouseButton(0, true);
			go.SendMessage("OnMouseDown");
			// The button grows past 1.09 while the mouse stays down, keeps that size over further
			// frames, and shrinks back to 1 on release.
			Assert.True(EngineLoop.RunUntil(() => go.transform.localScale.x > 1.09f, 30));
			EngineLoop.RunFrames(3);
			Assert.True(go.transform.localScale.x > 1.09f);
			Input.SetMouseButton(0, false);
			Assert.True(EngineLoop.RunUntil(() => go.transform.localScale.x < 1.001f, 30));
		}

		[Fact]
		public void BillTextTakesTheMainCamerasTurn()
		{
			Camera cam = Make.MainCamera(new Vector3(3, 10, -10), Vector3.zero);
			var text = new GameObject("damage").AddComponent<gkBillText>();
			EngineLoop.RunFrame();
			Make.Near(cam.transform.forward, text.transform.forward);
		}

		[Fact]
		public void BuildAnimationShowsOneMoreTriangleEachFrame()
		{
			var go = new GameObject("tower");
			var mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
			mesh.triangles = new[] { 0, 1, 2, 2, 1, 3 };
			go.AddComponent<MeshFilter>().mesh = mesh;
			go.AddComponent<gkBuildAnimation>();
			EngineLoop.RunFrame();
			// The first frame empties the triangle list, and each later frame adds back one
			// triangle of three indices, so the two-triangle mesh is whole after three frames.
			Assert.Empty(mesh.triangles);
			EngineLoop.RunFrame();
			Assert.Equal(new[] { 0, 1, 2 }, mesh.triangles);
			EngineLoop.RunFrames(2);
			Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, mesh.triangles);
		}

		[Fact]
		public void FpsCounterShowsTheMeanRateOfItsInterval()
		{
			var counter = new GameObject("fps").AddComponent<gkFPSCounter>();
			// The shown rate lives in a private field read by reflection. It has two decimals,
			// with either separator depending on the culture.
			FieldInfo shown = typeof(gkFPSCounter).GetField("fps", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(EngineLoop.RunUntil(() => (string)shown.GetValue(counter) != "", 40));
			string fps = (string)shown.GetValue(counter);
			Assert.Matches(@"^\d+[.,]\d\d$", fps);
			Assert.InRange(float.Parse(fps.Replace(',', '.'), CultureInfo.InvariantCulture), 1f, 51f);
		}

		[Fact]
		public void PlaneBuildsItsQuadAndFollowsUnitAndColour()
		{
			var go = new GameObject("grid_cell");
			var plane = go.AddComponent<gkPlane>();
			Mesh mesh = go.GetComponent<MeshFilter>().mesh;
			Assert.Equal(new[] { 0, 1, 3, 3, 2, 0 }, mesh.triangles);
			// With the default unit the quad spans -0.5 to 0.5, so vertex 3 is (0.5,0,0.5). Unit 4
			// moves vertex 0 to (-2,0,-2), half the unit in each direction. Destroying the object
			// frees the mesh.
			Make.Near(new Vector3(0.5f, 0, 0.5f), mesh.vertices[3]);
			Assert.Equal("Transparent/Diffuse", go.renderer.material.shader.name);
			Assert.True(go.renderer.material.color == Color.red);
			plane.unit = 4f;
			plane.color = Color.blue;
			Make.Near(new Vector3(-2, 0, -2), mesh.vertices[0]);
			Assert.True(go.renderer.material.color == Color.blue);
			UnityEngine.Object.Destroy(go);
			EngineLoop.RunFrame();
			Assert.True(mesh == null);
		}

		[Fact]
		public void TabControlShowsTheChosenTabAndTakesItsContent()
		{
			var root = new GameObject("tabs");
			var tabs = root.AddComponent<gkTabControl>();
			Func<int, TabItem> tab = i =>
			{
				var t = Make.Obj("tab" + i, root);
				return new TabItem { index = i, front = Make.Obj("front", t), after = Make.Obj("after", t), content = Make.Obj("content", t) };
			};
			TabItem t0 = tab(0), t1 = tab(1), changed = null;
			tabs.AddTabItem(t0);
			tabs.AddTabItem(t1);
			tabs.tabIndexChangeDelegate = t => changed = t;
			// On the first frame the last added tab, t1, is chosen and reported through the
			// delegate. The chosen tab shows front and content and hides after.
			EngineLoop.RunFrame();
			Assert.Same(t1, changed);
			Assert.True(t1.front.activeSelf && t1.content.activeSelf && !t1.after.activeSelf);
			Assert.True(!t0.front.activeSelf && !t0.content.activeSelf && t0.after.activeSelf);
			tabs.TabIndex = 0;
			Assert.Same(t0, tabs.GetCurTabItem());
			Assert.True(t0.content.activeSelf && !t1.content.activeSelf);
			var page = new GameObject("page");
			// SetContent renames the page and parents it under root's first child, the "tab0"
			// object.
			tabs.SetContent(page);
			Assert.Equal("ui_tab_content", page.name);
			Assert.Same(root.transform.GetChild(0), page.transform.parent);
		}

		[Fact]
		public void UtilityFormatsTimesAndServerDates()
		{
			// 3725 s is 1 h, 2 min and 5 s.
			Assert.Equal("01:02:05", gkUtility.formatTime(3725));
			var sent = new DateTime(2013, 1, 15, 12, 34, 56, DateTimeKind.Utc);
			// A UTC moment turned into a stamp and back must read as the same moment in local
			// time.
			Assert.Equal(sent.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
				gkUtility.timeStampToString(gkUtility.timeStamp(sent)));
		}

		[Fact]
		public void UtilityReadsColoursTurnsVectorsAndTrimsNames()
		{
			// The hex pairs FF, 80, 00 and ff give 255, 128, 0 and 255, each divided by 255 into a
			// colour channel.
			Assert.True(gkUtility.ColorFromString("FF8000ff") == new Color(1f, 128f / 255f, 0f, 1f));
			Vector2 turned = gkUtility.Vector2Rotate(1f, 0f, 90f);
			Make.Near(new Vector3(0, 1, 0), turned);
			var go = new GameObject("Tree(Clone)");
			gkUtility.TrimGameObjectName(go);
			Assert.Equal("Tree", go.name);
		}

		[Fact]
		public void DirectionOfAStepIsOneOfTheFourGroundAxes()
		{
			// +z, -x, -z and +x map to 0 through 3, and a diagonal step gives -1.
			Assert.Equal(0, gkUtility.getDirection(new Vector3(0, 0, 3)));
			Assert.Equal(1, gkUtility.getDirection(new Vector3(-2, 0, 0)));
			Assert.Equal(2, gkUtility.getDirection(new Vector3(0, 0, -1)));
			Assert.Equal(3, gkEmperGrid.getDirection(new Vector3(5, 0, 0)));
			Assert.Equal(-1, gkUtility.getDirection(new Vector3(1, 0, 1)));
		}

		[Fact]
		public void UtilitySwitchesATreesObjectsCollidersAndLayer()
		{
			var root = new GameObject("card");
			var rootBox = root.AddComponent<BoxCollider>();
			var frame = Make.Obj("frame", root);
			var gem = Make.Obj("gem", frame);
			var gemBox = gem.AddComponent<BoxCollider>();
			var info = Make.Obj("info", root);
			gkUtility.ActiveGameObject(root, false);
			Assert.True(!root.activeSelf && !frame.activeSelf && !gem.activeSelf && !info.activeSelf);
			gkUtility.ActiveGameObjectExcept(root, true, "info");
			// The call makes every descendant of root active except the one named "info", and
			// leaves root itself inactive.
			Assert.True(!root.activeSelf && frame.activeSelf && gem.activeSelf && !info.activeSelf);
			gkUtility.ActiveGameObjectChild(root, true);
			Assert.True(info.activeSelf);
			gkUtility.ActiveBoxCollider(root, false);
			// Colliders are switched off across the whole tree: the root's own and the
			// grandchild's.
			Assert.False(rootBox.enabled || gemBox.enabled);
			gkUtility.SetGameObjectLayer(root, "3DBattle");
			Assert.Equal(LayerMask.NameToLayer("3DBattle"), gem.layer);
			Assert.Equal(gem.layer, root.layer);
		}

		[Fact]
		public void UtilityFileStreamsWriteAndReadBackUnderTheDataPath()
		{
			// A fresh file name per run keeps runs apart. The file is written, closed, read back
			// and finally deleted from persistentDataPath.
			string name = "gk_" + Guid.NewGuid().ToString("N") + ".bin";
			gkUtility.createFileStream(name);
			gkUtility.fileStream.Write(new byte[] { 7, 8, 9 }, 0, 3);
			gkUtility.closeFileStream();
			gkUtility.readFileStream(name);
			var back = new byte[4];
			int n = gkUtility.fileRStream.Read(back, 0, 4);
			gkUtility.closeRFileStream();
			File.Delete(Path.Combine(Application.persistentDataPath, name));
			// Four bytes were asked for but only the three written come back, so only the first n
			// are compared.
			Assert.Equal(new byte[] { 7, 8, 9 }, back[..n]);
		}

		[Fact]
		public void UtilityOnTheCameraMeasuresTheViewForLookAtAndScreenSpots()
		{
			Camera cam = Make.MainCamera(new Vector3(0, 10, -10), Vector3.zero);
			cam.gameObject.AddComponent<gkUtility>();
			EngineLoop.RunFrame();
			// Looking at (5,0,5) keeps the camera's (0,10,-10) offset from its target, which
			// places it at (5,10,-5).
			Make.Near(new Vector3(5, 10, -5), gkUtility.CameraLookAtPosition(new Vector3(5, 0, 5)), 0.01f);
			var flag = new GameObject("flag");
			flag.transform.position = new Vector3(0, 1, 0);
			Vector2 spot = gkUtility.CameraScreenPos(flag.transform);
			// The flag lies at x = 0 on the camera's centre line, so its spot falls at half the
			// screen width, and the test expects it below half the height.
			Assert.Equal(Screen.width / 2f, spot.x, 2);
			Assert.True(spot.y < Screen.height / 2f);
		}
	}
}
