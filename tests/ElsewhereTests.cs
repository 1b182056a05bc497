// The interstitial scene, the banner relayout and the scenery and UI scripts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots a fresh Player through PlayerTest and drives it with typed commands.
/// </summary>
public class ElsewhereTests : PlayerTest
{
	[Fact]
	public void InterstitialShowsEverySecondPassThenLoadsTheNextLevel ()
	{
		// The first pass back to the menu only counts: plays_ad becomes 1 and no interstitial is
		// shown. The second pass shows it, resets the count to 0 and clears
		// interstitialInitialized.
		Fly();
		Run("send Pause MainMenuPressed");
		Assert.Equal("MenuMain", Host.LoadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("plays_ad"));
		Assert.DoesNotContain("AdMob: displayInterstital", Log);
		Fly();
		Run("send Pause MainMenuPressed");
		Assert.Contains("AdMob: displayInterstital", Log);
		Assert.Equal(0, PlayerPrefs.GetInt("plays_ad"));
		Assert.False(Locks.interstitialInitialized);
	}

	[Fact]
	public void InterstitialIsSkippedOnceSomethingWasBought ()
	{
		// After a purchase the counter is never written, so HasKey stays false across two passes.
		Run("click UnlockAll");
		Fly();
		Run("send Pause MainMenuPressed");
		Fly();
		Run("send Pause MainMenuPressed");
		Assert.False(PlayerPrefs.HasKey("plays_ad"));
		Assert.DoesNotContain("AdMob: displayInterstital", Log);
	}

	[Fact]
	public void BannerMovesTheWidgetsDownOnceAndClearsThePlaneTitle ()
	{
		Run("click Play");
		// After Play the widgets sit lower than their unshifted anchors. Sending AdRelayout again
		// leaves the header at 300 - 72, so the shift is applied once.
		Assert.Equal(300 - 72, Get<UILabel>("Header").topAnchor.absolute);
		Assert.Equal(200 - 36, Get<UIWidget>("EnvironmentButtons").topAnchor.absolute);
		Run("send MenuEnvironment AdRelayout");
		Assert.Equal(300 - 72, Get<UILabel>("Header").topAnchor.absolute);
		Run("click day");
		// The plane screen gets the same 72 shift, and its title text is emptied.
		Assert.Equal(330 - 72, Get<UILabel>("PlaneTitle").topAnchor.absolute);
		Assert.Equal("", Text("PlaneTitle"));
	}

	[Fact]
	public void NoBannerAndNoRelayoutOnceSomethingWasBought ()
	{
		Run("click UnlockAll", "click Play", "click day");
		// With something bought, PlaneTitle keeps its unshifted 330 and its text, and no banner is
		// created.
		Assert.Equal(330, Get<UILabel>("PlaneTitle").topAnchor.absolute);
		Assert.Equal("Choose a plane", Text("PlaneTitle"));
		Assert.DoesNotContain(Log, l => l.StartsWith("AdMob: createBanner"));
	}

	[Fact]
	public void SceneryAndUIScriptsRunWhereTheirSceneHoldsThem ()
	{
		Assert.Equal(new Rect(0, 0, 1280, 720), Get<GUITexture>("AchievementsBackground").pixelInset);
		// The ad texture is set directly so that AdLoaded has an image. Ten frames later the Ad
		// alpha has only partly risen, to between 0.5 and 0.7.
		Locks.ad = new Texture2D(1, 1);
		Run("send MenuMain AdLoaded", "frames 10");
		Assert.InRange(Get<UITexture>("Ad").color.a, 0.5f, 0.7f);
		// The AndroidPhone device changes the UnlockAlert size and the Cancel anchor on the next
		// scene.
		Locks.device = Device.AndroidPhone;
		Run("click Play", "click dusk");
		Assert.Equal(new Vector2(0.72f, 0.9f), Get<UIStretch>("UnlockAlert").relativeSize);
		Assert.Equal(13, Get<UIWidget>("Cancel").topAnchor.absolute);
		Run("click Cancel", "click day", "click Cessna182S", "click Mission1");

		var bus = Player.Find("Bus").transform;
		var start = bus.localPosition;
		var volcano = Get<ParticleSystem>("Volcano");
		// Over 60 checks, 50 frames apart, the volcano must be seen both playing and stopped; a
		// set of two bools has Count 2 only then.
		var playing = new HashSet<bool>();
		Run("axis Horizontal 1");
		for (int i = 0; i < 60; i++) {
			Run("frames 50");
			playing.Add(volcano.isPlaying);
		}
		Assert.Equal(2, playing.Count);
		Assert.NotEqual(start, bus.localPosition);
		Assert.Equal(2133.127f, bus.localPosition.y, 2);
		Assert.InRange(Player.Find("Elevator").transform.position.y, 10, 50);
		Assert.InRange(Player.Find("FreeCamera").transform.position.x, 2900, 3000);
		// The Globe turns 10 degrees per second of level time. For example, 40 s gives 400 % 360 =
		// 40 degrees, checked to within 1 degree.
		Assert.InRange(Player.Find("Globe").transform.eulerAngles.y, 10 * Time.timeSinceLevelLoad % 360 - 1, 10 * Time.timeSinceLevelLoad % 360 + 1);
		var waves = Get<MeshRenderer>("Waves").material;
		// Kept reads the private dictionaries the stub material keeps; the _MainTex scale follows
		// the cosine and sine of Time.time around 600.
		Assert.Equal(new Vector2(Mathf.Cos(Time.time) * 0.004f + 600, Mathf.Sin(Time.time) * 0.01f + 600), Kept<Dictionary<string, Vector2>>(waves, "scales")["_MainTex"]);
		Assert.True(Kept<Dictionary<string, Texture>>(waves, "textures").ContainsKey("_BumpMap"));
		Assert.Equal("Island_high_day", Get<MeshRenderer>("Island").sharedMaterials[0].name);
		Assert.Equal("Rock(Clone)", Get<MeshRenderer>("Rocks").sharedMaterials[0].name);
		Assert.Equal(0, Get<MeshRenderer>("LightMapped").lightmapIndex);
		Assert.Equal(RenderSettings.skybox.name, Get<GUIText>("SkyboxName").text);
		Assert.True(Active("LowDetail"));
		Assert.True(Active("ClearSkyDetail"));
		Assert.False(Active("ZoneLights"));
		Assert.Equal(1280 * 0.5f - 40, Get<GUITexture>("HudFrame").pixelInset.x);
		Assert.Contains("(0.0, 0.0, 0.0)", Log);
		// Log lines are trimmed before the comparison, so indentation in the printed text does not
		// matter.
		Assert.Contains("[[0,40],[40,0]];", Log.Select(l => l.Trim()));
		// The Billboard yaw is the follow camera's yaw plus 90, wrapped at 360, to one decimal.
		Assert.Equal((Player.Find("FollowCamera").transform.eulerAngles.y + 90) % 360, Player.Find("Billboard").transform.eulerAngles.y, 1);
		Run("send Rainbow New");
		Assert.Equal(new Vector3(0, 6, 5), Kept<Vector3[]>(Get<LineRenderer>("Rainbow"), "positions")[1]);
		// Setup shows BoostBackground only while boost is set; the second Setup with boost false
		// hides it.
		Get<Alert>("Alert").boost = true;
		Run("send Alert Setup");
		Assert.Equal(new Rect(0, 0, 1280, 720), Get<GUITexture>("AlertBackground").pixelInset);
		Assert.True(Get<GUITexture>("BoostBackground").enabled);
		Get<Alert>("Alert").boost = false;
		Run("send Alert Setup");
		Assert.False(Get<GUITexture>("BoostBackground").enabled);
		// Pressing Resume shows its pressed image. Clicking it and pausing again shows the normal
		// image.
		Run("tap PauseButton", "send Resume Pressed");
		Assert.True(Active("ResumePressed"));
		Assert.False(Active("ResumeNormal"));
		Run("click Resume", "tap PauseButton");
		Assert.False(Active("ResumePressed"));
		Assert.True(Active("ResumeNormal"));
		var back = Get<GUITexture>("BackToMenu");
		var color = back.color;
		// Dragging onto the button tints it with selectedColor, dragging off restores the old
		// colour, and releasing on it loads MenuMain.
		Run("drag BackToMenu 0 0", "frames 1");
		Assert.Equal(Get<HighlightButton>("BackToMenu").selectedColor, back.color);
		Run("drag BackToMenu 1 1", "frames 1");
		Assert.Equal(color, back.color);
		Run("drag BackToMenu 0 0", "release BackToMenu");
		Assert.Equal("MenuMain", Host.LoadedLevel);
	}

	[Fact]
	public void SceneryFollowsQualityEnvironmentZonesAndThePlane ()
	{
		// The quality pref is written and the game restarted, so the Low setting is read at boot.
		Run("click UnlockAll", "pref optionquality Low");
		Restart();
		Fly("dusk", "MD500");
		var plane = Plane.transform;
		// At Low quality LowDetail is inactive, though at the default quality in the previous test
		// it was active.
		Assert.False(Active("LowDetail"));
		Assert.True(Active("ClearSkyDetail"));
		Assert.Equal("Island_low_dusk", Get<MeshRenderer>("Island").sharedMaterials[0].name);
		Assert.Equal("Rock_low", Get<MeshRenderer>("Rocks").sharedMaterials[0].name);
		var flare = Host.SceneObjects.First(o => o.GetComponent<FlareScript>() != null && o.activeSelf).transform;
		// The active flare sits 20% of the way from the plane to its parent.
		Assert.Equal(Vector3.Lerp(plane.position, flare.parent.position, 0.2f), flare.position);
		var mark = Player.Find("GroundMark").transform;
		// GroundMark has no parent and sits at the plane's position.
		Assert.Null(mark.parent);
		Assert.Equal(plane.position, mark.position);
		Run("send Pause MainMenuPressed");
		Fly("night", "F16");
		Assert.False(Active("ClearSkyDetail"));
		Plane.transform.position = Player.Find("OnOffZone").transform.position;
		Run("frames 1");
		Assert.True(Active("ZoneLights"));
		bool misty = false;
		// Up to 20 tries of entering MistZone and leaving again. Leaving must always hide
		// MistCloud; entering must show it at least once.
		for (int i = 0; i < 20 && !misty; i++) {
			Plane.transform.position = Player.Find("MistZone").transform.position;
			Run("frames 1");
			misty = Active("MistCloud");
			Plane.transform.position = new Vector3(0, 300, 2600);
			Run("frames 1");
			Assert.False(Active("MistCloud"));
		}
		Assert.True(misty);
	}
}
