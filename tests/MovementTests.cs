using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A level starts, input, walking, the following camera, first person and self-destruct, objects
// moved by controllers. Nothing simulates the spring joint: where a body must reach its mover,
// Pull stands it there after each frame.
public class MovementTests {
	/// <summary>
	/// Each helper looks the instance up again on every use instead of caching it, so a test always
	/// reads the manager registered by the level it just built.
	/// </summary>
	static ManagesGame Game => SingletonObject<ManagesGame>.getInstance();
	static ManagesCamera Cam => SingletonObject<ManagesCamera>.getInstance();
	static ManagesPlayer Player => SingletonObject<ManagesPlayer>.getInstance();
	static ManagesInput In => SingletonObject<ManagesInput>.getInstance();
	static MovementControllerSettings S(GameObject go) { return go.GetComponent<CanMove>().controllerSettings; }
	/// <summary>
	/// The mover is the rigidbody a controller places each frame. Tests assert on it rather than on
	/// the body, which stays put unless Pull moves it.
	/// </summary>
	static Vector3 Mover(GameObject go) { return S(go).mover.position; }
	/// <summary>
	/// The axis name is the enum member's name as text, so InputCases.MOVE_UP_DOWN sets the axis
	/// "MOVE_UP_DOWN".
	/// </summary>
	static void Axis(InputCases c, float v) { Input.SetAxis(c.ToString(), v); }
	/// <summary>
	/// Vectors count as equal within 0.01 in distance. The failure message prints both with two
	/// decimals.
	/// </summary>
	static void Near(Vector3 e, Vector3 a) { Assert.True(Vector3.Distance(e, a) < 0.01f, "expected " + e + ", got " + a); }

	// The example level with its text trigger moved away: its top face lies at the follow point's
	// height, so the camera's ray grazes it (pulled in to 0.24), and walking into it stops the player.
	static Level Walkable(Action<Level> more = null) {
		// more runs after the trigger is moved, so a test's own setup can still override it. A
		// null more skips that step.
		return Level.Build(l => { l.trigger.transform.position = new Vector3(0, 0.5f, 60); more?.Invoke(l); });
	}

	static GameObject Cube(Level l, Vector3 at, MovementControllers c) {
		GameObject go = l.Make("Cube", "Untagged", null, at);
		// Only the controller is chosen here. Every other setting keeps a fresh CanMove's defaults
		// until a test changes it through S.
		go.AddComponent<CanMove>().controllerSettings.currentController = c;
		return go;
	}

	static void Pull(Level level, int frames, GameObject body) {
		// The body is copied onto the mover after each frame, not before. The next frame's
		// controller then starts from the place it asked for in the previous frame.
		for (int i = 0; i < frames; i++) { level.Run(1); body.transform.position = Mover(body); }
	}

	/// <summary>
	/// After two frames the player and the camera rig are expected to be registered with the
	/// managers. Both the look target and the rig's follow target should be the player's
	/// cameraFollow, autosave slot 1 should exist in the level folder under the current scene's
	/// name, and nothing should have been logged.
	/// </summary>
	[Fact]
	public void ALevelStartsFindsPlayerAndCameraRigAndWritesTheAutosave() {
		Level level = Level.Build();
		level.Run(2);
		Assert.Same(level.player, Player.player);
		Assert.Same(level.cameraRig, Cam.carrier);
		Assert.Same(Player.cameraFollow.transform, Cam.look.target);
		Assert.Same(Player.cameraFollow.transform, S(level.cameraRig).followingSettings.toFollow);
		Assert.True(File.Exists(Path.Combine(level.folder, "savegame-1")));
		Assert.Equal(Level.SceneName, Game.getSaveGame(1).levelName);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void InputIsReadAndSwitchesBetweenKeyboardAndGamepad() {
		Level level = Level.Build(l => l.input.inputs = new[] {
			new InputCase { axisName = "pad", allowed = true, inputCase = InputCases.JUMP, togglesGamepad = true },
			new InputCase { axisName = "key", allowed = true, inputCase = InputCases.JUMP, togglesKeyboard = true } });
		// A joystick name makes a pad present, so the first frame is expected to start on gamepad
		// input.
		Input.SetJoystickNames("pad 1");
		level.Run(1);
		Assert.False(In.useKeyboardInput());
		Input.SetAxis("key", 1);
		level.Run(1);
		Assert.Equal(1f, In.getInput(InputCases.JUMP));
		Assert.True(In.useKeyboardInput());
		Input.SetAxis("key", 0);
		// With the key released, the JUMP reading is the pad's signed -1, and the pad's case
		// switches back to gamepad.
		Input.SetAxis("pad", -1);
		level.Run(1);
		Assert.Equal(-1f, In.getInput(InputCases.JUMP));
		Assert.False(In.useKeyboardInput());
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.False(Cursor.visible);
	}

	[Fact]
	public void ThePlayerWalksAlongTheCamerasForwardAndRightUntilStopped() {
		// The camera stands at -x and looks at the player: its forward is +x, its right -z.
		Level level = Walkable(l => l.cameraRig.transform.position = new Vector3(-7.5f, 3, 0));
		level.Run(2);
		Vector3 body = level.player.transform.position;
		Axis(InputCases.MOVE_UP_DOWN, 1);
		level.Run(3);
		// The body never moves in this test, so each step is the mover's offset from the same
		// resting point.
		Vector3 step = Mover(level.player) - body;
		Assert.True(step.x > 0.4f && Math.Abs(step.z) < 0.001f && step.y == 0, step.ToString());
		Assert.True(S(level.player).controlledSettings.stepWidth > 1f);
		Axis(InputCases.MOVE_UP_DOWN, 0);
		Axis(InputCases.MOVE_LEFT_RIGHT, 1);
		level.Run(3);
		step = Mover(level.player) - body;
		Assert.True(step.z < -0.4f && Math.Abs(step.x) < 0.001f, step.ToString());
		// Stopping the player is expected to bring the mover back onto the body within two frames.
		Player.canMove(false);
		level.Run(2);
		Near(body, Mover(level.player));
	}

	[Fact]
	public void TheCameraFollowsAtItsAnglesIsPulledInAndTurnsByMouseAndStick() {
		Level level = Walkable();
		level.Run(2);
		Vector3 follow = Player.cameraFollow.transform.position;
		// At the default angles the camera's mover is expected 7.5 behind the follow point on +z.
		Near(follow + new Vector3(0, 0, 7.5f), Mover(level.cameraRig));
		GameObject wall = new GameObject("Wall");
		wall.transform.position = follow + new Vector3(0, 0, 4);
		level.Box(wall, Vector3.one);
		level.Run(1);
		// The expected 2.8 is 3.5, the near face of a unit box centred 4 ahead, times 0.8.
		Near(follow + new Vector3(0, 0, 3.5f * 0.8f), Mover(level.cameraRig));
		UnityEngine.Object.Destroy(wall);
		Axis(InputCases.MOUSE_X, 1);
		level.Run(3);
		Axis(InputCases.MOUSE_X, 0);
		float angle = S(level.cameraRig).followingSettings.followHorizontalAngle;
		// A positive mouse X is expected to turn the horizontal angle negative, here below -3
		// after three frames. One more frame then moves the mover to -x.
		Assert.True(angle < -3f);
		level.Run(1);
		Assert.True(Mover(level.cameraRig).x < -0.3f);
		Axis(InputCases.MOVE_LEFT_RIGHT, 1);
		level.Run(3);
		Assert.True(S(level.cameraRig).followingSettings.followHorizontalAngle > angle);
		Assert.Equal(9000f, level.mainCamera.GetComponent<Camera>().farClipPlane);
		// The default far clip is 9000. The LOW view distance is expected to set it to 1000 on the
		// next frame.
		Game.cameraSettings.changeViewDistance(ManagesGame.QualitySettingsType.LOW);
		level.Run(1);
		Assert.Equal(1000f, level.mainCamera.GetComponent<Camera>().farClipPlane);
	}

	/// <summary>
	/// First person lasts only while its axis is held. It stops the player, moves the look target
	/// and the rig to the first person objects, and restores the 7.5 follow distance when released.
	/// Two frames of self-destruct then kill the player and hide its renderer.
	/// </summary>
	[Fact]
	public void FirstPersonWhileHeldAndBack_SelfDestructKillsThePlayer() {
		Level level = Walkable();
		level.Run(2);
		Axis(InputCases.FIRST_PERSON, 1);
		level.Run(2);
		Assert.True(Game.cameraSettings.isFirstPerson);
		Assert.False(Player.playerValues.canMove);
		Assert.Same(Cam.firstPersonController.transform, Cam.look.target);
		Near(Cam.firstPersonPosition.transform.position, Mover(level.cameraRig));
		Axis(InputCases.FIRST_PERSON, 0);
		level.Run(2);
		Assert.False(Game.cameraSettings.isFirstPerson);
		Assert.True(Player.playerValues.canMove);
		Assert.Same(Player.cameraFollow.transform, Cam.look.target);
		Assert.Equal(7.5f, S(level.cameraRig).followingSettings.followDistance);
		level.Press(InputCases.SELF_DESTRUCT, 2);
		Assert.True(Player.playerAliveStatus.hasDied());
		Assert.False(level.player.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void AnObjectOnPointsVisitsThemInOrder() {
		GameObject cube = null;
		Vector3[] at = { new Vector3(5, 1, 0), new Vector3(5, 1, 5), new Vector3(0, 1, 5) };
		Level level = Walkable(l => {
			cube = Cube(l, new Vector3(0, 1, 0), MovementControllers.POINTS);
			S(cube).pointsSettings.points = Array.ConvertAll(at, p => l.Make("Point", "Untagged", null, p).transform);
		});
		List<Vector3> visited = new List<Vector3>();
		// Each Pull is one frame, and here the mover reaches one point per frame. After the last
		// point it wraps round to the first.
		for (int i = 0; i < 5; i++) { Pull(level, 1, cube); visited.Add(Mover(cube)); }
		Assert.Equal(new[] { at[0], at[1], at[2], at[0], at[1] }, visited);
	}

	// Level start

	[Fact]
	public void NoAutosaveIsWrittenOutsideAPlayScene() {
		// Loading another scene during setup is expected to stop the autosave, so no savegame file
		// appears.
		Level level = Level.Build(l => SceneManager.LoadScene("credits"));
		level.Run(2);
		Assert.Empty(Directory.GetFiles(level.folder, "savegame-*"));
	}

	// Input

	[Fact]
	public void InputSkipsCasesNotAllowedOrNotMac_AndOnlyANewLargestReadingToggles() {
		Level level = Level.Build(l => l.input.inputs = new[] {
			new InputCase { axisName = "pad", allowed = true, inputCase = InputCases.JUMP, togglesGamepad = true },
			new InputCase { axisName = "key", allowed = true, inputCase = InputCases.JUMP, togglesKeyboard = true },
			new InputCase { axisName = "off", allowed = false, inputCase = InputCases.JUMP },
			new InputCase { axisName = "mac", allowed = true, notMac = true, inputCase = InputCases.JUMP } });
		// The cases that are not allowed and the one marked notMac are both expected to be
		// skipped; otherwise their 1 would beat the pad's 0.9.
		Input.SetJoystickNames("pad 1");
		Input.SetAxis("off", 1);
		Input.SetAxis("mac", 1);
		Input.SetAxis("pad", 0.9f);
		Input.SetAxis("key", 0.5f);
		level.Run(1);
		Assert.Equal(0.9f, In.getInput(InputCases.JUMP));
		Assert.False(In.useKeyboardInput());
		// The pad drops to 0.4, below the key's 0.5. The key's reading is now the largest, so
		// input switches to keyboard.
		Input.SetAxis("pad", 0.4f);
		level.Run(1);
		Assert.True(In.useKeyboardInput());
		// With every reading at 0 nothing is largest, so the keyboard stays selected and JUMP
		// reads 0.
		Input.SetAxis("pad", 0);
		Input.SetAxis("key", 0);
		level.Run(1);
		Assert.Equal(0f, In.getInput(InputCases.JUMP));
		Assert.True(In.useKeyboardInput());
	}

	[Fact]
	public void InputStartKeepsAForcedKeyboardAndFreesAVisibleMouse() {
		// forceKeyboard is expected to win over a present pad. A visible mouse display leaves the
		// cursor unlocked and shown.
		Level level = Level.Build(l => { l.input.forceKeyboard = true; l.input.mouseDisplay = MouseDisplayState.VISIBLE; });
		Input.SetJoystickNames("pad 1");
		level.Run(1);
		Assert.False(In.usesJoystick);
		Assert.True(In.useKeyboardInput());
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.True(Cursor.visible);
	}

	// Walking

	[Fact]
	public void StepWidthGrowsHalfAsFastOnKeyboard_StopsAtItsMaximum_AndResetsOnRelease() {
		foreach (bool pad in new[] { false, true }) {
			Level level = Walkable();
			if (pad) Input.SetJoystickNames("pad 1");
			ControlledMovementSettings s = S(level.player).controlledSettings;
			// The start width is about 1.333 on a pad and 1 on keyboard.
			float start = pad ? 2f / 1.5f : 1f;
			level.Run(1);
			Assert.Equal(start, s.stepWidth, 4);
			Axis(InputCases.MOVE_UP_DOWN, 1);
			level.Run(11);
			// Eleven held frames give ten increments. On keyboard that is 1 + 10 × 0.001 = 1.01,
			// and on a pad 1.333 + 10 × 0.002 ≈ 1.353.
			Assert.Equal(start + 10 * (pad ? 0.002f : 0.001f), s.stepWidth, 4);
			// A width above the maximum is expected to come back down to 10 while input is held.
			s.stepWidth = 11;
			level.Run(2);
			Assert.Equal(10f, s.stepWidth);
			Axis(InputCases.MOVE_UP_DOWN, 0);
			level.Run(2);
			Assert.Equal(start, s.stepWidth, 4);
		}
	}

	[Fact]
	public void ThumbReadingsSnapToFullAtANewExtreme_SmallOnesAreIgnored_WalkingStaysLevel() {
		// A fresh controller: the registered one keeps the extremes it saw in earlier levels (the
		// player stands still so as not to widen them).
		Level level = Walkable(l => S(l.player).currentController = MovementControllers.STATIC);
		level.Run(1);
		ControlledMovementController controller = new ControlledMovementController();
		// The mover is a fresh rigidbody at the origin, and the step width stays fixed at 2
		// because increaseStepWidth is off.
		MovementControllerSettings s = new MovementControllerSettings { currentMovementMode = MovementModes.WALKING, mover = new GameObject("m").AddComponent<Rigidbody>(),
			controlledSettings = new ControlledMovementSettings { increaseStepWidth = false, stepWidth = 2, forwardDirection = new Vector3(0, 1, 1), rightDirection = Vector3.right } };
		Func<float, float, Vector3> move = (upDown, leftRight) => {
			Axis(InputCases.MOVE_UP_DOWN, upDown);
			Axis(InputCases.MOVE_LEFT_RIGHT, leftRight);
			level.Run(1);
			controller.doMovement(s);
			return s.mover.position;
		};
		// forward is the length left in each of y and z once (0,1,1) is made unit. Walking drops
		// the y part without rescaling, so a full step of 2 lands at z = 2 × 0.707 ≈ 1.414.
		float forward = 1 / (float)Math.Sqrt(2);
		Near(new Vector3(0, 0, 2 * forward), move(0.5f, 0));
		// 0.3 is below the 0.5 extreme already seen, so it is not snapped to full. The expected
		// offset is 0.3 × forward.
		Near(new Vector3(0, 0, 0.3f * forward), move(0.3f, 0));
		// 0.7 on both axes is a new extreme, so both snap to a full step of 2: right by 2, forward
		// by 2 × forward.
		Near(new Vector3(2, 0, 2 * forward), move(0.7f, 0.7f));
		s.currentMovementMode = MovementModes.FLYING;
		// In flying mode the y part is kept, so the same 0.3 reading rises by as much as it
		// advances.
		Near(new Vector3(0, 0.3f * forward, 0.3f * forward), move(0.3f, 0));
		s.currentPosition = new Vector3(1, 2, 3);
		// Readings of ±0.1 are expected to be ignored, which leaves the mover exactly on
		// currentPosition. Offsets are measured from that position.
		Near(s.currentPosition, move(0.1f, -0.1f));
	}

	[Fact]
	public void ThePlayerTurnsTowardItsMoverByTurnSpeedEachStep() {
		Level level = Walkable();
		level.Run(1);
		Axis(InputCases.MOVE_LEFT_RIGHT, 1);
		level.Run(4);
		// The expected 15 after four frames and 90 after thirty more show the turn is limited per
		// step and stops once the body faces its mover.
		Assert.Equal(15f, level.player.transform.eulerAngles.y, 3);
		level.Run(30);
		Assert.Equal(90f, level.player.transform.eulerAngles.y, 3);
		Axis(InputCases.MOVE_LEFT_RIGHT, 0);
		Axis(InputCases.MOVE_UP_DOWN, 1);
		// Once the player is stopped, up input is expected to leave the body at 90.
		Player.canMove(false);
		level.Run(3);
		Assert.Equal(90f, level.player.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void WhileTheMenuIsOpenOnlyTheCameraCarrierMoves() {
		Level level = Walkable();
		level.Run(1);
		level.Press(InputCases.SHOW_CONTROLS);
		Assert.True(Game.menuIsOpen);
		// While the menu is open, the player's mover is expected to hold its place even though the
		// body is moved by hand. The camera keeps following that body at 7.5.
		Vector3 held = Mover(level.player);
		level.player.transform.position = new Vector3(3, 0.5f, 3);
		level.Run(2);
		Near(held, Mover(level.player));
		Near(Player.cameraFollow.transform.position + new Vector3(0, 0, 7.5f), Mover(level.cameraRig));
	}

	[Fact]
	public void CameraKeysMoveAnObjectInWorldXAndY() {
		GameObject marker = null;
		Level level = Walkable(l => marker = l.Make("Marker").AddComponent<ControlledByCameraKeys>().gameObject);
		Axis(InputCases.ANALOG_X, 1);
		Axis(InputCases.ANALOG_Y, -0.5f);
		level.Run(10);
		// The expected values fit 0.02 per frame at full input over ten frames: 10 × 0.02 × 1 =
		// 0.2 and 10 × 0.02 × -0.5 = -0.1.
		Near(new Vector3(0.2f, -0.1f, 0), marker.transform.position);
	}

	// The following camera

	[Fact]
	public void TheFollowDistanceIsCutOnlyByABlockingObstacle() {
		Level level = Walkable();
		level.Run(1);
		FollowingMovementSettings f = S(level.cameraRig).followingSettings;
		Vector3 follow = Player.cameraFollow.transform.position;
		Func<Vector3> at = () => { level.Run(1); return Mover(level.cameraRig) - follow; };
		GameObject wall = new GameObject("Wall");
		wall.transform.position = follow + new Vector3(0, 0, 4);
		level.Box(wall, Vector3.one);
		f.followSafety = 0.5f;
		// A safety of 0.5 places the camera at 3.5 × 0.5 = 1.75, where the default 0.8 gave 2.8.
		Near(new Vector3(0, 0, 1.75f), at());
		f.noSafety = true;
		Near(new Vector3(0, 0, 7.5f), at());
		f.noSafety = false;
		// Both noSafety and the CameraIgnoreCollide tag are expected to leave the full 7.5 despite
		// the wall.
		wall.tag = "CameraIgnoreCollide";
		Near(new Vector3(0, 0, 7.5f), at());
		wall.tag = "Untagged";
		// A wall at 9 lies beyond the 7.5 base distance, so it does not cut the distance.
		wall.transform.position = follow + new Vector3(0, 0, 9);
		Near(new Vector3(0, 0, 7.5f), at());
		// Faster than 2 zooms out by speed / 10, past obstacles beyond the base distance.
		f.zoomOutByPlayerVelocity = true;
		Player.playerPhysicsController.velocity = new Vector3(0, 0, 40);
		// 7.5 + 40 / 10 = 11.5, past the wall that starts at 8.5.
		Near(new Vector3(0, 0, 11.5f), at());
		Player.playerPhysicsController.velocity = new Vector3(0, 0, 1);
		Near(new Vector3(0, 0, 7.5f), at());
		f.followVerticalAngle = 30;
		// At a vertical angle of 30 the 7.5 splits into 7.5 × sin 30 = 3.75 up and 7.5 × cos 30 ≈
		// 6.495 back. In walking mode the vertical angle is ignored and the camera sits flat
		// behind.
		Near(new Vector3(0, 3.75f, 6.495f), at());
		S(level.cameraRig).currentMovementMode = MovementModes.WALKING;
		Near(new Vector3(0, 0, 7.5f), at());
	}

	[Fact]
	public void MouseTurnsWithinItsLimits_WiderInTheAir_InvertedByTheSettings() {
		Level level = Walkable();
		level.Run(1);
		MouseToFollowingMovementAngles mouse = level.cameraRig.GetComponent<MouseToFollowingMovementAngles>();
		FollowingMovementSettings f = S(level.cameraRig).followingSettings;
		Axis(InputCases.MOUSE_Y, 1);
		level.Run(30);
		// On the ground the vertical angle is expected to stop at -20. With the player 5 up it
		// reaches -70, and with Y inverted it turns back to 70.
		Assert.Equal(-20f, f.followVerticalAngle);
		level.player.transform.position = new Vector3(0, 5, 0);
		level.Run(50);
		Assert.Equal(-70f, f.followVerticalAngle);
		Game.cameraSettings.cameraInvertValueY = -1;
		level.Run(130);
		Assert.Equal(70f, f.followVerticalAngle);
		Axis(InputCases.MOUSE_Y, 0);
		Axis(InputCases.MOUSE_X, 1);
		mouse.keepRotating = true;
		level.Run(1);
		// With keepRotating on, the angle wraps: one frame's -1.8 comes out as 358.2.
		Assert.Equal(360f - 1.8f, f.followHorizontalAngle, 3);
		mouse.keepRotating = false;
		mouse.minHorizontalAngle = 350;
		level.Run(10);
		// Ten frames at 1.8 each would take 358.2 down to 340.2, so the expected 350 shows the
		// minimum holding.
		Assert.Equal(350f, f.followHorizontalAngle);
	}

	[Fact]
	public void StickTurnSpeedsUpWhileHeld_RestartsWhenCentred_AndWaitsWhilePlayerIsStopped() {
		Level level = Walkable();
		level.Run(1);
		FollowingMovementSettings f = S(level.cameraRig).followingSettings;
		Func<int, float> turn = frames => { float before = f.followHorizontalAngle; level.Run(frames); return f.followHorizontalAngle - before; };
		Axis(InputCases.MOVE_LEFT_RIGHT, 1);
		// 3 degrees a second times the factor 60, scaled by 0.15, then 0.2 (keyboard steps 0.05) up to 1.
		Assert.Equal(0.54f, turn(1), 3);
		Assert.Equal(0.72f, turn(1), 3);
		level.Run(20);
		// 3.6 is the full rate, 3 × 60 × 0.02 (0.02 is the frame step implied by 0.54 = 3 × 60 ×
		// 0.15 × 0.02). The factor reaches it by climbing 0.05 a frame from 0.2 to 1.
		Assert.Equal(3.6f, turn(1), 3);
		Axis(InputCases.MOVE_LEFT_RIGHT, 0);
		// One centred frame is expected to restart the factor at 0.15.
		level.Run(1);
		Axis(InputCases.MOVE_LEFT_RIGHT, 1);
		Assert.Equal(0.54f, turn(1), 3);
		// A stopped player and a disabled additionalMovementRotation are each expected to stop the
		// stick from turning the camera.
		Player.canMove(false);
		Assert.Equal(0f, turn(3));
		Player.canMove(true);
		Game.cameraSettings.additionalMovementRotation = false;
		Assert.Equal(0f, turn(3));
	}

	[Fact]
	public void FarClipFollowsTheViewDistanceUntilAFixedDistanceLocksIt() {
		Level level = Walkable(l => {
			ViewDistanceIsFixed fix = l.Make("Fix").AddComponent<ViewDistanceIsFixed>();
			fix.isFixed = true;
			fix.distance = 300;
			fix.delay = 0.1f;
			fix.repeat = true;
		});
		Camera camera = level.mainCamera.GetComponent<Camera>();
		level.Run(2);
		Assert.Equal(9000f, camera.farClipPlane);
		level.Run(6);
		// The fixed distance of 300 is expected within six more frames after a delay of 0.1.
		// Turning cameraDistanceFixed off restores 9000 for a frame, and repeat fixes it at 300
		// again within eight.
		Assert.Equal(300f, camera.farClipPlane);
		Game.cameraSettings.changeViewDistance(ManagesGame.QualitySettingsType.LOWEST);
		// The LOWEST view distance is expected to leave a far clip limit of 9000.
		Assert.Equal(9000, Game.cameraSettings.farClipLimit);
		Game.cameraSettings.cameraDistanceFixed = false;
		level.Run(1);
		Assert.Equal(9000f, camera.farClipPlane);
		level.Run(8);
		Assert.Equal(300f, camera.farClipPlane);
	}

	// First person and self-destruct

	[Fact]
	public void FirstPersonNeedsGroundMovementAndNoLock_AndFlipsTheVerticalInvert() {
		Level level = Walkable();
		level.Run(1);
		Action<bool> tryFirstPerson = expected => {
			Axis(InputCases.FIRST_PERSON, 1);
			level.Run(2);
			Assert.Equal(expected, Game.cameraSettings.isFirstPerson);
		};
		// With the player 5 up, a first person lock, firstPersonOff or a stopped player each keep
		// first person off. Only on the ground with none of them does it turn on.
		level.player.transform.position = new Vector3(0, 5, 0);
		tryFirstPerson(false);
		level.player.transform.position = new Vector3(0, 0.5f, 0);
		Game.cameraSettings.firstPersonLock = 1;
		tryFirstPerson(false);
		Game.cameraSettings.firstPersonLock = 0;
		Game.cameraSettings.firstPersonOff = true;
		tryFirstPerson(false);
		Game.cameraSettings.firstPersonOff = false;
		Player.canMove(false);
		tryFirstPerson(false);
		Player.canMove(true);
		tryFirstPerson(true);
		// Entering first person flips the vertical invert to -1, and releasing restores 1.
		Assert.Equal(-1f, Game.cameraSettings.cameraInvertValueY);
		Axis(InputCases.FIRST_PERSON, 0);
		level.Run(1);
		Assert.Equal(1f, Game.cameraSettings.cameraInvertValueY);
	}

	[Fact]
	public void SelfDestructWaitsForTheLockTheFollowViewAndMovement() {
		Level level = Walkable();
		level.Run(1);
		// Each blocking condition is tried in turn: the lock, a stopped player, and a look target
		// other than cameraFollow. None of them may kill the player. Only the last press, with all
		// three cleared, is expected to.
		Game.selfDestructLock = true;
		level.Press(InputCases.SELF_DESTRUCT, 2);
		Game.selfDestructLock = false;
		Player.canMove(false);
		level.Press(InputCases.SELF_DESTRUCT, 2);
		Player.canMove(true);
		Cam.look.target = level.ground.transform;
		level.Press(InputCases.SELF_DESTRUCT, 2);
		Assert.False(Player.playerAliveStatus.hasDied());
		Cam.look.target = Player.cameraFollow.transform;
		level.Press(InputCases.SELF_DESTRUCT, 2);
		Assert.True(Player.playerAliveStatus.hasDied());
	}

	// Objects moved by controllers

	[Fact]
	public void AlternatingPointsBounceBack_AndWalkingIgnoresTheirHeight() {
		GameObject cube = null;
		Vector3[] at = { new Vector3(5, 3, 0), new Vector3(5, 0, 5), new Vector3(0, 4, 5) };
		Level level = Walkable(l => {
			cube = Cube(l, new Vector3(0, 1, 0), MovementControllers.POINTS);
			S(cube).currentMovementMode = MovementModes.WALKING;
			S(cube).pointsSettings.pointHandling = MovementPointsHandling.ALTERNATING;
			S(cube).pointsSettings.points = Array.ConvertAll(at, p => l.Make("Point", "Untagged", null, p).transform);
		});
		List<Vector3> visited = new List<Vector3>();
		for (int i = 0; i < 6; i++) { Pull(level, 1, cube); visited.Add(Mover(cube)); }
		int[] order = { 0, 1, 2, 1, 0, 1 };
		// Walking keeps the cube at its own height of 1 and takes only x and z from each point.
		// Alternating bounces back through the list instead of wrapping round.
		Assert.Equal(Array.ConvertAll(order, i => new Vector3(at[i].x, 1, at[i].z)), visited);
		S(cube).pointsSettings.points = new[] { S(cube).pointsSettings.points[2] };
		S(cube).pointsSettings.currentPoint = 0;
		Pull(level, 3, cube);
		Assert.Equal(new Vector3(at[2].x, 1, at[2].z), Mover(cube)); // a single point is kept
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AScriptInvokedOnEnterPausesAfterAStepAndRunsItsFinishedAction() {
		GameObject cube = null;
		Transform a = null, b = null;
		Level level = Walkable(l => {
			cube = Cube(l, new Vector3(0, 1, 10), MovementControllers.STATIC);
			a = l.Make("A", "Untagged", null, new Vector3(3, 1, 10)).transform;
			b = l.Make("B", "Untagged", null, new Vector3(3, 1, 13)).transform;
			ChangeControllerTypeAction done = l.Make("Done").AddComponent<ChangeControllerTypeAction>();
			done.target = cube.GetComponent<CanMove>();
			done.toSet = MovementControllers.RANDOM;
			S(cube).scriptedSettings.pauseBetweenSteps = 0.1f;
			InvokesMovementScript script = cube.AddComponent<InvokesMovementScript>();
			script.invokationTarget = cube.GetComponent<CanMove>();
			script.timePoint = ScriptInvokationTimePoint.ON_TRIGGER_ENTER;
			script.steps = new[] { new MovementScriptStep { targetPosition = a, pauseAfterStep = 0.1f }, new MovementScriptStep { targetPosition = b, finishedAction = done } };
		});
		level.Run(2);
		Assert.Equal(MovementControllers.STATIC, S(cube).currentController);
		// The enter is sent twice, and the single run traced below is still expected.
		cube.SendMessage("OnTriggerEnter", level.playerCollider);
		cube.SendMessage("OnTriggerEnter", level.playerCollider);
		Pull(level, 1, cube);
		Assert.Equal(a.position, Mover(cube));
		Pull(level, 9, cube);
		// The pause after the step at a, together with the pause between steps, keeps the cube at
		// a for ten frames in all. Within three more frames it is at b. One frame later the
		// finished action has switched the controller to RANDOM and no step remains.
		Assert.Equal(a.position, Mover(cube));
		Pull(level, 3, cube);
		Assert.Equal(b.position, Mover(cube));
		Pull(level, 1, cube);
		Assert.Equal(MovementControllers.RANDOM, S(cube).currentController);
		Assert.Null(S(cube).scriptedSettings.getActualStep());
	}

	[Fact]
	public void ChangeMovementTriggerSwapsTheControllerAndRestoresItOnLeave() {
		GameObject cube = null;
		IsTrigger zone = null;
		Trigger_ChangeMovement change = null;
		Level level = Walkable(l => {
			cube = Cube(l, new Vector3(0, 1, 10), MovementControllers.DIRECTION);
			zone = l.Make("Zone").AddComponent<IsTrigger>();
			zone.settings.onlyLeaveOnTriggerExit = true;
			change = zone.gameObject.AddComponent<Trigger_ChangeMovement>();
			change.target = cube.GetComponent<CanMove>();
			change.controllerSettings.currentController = MovementControllers.STATIC;
			change.controllerSettings.currentMovementMode = MovementModes.WALKING;
			change.resetOnLeave = true;
			zone.settings.changeMovement = change;
		});
		level.Run(1);
		Action<string> contact = message => { zone.SendMessage(message, level.playerCollider); level.Run(1); };
		contact("OnTriggerEnter");
		// Entering applies the trigger's controller and mode. Leaving is expected to restore the
		// cube's own DIRECTION and FLYING, the defaults a fresh CanMove had.
		Assert.Equal(MovementControllers.STATIC, S(cube).currentController);
		Assert.Equal(MovementModes.WALKING, S(cube).currentMovementMode);
		contact("OnTriggerExit");
		Assert.Equal(MovementControllers.DIRECTION, S(cube).currentController);
		Assert.Equal(MovementModes.FLYING, S(cube).currentMovementMode);
		// The entering player becomes the target, following the cube at the trigger's distance.
		change.colliderIsTarget = true;
		change.controllerSettings.currentController = MovementControllers.FOLLOWING;
		change.controllerSettings.followingSettings.toFollow = cube.transform;
		change.controllerSettings.followingSettings.followDistance = 3;
		contact("OnTriggerEnter");
		// The player, as the collider that entered, is made to follow the cube 3 away on +z.
		Near(cube.transform.position + new Vector3(0, 0, 3), Mover(level.player));
		contact("OnTriggerExit");
		Assert.Equal(MovementControllers.CONTROLLED, S(level.player).currentController);
		// Without resetOnLeave, leaving keeps the trigger's FOLLOWING controller on the player.
		change.resetOnLeave = false;
		contact("OnTriggerEnter");
		contact("OnTriggerExit");
		Assert.Equal(MovementControllers.FOLLOWING, S(level.player).currentController);
	}

	[Fact]
	public void DirectionMovesByItsStepTurnedLocallyAndBacksOffBeforeAWall() {
		GameObject cube = null;
		Level level = Walkable(l => {
			cube = Cube(l, new Vector3(0, 2, 10), MovementControllers.DIRECTION);
			cube.GetComponent<CanMove>().turnToMovementDirection = false;
			S(cube).directionSettings.direction = new Vector3(1, 1, 0);
		});
		level.Run(1);
		// Flying in world space adds the whole (1,1,0) step to (0,2,10).
		Near(new Vector3(1, 3, 10), Mover(cube));
		S(cube).currentMovementMode = MovementModes.WALKING;
		cube.transform.rotation = Quaternion.Euler(0, 90, 0);
		S(cube).directionSettings.interpretation = MovementDirectionInterpretation.LOCAL_SPACE;
		level.Run(1);
		// Walking drops the y part, leaving local (1,0,0). Turned 90 degrees about y that becomes
		// (0,0,-1), so (0,2,10) moves to (0,2,9).
		Near(new Vector3(0, 2, 9), Mover(cube));
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0, 2, 6);
		level.Box(wall, Vector3.one);
		level.Run(1);
		// With the wall ahead on -z, the mover is expected at z 14, on the side away from the
		// wall.
		Near(new Vector3(0, 2, 14), Mover(cube));
	}

	[Fact]
	public void RandomMovementHeadsHomeOnceTooFarUntilNearAgain() {
		GameObject cube = null;
		Level level = Walkable(l => cube = Cube(l, new Vector3(0, 1, 10), MovementControllers.RANDOM));
		level.Run(1);
		Vector3 home = new Vector3(0, 1, 10);
		Func<float, Vector3> at = x => { cube.transform.position = home + new Vector3(x, 0, 0); level.Run(1); return Mover(cube); };
		// At 20 from home the mover stays on the body. At 60 it heads home, and it keeps heading
		// home at 10 and 3. Only after coming within 3 does a body at 10 keep its own place again.
		Near(home + new Vector3(20, 0, 0), at(20));
		Near(home, at(60));
		Near(home, at(10));
		Near(home, at(3));
		Near(home + new Vector3(10, 0, 0), at(10));
	}
}
