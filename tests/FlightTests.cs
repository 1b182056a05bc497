// Setting up the flight scene, flying, the HUD, cameras, pause and the world shift.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts in the main menu of a freshly booted Player, and most reach flight through Fly
/// and TakeOff.
/// </summary>
public class FlightTests : PlayerTest
{
	[Fact]
	public void SetupPreparesEachEnvironmentAndPlacesThePlane ()
	{
		Run("click UnlockAll");
		// UnlockAll makes the F16 selectable. Each pass ends back in MenuMain, so the next Fly
		// starts from the menu.
		foreach (var environment in new[] { "day", "dusk", "fog", "storm", "night", "wind" }) {
			Fly(environment, "F16");
			var settings = Get<Settings>("Settings");
			Assert.Equal("F16(Clone)", settings.target.name);
			Assert.Equal(new Vector3(0, 1.13f, -4900), PlaneTransform.position);
			Assert.Equal("LargeSpeed", settings.largeScreen_speedScript.name);
			// Only fog, storm and night turn on RenderSettings fog; dusk and storm use the dusk
			// water.
			Assert.Equal(environment == "fog" || environment == "storm" || environment == "night", RenderSettings.fog);
			Assert.Equal(environment == "dusk" || environment == "storm", Active("DuskWater"));
			Assert.Equal(environment == "wind", settings.stormEffect.windy);
			var sky = RenderSettings.skybox.name;
			switch (environment) {
			case "day": Assert.StartsWith("Day", sky); Assert.True(settings.stormEffect.cloudy); Assert.True(settings.day0Light.enabled); break;
			case "dusk": Assert.StartsWith("Dusk", sky); Assert.Equal(0.126f, RenderSettings.ambientLight.r); Assert.False(settings.day0Light.enabled); break;
			// Fog uses the day sky but clears the first camera with a solid colour and shows the
			// fog water.
			case "fog": Assert.Equal("Day1Sky(Clone)", sky); Assert.True(settings.dynamicFog); Assert.Equal(CameraClearFlags.SolidColor, settings.cameras[0].clearFlags); Assert.True(Active("FogWater")); break;
			case "storm": Assert.StartsWith("StormSkybox", sky); Assert.Equal(0.0003f, RenderSettings.fogDensity); Assert.Equal("CloseThunder1", settings.closeThunderAudioClips[0].name); break;
			case "night": Assert.StartsWith("Night1Sky", sky); Assert.Equal(0.0002f, RenderSettings.fogDensity); break;
			}
			Run("send Pause MainMenuPressed");
			Assert.Equal("MenuMain", Host.LoadedLevel);
		}
		// The MD500 starts on Airport2Helipad, and its mission leads to Airport1Helipad.
		Fly("day", "MD500");
		Assert.Equal(Player.Find("Airport2Helipad").transform.position, PlaneTransform.position);
		Assert.Equal("Airport1Helipad", Get<MissionScript>("LargeMission").destination.name);
	}

	[Fact]
	public void FlyingTakesOffPastTakeoffSpeedAndTheStickClimbs ()
	{
		Fly();
		// With the throttle untouched the plane does not move.
		Run("frames 100");
		Assert.Equal(0, Plane.speed);
		// Full throttle for 300 frames gives 1500 to 2000 speed but no lift-off, and 20 frames of
		// back stick are still not enough.
		Run("drag Throttle 0 1", "frames 300");
		Assert.True(Plane.grounded);
		Assert.InRange(Plane.speed, 1500, 2000);
		Run("drag Stick 0 -1", "frames 20");
		Assert.True(Plane.grounded);
		Run("frames 100", "release Stick", "frames 100");
		Assert.False(Plane.grounded);
		Assert.True(Plane.tookOff);
		Assert.True(PlaneTransform.position.y > 10);
		// On release the stick recentres to zero, while the throttle stays at full.
		Assert.Equal(Vector2.zero, Get<Joystick>("Stick").position);
		Assert.Equal(1, Get<Joystick>("Throttle").position.y, 3);
	}

	[Fact]
	public void PitchBankAndCeilingAreLimited ()
	{
		Fly();
		TakeOff();
		// Euler x of 270 (-90) is pulled back to about 300 (-60) in one frame, and 95 to about 80,
		// so the two pitch limits differ.
		PlaneTransform.eulerAngles = new Vector3(270, 0, 0);
		Run("frames 1");
		Assert.InRange(PlaneTransform.eulerAngles.x, 299.5f, 301);
		PlaneTransform.eulerAngles = new Vector3(95, 0, 0);
		Run("frames 1");
		Assert.InRange(PlaneTransform.eulerAngles.x, 79, 80.5f);
		PlaneTransform.eulerAngles = new Vector3(0, 0, 340);
		// With the stick right, a bank of 340 decreases. A bank of 285 stays put with the stick
		// still held, so rolling stops there.
		Run("drag Stick 1 0", "frames 3");
		Assert.True(PlaneTransform.eulerAngles.z < 340);
		PlaneTransform.eulerAngles = new Vector3(0, 0, 285);
		Run("frames 1");
		Assert.Equal(285, PlaneTransform.eulerAngles.z, 2);
		// Four hundred frames after release, the wings are back within 5 degrees of level.
		Run("release Stick", "frames 400");
		Assert.True(PlaneTransform.eulerAngles.z < 5 || PlaneTransform.eulerAngles.z > 355);
		// At y 29999, pulling back gives no pitch at all; at y 1000 the same stick tilts the nose
		// slightly, to between 359 and 359.95.
		PlaneTransform.position = new Vector3(0, 29999, 0);
		PlaneTransform.eulerAngles = Vector3.zero;
		Run("drag Stick 0 -1", "frames 1");
		Assert.InRange(PlaneTransform.eulerAngles.x, 0, 0.01f);
		PlaneTransform.position = new Vector3(0, 1000, 0);
		Run("frames 1");
		Assert.InRange(PlaneTransform.eulerAngles.x, 359, 359.95f);
	}

	[Fact]
	public void SpeedStaysAtMinimumAirspeedInTheAir ()
	{
		Fly();
		TakeOff();
		// Cutting the throttle in the air leaves speed exactly at minimumAirspeed while the plane
		// stays airborne.
		Run("drag Throttle 0 -1", "frames 200");
		Assert.False(Plane.grounded);
		Assert.Equal(Plane.minimumAirspeed, Plane.speed);
	}

	[Fact]
	public void CrashesOnGroundBelowZeroOrAStrangeTrigger ()
	{
		Fly();
		TakeOff();
		// Hitting ground at x 6000 and y 10 crashes the plane and leaves it at y 20.
		PlaneTransform.position = new Vector3(6000, 10, 0);
		Run("frames 1");
		Assert.True(Plane.crashed);
		Assert.Equal(20, PlaneTransform.position.y);
		Assert.True(Get<Settings>("Settings").crashed);
		Assert.True(Active("SmallExplosion"));

		Restart();
		Fly();
		TakeOff();
		// Dropping below zero crashes the plane and puts it at y 10.
		PlaneTransform.position = new Vector3(0, -1, 0);
		Run("frames 1");
		Assert.True(Plane.crashed);
		Assert.Equal(10, PlaneTransform.position.y);

		Restart();
		Fly();
		// A trigger tagged "tower" at the plane's position crashes it even on the ground, with no
		// take-off.
		var tower = new GameObject("Tower");
		tower.transform.position = PlaneTransform.position;
		tower.AddComponent<BoxCollider>().isTrigger = true;
		tower.tag = "tower";
		Run("frames 1");
		Assert.True(Plane.crashed);
	}

	[Fact]
	public void SeaplaneFloatsOnWaterAndCrashesOnTheRunway ()
	{
		Run("click UnlockAll");
		Fly("day", "M130");
		Run("frames 2");
		Assert.True(Plane.seaplane);
		// The seaplane rests at y 0.1 on water, grounded and not crashed.
		Assert.Equal(0.1f, PlaneTransform.position.y, 3);
		Assert.True(Plane.grounded);
		Assert.False(Plane.crashed);
		Assert.True(Active("Buoys"));
		// With waterSplash removed, taking off must not log a NullReferenceException.
		Plane.waterSplash = null;
		TakeOff();
		Assert.False(Plane.grounded);
		Assert.DoesNotContain(Log, l => l.Contains("NullReferenceException"));
		Run("send Pause MainMenuPressed");
		Fly("day", "F16");
		// The buoys only show for the seaplane.
		Assert.False(Active("Buoys"));
	}

	[Fact]
	public void HelicopterLiftsOffTheHelipadWithTheNoseUp ()
	{
		Run("click UnlockAll");
		Fly("day", "MD500");
		Run("frames 2");
		Assert.True(Plane.vtol);
		Assert.True(Plane.grounded);
		var start = PlaneTransform.position;
		// The helicopter rises more than 5 units above its start with full throttle and back
		// stick, without crashing.
		Run("drag Throttle 0 1", "frames 380", "drag Stick 0 -1", "frames 100");
		Assert.False(Plane.crashed);
		Assert.True(PlaneTransform.position.y > start.y + 5);
	}

	[Fact]
	public void WindMovesThePlaneInTheAir ()
	{
		Run("pref optionwind heavy");
		Fly();
		var storm = Get<StormEffect>("StormEffect");
		Assert.True(storm.windy);
		Assert.True(storm.heavyWind);
		// Heavy wind gives a nonzero wind vector. After take-off the plane, placed at x 0 as
		// checked earlier, drifts off that x.
		Assert.NotEqual(Vector3.zero, storm.wind);
		TakeOff();
		Run("frames 50");
		Assert.NotEqual(0, PlaneTransform.position.x);
	}

	[Fact]
	public void HudFollowsThePlane ()
	{
		Fly();
		TakeOff();
		Run("frames 10");
		// The speed text reads within 10 below the true speed.
		Assert.InRange(float.Parse(Get<GUIText>("LargeSpeed").text), Plane.speed - 10, Plane.speed);
		// Distance is the ground distance from (0, 500) in x and z, times 0.01 and truncated. For
		// example, a plane at x 0 and z -4500 gives 5000 * 0.01 = 50.
		var distance = (int)(new Vector2(PlaneTransform.position.x, PlaneTransform.position.z - 500).magnitude * 0.01f);
		Assert.Equal("DISTANCE: " + distance, Text("DistanceTablet"));
		Assert.False(Active("DistancePhone"));
		Assert.False(Active("SmallHud"));
		Assert.Equal("Coins: 0", Get<GUIText>("Coins").text);
		Assert.Equal("0 points", Text("Points"));
		Assert.StartsWith("qual=High, fps=50", Text("FPS"));
		Assert.NotEqual("", Text("LargeAltitudeFast"));
		// The speed needle turns from 220 degrees by 360 times speed over maxSpeed, checked to
		// within 1 degree.
		Assert.InRange(Player.Find("LargeSpeed").transform.localEulerAngles.z, 219 - Plane.speed / Plane.maxSpeed * 360, 221 - Plane.speed / Plane.maxSpeed * 360);
		Assert.Equal(180, Player.Find("LargeDirection").transform.localEulerAngles.z, 1);
	}

	[Fact]
	public void CameraButtonCyclesTheCamerasAndEachFollowsThePlane ()
	{
		Fly();
		Run("frames 150");
		var follow = Player.Find("FollowCamera").transform;
		Assert.True(follow.position.z < PlaneTransform.position.z);
		Assert.True(follow.position.y > PlaneTransform.position.y);
		// Four taps cycle follow, wing, inside and stopped cameras, then back to index 0, where
		// the follow camera is enabled again.
		Run("tap CameraButton");
		Assert.Equal(1, Get<Settings>("Settings").cameraIndex);
		Assert.True(Active("WingCamera"));
		Assert.False(Get<Camera>("FollowCamera").enabled);
		Run("tap CameraButton");
		Assert.True(Active("InsideCamera"));
		Assert.False(Active("WingCamera"));
		Assert.Equal(PlaneTransform.rotation, Player.Find("InsideCamera").transform.rotation);
		Run("tap CameraButton", "frames 1");
		var stopped = Player.Find("StoppedCamera").transform;
		// The stopped camera's yaw points at the plane, to one decimal.
		Assert.Equal(Quaternion.LookRotation(PlaneTransform.position - stopped.position).eulerAngles.y, stopped.eulerAngles.y, 1);
		Run("tap CameraButton");
		Assert.Equal(0, Get<Settings>("Settings").cameraIndex);
		Assert.True(Get<Camera>("FollowCamera").enabled);
	}

	[Fact]
	public void PauseStopsTimeAndWarpSpeedsItUp ()
	{
		Run("pref optionwarp 3x");
		Fly();
		Run("tap PauseButton");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("PauseMenu"));
		Run("click Resume");
		Assert.Equal(1, Time.timeScale);
		// With optionwarp 3x, tapping Warp1x gives 3x time. Pausing and resuming keeps it, and
		// tapping Warp3x returns to 1.
		Run("tap Warp1x");
		Assert.Equal(3, Time.timeScale);
		Assert.True(Active("Warp3x"));
		Run("tap PauseButton", "tap PauseButton");
		Assert.Equal(3, Time.timeScale);
		Run("tap Warp3x");
		Assert.Equal(1, Time.timeScale);
		// Losing focus through OnApplicationPause pauses time just like the button.
		Run("send Pause OnApplicationPause true");
		Assert.Equal(0, Time.timeScale);
		Run("click MainMenu");
		Assert.Equal("MenuMain", Host.LoadedLevel);
		Fly();
		Run("tap PauseButton", "click Exit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void WorldShiftsBackPastTheSizeLimit ()
	{
		Run("pref optionwarp 4x");
		Fly();
		var cloud = Player.Find("Cloud(Clone)").transform;
		var cloudZ = cloud.position.z;
		TakeOff();
		// After 800 frames at 4x, the World has shifted back at least 10000 while the plane stays
		// within ±10000. The clouds and Map move with the World, the Map keeping its -2000 offset.
		Run("tap Warp1x", "frames 800");
		var settings = Get<Settings>("Settings");
		Assert.True(Player.Find("World").transform.position.z <= -10000);
		Assert.Equal(cloudZ + Player.Find("World").transform.position.z, cloud.position.z, 1);
		Assert.InRange(PlaneTransform.position.z, -10000, 10000);
		Assert.Equal(-2000 + Player.Find("World").transform.position.z, Player.Find("Map").transform.position.z, 1);
		var ring = settings.pathLocs.Length;
		Assert.True(settings.pathLocsCycled);
		Assert.Equal(ring, settings.pathLocsCount);
		// Indices (pathLocsAt + k) % ring walk the ring from oldest to newest. For example, with
		// ring 5 and pathLocsAt 3 the pairs are 3-4, 4-0, 0-1 and 1-2; each step must gain 0 to
		// 1000 in z.
		for (int k = 1; k < ring; k++)
			Assert.InRange(settings.pathLocs[(settings.pathLocsAt + k) % ring].z - settings.pathLocs[(settings.pathLocsAt + k - 1) % ring].z, 0, 1000);
		Run("tap MapButton", "frames 1");
		var map = Get<MapCamera>("Map");
		var oldest = map.camera.WorldToViewportPoint(settings.pathLocs[settings.pathLocsAt]);
		// The map line's first point is the oldest recorded location, projected to viewport y and
		// scaled by the screen height.
		Assert.Equal(Screen.height * oldest.y, map.pathLine.points2[0].y, 1);
	}

	[Fact]
	public void RecordedPathIsARingOfPointsAtLeastThirtyUnitsApart ()
	{
		Fly();
		var settings = Get<Settings>("Settings");
		// The ring is shrunk to three slots and emptied. Sitting still on the ground then records
		// only one point.
		settings.pathLocs = new Vector3[3];
		settings.pathLocsAt = settings.pathLocsCount = 0;
		Run("drag Throttle 0 -1", "frames 200");
		Assert.Equal(1, settings.pathLocsCount);
		TakeOff();
		Run("frames 400");
		Assert.True(settings.pathLocsCycled);
		// After the ring wraps, the newest point at (pathLocsAt + 2) % 3 lies 0 to 800 behind the
		// plane in z.
		Assert.InRange(PlaneTransform.position.z - settings.pathLocs[(settings.pathLocsAt + 2) % 3].z, 0, 800);
	}
}
