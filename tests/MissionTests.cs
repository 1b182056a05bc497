// Tips, auto-land, landing, crash and map, weather.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks what happens in flight once Fly has started a mission: tips, auto-land, the landing
/// reward, crash handling, the map view and weather. Input is given as drags on Throttle and Stick,
/// and time moves only by stepping frames, so many asserts sit on frame counts that bracket when a
/// timer fires. Rewards go to Locks.coins and the coins pref, and the auto-land, landing and map
/// flows pause the game through Time.timeScale. Mission 2 takes off from its own destination
/// airport, so it starts inside the landing zone, which the auto-land and landing tests rely on.
/// </summary>
public class MissionTests : PlayerTest
{
	[Fact]
	public void TipsFollowTheFlightAndHelpsTurnOffAfterFourLandings ()
	{
		Fly();
		Assert.True(Active("TipAlert"));
		Assert.Equal("Slide the left throttle up to take off.", Text("TipLabel"));
		// After 380 frames at full throttle, the tip moves on to climbing.
		Run("drag Throttle 0 1", "frames 380");
		Assert.Equal("Pull the right stick down to climb.", Text("TipLabel"));
		Run("drag Stick 0 -1", "frames 80", "release Stick");
		// Once the climb is done, the takeoff tip is saved as finished under tips_showTakeoff.
		Assert.Equal("false", PlayerPrefs.GetString("tips_showTakeoff"));
		Run("frames 450");
		Assert.Equal("Follow the arrow to your destination.", Text("TipLabel"));
		// Setting the count to 3 and bumping it once gives four landings, which turns helps off
		// both in the pref and in Settings.
		PlayerPrefs.SetInt("tips_successfulLandings", 3);
		Run("send Helps BumpSuccessfulLandings");
		Assert.Equal("off", PlayerPrefs.GetString("optionhelps"));
		Assert.False(Get<Settings>("Settings").helpsOn);
	}

	[Fact]
	public void TipsStayOffWhenHelpsAreOff ()
	{
		Run("pref optionhelps off");
		Fly();
		Assert.False(Active("TipAlert"));
		// With helps off at flight start, the takeoff tip flag is false as well.
		Assert.False(Get<Helps>("Helps").showTakeoff);
	}

	[Fact]
	public void AutoLandPutsThePlaneOnTheFinishPointAndPaysHalf ()
	{
		Fly(mission: 2);
		Assert.True(Active("AutoLandButton"));
		// Tapping auto-land pauses time until the alert is answered.
		Run("tap AutoLandButton");
		Assert.True(Active("AutoLandAlert"));
		Assert.Equal(0, Time.timeScale);
		Run("click AutoLandYes");
		Assert.Equal(1, Time.timeScale);
		// Yes puts the plane exactly on the finish point, switches to camera 1 and halves the
		// reward from 100 to 50, which has been paid 310 frames later.
		Assert.Equal(Player.Find("Airport2FinishPoint").transform.position, PlaneTransform.position);
		Assert.Equal(1, Get<Settings>("Settings").cameraIndex);
		Assert.Equal(50, Game.missionReward);
		Run("frames 310");
		Assert.Equal(50, Locks.coins);
		Assert.True(Active("MissionSuccess"));
		Assert.Equal("50 points", Text("Reward"));
	}

	[Fact]
	public void AutoLandButtonShowsOnlyInTheDestinationsZoneAndNoKeepsFlying ()
	{
		Fly(mission: 1);
		Assert.False(Active("AutoLandButton"));
		Restart();
		Fly(mission: 2);
		// No resumes time and keeps the full reward of 100.
		Run("tap AutoLandButton", "click AutoLandNo");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("AutoLandAlert"));
		Assert.Equal(100, Game.missionReward);
	}

	[Fact]
	public void LandingOnTheDestinationPaysTheRewardAfterTheWait ()
	{
		Fly(mission: 2);
		// The reward is held back for a wait: at 480 frames (60 + 420) nothing is paid, and by 520
		// frames the 100 points are in both the field and the pref and time is paused.
		Run("frames 60");
		Assert.Equal("Land and stop on the runway to finish the mission.", Text("TipLabel"));
		Run("frames 420");
		Assert.Equal(0, Locks.coins);
		Run("frames 40");
		Assert.Equal(100, Locks.coins);
		Assert.Equal(100, PlayerPrefs.GetInt("coins"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(Active("MissionSuccess"));
		Assert.Equal("100 points", Text("Reward"));
		Assert.Equal(1, PlayerPrefs.GetInt("tips_successfulLandings"));
		// The landing records airport 2 as the last location, so the next mission from the menu
		// takes off from airport 2 and flies to airport 1.
		Assert.True(Game.lastPlaneLocation);
		Assert.Equal(2, Game.lastAirport);
		Run("click MissionSuccessOk");
		Assert.Equal("MenuMission", Host.LoadedLevel);
		Run("click Mission1");
		Assert.Equal(2, Game.takeoffAirport);
		Assert.Equal(1, Game.destinationAirport);
	}

	[Fact]
	public void LandingWaitRestartsWhenThePlaneMovesAndIsShortWithoutTheTaxiTip ()
	{
		Run("pref optionhelps off");
		Fly(mission: 2);
		// Moving the throttle at 220 frames restarts the wait. Without the taxi tip the wait is
		// shorter: nothing is paid at 440 frames, and the reward is paid by 560.
		Run("frames 220", "drag Throttle 0 0", "frames 20", "drag Throttle 0 -1", "release Throttle", "frames 200");
		Assert.Equal(0, Locks.coins);
		Run("frames 120");
		Assert.Equal(100, Locks.coins);
	}

	[Fact]
	public void CrashSwitchesCameraThenOpensTheMapAsMissionFailed ()
	{
		Fly();
		TakeOff();
		Run("drag Stick 0 1");
		// Frames are stepped one at a time, up to 600, until the crash, so the counts that follow
		// start from the crash.
		for (int i = 0; i < 600 && !Plane.crashed; i++)
			Run("frames 1");
		Assert.True(Plane.crashed);
		Assert.Equal(1, Get<Settings>("Settings").cameraIndex);
		// The map opens between 290 and 310 frames after the crash, marked as a failed mission and
		// with the arrow hidden.
		Run("frames 290");
		Assert.False(Active("Map"));
		Run("frames 20");
		Assert.True(Active("Map"));
		Assert.True(Active("MissionFailed"));
		Assert.True(Get<MapCamera>("Map").hideArrow);
		Run("click MissionFailedOk");
		Assert.Equal("MenuMain", Host.LoadedLevel);
	}

	[Fact]
	public void CrashGoesStraightToTheMenuWhenTheMapIsOff ()
	{
		Fly();
		// With showMapOnCrash off, the crash leads to the main menu without the map.
		Get<Helps>("Helps").showMapOnCrash = false;
		TakeOff();
		Run("drag Stick 0 1", "frames 700");
		Assert.Equal("MenuMain", Host.LoadedLevel);
	}

	[Fact]
	public void MapShowsIconsArrowAndPathAndClosesAgain ()
	{
		Fly();
		TakeOff();
		// The fog density is kept so the test can show that closing the map restores it.
		var density = RenderSettings.fogDensity;
		Run("frames 100", "tap MapButton", "frames 1");
		Assert.True(Active("Map"));
		Assert.Equal(0, Time.timeScale);
		// The sky object's single child, the dome, is hidden while the map is open.
		var dome = Get<Settings>("Settings").sky.transform.Cast<Transform>().Single().gameObject;
		Assert.False(dome.activeSelf);
		Assert.False(Active("MapBackTablet"));
		Assert.False(Get<Game>("Game").hudActive);
		var map = Get<MapCamera>("Map");
		Assert.True(map.arrowLine.drawn);
		Assert.True(map.pathLine.drawn);
		// The plane icon's x equals the plane's position taken through the map camera into
		// viewport space and back out through the GUI camera, to three decimal places.
		Assert.Equal(map.guiCam.ViewportToWorldPoint(map.camera.WorldToViewportPoint(PlaneTransform.position)).x, Player.Find("MapIconPlane").transform.position.x, 3);
		Run("click MapBack");
		Assert.False(Active("Map"));
		Assert.Equal(density, RenderSettings.fogDensity);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Get<Game>("Game").hudActive);
		Assert.True(dome.activeSelf);
		// The log shows that no message sent while opening or closing the map went without a
		// receiver.
		Assert.DoesNotContain(Log, l => l.Contains("has no receiver"));
	}

	[Fact]
	public void StormBringsCloudsRainLightningAndThunder ()
	{
		Run("click UnlockAll");
		Fly("storm", "F16");
		var settings = Get<Settings>("Settings");
		// Storm spawns three storm clouds and a rain effect parented to the plane and tied to its
		// movement.
		Assert.Equal(3, Player.Find("Clouds").transform.Cast<Transform>().Count(c => c.name == "StormCloud(Clone)"));
		var rain = Player.Find("Rain(Clone)");
		Assert.Equal(PlaneTransform, rain.transform.parent);
		Assert.Equal(Plane, rain.GetComponent<RainEffect>().planeMovement);
		var ambient = RenderSettings.ambientLight.r;
		bool flashed = false;
		// The moment of lightning is not fixed, so frames are stepped, up to 3200, until the
		// lightning skybox shows; the ambient light changes with it.
		for (int i = 0; i < 3200 && !flashed; i++) {
			Run("frames 1");
			flashed = settings.currentSkybox == settings.lightningSkybox;
		}
		Assert.True(flashed);
		Assert.NotEqual(ambient, RenderSettings.ambientLight.r);
		var thunder = Plane.GetComponent<AudioSource>();
		Assert.Equal("CloseThunder1", Kept<AudioClip>(thunder, "oneShot").name);
		// 100 frames later the stormy skybox and the earlier ambient light are back.
		Run("frames 100");
		Assert.Equal(settings.stormySkybox, settings.currentSkybox);
		Assert.Equal(ambient, RenderSettings.ambientLight.r);
		// Distant thunder comes later than the close clap, so frames are stepped until it is the
		// last one-shot played.
		for (int i = 0; i < 3000 && Kept<AudioClip>(thunder, "oneShot").name != "DistantThunder1"; i++)
			Run("frames 1");
		Assert.Equal("DistantThunder1", Kept<AudioClip>(thunder, "oneShot").name);
	}

	[Fact]
	public void DayCloudsSitOverTheTerrainAndFade ()
	{
		Fly();
		var clouds = Player.Find("Clouds").transform.Cast<Transform>().ToList();
		Assert.Equal(3, clouds.Count);
		// Day clouds are placed with x between 4500 and 7500, and after 100 frames their fading is
		// between 0.75 and 0.85.
		Assert.All(clouds, c => Assert.InRange(c.position.x, 4500, 7500));
		var cloud = clouds[0].GetComponent<Edelweiss.CloudSystem.CS_Cloud>();
		Run("frames 100");
		Assert.InRange(cloud.Fading, 0.75f, 0.85f);
	}

	[Fact]
	public void FogDensityChangesAfterTakeoff ()
	{
		Run("click UnlockAll");
		Fly("fog", "F16");
		var density = RenderSettings.fogDensity;
		Run("frames 100");
		// Fog density stays the same before takeoff and changes after it.
		Assert.Equal(density, RenderSettings.fogDensity);
		TakeOff();
		Run("frames 100");
		Assert.NotEqual(density, RenderSettings.fogDensity);
	}
}
