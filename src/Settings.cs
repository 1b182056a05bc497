/*
 * Sets up a flight scene from the device, the quality tier and the saved player options, then
 * keeps the plane and the world in step while it runs. Awake picks device-dependent choices:
 * whether skyboxes go on dedicated skybox cameras, which distance display to use, and what to
 * switch off for low quality. Start reads the PlayerPrefs options, keeps one water set, sets up
 * lights, sky, fog, sound and wind, and spawns the plane through ChangePlane. ChangePlane wires
 * the new plane's PlaneMovement, shadow, start point, explosions and HUD scripts to this
 * component. Update records a ring buffer of past plane positions, opens the map after a crash and
 * drifts the fog density. FixedUpdate shifts the whole world back toward the origin whenever the
 * plane passes sizeLimit.
 */
using UnityEngine;

[System.Serializable]
public partial class Settings : MonoBehaviour 
{

	
	
	[System.NonSerialized]
	public static string planeName = "F16";
	
	public string prefOptionEnvironmentOverride;
	
	public float scaleFactor = 1;

	public GameObject skyManager;
	public GameObject[] turnOffWhenLow;
	public GameObject[] turnOffWhenLowest;
	
	// visual tweakups for Android (space between plane and water)
	public float androidDistanceMod = 1;
	public float androidHeightMod = 1;
	
	public bool takingScreenshot = true;

	public bool low;
	
	bool warpOn = false;
	bool warpEffectTransition = false;
	public float warpFov = 120;
	public float warpChange = 15;
	public float warpFovPlane = 90;

	public GameObject buoys;
	[System.NonSerialized]
	public static bool useSkyshop;
	[System.NonSerialized]
	public static bool useStormySkyshop;
	
	public GameObject androidShadow;
	
	public GameObject world;
	public GameObject mapCamera;
	public float sizeLimit = 10000;
	public Game game;

	public bool debug;
	public GameObject debugObject;
	
	public StormEffect stormEffect;

	public GameObject sky;
	
	public string[] daySkies;
	public string[] duskSkies;
	public string[] nightSkies;

	public GameObject waterLowParent;
    public GameObject waterAndroidParent;
    public GameObject waterAndroidDiffuseParent;
	public GameObject waterIOSNoBumpParent;
	public GameObject waterIOSParent;
	public GameObject[] dayWater;
	public GameObject[] duskWater;
	public GameObject[] fogWater;
	public GameObject[] nonFogWater;
	
	// extra
	public AudioSource stormAudioSource;
	public AudioClip landingAudioClip;
	public AudioClip explosionAudioClip;
	public AudioClip stormAudioClip;
	public AudioClip[] closeThunderAudioClips;
	public AudioClip[] distantThunderAudioClips;
	public string[] closeThunderAudioClipNames;
	public string[] distantThunderAudioClipNames;
	public float[] distantThunderVolumeMultiplier;

	public Joystick joystick1;
	public Joystick joystick2;
	
	public bool soundOn = true;
	
	public Light[] dayLights;
	public Light[] duskLights;
	public Light dusk0Light;
	public Light dusk1Light;
	public Light day0Light;
	public Light[] storm_fogLights;
	public Light[] low_dayLights;
	public Light[] low_duskLights;
	public Light[] low_storm_fogLights;
	
	public LensFlare[] duskFlares;


	/// <summary>
	/// Copied from the spawned plane's PlaneMovement in ChangePlane, multiplied by
	/// androidDistanceMod and androidHeightMod, and returned by getFollowDistance and
	/// getFollowHeight.
	/// </summary>
	public	float followDistanceFactor;
	public	float followHeightFactor;

	public Transform target;
	public MeshRenderer targetRenderer;
	

	public string[] targetArray;



	public Material currentSkybox;


	public bool crashed = false;

	/// <summary>
	/// ChangePlane compares this against 5, to use a fixed shadow hover height, and against 22, to
	/// force the small explosions.
	/// </summary>
	public int index = -1;

	public bool adjustFogDistance = false;
	public bool dynamicFog;
	public bool fogStarted;
	/// <summary>
	/// In fog, a seaplane starts with a random density between lowFog and highFog, and Update later
	/// picks new targets from the same range.
	/// </summary>
	public float lowFog = 0.00004f;
	public float highFog = 0.004f;
	public float landLowFog = 0.00004f;
	public float landHighFog = 0.004f;
	/// <summary>
	/// A fog start away from water picks a density in [0.8 * runwayFog, runwayFog], which is 0.0032
	/// to 0.004 with the default.
	/// </summary>
	public float runwayFog = 0.004f;
	public float startFog;
	public float targetFog;
	/// <summary>
	/// Each later fog target is held for a random time between 0.5x and 1.5x this value, so 52.5 to
	/// 157.5 seconds with the default of 105.
	/// </summary>
	public float fogChangeTime = 105;
	public float fogStartTime;
	public float fogTargetTime;

	public bool useSkyboxCamera;
	
	
	public	GameObject planeFollow;
	public GameObject planeFollowPlaneCamera;
	
	public GameObject wingCamera;

	public	GameObject pause;
	public	bool paused = false;

	
	public Distance distanceTablet;
	public Distance distancePhone;
	public Distance distance;
	
	public GameObject largeScreen_parentObject;
	public GameObject largeScreen_directionScript;
	public GameObject largeScreen_altitudeFastScript;
	public GameObject largeScreen_altitudeSlowScript;
	public GameObject largeScreen_altitudeDestinationScript;
	public GameObject largeScreen_speedScript;
	public GameObject largeScreen_missionScript;

	public GameObject smallScreen_parentObject;
	public GameObject smallScreen_directionScript;
	public GameObject smallScreen_altitudeFastScript;
	public GameObject smallScreen_altitudeSlowScript;
	public GameObject smallScreen_altitudeDestinationScript;
	public GameObject smallScreen_speedScript;
	public GameObject smallScreen_missionScript;

	public Helps helps;
	
	public GameObject smallExplosion;
	public GameObject smallSecondExplosion;
	public GameObject bigExplosion;
	public GameObject bigSecondExplosion;
	public GameObject zepExplosion;
	
	public GameObject debugStartingLocation;
	public float debugStartingSpeed = 5000;
	/// <summary>
	/// Measured in real time, so a zero Time.timeScale does not delay the map after a crash.
	/// </summary>
	private float crashTimerEndTime = 0;
	public float  secondsToWaitAfterCrash = 6;


	public Camera[] cameras;
	public Camera[] planeCameras;
	public Camera[] skyboxCameras;
	
	public int cameraIndex;
	
	public bool inputOK = true;
	
	public bool joystickReversed;
	public bool accelerometer;
	public bool accelerometerLowSensitivity;
	
	public bool easyDifficulty = true;
	public bool normalDifficulty;
	public bool hardDifficulty;

	public string[] daySkybox;
	public string[] duskSkybox;

	public Material stormySkybox;
	public string stormySkyboxName;

	public string lightningSkyboxName;
	public Material lightningSkybox;
	
	public string[] nightSkybox;

	public string fogSkyboxName;
	
	/// <summary>
	/// The pathLocs ring buffer is sized in the inspector. pathLocsAt is the next slot to write,
	/// pathLocsCount is the number of filled slots and stops at the array length, and
	/// pathLocsCycled becomes true after the first wrap.
	/// </summary>
	private float lastPathLocTime = 0;
	public float pathLocTimespan = 1.50f;
	public int pathLocsCount;
	public int pathLocsAt;
	public bool pathLocsCycled = false;
	public Vector3[] pathLocs;
	
	public Material skybox;
	
	public bool helpsOn = true;
	
	
	public PlaneMovement planeMovement;


	public GameObject[] landscapes;
	
	
	public int numSkyboxes = 2;
	
	
	/// <summary>
	/// Runs before Start. It decides useSkyboxCamera and the static skyshop flags, and it picks the
	/// distance display, so all of these are fixed before Start and ChangePlane use them.
	/// </summary>
	public void Awake()
	{
		Locks.InitLocalization();
		
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		
		Locks.DeviceFlags();
		
		string osTest = SystemInfo.operatingSystem;
		
		// The Amazon store build, and further down some device-model and GPU-name prefixes, switch
		// SwitchSkybox to setting the material on each skybox camera instead of
		// RenderSettings.skybox.
		if (Locks.store ==  Store.Amazon)
			useSkyboxCamera = true;
		
		
		if (Locks.device == Device.iPhone)
		{
			if (!string.IsNullOrEmpty(SystemInfo.deviceModel))
			{
				if (SystemInfo.deviceModel.StartsWith("iPhone6"))
				{
					
					useSkyboxCamera = true;
				}
				
				
			}
		}
		
	
		if (Locks.device == Device.iPad)
		{
			
			if (!string.IsNullOrEmpty(SystemInfo.deviceModel))
			{
				if (SystemInfo.deviceModel.StartsWith("iPad4"))
				{
					
					useSkyboxCamera = true;
				}
				
			}
		}
		
		
		if (Locks.device == Device.AndroidTablet || Locks.device == Device.AndroidPhone)
		{
			
			if (!string.IsNullOrEmpty(SystemInfo.graphicsDeviceName))
			{
				if (SystemInfo.graphicsDeviceName.Contains("GC1000"))
				{
					
					useSkyboxCamera = true;
				}		
				
			}
		}
		
		
		
				
		// Checked after all the device tests, so the fog environment always turns the
		// skybox-camera path off, whatever the device.
		if (PlayerPrefs.GetString("optionenvironment", "day").Equals("fog" ))
		{
			useSkyboxCamera = false;
		}
		
		// Tablets use distanceTablet and phones use distancePhone. The unused one is hidden, and
		// the chosen one is activated in case it was disabled in the scene.
		if (Locks.device == Device.iPad || Locks.device == Device.AndroidTablet)
		{
			distance = distanceTablet;
			distancePhone.gameObject.SetActive(false);	
	
		}
		else
		{
			distance = distancePhone;	
			distanceTablet.gameObject.SetActive(false);	
		}
		
		
		distance.gameObject.SetActive(true);	
		
		// Lowest satisfies both checks, so at Lowest quality both turnOffWhenLow and
		// turnOffWhenLowest are disabled; at Low only the first list is.
		if (Locks.quality == Quality.Lowest || Locks.quality == Quality.Low)
			foreach (GameObject go in turnOffWhenLow)
				go.SetActive(false);
				
		if (Locks.quality == Quality.Lowest)
			foreach (GameObject go in turnOffWhenLowest)
				go.SetActive(false);
				
		
		
		// The flags are static, so they are reset here on every Awake rather than kept from a
		// previous scene. Only the two high tiers enable skyshop, and the stormy variant also
		// needs the "storm" environment option.
		useSkyshop = false;  
		useStormySkyshop = false;
		
		if (Locks.quality == Quality.AndroidHigh || Locks.quality == Quality.iOSHigh) 
		{
			useSkyshop = true;
			string prefOptionEnvironment = PlayerPrefs.GetString("optionenvironment");
			if (prefOptionEnvironment == "storm")
			{
				useStormySkyshop = true;
			}
		}
			

		
	}

	
	// Use this for initialization
	public void Start () 
	{

		// -1 is Unity's SleepTimeout.NeverSleep, so the screen does not dim during play.
		Screen.sleepTimeout = -1;

		// The play counter only grows while no rate alert has been shown, and it is saved at once
		// so a crash or kill does not lose it.
		if (Locks.rateAlertShown == 0)
		{
			Locks.numberOfPlays++;
			PlayerPrefs.SetInt("plays", Locks.numberOfPlays);
			PlayerPrefs.Save();			
		}
		
		
		// Exactly one water set survives. iOSHigh keeps waterAndroidParent, AndroidHigh keeps
		// waterAndroidDiffuseParent, and every other case, including all low modes, keeps only the
		// optional waterLowParent. Destroy is deferred to the end of the frame, so the
		// SetActive(false) calls hide the removed sets at once.
		if (!low && Locks.quality == Quality.iOSHigh)
		{
			waterAndroidParent.SetActive(true);
            waterAndroidDiffuseParent.SetActive(false);
			waterIOSNoBumpParent.SetActive(false);
			waterIOSParent.SetActive(false);
			
			if (waterLowParent)
				waterLowParent.SetActive(false);
				
            Destroy(waterAndroidDiffuseParent);
			Destroy(waterIOSNoBumpParent);
			Destroy(waterIOSParent);
			
			if (waterLowParent)
				Destroy(waterLowParent);
				
		}		
		else
		if (!low && Locks.quality == Quality.AndroidHigh)
		{
			waterAndroidParent.SetActive(false);
            waterAndroidDiffuseParent.SetActive(true);
			waterIOSNoBumpParent.SetActive(false);
			waterIOSParent.SetActive(false);

            if (waterLowParent)
				waterLowParent.SetActive(false);
				
            Destroy(waterAndroidParent);
			Destroy(waterIOSNoBumpParent);
			Destroy(waterIOSParent);

			if (waterLowParent)
				Destroy(waterLowParent);
		}
		else
		{
			if (!low)
			{
				waterAndroidParent.SetActive(false);
                waterAndroidDiffuseParent.SetActive(false);
				waterIOSNoBumpParent.SetActive(false);
				waterIOSParent.SetActive(false);
			}
            Destroy(waterAndroidParent);
            Destroy(waterAndroidDiffuseParent);
			Destroy(waterIOSNoBumpParent);
			Destroy(waterIOSParent);

			if (waterLowParent)
				waterLowParent.SetActive(true);
		}
		
		// ChangePlane runs before the environment setup below because the fog branch reads
		// planeMovement.seaplane, which only exists once the plane is spawned.
		inputOK = true;		
		ChangePlane();	
		cameraIndex = 0;
		
		
		crashed = false;
		
		// A missing preference reads as an empty string, so helps stay on unless the option is
		// exactly "off".
		string prefOptionHelps = PlayerPrefs.GetString("optionhelps"); 
		if (prefOptionHelps == "off")
		{
			helpsOn = false;
		}
		else
		{
			helpsOn = true;	
		}
			
		
		
		string prefOptionJoystick = PlayerPrefs.GetString("optionjoystick"); 
		if (prefOptionJoystick == "reversed")
		{
			joystickReversed = true;		
		}
		else
		{
			joystickReversed = false;			
		}

		// Only the two accelerometer values set these flags. Any other value leaves accelerometer
		// and accelerometerLowSensitivity as they were in the inspector.
		if (prefOptionJoystick == "accelerometerhigh")
		{
			accelerometer = true;
			accelerometerLowSensitivity = false;
		}
		else
		if (prefOptionJoystick == "accelerometerlow")
		{
			accelerometer = true;
			accelerometerLowSensitivity = true;
		}
		
	
		// All three flags are cleared first so that exactly one ends up true. An unknown or
		// missing preference falls back to normal.
		easyDifficulty = false;
		normalDifficulty = false;
		hardDifficulty = false;
	
		string prefOptionDifficulty = PlayerPrefs.GetString("optiondifficulty"); 
		if (prefOptionDifficulty == "normal")
		{
			normalDifficulty = true;		
		}
		else if (prefOptionDifficulty == "easy")
		{
			easyDifficulty = true;			
		}
		else if (prefOptionDifficulty == "hard")
		{
			hardDifficulty = true;						
		}
		else
		{
			normalDifficulty = true;			
		}
		
		
		// sky setup
		foreach (Light light in duskLights)
			light.enabled = false;		

		foreach (Light light in dayLights)
			light.enabled = true;		
		
		// In low mode the regular day lights are switched off, and then the low light arrays
		// replace the regular ones. Every later loop over dayLights, duskLights or storm_fogLights
		// therefore acts on the low variants.
		if (low)
		{
			foreach (Light light in dayLights)
				light.enabled = false;		
	
			dayLights = low_dayLights;
			duskLights = low_duskLights;
			storm_fogLights = low_storm_fogLights;
			
			foreach (Light light in dayLights)
				light.enabled = true;		
	
		}
		
				
		if (!low)
		{
			day0Light.enabled = true; 
			dusk0Light.enabled = false;
			dusk1Light.enabled = false; 
		}
		else
		{
			day0Light.enabled = false;
			dusk0Light.enabled = false;
			dusk1Light.enabled = false;			
		}
		
		// Holds a Resources path for the skybox material. If it is still null or empty after the
		// environment and low-mode branches, no skybox material is loaded at the end. skyIndex
		// stays 0 unless a branch picks a random one.
		string skybox = null;
		int skyIndex = 0;

		// Resetting these first lets each environment branch below turn on only its own effect
		// (stormy, foggy, windy or cloudy).
		stormEffect.stormy = false;
		adjustFogDistance = false;

		soundOn = true;
		
		string prefOptionSound = PlayerPrefs.GetString("optionsound"); 
		if (prefOptionSound == "off")
		{
			soundOn = false;
		}
		
		string prefOptionEnvironment = PlayerPrefs.GetString("optionenvironment"); 
		
		bool directionalLight = false;
		
		
		// Dusk and storm keep duskWater and destroy dayWater, while every other environment does
		// the reverse. This swap only happens outside low mode.
		if (!low)
		{
			if (prefOptionEnvironment == "dusk" || prefOptionEnvironment == "storm")
			{
				foreach(GameObject child in dayWater)	
				{
					child.SetActive(false);
					Destroy(child);
				}
				
				foreach(GameObject child in duskWater)	
					child.SetActive(true);
			}
			else 
			{
				foreach(GameObject child in dayWater)	
					if (child)
						child.SetActive(true);
				
				foreach(GameObject child in duskWater)	
				{
					if (child)
						child.SetActive(false);
					Destroy(child);
				}
			}
		}
		
		
		// The fog check runs in every quality mode. Fog keeps fogWater and destroys nonFogWater,
		// and any other environment destroys fogWater.
		if (prefOptionEnvironment == "fog")
		{
			foreach(GameObject child in fogWater)	
				if (child)
					child.SetActive(true);
			
			foreach(GameObject child in nonFogWater)	
			{
				if (child)
					child.SetActive(false);
				Destroy(child);
			}
		}
		else
		{
			foreach(GameObject child in fogWater)		
				Destroy(child);
		}

		if (prefOptionEnvironment == "dusk")
		{
			float ambient = 0.126f;
			Color ambientColor = RenderSettings.ambientLight;
			ambientColor.r = ambient;
			ambientColor.g = ambient;
			ambientColor.b = ambient;
			RenderSettings.ambientLight = ambientColor;
	
			
			directionalLight = true;
			
			RenderSettings.fog = false;

			// The skybox path is the chosen sky name plus "Sky". Outside low mode, duskFlares
			// needs an entry for every index of duskSkies. Only index 0 or 1 turns on a matching
			// dusk light.
			skyIndex = Random.Range(0, duskSkies.Length);
			if (!low)
			{
				sky = Instantiate(Resources.Load(duskSkies[skyIndex])) as GameObject;
			
				duskFlares[skyIndex].gameObject.SetActive(true);
				duskFlares[skyIndex].gameObject.SendMessage("SwitchPlane");
			}
	
			skybox = duskSkies[skyIndex] + "Sky";

			foreach (Light light in dayLights)
				light.enabled = false;		
	
			foreach (Light light in duskLights)
				light.enabled = true;			
		
			
			if (!low)
			{
				day0Light.enabled = false;
				
				if (skyIndex == 0)
					dusk0Light.enabled = true; 
				else
				if (skyIndex == 1)
					dusk1Light.enabled = true; 
			}
				
			
		}
		else
		if (prefOptionEnvironment == "storm")
		{
			if (!low)
				sky = Instantiate(Resources.Load("Skies/Storm")) as GameObject;
			

			stormEffect.stormy = true;
			
			RenderSettings.fog = true;


			// Thunder clips are loaded by name into arrays the same length as the name lists. A
			// name that does not load leaves a null entry.
			closeThunderAudioClips = new AudioClip[closeThunderAudioClipNames.Length];
			for (int i = 0; i < closeThunderAudioClipNames.Length; i++)
				closeThunderAudioClips[i] = Resources.Load(closeThunderAudioClipNames[i]) as AudioClip;

			distantThunderAudioClips = new AudioClip[distantThunderAudioClipNames.Length];
			for (int i = 0; i < distantThunderAudioClipNames.Length; i++)
				distantThunderAudioClips[i] = Resources.Load(distantThunderAudioClipNames[i]) as AudioClip;
			
			
			// The storm skybox is an instantiated copy applied right away. The local skybox path
			// stays null, so the generic skybox load at the end does not replace it, even in low
			// mode. The lightning copy is only loaded here.
			stormySkybox = Instantiate(Resources.Load(stormySkyboxName)) as Material;
			
			
			SwitchSkybox(stormySkybox);
			
			
			
			lightningSkybox = Instantiate(Resources.Load(lightningSkyboxName)) as Material;
						
			
			foreach (Light light in dayLights)
				light.enabled = false;		
	
			foreach (Light light in storm_fogLights)
				light.enabled = true;		

		
			Color fogColor = RenderSettings.fogColor;
			fogColor.a = 1;
			
			fogColor.r = 0.24313726f;
			fogColor.g = 0.28235295f;
			fogColor.b = 0.32156864f;
			RenderSettings.fogColor = fogColor;
				
			RenderSettings.fogDensity = 0.0003f;
			RenderSettings.fogMode = FogMode.Exponential;

		}
		else
		if (prefOptionEnvironment == "night")
		{
			RenderSettings.fog = true;

			// The night sky object is instantiated in every quality mode, and the instance is not
			// stored in sky. In low mode the skybox path is later replaced by a daySkybox entry.
			skyIndex = Random.Range(0, nightSkies.Length);
			Instantiate(Resources.Load(nightSkies[skyIndex]));
			skybox = nightSkies[skyIndex] + "Sky";
				
			Color fogColor = RenderSettings.fogColor;
			fogColor.a = 1;
			
			fogColor.r = 0.02f;
			fogColor.g = 0.02f;
			fogColor.b = 0.02f;
			RenderSettings.fogColor = fogColor;
				
			RenderSettings.fogDensity = 0.0002f;
			RenderSettings.fogMode = FogMode.Exponential;			
		}
		else
		if (prefOptionEnvironment == "fog")
		{
			if (!low)
				sky = Instantiate(Resources.Load("Skies/Fog")) as GameObject;
			
			foreach (Light light in dayLights)
				light.enabled = false;		
	
			foreach (Light light in storm_fogLights)
				light.enabled = true;		

			// skyIndex is still 0 here, so fog always uses the first day sky's skybox.
			skybox = daySkies[skyIndex] + "Sky";

			stormEffect.foggy = true;
			
			RenderSettings.fog = true;
			
			Color fogColor = RenderSettings.fogColor;
			fogColor.a = 1;
			
			fogColor.r = 176/255f;
			fogColor.g = 176/255f;
			fogColor.b = 176/255f;
			RenderSettings.fogColor = fogColor;
				
			if (planeMovement.seaplane)
				RenderSettings.fogDensity = Random.Range(lowFog, highFog);
			else
				RenderSettings.fogDensity = Random.Range(runwayFog * 0.8f, runwayFog);
			
			RenderSettings.fogMode = FogMode.Exponential;
			
			// Cameras clear to a solid color in fog instead of drawing the skybox.
			foreach (Camera camera in cameras)
				camera.clearFlags = CameraClearFlags.SolidColor;
			
			// fogStarted is false, so Update starts the density drift on the first unpaused frame
			// after takeoff.
			dynamicFog = true;
			fogStarted = false;
		}
		else
		if (prefOptionEnvironment == "wind")
		{
			directionalLight = true;
			
			stormEffect.windy = true;
			
			RenderSettings.fog = false;
						
			skyIndex = Random.Range(0, daySkies.Length);
			if (!low)
				sky = Instantiate(Resources.Load(daySkies[skyIndex])) as GameObject;
			skybox = daySkies[skyIndex] + "Sky";
		}
		else
		{
			stormEffect.cloudy = true;

			RenderSettings.fog = false;

			directionalLight = true;

			skyIndex = Random.Range(0, daySkies.Length);
			if (!low)
				sky = Instantiate(Resources.Load(daySkies[skyIndex])) as GameObject;
			skybox = daySkies[skyIndex] + "Sky";

			Color ambientColor = RenderSettings.ambientLight;
			ambientColor.r = 0.098f;
			ambientColor.g = 0.098f;
			ambientColor.b = 0.098f;
			RenderSettings.ambientLight = ambientColor;
		}

		// Low mode overrides the ambient light from the branches above: 0.32 gray for storm and
		// fog, 0.64 gray for everything else.
		if (low)
		{
			if (prefOptionEnvironment == "storm" || prefOptionEnvironment == "fog")
			{
				Color ambientColor = RenderSettings.ambientLight;
				ambientColor.r = 0.32f;
				ambientColor.g = 0.32f;
				ambientColor.b = 0.32f;			
				RenderSettings.ambientLight = ambientColor;
			}
			else
			{
				Color ambientColor = RenderSettings.ambientLight;
				ambientColor.r = 0.64f;
				ambientColor.g = 0.64f;
				ambientColor.b = 0.64f;			
				RenderSettings.ambientLight = ambientColor;
			}
		}
		
		// more low stuff stuff
		if (low)
		{
			if (skyManager)
				skyManager.SetActive(false);
			
			// Low mode replaces the skybox path from the low skybox lists. Dusk uses duskSkybox,
			// fog and storm get none, and day, wind and night all draw from daySkybox.
			if (prefOptionEnvironment == "dusk")
			{
				skyIndex = Random.Range(0, duskSkybox.Length);
				skybox = duskSkybox[skyIndex];			
			}
			else
			if (prefOptionEnvironment == "fog")
			{
				skybox = null;
			}
			else
			if (prefOptionEnvironment == "storm")
			{
				skybox = null;
			}
			else
			{
				skyIndex = Random.Range(0, daySkybox.Length);
				skybox = daySkybox[skyIndex];
			}
		}
		// end more low stuff
		
		
		if (!string.IsNullOrEmpty(skybox))
		{
			// Instantiate makes a copy of the material, so the Destroy in OnDestroy removes that
			// copy rather than the loaded asset. The field this.skybox differs from the local path
			// string of the same name.
			this.skybox = Instantiate(Resources.Load(skybox)) as Material;

			SwitchSkybox(this.skybox);
		}
		
		
		foreach (Camera camera in cameras)
		{
			AudioListener audioListener = (AudioListener) camera.gameObject.GetComponent(typeof(AudioListener));
			// AudioListener.pause is a static property, so this pauses or resumes all game audio
			// at once when sound is off.
			AudioListener.pause = !soundOn;
		}
			
		
		if (soundOn)
		{
			AudioSource audioSource = (AudioSource) target.gameObject.GetComponent(typeof(AudioSource));
			if (audioSource)
			{
				// Centers the plane's engine audio and sets panLevel to 0, which makes it fully
				// 2D, so it does not shift with camera position.
				audioSource.pan = 0;
				audioSource.panLevel = 0;
			}
		}
	
		
		// Light or heavy wind turns wind on in any environment. Otherwise wind stays on only for
		// the "wind" environment. stormEffect.Setup runs last so it sees every flag set above.
		string windString = PlayerPrefs.GetString("optionwind", "off");
		if (windString.Trim().Equals("light"))
		{
			stormEffect.windy = true;
			stormEffect.heavyWind = false;
		}
		else
		if (windString.Trim().Equals("heavy"))
		{
			stormEffect.windy = true;
			stormEffect.heavyWind = true;
		}
		else
		if (prefOptionEnvironment != "wind")
			stormEffect.windy = false;
		
		stormEffect.Setup();
	}
	

	/// <summary>
	/// Destroys the spawned plane and the material copies this component instantiated.
	/// </summary>
	public void OnDestroy ()
	{
		if (target)
			if (target.gameObject)
				Destroy(target.gameObject);	
		
		
		if (lightningSkybox)
			Destroy(lightningSkybox);	
		
		if (stormySkybox)
			Destroy(stormySkybox);	
		
		
		if (skybox)
			Destroy(skybox);	
	}

	/// <summary>
	/// Records the requested warp state and flags a transition.
	/// </summary>
	public void warp(bool on)
	{
		warpOn = on;
		warpEffectTransition = true;		
	}

	// Update is called once per frame
	public void Update () 
	{
		// After a crash, once the real-time delay has passed, ShowMap is called on every frame
		// until the map camera is active.
		if (crashed && Time.realtimeSinceStartup > crashTimerEndTime)
		{
			if (!mapCamera.activeInHierarchy)
			{
				helps.ShowMap(true);
			}
		}
	
	
		// Samples the plane position every pathLocTimespan seconds, or on the first frame while
		// lastPathLocTime is 0. A sample is stored only if it lies at least about 31.6 units from
		// the previous one. When pathLocsAt has just wrapped to 0 the distance test is skipped, so
		// the first sample after a wrap is always stored. With 4 slots, writes fill 0 to 3,
		// pathLocsAt wraps to 0, pathLocsCycled becomes true and pathLocsCount stays at 4.
		if (target != null)
			if (Time.time - lastPathLocTime > pathLocTimespan || lastPathLocTime == 0)
			{
				lastPathLocTime = Time.time;
				
				if (pathLocsAt == 0 || !V3Equal(pathLocs[pathLocsAt - 1], target.transform.position))
				{
					pathLocs[pathLocsAt++] = target.transform.position;
					
					if (pathLocsAt >= pathLocs.Length)
					{
						pathLocsAt = 0;
						pathLocsCycled = true;
					}
					
					if (pathLocsCount < pathLocs.Length)
						pathLocsCount++;
				}
			}
		
		
		// The return ends Update only because this is its last block. Fog stays at its start
		// density until the plane takes off and while the game is paused.
		if (dynamicFog && Time.timeScale > 0)
		{
			if (!planeMovement.tookOff)
				return;
			
			
			if (!fogStarted)
			{
				startFog = RenderSettings.fogDensity;
				// The first target sits in the lowest quarter of the range. With the defaults
				// 0.00004 and 0.004 that is 0.00004 to about 0.00103, and it is held for 12
				// seconds before random targets take over.
				targetFog = lowFog + Random.Range(0, (highFog - lowFog) * 0.25f);
				fogStartTime = Time.timeSinceLevelLoad;
				fogTargetTime = Time.timeSinceLevelLoad + 12;
				fogStarted = true;
			}
			
			// Moves a fraction 0.13 * deltaTime of the remaining gap each frame, which is about
			// 0.22% at 60 fps. That is an exponential approach with a time constant of about 7.7
			// seconds, so the density may not reach a target before the next one replaces it.
			RenderSettings.fogDensity += (targetFog - RenderSettings.fogDensity) * Time.deltaTime * 0.13f;
			if (Time.timeSinceLevelLoad > fogTargetTime)
			{
				startFog = RenderSettings.fogDensity;
				targetFog = Random.Range(lowFog, highFog);
				fogTargetTime = Time.timeSinceLevelLoad + Random.Range(fogChangeTime * 0.5f, fogChangeTime * 1.5f);
				fogStartTime = Time.timeSinceLevelLoad;
			}
				
		}
	}

	/// <summary>
	/// Shifts the world back toward the origin. The world, the plane, the map camera, the recorded
	/// path and the trail children all move by the same offset, so their relative positions stay
	/// the same. The loop repeats until both |x| and |z| are within sizeLimit. For example, with
	/// sizeLimit 10000 and x = 10500, everything moves by -10000 and x becomes 500. Only the first
	/// pathLocsCount slots are shifted; these are all the filled slots.
	/// </summary>
	public void FixedUpdate() 
	{
		if (target != null)
			while (Mathf.Abs(target.position.x) > sizeLimit || Mathf.Abs(target.position.z) > sizeLimit)
			{
				if (target.position.x > sizeLimit)
				{
					world.transform.position -= new Vector3(sizeLimit, 0, 0);
					target.position -= new Vector3(sizeLimit, 0, 0);
					mapCamera.transform.position -= new Vector3(sizeLimit, 0, 0);
					for (int i = 0; i < pathLocsCount; i++)
						pathLocs[i].x = pathLocs[i].x - sizeLimit;
					
					if (planeMovement.trails != null)
						foreach(Transform child in planeMovement.trails.transform)	
							child.SendMessage("ShiftX", -sizeLimit);
				}
				
				if (target.position.z > sizeLimit)
				{
					world.transform.position -= new Vector3(0, 0, sizeLimit);
					target.position -= new Vector3(0, 0, sizeLimit);
					mapCamera.transform.position -= new Vector3(0, 0, sizeLimit);
					for (int i = 0; i < pathLocsCount; i++)
						pathLocs[i].z = pathLocs[i].z - sizeLimit;
					
					if (planeMovement.trails != null)
						foreach(Transform child in planeMovement.trails.transform)	
							child.SendMessage("ShiftZ", -sizeLimit);
				}
				
				
				if (target.position.x < -sizeLimit)
				{
					world.transform.position += new Vector3(sizeLimit, 0, 0);
					target.position += new Vector3(sizeLimit, 0, 0);
					mapCamera.transform.position += new Vector3(sizeLimit, 0, 0);
					for (int i = 0; i < pathLocsCount; i++)
						pathLocs[i].x = pathLocs[i].x + sizeLimit;

					if (planeMovement.trails != null)
						foreach(Transform child in planeMovement.trails.transform)	
							child.SendMessage("ShiftX", sizeLimit);
				}
				
				if (target.position.z < -sizeLimit)
				{
					world.transform.position += new Vector3(0, 0, sizeLimit);
					target.position += new Vector3(0, 0, sizeLimit);
					mapCamera.transform.position += new Vector3(0, 0, sizeLimit);
					for (int i = 0; i < pathLocsCount; i++)
						pathLocs[i].z = pathLocs[i].z + sizeLimit;
					
					if (planeMovement.trails != null)
						foreach(Transform child in planeMovement.trails.transform)	
							child.SendMessage("ShiftZ", sizeLimit);
				}				
			}
	}
	
	/// <summary>
	/// True when the points are closer than sqrt(1000), about 31.6 units. The comparison on squared
	/// distance avoids a square root.
	/// </summary>
	public bool V3Equal(Vector3 a, Vector3 b)
	{
        return Vector3.SqrMagnitude(a - b) < 1000;
	}
	
	
	public float getFollowDistance()
	{
		return followDistanceFactor;
	}

	public float getFollowHeight()
	{
		return followHeightFactor;
	}
	
	/// <summary>
	/// Expects every entry of cameras to have an AudioListener. planeCameras is indexed in
	/// parallel, so it must be at least as long as cameras, though its entries may be null.
	/// </summary>
	public void ShowCamera()
	{
		cameras[cameraIndex].enabled = true;
		
		((AudioListener) cameras[cameraIndex].GetComponent(typeof(AudioListener))).enabled = true;
		
		if (planeCameras[cameraIndex] != null)
			planeCameras[cameraIndex].gameObject.SetActive(true);
	}

	public void ChangeCamera(bool changingPlane)
	{
		HideCamera();
		// Wraps around: with 3 cameras, index 2 moves to 0.
		cameraIndex = (cameraIndex + 1) % cameras.Length;
		ShowCamera();
	}

	public void HideCamera()
	{
		cameras[cameraIndex].enabled = false;
		
		((AudioListener) cameras[cameraIndex].GetComponent(typeof(AudioListener))).enabled = false;

		if (planeCameras[cameraIndex] != null)
			planeCameras[cameraIndex].gameObject.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Replaces the current plane with a fresh instance of planeName. It binds the instance to this
	/// component and its scene helpers, places it at the chosen airport, and refreshes the HUD and
	/// cameras. Start calls it before reading the environment options.
	/// </summary>
	public void ChangePlane()
	{
		
		string prefOptionEnvironment = PlayerPrefs.GetString("optionenvironment"); 
		
		if (target != null)
		{
			target.gameObject.SetActive(false);
			Destroy(target.gameObject);
		}
		
		// Called after the old plane is destroyed so its assets can be released before the new
		// prefab is loaded.
		Resources.UnloadUnusedAssets();
	
		string renderPlaneName = planeName;
		
		if (low)
			renderPlaneName = renderPlaneName + "_low";
		
		GameObject newTargetGO = Instantiate(Resources.Load(renderPlaneName)) as GameObject;
		newTargetGO.SetActive(true);
		target = newTargetGO.transform;
		
		AudioSource audioSource = (AudioSource) target.gameObject.GetComponent(typeof(AudioSource));
		// Starts the plane's audio silent.
		if (audioSource)
			audioSource.volume = 0;
		
		// Strips "(Clone)" (7 characters) and then "_low" (4 characters), so planeName always
		// holds the base name used to build child names.
		if (planeName.EndsWith("(Clone)"))
			planeName = planeName.Substring(0, planeName.Length - 7);

		if (planeName.EndsWith("_low"))
			planeName = planeName.Substring(0, planeName.Length - 4);

	    string bodyName = planeName + "Body";
		// The prefab must have a child named "<base>Body" with a MeshRenderer. Its bounds set the
		// shadow size and the explosion size below.
		targetRenderer = ((MeshRenderer) newTargetGO.transform.FindChild(bodyName).GetComponent(typeof(MeshRenderer)));

		planeMovement = (PlaneMovement) target.GetComponent(typeof(PlaneMovement));
		
		planeMovement.joystick1 = joystick1;
		planeMovement.joystick2 = joystick2;
		planeMovement.settings = this;
		planeMovement.storm = stormEffect;
		target.rigidbody.interpolation = RigidbodyInterpolation.None;
	
		string targetName = target.name; 
		targetName = targetName.Trim();
		
		// Builds the gear child's name from the instance name. For example, "F16_low(Clone)"
		// becomes "F16_low", then "F16", then "F16Gear". A missing gear child is allowed, and the
		// gear field is then left as it was.
		if (target.name.EndsWith("(Clone)"))
			targetName = targetName.Substring(0, targetName.Length - 7);

		if (targetName.EndsWith("_low"))
			targetName = targetName.Substring(0, targetName.Length - 4);
		
		targetName = targetName + "Gear";

		Transform gear = target.FindChild(targetName);
		
		if (planeMovement.seaplane)
		{
			buoys.SetActive(true);
		}
		else
		{
			buoys.SetActive(false);			
		}
		
		if (gear)
		{
			planeMovement.gear = gear.gameObject;
		}

		
        // Outside the high-quality VTOL case, the plane's own child objects whose names contain
        // "Shadow" are switched off, and the shared androidShadow is attached to the plane
        // instead.
        if (!planeMovement.vtol || Locks.os == OS.Android || Locks.quality == Quality.Lowest || Locks.quality == Quality.Low)
        {
		foreach(Transform child in target)	
			if (child.gameObject.name.Contains("Shadow"))
				child.gameObject.SetActive(false);

		// A shadowSize of -1 means compute it: extents / Lerp(1.5, 3, t), where t = (max(7.5,
		// extents) - 7.5) / 42.5. Extents of 6 give 6 / 1.5 = 4. Extents of 20 give t ≈ 0.294, a
		// divisor ≈ 1.94 and a size ≈ 10.3. Extents of 50 or more hit the clamp and divide by 3.
		if (planeMovement.shadowSize == -1)
		{
			var minSize = 7.5f;
			planeMovement.shadowSize = targetRenderer.bounds.extents.magnitude / Mathf.Lerp(1.5f, 3, (Mathf.Max(minSize, targetRenderer.bounds.extents.magnitude) - minSize) / (50 - minSize));
			
		}
		
		androidShadow.SetActive(true);
		((FS_ShadowSimple) androidShadow.GetComponent(typeof(FS_ShadowSimple))).SetSize(planeMovement.shadowSize);
		
		if (index == 5)
		{
			((FS_ShadowSimple) androidShadow.GetComponent(typeof(FS_ShadowSimple))).shadowHoverHeight = 0.55f;
			((FS_ShadowSimple) androidShadow.GetComponent(typeof(FS_ShadowSimple))).adjustSize = false;
		}
		
		androidShadow.transform.parent = target.transform;
		androidShadow.transform.localPosition = Vector3.zero;
		
	    // Lowers a seaplane's shadow by waterHitDist less 0.1, relative to the plane's origin.
	    if (planeMovement.seaplane)
	    {
	        var yPos = androidShadow.transform.localPosition.y + (-planeMovement.waterHitDist + 0.1f);
	        var shadowPosition = androidShadow.transform.localPosition;
	        shadowPosition.y = yPos;
	        androidShadow.transform.localPosition = shadowPosition;
	    }
		}
		
		// The plane is reset to the origin first, so if no starting point object is found it stays
		// at the origin with no rotation.
		target.transform.position = Vector3.zero;
		target.transform.rotation = Quaternion.identity;
		
		planeFollow.SendMessage("CalculateDistances");
		
		// Game.takeoffAirport is static, and any value of 0 or less becomes airport 1.
		if (Game.takeoffAirport <= 0)
			Game.takeoffAirport = 1;
		
		int airportNumber = Game.takeoffAirport;
		
		string airport2ndParam = string.Empty;
		
		// Airports 1, 3 and 6 have a second start point. Each has a 50% chance: airport 3 gives
		// either "Airport3StartingPoint" or "Airport3StartingPoint2".
		if (airportNumber == 1 || airportNumber == 3 || airportNumber == 6)
		{
			if (Random.value < 0.5f)
				airport2ndParam = "2";
		}
		
		GameObject airportStart = GameObject.Find("Airport" + airportNumber + "StartingPoint" + airport2ndParam);
		if (airportStart)
		{
			target.position = airportStart.transform.position;
			Vector3 startAngles = target.eulerAngles;
			startAngles.z = airportStart.transform.eulerAngles.z;
			startAngles.y = airportStart.transform.eulerAngles.y;
			// Yaw and roll come from the start point, and the pitch comes from the plane's own
			// grounded rotation.
			startAngles.x = planeMovement.groundedRotation;
			target.eulerAngles = startAngles;
		}
		
		// A VTOL plane is moved onto "Airport<n>Helipad" instead, which must exist for the chosen
		// airport.
		if (planeMovement.vtol)
		{
            airportStart = GameObject.Find("Airport" + airportNumber + "Helipad");
		    target.position = airportStart.transform.position;
		    target.rotation = airportStart.transform.rotation;
		}
	
		// Planes with a body extent of 15 or less, or with index 22, get the small explosion pair.
		// All others get the big pair.
		if (targetRenderer.bounds.extents.magnitude <= 15 || index == 22)
		{
			planeMovement.explosion = smallExplosion;
			planeMovement.explosion2 = smallSecondExplosion;
		}
		else
		{
			planeMovement.explosion = bigExplosion;
			planeMovement.explosion2 = bigSecondExplosion;
		}
		
		followDistanceFactor = planeMovement.followDistanceFactor;
		followHeightFactor = planeMovement.followHeightFactor;
	
		followDistanceFactor *= androidDistanceMod;
		followHeightFactor *= androidHeightMod;
		
		target.gameObject.SetActive(true);

		if (Locks.device == Device.AndroidTablet || Locks.device == Device.iPad)
		{
			smallScreen_parentObject.SetActive(false);
			largeScreen_parentObject.SetActive(true);
		}
		else
		{
			smallScreen_parentObject.SetActive(true);
			largeScreen_parentObject.SetActive(false);
		}

		PokeScripts();
		
		// Calling ChangeCamera cameras.Length times brings cameraIndex back to where it started.
		// Each other camera is shown and then hidden on the way, so only the current one ends up
		// enabled.
		for (int i = 0; i < cameras.Length; i++)
			ChangeCamera(true);

		// Also unpauses the game if a new plane was chosen while paused.
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Sends SwitchPlane to each active follower, pause, distance and HUD script so they rebind to
	/// the new target. Inactive objects are skipped. Only the altitude scripts and distance may be
	/// left unassigned.
	/// </summary>
	public void PokeScripts()
	{
		if (planeFollow.gameObject.activeInHierarchy)
			planeFollow.SendMessage("SwitchPlane");
		
		if (helps.gameObject.activeInHierarchy)
			helps.gameObject.SendMessage("SwitchPlane");

		if (wingCamera.gameObject.activeInHierarchy)
			wingCamera.SendMessage("SwitchPlane"); 
		
		if (pause.gameObject.activeInHierarchy)
			pause.SendMessage("SwitchPlane");

		if (distance && distance.gameObject.activeInHierarchy)
			distance.SendMessage("SwitchPlane");
		
		if (largeScreen_directionScript.gameObject.activeInHierarchy)
			largeScreen_directionScript.SendMessage("SwitchPlane");
		
		if (largeScreen_altitudeFastScript && largeScreen_altitudeFastScript.gameObject.activeInHierarchy)
			largeScreen_altitudeFastScript.SendMessage("SwitchPlane");
			
		if (largeScreen_altitudeSlowScript && largeScreen_altitudeSlowScript.gameObject.activeInHierarchy)
			largeScreen_altitudeSlowScript.SendMessage("SwitchPlane");
		
		if (largeScreen_speedScript.gameObject.activeInHierarchy)
			largeScreen_speedScript.SendMessage("SwitchPlane");		
		
		if (largeScreen_missionScript.gameObject.activeInHierarchy)
			largeScreen_missionScript.SendMessage("SwitchPlane");

			
		if (smallScreen_directionScript.gameObject.activeInHierarchy)
			smallScreen_directionScript.SendMessage("SwitchPlane");
		
		if (smallScreen_altitudeFastScript && smallScreen_altitudeFastScript.gameObject.activeInHierarchy)
			smallScreen_altitudeFastScript.SendMessage("SwitchPlane");
			
		if (smallScreen_altitudeSlowScript && smallScreen_altitudeSlowScript.gameObject.activeInHierarchy)
			smallScreen_altitudeSlowScript.SendMessage("SwitchPlane");
		
		if (smallScreen_speedScript.gameObject.activeInHierarchy)
			smallScreen_speedScript.SendMessage("SwitchPlane");		
		
		if (smallScreen_missionScript.gameObject.activeInHierarchy)
			smallScreen_missionScript.SendMessage("SwitchPlane");

	}
	
	
	
	
	
	public void Crash()
	{
		crashed = true;
		// Moves to the next camera and starts the real-time delay that Update checks before
		// opening the map.
		ChangeCamera(false);

		crashTimerEndTime = Time.realtimeSinceStartup + secondsToWaitAfterCrash;
	}
	
	/// <summary>
	/// Remembers the material as currentSkybox, then puts it either on every skybox camera's Skybox
	/// component or in RenderSettings.skybox, depending on useSkyboxCamera from Awake.
	/// </summary>
	public void SwitchSkybox(Material skybox)
	{
		currentSkybox = skybox;
		
		if (useSkyboxCamera)
		{
			foreach (Camera skyboxCamera in skyboxCameras)
				((Skybox) skyboxCamera.GetComponent(typeof(Skybox))).material = skybox;
		}
		else
		{
			RenderSettings.skybox = skybox;
		}
		
	}
}
