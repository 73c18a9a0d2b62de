/*
 * Places the camera and helper scripts on plain scene objects, feeds them input through the test
 * Input, and checks camera poses, picks and lookups. Control puts the main camera at (0,10,-10)
 * facing the origin, so it starts sqrt(200), about 14.14, from its centre, and most distance
 * checks are measured against that.
 */
using System;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests.Scripts
{
	/// <summary>gkCameraControl, gkCameraLookAt, gkObjectPick, gkLookRotation and MyAnchorCameraTool on a scene's objects.</summary>
	public class CameraScriptsTests : EngineTest
	{
		// The battle camera above and behind the ground's origin, with its control started.
		static gkCameraControl Control(out Camera cam)
		{
			cam = Make.MainCamera(new Vector3(0, 10, -10), Vector3.zero);
			var ctrl = cam.gameObject.AddComponent<gkCameraControl>();
			EngineLoop.RunFrame();
			return ctrl;
		}

		[Fact]
		public void ControlGlidesToTheLookAtSpotThenBackToNormal()
		{
			var ctrl = Control(out Camera cam);
			Make.Near(Vector3.zero, ctrl.camCenter, 0.01f);
			Assert.Equal("Cam Target", ctrl.target.name);
			bool ended = false;
			ctrl.cameraLookAtEndDelegate = () => ended = true;
			ctrl.cameraAnimationMoveTime = 0.5f;
			ctrl.lookatpos = new Vector3(3, 10, -10);
			// The camera glides toward lookatpos over 0.5 s. The end delegate fires once the state
			// is back to normal, with x between 3 and 4 and the height unchanged.
			ctrl.SetCameraState(gkCameraControl.CameraState.ECameraLookAt);
			Assert.True(EngineLoop.RunUntil(() => ended, 60));
			Assert.Equal(gkCameraControl.CameraState.ECameraNormal, ctrl.cameraState);
			Assert.InRange(cam.transform.position.x, 3f, 4f);
			Assert.Equal(10f, cam.transform.position.y, 3);
		}

		[Fact]
		public void ControlTiltsUpAroundTheCentreForTheOverheadView()
		{
			var ctrl = Control(out Camera cam);
			bool ended = false;
			ctrl.cameraOverlookEndDelegate = () => ended = true;
			ctrl.cameraAnimationTime = 0.2f;
			ctrl.cameraAnimationDistVY = 10f;
			ctrl.EnableZoomMove = false;
			ctrl.SetCameraState(gkCameraControl.CameraState.ECameraOverlook);
			// The overhead view raises the camera above its starting height of 10 while keeping
			// the sqrt(200) distance and still facing the centre, and it switches zoom moves back
			// on when done.
			Assert.True(EngineLoop.RunUntil(() => ended && ctrl.EnableZoomMove, 60));
			Vector3 p = cam.transform.position;
			float dist = Vector3.Distance(p, ctrl.camCenter);
			Assert.True(p.y > 10.5f);
			Assert.Equal(Math.Sqrt(200), dist, 2);
			Make.Near(ctrl.camCenter, p + cam.transform.forward * dist, 0.01f);
		}

		/// <summary>
		/// A touch at screen height 100, dragged dx pixels sideways.
		/// </summary>
		static Touch Finger(float x, float dx) { return new Touch { position = new Vector2(x, 100), deltaPosition = new Vector2(dx, 0), phase = TouchPhase.Moved }; }

		[Fact]
		public void PinchZoomsTheCameraTowardsTheCentre()
		{
			Control(out Camera cam);
			Input.SetTouches(Finger(100, 0), Finger(200, 0));
			EngineLoop.RunFrame();
			// The fingers spread from 100 to 200 pixels apart, so the camera moves in from 14.14
			// while still facing the origin.
			Input.SetTouches(Finger(50, 0), Finger(250, 0));
			EngineLoop.RunFrame();
			float dist = Vector3.Distance(cam.transform.position, Vector3.zero);
			Assert.InRange(dist, 5f, 14f);
			Make.Near(Vector3.zero, cam.transform.position + cam.transform.forward * dist, 0.01f);
		}

		[Fact]
		public void MouseAndFingerDragsSlideTheCameraSideways()
		{
			new GameObject("Camera").AddComponent<Camera>(); // the UI camera that a press is cast from
			var ctrl = Control(out Camera cam);
			// The range is wide so that the slide is not clamped.
			ctrl.moveRange = new Vector4(-100, -100, 100, 100);
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			Input.SetAxis("Mouse X", 1f);
			EngineLoop.RunFrame();
			float x = cam.transform.position.x;
			// A positive Mouse X drag moves the camera toward negative x, and a one-finger drag of
			// 50 moves it further the same way, at height 10.
			Assert.True(x < -0.5f);
			Input.SetMouseButton(0, false);
			EngineLoop.RunFrame();
			Input.SetTouches(Finger(100, 50));
			EngineLoop.RunFrame();
			Assert.True(cam.transform.position.x < x - 0.5f);
			Assert.Equal(10f, cam.transform.position.y, 3);
		}

		[Fact]
		public void WheelZoomsTheCameraTowardsTheCentre()
		{
			Control(out Camera cam);
			Input.SetAxis("Mouse ScrollWheel", 0.1f);
			EngineLoop.RunFrame();
			Assert.InRange(Vector3.Distance(cam.transform.position, Vector3.zero), 5f, 14f);
		}

		[Fact]
		public void RotateConstantTurnsTheCameraAroundTheCentreAtItsHeight()
		{
			var ctrl = Control(out Camera cam);
			ctrl.rotateSensity = 2000f;
			// With sensitivity 2000, one call turns the camera around the centre: its horizontal
			// radius and height both stay 10, and it keeps facing the origin.
			ctrl.RotateConstant(1);
			Vector3 p = cam.transform.position;
			Assert.True(p.x > 0.1f);
			Assert.Equal(10f, p.y, 3);
			Assert.Equal(10f, Math.Sqrt(p.x * p.x + p.z * p.z), 3);
			Make.Near(Vector3.zero, p + cam.transform.forward * Vector3.Distance(p, Vector3.zero), 0.01f);
		}

		[Fact]
		public void EscapeQuitsTheGame()
		{
			Control(out _);
			Input.SetKey(KeyCode.Escape, true);
			EngineLoop.RunFrame();
			Assert.True(EngineLoop.IsQuitting);
		}

		[Fact]
		public void LookAtFollowsItsTargetOnceTheMapIsSet()
		{
			var go = new GameObject("camera");
			go.AddComponent<Rigidbody>();
			var look = go.AddComponent<gkCameraLookAt>();
			look.target = new GameObject("hero").transform;
			look.target.position = new Vector3(5, 0, 5);
			look.cameraPosList.Add(new Vector3(5, 10, 0));
			look.dampingp = look.dampinga = 1000f;
			EngineLoop.RunFrames(3);
			// Rotation is frozen on the rigidbody, yet the camera stays put until SetMapData is
			// called, here with an empty JSON object.
			Assert.True(go.rigidbody.freezeRotation);
			Make.Near(Vector3.zero, go.transform.position);
			look.SetMapData(SimpleJSON.JSON.Parse("{}"));
			EngineLoop.RunFrames(3);
			Make.Near(new Vector3(5, 10, 0), go.transform.position);
			// High damping lets it reach cameraPosList[0] within three frames. Facing the hero at
			// (5,0,5) from (5,10,0) gives the direction (0,-10,5).
			Make.Near(new Vector3(0, -10, 5).normalized, go.transform.forward);
		}

		[Fact]
		public void PickedObjectFollowsTheMouseOnTheGroundUntilReleased()
		{
			Make.MainCamera(new Vector3(0, 10, -10), Vector3.zero);
			var box = new GameObject("card");
			box.AddComponent<BoxCollider>();
			var pick = new GameObject("picker").AddComponent<gkObjectPick>();
			Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			Input.SetMouseButton(0, true);
			EngineLoop.RunFrame();
			// A press at screen centre hits the box at the origin and picks it.
			Assert.Same(box.transform, pick.trans);
			Input.mousePosition = new Vector3(Screen.width / 2 + 100, Screen.height / 2, 0);
			EngineLoop.RunFrame();
			Vector3 onGround = gkUtility.CameraIntersectWithPlaneY(Input.mousePosition, 0f);
			Assert.True(onGround.x > 1f);
			Make.Near(onGround, box.transform.position, 0.01f);
			Input.SetMouseButton(0, false);
			EngineLoop.RunFrame();
			Input.mousePosition = new Vector3(0, 0, 0);
			EngineLoop.RunFrame();
			// Once the button is released, moving the mouse leaves the box where it was dropped.
			Make.Near(onGround, box.transform.position, 0.01f);
		}

		[Fact]
		public void LookRotationTurnsTowardsTheTargetWithItsOffset()
		{
			var arrow = new GameObject("arrow").AddComponent<gkLookRotation>();
			arrow.target = new GameObject("enemy").transform;
			arrow.target.position = new Vector3(10, 0, 0);
			EngineLoop.RunFrame();
			// The expected forward is (10,0,90) rather than the bare (1,0,0) toward the enemy, so
			// the component's offset shows in the result.
			Make.Near(new Vector3(10, 0, 90).normalized, arrow.transform.forward);
		}

		[Fact]
		public void AnchorToolFindsTheParentsComponentAndTheLayersCamera()
		{
			var root = new GameObject("UI_Root");
			var panel = root.AddComponent<UIPanel>();
			var leaf = Make.Obj("label", Make.Obj("Anchor", root));
			Assert.Same(panel, MyAnchorCameraTool.FindInParents<UIPanel>(leaf));
			Assert.Null(MyAnchorCameraTool.FindInParents<UIAnchor>(leaf));
			var world = new GameObject("3D_Camera").AddComponent<Camera>();
			world.cullingMask = 1 << 0;
			var ui = new GameObject("2D_Camera").AddComponent<Camera>();
			ui.cullingMask = 1 << 5;
			// A camera matches a layer when its culling mask holds that layer's bit, and no camera
			// here draws layer 9.
			Assert.Same(ui, MyAnchorCameraTool.FindCameraForLayer(5));
			Assert.Null(MyAnchorCameraTool.FindCameraForLayer(9));
		}
	}
}
