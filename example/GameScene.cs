// The Player's flight scene "Game" and the resources it loads: two airports on one line, water, a
// terrain island for the clouds, the HUD, cameras, map, tips, pause and the scenery scripts.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Number of airports Game builds and of mission buttons MenuMission makes; each further
	/// airport sits 4000 further along -z.
	/// </summary>
	public const int Airports = 2;
	/// <summary>
	/// Runway, helipad and terrain boxes use GroundLayer; only the sea uses WaterLayer.
	/// </summary>
	const int GroundLayer = 12, WaterLayer = 10;

	/// <summary>
	/// The size goes to the new object's scale, not to the collider, whose own size is left as
	/// created, so the box's world extent comes from the transform.
	/// </summary>
	static BoxCollider Box (string name, GameObject parent, Vector3 center, Vector3 size, string tag, int layer, bool trigger)
	{
		var go = Make(name, parent, center, size);
		go.tag = tag;
		go.layer = layer;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>Airport n: a 2000-long runway along z at z = -4000 * (n - 1), top at y 1, with its
	/// points, zones and trigger.</summary>
	static GameObject Airport (int n, GameObject world)
	{
		var airport = Make("Airport" + n, world);
		// Airport 1 sits at z 0 and airport 2 at z -4000; with 2000-long runways spanning z ±
		// 1000, runway 1 covers -1000..1000 and runway 2 covers -5000..-3000, leaving a 2000 gap.
		var z = -4000f * (n - 1);
		airport.transform.position = new Vector3(0, 0, z);
		// Make sets world positions that already include z, so the airport's own position does not
		// shift its children again; the runway is 1 high centred at 0.5, so its top is at y 1 and
		// the points above sit at 1.13.
		Box("Airport" + n + "Runway", airport, new Vector3(0, 0.5f, z), new Vector3(60, 1, 2000), "runway", GroundLayer, false);
		// Start points lie 900 behind the runway centre, 100 from its near end; the finish point
		// lies 500 ahead of the centre.
		Make("Airport" + n + "StartingPoint", airport, new Vector3(0, 1.13f, z - 900), Vector3.one);
		Make("Airport" + n + "StartingPoint2", airport, new Vector3(20, 1.13f, z - 900), Vector3.one);
		Make("Airport" + n + "FinishPoint", airport, new Vector3(0, 1.13f, z + 500), Vector3.one);
		Make("Airport" + n + "SafeLandingZone", airport, new Vector3(0, 1, z), Vector3.one);
		Make("Airport" + n + "Helipad", airport, new Vector3(100, 1.63f, z), Vector3.one);
		// The helipad box is 1.5 high centred at 0.75, so its top is at 1.5 and the Helipad point
		// at 1.63 rests just above it, 100 to the side of the runway.
		Box("helipad", airport, new Vector3(100, 0.75f, z), new Vector3(30, 1.5f, 30), "runway", GroundLayer, false);
		// This trigger spans y 0 to 800 and 3000 along z, reaching 500 past each runway end.
		Box("Airport" + n + "AutoLandZone", airport, new Vector3(0, 400, z), new Vector3(1500, 800, 3000), "helps", 0, true);
		// This trigger spans 260 across (x -130..130, covering the helipad at 85..115) and 2200
		// along z, 100 past each runway end, up to y 20.
		Box("Airport" + n + "Trigger", airport, new Vector3(0, 10, z), new Vector3(260, 20, 2200), "airport", 0, true);
		return airport;
	}

	/// <summary>
	/// Inactive cameras are created inactive through Make, each with its own AudioListener on the
	/// same root object.
	/// </summary>
	static Camera SceneCamera (string name, bool active)
	{
		var go = Make(name, null, active);
		go.AddComponent<AudioListener>();
		return go.AddComponent<Camera>();
	}

	static void Game ()
	{
		// Plane prefabs are registered before any object of the scene is built.
		RegisterPlanes();
		var world = Make("World");
		// ToArray runs Airport for each n at once, so every airport exists before Scenery receives
		// the array.
		var airports = Enumerable.Range(1, Airports).Select(n => Airport(n, world)).ToArray();
		// The sea box is 100 high centred at y -50, so its top is y 0, one unit below the runway
		// tops.
		Box("Water", world, new Vector3(0, -50, 0), new Vector3(40000, 100, 40000), "water", WaterLayer, false);
		// The island spans x 4000..8000, z -4000..4000, top at y 20; the cloud and fog ranges set
		// below (x 4500..7500, z -3000..3000) lie inside it.
		Box("Terrain", world, new Vector3(6000, 10, 0), new Vector3(4000, 20, 8000), "terrain", GroundLayer, false);

		var settingsObject = Make("Settings");
		var settings = settingsObject.AddComponent<Settings>();
		var game = Make("Game").AddComponent<Game>();
		var helps = Make("Helps").AddComponent<Helps>();
		var pause = Make("Pause").AddComponent<Pause>();
		var storm = Make("StormEffect").AddComponent<StormEffect>();
		settings.world = world;
		settings.game = game;
		settings.helps = helps;
		settings.pause = pause.gameObject;
		settings.stormEffect = storm;
		settings.takingScreenshot = false;
		// Forty entries, all zero vectors.
		settings.pathLocs = new Vector3[40];
		settings.buoys = Make("Buoys", world);
		settings.androidShadow = Make("AndroidShadow");
		settings.androidShadow.AddComponent<FS_ShadowSimple>();
		settings.daySkies = new[] { "Skies/Day1", "Skies/Day2" };
		settings.duskSkies = new[] { "Skies/Dusk1", "Skies/Dusk2" };
		settings.nightSkies = new[] { "Skies/Night1" };
		settings.stormySkyboxName = "Skyboxes/Storm";
		settings.lightningSkyboxName = "Skyboxes/Lightning";
		settings.closeThunderAudioClipNames = new[] { "Sounds/CloseThunder1" };
		settings.distantThunderAudioClipNames = new[] { "Sounds/DistantThunder1" };
		// One multiplier per distant thunder clip name, so the two arrays keep the same length.
		settings.distantThunderVolumeMultiplier = new[] { 1f };
		settings.waterLowParent = Make("WaterLow", world);
		settings.waterAndroidParent = Make("WaterAndroid", world);
		settings.waterAndroidDiffuseParent = Make("WaterAndroidDiffuse", world);
		settings.waterIOSNoBumpParent = Make("WaterIOSNoBump", world);
		settings.waterIOSParent = Make("WaterIOS", world);
		settings.dayWater = new[] { Make("DayWater", world) };
		settings.duskWater = new[] { Make("DuskWater", world) };
		// FogWater alone of the water sets starts inactive.
		settings.fogWater = new[] { Make("FogWater", world, false) };
		settings.nonFogWater = new[] { Make("NonFogWater", world) };
		settings.day0Light = Make("DayLight").AddComponent<Light>();
		settings.dusk0Light = Make("DuskLight0").AddComponent<Light>();
		settings.dusk1Light = Make("DuskLight1").AddComponent<Light>();
		// dayLights reuses day0Light, while duskLights holds a separate DuskFill light rather than
		// dusk0Light or dusk1Light.
		settings.dayLights = new[] { settings.day0Light };
		settings.duskLights = new[] { Make("DuskFill").AddComponent<Light>() };
		settings.storm_fogLights = new[] { Make("StormFogLight").AddComponent<Light>() };
		var flares = Make("DuskFlares", world);
		settings.duskFlares = new LensFlare[2];
		// Each flare object starts inactive; duskFlares[i] is the LensFlare on DuskFlare(i + 1),
		// and each gets its own FlareScript wired to settings.
		for (int i = 0; i < 2; i++) {
			var flare = Make("DuskFlare" + (i + 1), flares, false);
			settings.duskFlares[i] = flare.AddComponent<LensFlare>();
			flare.AddComponent<FlareScript>().settings = settings;
		}
		// The four explosions are inactive root objects, outside World.
		settings.smallExplosion = Make("SmallExplosion", null, false);
		settings.smallSecondExplosion = Make("SmallSecondExplosion", null, false);
		settings.bigExplosion = Make("BigExplosion", null, false);
		settings.bigSecondExplosion = Make("BigSecondExplosion", null, false);

		// Cameras: the follow camera, then the wing, inside and stopped views that ChangeCamera cycles.
		var follow = SceneCamera("FollowCamera", true);
		follow.gameObject.AddComponent<PlaneFollow>().settings = settings;
		settings.planeFollow = follow.gameObject;
		var wing = SceneCamera("WingCamera", false);
		var wingScript = wing.gameObject.AddComponent<WingCameraScript>();
		wingScript.settings = settings;
		wingScript.followCamera = follow;
		settings.wingCamera = wing.gameObject;
		var inside = SceneCamera("InsideCamera", false);
		var insideScript = inside.gameObject.AddComponent<InsideCameraScript>();
		insideScript.settings = settings;
		insideScript.followCamera = follow;
		var stopped = SceneCamera("StoppedCamera", false);
		var stoppedScript = stopped.gameObject.AddComponent<StoppedCamera>();
		stoppedScript.settings = settings;
		stoppedScript.followCamera = follow;
		// The two arrays align by index; planeCameras has null in slot 0, where cameras holds the
		// follow camera.
		settings.cameras = new[] { follow, wing, inside, stopped };
		settings.planeCameras = new Camera[] { null, wing, inside, stopped };

		// The map, its icons and its buttons.
		var map = SceneCamera("Map", false);
		// The map camera sits 12000 up at z -2000, midway between airport 1 (z 0) and airport 2 (z
		// -4000), and the 90° pitch points it straight down.
		map.transform.position = new Vector3(0, 12000, -2000);
		map.transform.eulerAngles = new Vector3(90, 0, 0);
		var mapCamera = map.gameObject.AddComponent<MapCamera>();
		mapCamera.settings = settings;
		mapCamera.followCamera = follow;
		mapCamera.guiCam = Make("MapGuiCamera").AddComponent<Camera>();
		// MapUI starts inactive, so its icons, MissionFailed and the map back buttons start hidden
		// with it.
		var mapUI = Make("MapUI", null, false);
		mapCamera.mapIconPlane = Make("MapIconPlane", mapUI);
		mapCamera.mapIconPlaneShadow = Make("MapIconPlaneShadow", mapUI);
		mapCamera.mapIconDestination = Make("MapIconDestination", mapUI);
		settings.mapCamera = map.gameObject;

		// HUD: both screen sets under one parent that Game.SetHud switches.
		var hud = Make("Hud");
		// Both screen sets hang under this single Hud object, the only element of the array.
		game.hud = new[] { hud };
		game.hudActive = true;
		game.settings = settings;
		game.missionSuccess = Make("MissionSuccess", null, false);
		game.rewardLabel = Label("Reward", game.missionSuccess);
		// MissionSuccess starts inactive; its OK button sends GameDone to the Game object.
		Button("MissionSuccessOk", game.missionSuccess, game.gameObject, "GameDone");
		settings.largeScreen_parentObject = Make("LargeHud", hud);
		settings.smallScreen_parentObject = Make("SmallHud", hud);
		// The same set of dials is built twice with a Large or Small prefix; each set's
		// MissionScript points at the DirectionScript of its own set.
		foreach (var large in new[] { true, false }) {
			var parent = large ? settings.largeScreen_parentObject : settings.smallScreen_parentObject;
			var prefix = large ? "Large" : "Small";
			var direction = Make(prefix + "Direction", parent).AddComponent<DirectionScript>();
			direction.settings = settings;
			var fast = Make(prefix + "AltitudeFast", parent);
			fast.AddComponent<AltitudeScript>().settings = settings;
			fast.AddComponent<UILabel>();
			fast.AddComponent<Height>().settings = settings;
			// The slow indicator is a second AltitudeScript on its own object with slowIndicator
			// set, without the UILabel and Height the fast one has.
			var slow = Make(prefix + "AltitudeSlow", parent).AddComponent<AltitudeScript>();
			slow.settings = settings;
			slow.slowIndicator = true;
			var speed = Make(prefix + "Speed", parent);
			speed.AddComponent<GUIText>();
			speed.AddComponent<SpeedScript>().settings = settings;
			speed.AddComponent<Airspeed>().settings = settings;
			var mission = Make(prefix + "Mission", parent).AddComponent<MissionScript>();
			mission.settings = settings;
			mission.on = true;
			mission.directionDial = direction;
			// settings keeps the GameObjects of each set, not the script components.
			if (large) {
				settings.largeScreen_directionScript = direction.gameObject;
				settings.largeScreen_altitudeFastScript = fast;
				settings.largeScreen_altitudeSlowScript = slow.gameObject;
				settings.largeScreen_speedScript = speed;
				settings.largeScreen_missionScript = mission.gameObject;
			}
			else {
				settings.smallScreen_directionScript = direction.gameObject;
				settings.smallScreen_altitudeFastScript = fast;
				settings.smallScreen_altitudeSlowScript = slow.gameObject;
				settings.smallScreen_speedScript = speed;
				settings.smallScreen_missionScript = mission.gameObject;
			}
		}
		// Both Distance labels get settings and a UILabel; helps.distanceLabel later uses only the
		// tablet one.
		settings.distanceTablet = Make("DistanceTablet", hud).AddComponent<Distance>();
		settings.distancePhone = Make("DistancePhone", hud).AddComponent<Distance>();
		foreach (var distance in new[] { settings.distanceTablet, settings.distancePhone }) {
			distance.settings = settings;
			distance.gameObject.AddComponent<UILabel>();
		}
		var coins = Make("Coins", hud, new Vector3(0.9f, 0.95f, 0), Vector3.one);
		coins.AddComponent<GUIText>();
		// Coins and its background texture share the position 0.9, 0.95.
		coins.AddComponent<Coins>().coinBackgroundTexture = Texture("CoinBackground", hud, 0.9f, 0.95f);
		Label("Points", hud).gameObject.AddComponent<Points>();
		Label("FPS", hud).gameObject.AddComponent<FPSScript>();
		Texture("HudFrame", hud, 0.5f, 0.5f).gameObject.AddComponent<HudScript>();

		// Touch controls: the throttle keeps its place when released, the stick springs back.
		settings.joystick1 = Texture("Throttle", hud, 0.1f, 0.3f, 200).gameObject.AddComponent<Joystick>();
		settings.joystick1.returnToCenter = false;
		settings.joystick2 = Texture("Stick", hud, 0.85f, 0.3f, 200).gameObject.AddComponent<Joystick>();

		// Pause with its menu and warp buttons; the camera button.
		pause.settings = settings;
		pause.game = game;
		pause.buttonPause = Texture("PauseButton", null, 0, 0);
		pause.pauseMenu = Make("PauseMenu", null, false);
		// Besides its click, which sends ResumePressed to Pause, the button swaps between a normal
		// and a pressed background, the pressed one starting inactive.
		var resume = Button("Resume", pause.pauseMenu, pause.gameObject, "ResumePressed");
		var colors = resume.gameObject.AddComponent<ColorChangeHandler>();
		colors.normalBack = Make("ResumeNormal", resume.gameObject);
		colors.pressedBack = Make("ResumePressed", resume.gameObject, false);
		// Two UIButtonMessage components send Pressed on press and Released on release back to the
		// button object itself.
		foreach (var (trigger, method) in new[] { (UIButtonMessage.Trigger.OnPress, "Pressed"), (UIButtonMessage.Trigger.OnRelease, "Released") }) {
			var message = resume.gameObject.AddComponent<UIButtonMessage>();
			message.target = resume.gameObject;
			message.trigger = trigger;
			message.functionName = method;
		}
		Button("MainMenu", pause.pauseMenu, pause.gameObject, "MainMenuPressed");
		Button("Exit", pause.pauseMenu, pause.gameObject, "ExitPressed");
		pause.buttonExitGame = Make("ExitGame");
		var warp = Make("WarpButtons");
		pause.button1x = Texture("Warp1x", warp, 0, 0);
		pause.button2x = Texture("Warp2x", warp, 0, 0);
		pause.button3x = Texture("Warp3x", warp, 0, 0);
		pause.button4x = Texture("Warp4x", warp, 0, 0);
		var cameraButton = Texture("CameraButton", null, 0, 0).gameObject.AddComponent<CameraButton>();
		// buttonCamera points at the GUITexture that Texture added on this same object.
		cameraButton.buttonCamera = cameraButton.guiTexture;
		cameraButton.settings = settings;
		cameraButton.game = game;

		// Tips, the map buttons and the auto-land prompt.
		helps.settings = settings;
		helps.game = game;
		helps.pause = pause;
		helps.map = map.gameObject;
		helps.mapUI = mapUI;
		helps.showMapOnCrash = true;
		helps.missionFailed = Make("MissionFailed", mapUI, false);
		Button("MissionFailedOk", helps.missionFailed, helps.gameObject, "gameOverMapClosePressed");
		helps.mapBackiPhone = Button("MapBack", mapUI, helps.gameObject, "HideMap").gameObject;
		helps.mapBackiPad = Button("MapBackTablet", mapUI, helps.gameObject, "HideMap").gameObject;
		// Both map back buttons are made active by Button and then hidden.
		helps.mapBackiPhone.SetActive(false);
		helps.mapBackiPad.SetActive(false);
		helps.distanceLabel = settings.distanceTablet.gameObject;
		helps.warpButtons = warp;
		helps.buttonCamera = cameraButton.gameObject;
		helps.buttonPause = pause.buttonPause.gameObject;
		helps.buttonMap = Texture("MapButton", null, 0, 0);
		helps.autoLand = Texture("AutoLandButton", null, 0, 0);
		helps.autoLandAlert = Make("AutoLandAlert", null, false);
		Button("AutoLandYes", helps.autoLandAlert, helps.gameObject, "autoLandYesPressed");
		Button("AutoLandNo", helps.autoLandAlert, helps.gameObject, "autoLandNoPressed");
		helps.nguiAlert = Make("TipAlert", null, false);
		helps.nguiAlert.AddComponent<UITweener>();
		helps.alertLabel = Label("TipLabel", helps.nguiAlert);
		var alert = Make("Alert").AddComponent<Alert>();
		alert.alertGreyBackground = Texture("AlertBackground", alert.gameObject, 0, 0);
		alert.alertButtonOk = Texture("AlertOk", alert.gameObject, 0, 0);
		alert.boostBackground = Texture("BoostBackground", alert.gameObject, 0, 0);
		helps.alert = alert;

		// Weather: clouds over the terrain island, storm clouds, fog banks, lightning and rain.
		storm.settings = settings;
		storm.cloudsParent = Make("Clouds", world).transform;
		storm.distantLightningOn = true;
		// Clouds and fog share the same x and z ranges; day clouds span y 800..1200, the others
		// 800..1500.
		storm.cloudXMin = storm.fogXMin = 4500;
		storm.cloudXMax = storm.fogXMax = 7500;
		storm.cloudZMin = storm.fogZMin = -3000;
		storm.cloudZMax = storm.fogZMax = 3000;
		storm.dayCloudYMin = storm.cloudYMin = storm.fogYMin = 800;
		storm.dayCloudYMax = storm.fogYMax = 1200;
		storm.cloudYMax = 1500;
		storm.cloudYRotMin = storm.fogYRotMin = 1000;
		// Three each of clouds, storm clouds and fog banks.
		storm.cloudCount = storm.stormCloudCount = storm.fogCount = 3;
		storm.cloudPrefabs = new[] { CloudPrefab("Cloud") };
		storm.stormCloudPrefabs = new[] { CloudPrefab("StormCloud") };
		storm.fogPrefabs = new[] { CloudPrefab("FogCloud") };
		storm.lightningPrefabs = new[] { Host.CreatePrefab("Lightning") };
		var rain = Host.CreatePrefab("Rain");
		rain.AddComponent<ParticleEmitter>();
		rain.AddComponent<ParticleSystem>();
		// Five identical colour keys, white at 0.4 alpha, so the rain keeps one colour over its
		// lifetime.
		rain.AddComponent<ParticleAnimator>().colorAnimation = Enumerable.Repeat(new Color(1, 1, 1, 0.4f), 5).ToArray();
		rain.AddComponent<RainEffect>();
		storm.rainPrefab = rain;

		Scenery(settings, world, airports);
	}

	static GameObject CloudPrefab (string name)
	{
		var cloud = Host.CreatePrefab(name);
		cloud.AddComponent<Edelweiss.CloudSystem.CS_Cloud>();
		cloud.AddComponent<FadeCloud>();
		return cloud;
	}

	/// <summary>
	/// params lets callers pass a single material without building an array.
	/// </summary>
	static MeshRenderer Renderer (GameObject go, params Material[] materials)
	{
		var renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = materials;
		return renderer;
	}

	/// <summary>One object for each scenery and UI script of the flight scene.</summary>
	static void Scenery (Settings settings, GameObject world, GameObject[] airports)
	{
		Make("Bus", world).AddComponent<BusMove>().pathNum = 1;
		var elevator = Make("Elevator", world).AddComponent<Elevator>();
		elevator.yMin = 10;
		elevator.yMax = 50;
		var volcano = Make("Volcano", world);
		volcano.AddComponent<ParticleSystem>();
		volcano.AddComponent<RandomVolcano>();
		var waves = Make("Waves", world);
		Renderer(waves, Asset<Material>("Waves"));
		waves.AddComponent<WaveMotion>().textures = new Texture[] { new Texture2D(4, 4) };
		Make("Globe", world).AddComponent<SphereRotate>().speed = 10;
		// Both zones are triggers 500×600×500 spanning y 0..600, at z 2000 and 3000, ahead of
		// airport 1's runway, which ends at z 1000.
		var mist = Box("MistZone", world, new Vector3(0, 300, 2000), new Vector3(500, 600, 500), "mist", 0, true).gameObject;
		mist.AddComponent<Mist>().mists = new[] { Make("MistCloud", mist, false) };
		var onOff = Box("OnOffZone", world, new Vector3(0, 300, 3000), new Vector3(500, 600, 500), "onoff", 0, true).gameObject;
		onOff.AddComponent<OnOff>().stuff = Make("ZoneLights", onOff);
		Make("LowDetail", world).AddComponent<DestroyInLow>();
		Make("ClearSkyDetail", world).AddComponent<DestroyInFogNightStorm>();
		var island = Make("Island", world);
		Renderer(island, Asset<Material>("IslandDay"));
		var switchMaterials = island.AddComponent<SwitchMaterials>();
		// Every public Material[] field of SwitchMaterials gets a one-element array holding a
		// material named Island_ plus the field name.
		foreach (var field in typeof(SwitchMaterials).GetFields().Where(f => f.FieldType == typeof(Material[])))
			field.SetValue(switchMaterials, new[] { Asset<Material>("Island_" + field.Name) });
		var rocks = Make("Rocks", world);
		Renderer(rocks, Asset<Material>("Rock_low"));
		rocks.AddComponent<SwitchSkyshop>();
		var skyboxName = Make("SkyboxName", null, new Vector3(0.5f, 0.05f, 0), Vector3.one);
		skyboxName.AddComponent<GUIText>();
		skyboxName.AddComponent<SwitchSkybox>().settings = settings;
		// Renderer returns the MeshRenderer, whose gameObject then gets LightMapAdd.
		Renderer(Make("LightMapped", world), Asset<Material>("LightMapped")).gameObject.AddComponent<LightMapAdd>();
		var rainbow = Make("Rainbow", world);
		rainbow.AddComponent<LineRenderer>();
		var generate = rainbow.AddComponent<GenerateRainbow>();
		generate.segments = 10;
		generate.ySpacing = 20;
		generate.zSpacing = 5;
		Make("Billboard", world).AddComponent<AutoFaceCamera>().settings = settings;
		var back = Texture("BackToMenu", null, 0, 0).gameObject;
		back.AddComponent<HighlightButton>().settings = settings;
		var backButton = back.AddComponent<BackButton>();
		backButton.settings = settings;
		// The back button loads the main menu scene by the name registered in Register.
		backButton.levelToLoad = "MenuMain";
		Make("FreeCamera").AddComponent<CameraMove>();
		Make("DebugLoc", world).AddComponent<DebugLoc>();
		// ComputeDistances receives the airport objects as its islands.
		Make("Islands").AddComponent<ComputeDistances>().islands = airports;
	}
}
