/*
 * Holds the game's global unlock, purchase and ad state in static fields, which one persistent
 * instance fills and updates. Awake builds sparse plane and environment tables indexed by plane
 * number and takes a copy of the default lock codes. It then overlays any values saved in
 * PlayerPrefs. Store callbacks arrive through SendMessage, match an SKU to the full game, a plane
 * or an environment, save the unlock and pass the event on to notificationListener. The first
 * purchase sets somethingBought, which hides the banner and stops later ad requests. Banner images
 * are fetched on a date schedule by DownloadAdIfUpdated and reloaded from disk by LoadAd.
 */
using UnityEngine;
using System;
using System.Collections;
using I2.Loc;

[Serializable]
public class Locks : MonoBehaviour
{

	#region Fields

	/// <summary>
	/// When true, DownloadAdIfUpdated requests the test index file and the "test" app files instead
	/// of the live ones.
	/// </summary>
	[NonSerialized]
	public static bool adTest;

	[NonSerialized]
	public static string LevelToLoad = "MenuMain";

	[NonSerialized]
	public static String admobBannerId = "YOUR_ADMOB_BANNER_ID";

	[NonSerialized]
	public static String admobInterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";

	/// <summary>
	/// Guards InitLocalization so the saved language is applied once per run, even though Awake can
	/// run again on duplicate instances.
	/// </summary>
	[NonSerialized]
	public static bool LangInited;

	/// <summary>
	/// The os and store values choose the path segment for ad downloads ("ios", "google" or
	/// "amazon"). Store also selects the device-model rules in DeviceFlags.
	/// </summary>
	[NonSerialized]
	public static OS os = OS.Android;

	[NonSerialized]
	public static Store store = Store.GooglePlay;

	[NonSerialized]
	public static Device device = Device.AndroidTablet;

	[NonSerialized]
	public static Quality quality = Quality.AndroidHigh;

	/// <summary>
	/// Compared (trimmed) against incoming SKUs before the plane and environment tables, so a match
	/// here always unlocks the full game.
	/// </summary>
	[NonSerialized]
	public static String FullgameSKU = "com.ixranor.airplaneflyhawaii.game";

	/// <summary>
	/// Language names accepted by currentLanguage. Entry 0 is the fallback, and because it starts
	/// with "English", the fallback never suppresses ads.
	/// </summary>
	[NonSerialized]
	public static String[] languages = new String[] { "English (United States)", "German", "Italian", "French", "Portuguese (Brazil)", "Chinese (Simplified)", "Spanish", "Russian (Russia)", "Korean", "Japanese", };

	/// <summary>
	/// Parallel to the other plane arrays by plane index. Unfilled slots stay null and are skipped
	/// by the SKU search loops.
	/// </summary>
	[NonSerialized]
	public static String[] PlaneSKUs;

	[NonSerialized]
	public static String[] EnvironmentSKUs;

	[NonSerialized]
	public static bool admobBannerCreated;

	[NonSerialized]
	public static bool interstitialInitialized;

	/// <summary>
	/// Size of every per-plane array. Plane indices are slots in this range, not a dense count of
	/// planes.
	/// </summary>
	[NonSerialized]
	public static int numPlanes;

	/// <summary>
	/// Per-plane lock code: 0 is unlocked and 1 is buyable (the initial value). IsInAppPurchase,
	/// IsYouTube and IsFacebook read 2, 3 and 5. Code 4 counts as unlocked in IsLocked and is saved
	/// as 0.
	/// </summary>
	[NonSerialized]
	public static int[] planeLockStatus;

	/// <summary>
	/// Default lock codes, copied before saved prefs are applied, so Reset can put planeLockStatus
	/// back to its default state.
	/// </summary>
	[NonSerialized]
	private static int[] origPlaneLockStatus;

	/// <summary>
	/// Coin price per plane. Slots that are never assigned stay 0, so IsLocked reports them as open
	/// whenever coins is not negative.
	/// </summary>
	[NonSerialized]
	public static int[] planeCoinCost;

	[NonSerialized]
	public static String[] planeNames;

	[NonSerialized]
	public static String[] planeTransKey;

	[NonSerialized]
	public static int[] planeValue;

	[NonSerialized]
	public static bool[] helicopter;

	[NonSerialized]
	public static bool[] seaplane;

	[NonSerialized]
	public static bool[] seaAndLandPlane;

	/// <summary>
	/// Per-environment lock code, with the same 0 and 1 meaning as planeLockStatus. Slot 0 starts
	/// unlocked.
	/// </summary>
	[NonSerialized]
	public static int[] envLockStatus;

	[NonSerialized]
	private static int[] origEnvLockStatus;

	[NonSerialized]
	public static int[] envCoinCost;

	[NonSerialized]
	public static bool fullgameUnlocked;

	[NonSerialized]
	public static int coins;

	/// <summary>
	/// Receives forwarded purchase and restore events. Every send is guarded, so leaving it unset
	/// only drops those notifications.
	/// </summary>
	public GameObject notificationListener;

	[NonSerialized]
	public static bool restoreCalled;

	[NonSerialized]
	public static String skuPurchasing;

	[NonSerialized]
	private static Locks instance;

	public AirplaneStoreKitManager storeKitManager;

	public AirplaneStoreKitEventListener storeKitEventListener;

	[NonSerialized]
	public static int numberOfPlays;

	[NonSerialized]
	public static int rateAlertShown;

	[NonSerialized]
	public static Texture ad;

	[NonSerialized]
	public static GameObject pokeWhenAdLoaded;

	[NonSerialized]
	public static bool somethingBought;

	#endregion


	#region Methods

	#region Public Methods

	/// <summary>
	/// Translates through planeTransKey, so the slot must have a key set in Awake; unfilled slots
	/// hold null.
	/// </summary>
	public static string GetPlaneName (int index) {
		return LocalizationManager.GetTermTranslation(planeTransKey[index]);
	}

	/// <summary>
	/// Keeps a single instance across scene loads. A later copy destroys its own GameObject and
	/// leaves every static untouched. The first instance fills the static tables in a fixed order:
	/// defaults, then the snapshot, then saved prefs.
	/// </summary>
	public virtual void Awake () {
		if (instance) {
			UnityEngine.Object.Destroy(this.transform.gameObject);
		}
		else {
			instance = this;
			UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
			
			InitLocalization();
			
			numPlanes = 100;
			
			planeValue = new int[numPlanes];
			planeLockStatus = new int[numPlanes];
			planeCoinCost = new int[numPlanes];
			planeNames = new String[numPlanes];
			planeTransKey = new String[numPlanes];
			PlaneSKUs = new String[numPlanes];
			
			seaplane = new bool[numPlanes];
			helicopter = new bool[numPlanes];
			
			// Slot 0 is the free starting plane. Its empty SKU never matches a real store SKU, and
			// its lock code is forced to 0 below.
			int i = 0;
			planeNames [i] = "Cessna182S";
			planeTransKey [i] = "Cessna";
			planeValue [i] = 1;
			PlaneSKUs [i] = String.Empty;
			
			i = 22;
			planeNames [i] = "Citation";
			planeTransKey [i] = "Citation";
			planeValue [i] = 2;
			PlaneSKUs [i] = "com.ixranor.seaplane.hanriot";
			
			i = 19;
			planeNames [i] = "B17";
			planeTransKey [i] = "B-17";
			planeValue [i] = 3;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.b17b";
			
			i = 9;
			planeNames [i] = "CRJ700b";
			planeTransKey [i] = "CRJ-700";
			planeValue [i] = 3;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.cj700";
			
			i = 5;
			planeNames [i] = "DC10";
			planeTransKey [i] = "DC-10";
			planeValue [i] = 3;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.dc10";
			
			i = 32;
			planeNames [i] = "Zero";
			planeTransKey [i] = "Zero";
			planeValue [i] = 2;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.zero";
			
			i = 27;
			planeNames [i] = "C17b";
			planeTransKey [i] = "C-17";
			planeValue [i] = 5;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.c17";
			
			i = 10;
			planeNames [i] = "MD530b";
			planeTransKey [i] = "MD-530";
			planeValue [i] = 4;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.md530";
			
			i = 34;
			planeNames [i] = "F18";
			planeTransKey [i] = "F18";
			planeValue [i] = 7;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.f18";
			
			i = 14;
			planeNames [i] = "737b";
			planeTransKey [i] = "737";
			planeValue [i] = 6;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.737";
			
			i = 4;
			planeNames [i] = "Dauphin";
			planeTransKey [i] = "Dauphin";
			planeValue [i] = 10;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.dauphin";
			
			i = 7;
			planeNames [i] = "MD500";
			planeTransKey [i] = "MD-500";
			planeValue [i] = 12;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.md500";
			
			i = 18;
			planeNames [i] = "Blimp";
			planeTransKey [i] = "Blimp";
			planeValue [i] = 15;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.blimp";
			
			i = 21;
			planeNames [i] = "Personal";
			planeTransKey [i] = "PSP-300";
			planeValue [i] = 20;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.psp300";
			
			i = 2;
			planeNames [i] = "F35";
			planeTransKey [i] = "F-35";
			planeValue [i] = 15;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.f35";
			
			i = 23;
			planeNames [i] = "M130";
			planeTransKey [i] = "MartinM130";
			planeValue [i] = 22;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.m130";
			
			i = 36;
			planeNames [i] = "F16";
			planeTransKey [i] = "F16";
			planeValue [i] = 22;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.f16";
			
			i = 16;
			planeNames [i] = "A380";
			planeTransKey [i] = "A380";
			planeValue [i] = 18;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.380";
			
			i = 15;
			planeNames [i] = "747";
			planeTransKey [i] = "747";
			planeValue [i] = 20;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.747";
			
			i = 3;
			planeNames [i] = "CH53E";
			planeTransKey [i] = "CH53E";
			planeValue [i] = 22;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.ch53";
			
			i = 38;
			planeNames [i] = "Stingray";
			planeTransKey [i] = "Stingray";
			planeValue [i] = 24;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.stingray";
			
			i = 50;
			planeNames [i] = "TwinOtter";
			planeTransKey [i] = "TwinOtter";
			planeValue [i] = 1;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.twinotter";
			
			i = 51;
			planeNames [i] = "SuperScooper";
			planeTransKey [i] = "SuperScooper";
			planeValue [i] = 2;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.superscooper";
			
			i = 52;
			planeNames [i] = "ZeroEX";
			planeTransKey [i] = "ZeroEx";
			planeValue [i] = 3;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.zeroex";
			
			i = 53;
			planeNames [i] = "Supermarine";
			planeTransKey [i] = "Supermarine";
			planeValue [i] = 3;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.supermarinee";
			
			i = 54;
			planeNames [i] = "Spitfire";
			planeTransKey [i] = "Spitfire";
			planeValue [i] = 3;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.spitfire";
			
			i = 72;
			planeNames [i] = "PA-18150H";
			planeTransKey [i] = "PA18150";
			planeValue [i] = 2;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.pa18150h";
			
			i = 70;
			planeNames [i] = "P38";
			planeTransKey [i] = "P-38";
			planeValue [i] = 5;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.p38";
			
			i = 57;
			planeNames [i] = "S44";
			planeTransKey [i] = "S44";
			planeValue [i] = 4;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.s44";
			
			i = 73;
			planeNames [i] = "PBYCatalina";
			planeTransKey [i] = "Catalina";
			planeValue [i] = 7;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.pbycatalina";
			
			i = 59;
			planeNames [i] = "747Float";
			planeTransKey [i] = "747Float";
			planeValue [i] = 6;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.747floatn";
			
			i = 60;
			planeNames [i] = "757";
			planeTransKey [i] = "757";
			planeValue [i] = 10;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.757";
			
			i = 61;
			planeNames [i] = "777";
			planeTransKey [i] = "777";
			planeValue [i] = 12;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.777";
			
			i = 62;
			planeNames [i] = "A319";
			planeTransKey [i] = "A319";
			planeValue [i] = 15;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.a319";
			
			i = 63;
			planeNames [i] = "B314";
			planeTransKey [i] = "B314";
			planeValue [i] = 20;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.b314";
			
			i = 64;
			planeNames [i] = "DHC-3Otter";
			planeTransKey [i] = "DHC3Otter";
			planeValue [i] = 15;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.dhc3otter";
			
			i = 65;
			planeNames [i] = "F4-U";
			planeTransKey [i] = "F4U";
			planeValue [i] = 22;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.f4u";
			
			i = 66;
			planeNames [i] = "HanriotDh";
			planeTransKey [i] = "HanriotDH";
			planeValue [i] = 22;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.hanriothdh";
			
			i = 67;
			planeNames [i] = "ME163";
			planeTransKey [i] = "Me163";
			planeValue [i] = 18;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.me163";
			
			i = 68;
			planeNames [i] = "ME262";
			planeTransKey [i] = "Me262";
			planeValue [i] = 20;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.me262";
			
			i = 69;
			planeNames [i] = "Mig29";
			planeTransKey [i] = "Mig29";
			planeValue [i] = 22;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.mig29";
			
			i = 71;
			planeNames [i] = "P51";
			planeTransKey [i] = "P-51";
			planeValue [i] = 24;
			PlaneSKUs [i] = "com.ixranor.airplaneflyhawaii.p51";
			
			// Six environment slots, of which only 1 to 3 have a price and an SKU. Slot 0 is free,
			// and slots 4 and 5 cost 0.
			envCoinCost = new int[6];
			envCoinCost [1] = 50000;
			envCoinCost [2] = 100000;
			envCoinCost [3] = 150000;
			
			planeCoinCost = new int[numPlanes];
			planeCoinCost [2] = 150000;
			planeCoinCost [3] = 200000;
			planeCoinCost [4] = 130000;
			planeCoinCost [5] = 30000;
			planeCoinCost [7] = 100000;
			planeCoinCost [9] = 8000;
			planeCoinCost [10] = 90000;
			planeCoinCost [14] = 120000;
			planeCoinCost [15] = 500000;
			planeCoinCost [16] = 400000;
			planeCoinCost [18] = 80000;
			planeCoinCost [19] = 4000;
			planeCoinCost [21] = 140000;
			planeCoinCost [23] = 170000;
			planeCoinCost [27] = 80000;
			planeCoinCost [32] = 50000;
			planeCoinCost [34] = 130000;
			planeCoinCost [36] = 15000;
			planeCoinCost [38] = 300000;
			planeCoinCost [50] = 0;
			planeCoinCost [51] = 60000;
			planeCoinCost [52] = 85000;
			planeCoinCost [53] = 110000;
			planeCoinCost [54] = 135000;
			planeCoinCost [55] = 0;
			planeCoinCost [56] = 0;
			planeCoinCost [57] = 0;
			planeCoinCost [58] = 0;
			planeCoinCost [59] = 360000;
			planeCoinCost [60] = 360000;
			planeCoinCost [61] = 380000;
			planeCoinCost [62] = 220000;
			planeCoinCost [63] = 140000;
			planeCoinCost [64] = 0;
			planeCoinCost [65] = 190000;
			planeCoinCost [66] = 155000;
			planeCoinCost [67] = 280000;
			planeCoinCost [68] = 345000;
			planeCoinCost [69] = 275000;
			planeCoinCost [70] = 220000;
			planeCoinCost [71] = 450000;
			planeCoinCost [72] = 110000;
			planeCoinCost [73] = 305000;
			
			// These components must be on the same GameObject, because Start and the purchase
			// methods reach them through SendMessage.
			storeKitManager = GetComponent<AirplaneStoreKitManager>();
			storeKitEventListener = GetComponent<AirplaneStoreKitEventListener>();
			
			EnvironmentSKUs = new String[6];
			EnvironmentSKUs [1] = "com.ixranor.airplaneflyhawaii.dusk";
			EnvironmentSKUs [2] = "com.ixranor.airplaneflyhawaii.fog";
			EnvironmentSKUs [3] = "com.ixranor.airplaneflyhawaii.storm";
			
			envLockStatus = new int[6];
			
			// Every slot starts locked as buyable (1) before slot 0 of each table is opened. The
			// originals are copied only after that, so Reset sees these defaults.
			i = 0;
			while (i < envLockStatus.Length) {
				envLockStatus [i] = 1;
				++i;
			}
			
			i = 0;
			while (i < planeLockStatus.Length) {
				planeLockStatus [i] = 1;
				++i;
			}
			
			envLockStatus [0] = 0;
			planeLockStatus [0] = 0;
			
			origPlaneLockStatus = new int[planeLockStatus.Length];
			i = 0;
			while (i < planeLockStatus.Length) {
				origPlaneLockStatus [i] = planeLockStatus [i];
				++i;
			}
			
			origEnvLockStatus = new int[envLockStatus.Length];
			i = 0;
			while (i < envLockStatus.Length) {
				origEnvLockStatus [i] = envLockStatus [i];
				++i;
			}
			
			// A saved value replaces the default only when its key exists. A saved 0 on any slot
			// other than 0 counts as a purchase, which later suppresses ads.
			i = 0;
			while (i < planeLockStatus.Length) {
				if (PlayerPrefs.HasKey("planelock_" + i)) {
					planeLockStatus [i] = PlayerPrefs.GetInt("planelock_" + i);
					if (i > 0 && planeLockStatus [i] == 0) {
						Locks.somethingBought = true;
					}
				}
				++i;
			}
			
			i = 0;
			while (i < envLockStatus.Length) {
				if (PlayerPrefs.HasKey("environmentlock_" + i)) {
					envLockStatus [i] = PlayerPrefs.GetInt("environmentlock_" + i);
					if (i > 0 && envLockStatus [i] == 0) {
						Locks.somethingBought = true;
					}
				}
				++i;
			}
			
			// Coins, play count and the rating-prompt flag come straight from prefs and default to
			// 0. A saved full-game unlock is announced to sibling components again on each launch.
			fullgameUnlocked = PlayerPrefs.GetInt("fullgameunlocked", 0) == 1;
			coins = PlayerPrefs.GetInt("coins");
			numberOfPlays = PlayerPrefs.GetInt("plays", 0);
			rateAlertShown = PlayerPrefs.GetInt("rate_shown", 0);
			if (fullgameUnlocked) {
				SendMessage("FullGamePurchased", true);
				Locks.somethingBought = true;
			}
			
		}
	}

	/// <summary>
	/// Gives the store manager and listener components a reference to this object. It then requests
	/// an interstitial (skipped if something is bought) and starts loading the cached banner image.
	/// </summary>
	public virtual void Start() {
		SendMessage("EventListenerSetLocks", this.gameObject);
		SendMessage("ManagerSetLocks", this.gameObject);
		Locks.LoadInterstitialAd();

		try {
			RunLoadAd();
		}
		catch (Exception) {
		}
	}

	public virtual void RunLoadAd() {
		StartCoroutine(LoadAd());
	}

	/// <summary>
	/// Requests an interstitial at most once per run, and only while nothing has been bought.
	/// </summary>
	public static void LoadInterstitialAd() {
		if (!Locks.somethingBought && !interstitialInitialized) {
			interstitialInitialized = true;
			AdMobAndroid.requestInterstital (Locks.admobInterstitialId);
		}
	}
	
	/// <summary>
	/// Returns whether ads are active. On the first call it creates a smart banner at the top
	/// centre. Later calls un-hide the existing banner, and every active call also triggers the
	/// one-time interstitial request.
	/// </summary>
	public static bool LoadBannerAd() {
		if (!Locks.somethingBought) {
			if (!Locks.admobBannerCreated) {
				AdMobAndroid.createBanner (Locks.admobBannerId, AdMobAndroidAd.smartBanner, AdMobAdPlacement.TopCenter);
				Locks.admobBannerCreated = true;
			}
			else {
				AdMobAndroid.hideBanner(false);
			}
			LoadInterstitialAd();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Applies the language saved under "optionlanguage", keeping the current language when nothing
	/// is saved.
	/// </summary>
	public static void InitLocalization() {
		if (!Locks.LangInited) {
			Locks.LangInited = true;
			LocalizationManager.CurrentLanguage = PlayerPrefs.GetString(@"optionlanguage", LocalizationManager.CurrentLanguage);
		}
	}

	/// <summary>
	/// Picks a default graphics quality and sets device from the screen size; a saved
	/// "optionquality" setting always wins over that default. The diagonal is sqrt((width/xdpi)² +
	/// (height/ydpi)²). For example, 1080×1920 at 420 dpi gives about 5.2 inches, so device becomes
	/// AndroidPhone. If the Java calls throw, the diagonal stays 10 and device becomes
	/// AndroidTablet.
	/// </summary>
	public static Quality DeviceFlags() {
		float diagonalInches = 10;
		
		try {
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");   
			AndroidJavaClass metrics = new AndroidJavaClass("android.util.DisplayMetrics");
			AndroidJavaObject metricsObject = new AndroidJavaObject ("android.util.DisplayMetrics");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject wm = activity.Call<AndroidJavaObject>("getWindowManager");
			AndroidJavaObject display = wm.Call<AndroidJavaObject>("getDefaultDisplay");
			display.Call ("getMetrics", metricsObject);
			float density = metricsObject.Get<float>("density");
			int densityDpi = metricsObject.Get<int>("densityDpi");
			int heightPixels = metricsObject.Get<int>("heightPixels");
			int widthPixels = metricsObject.Get<int>("widthPixels");
			float scaledDensity = metricsObject.Get<float>("scaledDensity");
			float xdpi = metricsObject.Get<float>("xdpi");
			float ydpi = metricsObject.Get<float>("ydpi");
			float width = widthPixels/xdpi;
			float height = heightPixels/ydpi;
			diagonalInches = width*width + height*height;
			diagonalInches = Mathf.Sqrt (diagonalInches);
		}
		catch (Exception e) {
			Debug.Log(e);
		}
		
		var systemVer = SystemInfo.operatingSystem;

		// Each later check can lower or raise this starting value. The GPU-name check runs last,
		// so it overrides the store and OS checks.
		quality = Quality.AndroidHigh;
		
		if (!String.IsNullOrEmpty(systemVer)) {
			if (systemVer.Contains("OS 4.0")) {
				quality = Quality.Medium;
			}
		}
		
		if (store == Store.Amazon) {
			quality = Quality.Medium;
			if (SystemInfo.deviceModel != null) {
				if (SystemInfo.deviceModel.Contains("KFSAWA") || SystemInfo.deviceModel.Contains("KFSAWI") || SystemInfo.deviceModel.Contains("KFAPWA") || SystemInfo.deviceModel.Contains("KFAPWI") || SystemInfo.deviceModel.Contains("KFTHWA") || SystemInfo.deviceModel.Contains("KFTHWI")) {
					quality = Quality.AndroidHigh;
				}
			}
		}

		if (!String.IsNullOrEmpty(SystemInfo.graphicsDeviceName)) {
			if (SystemInfo.graphicsDeviceName.Contains("GC1000")) {
				quality = Quality.Medium;
			}
		}
		if (!(diagonalInches >= 6.2f))
			device = Device.AndroidPhone;
		else
			device = Device.AndroidTablet;
		
		// Turns the chosen enum into its saved-string form, so the PlayerPrefs lookup below falls
		// back to the computed quality.
		String graphicsQuality = null;
		if (quality == Quality.Lowest) {
			graphicsQuality = "Lowest";
		}
		else if (quality == Quality.Low) {
			graphicsQuality = "Low";
		}
		else if (quality == Quality.Medium) {
			graphicsQuality = "Medium";
		}
		else if (quality == Quality.iOSHigh) {
			graphicsQuality = "iOSHigh";
		}
		else {
			graphicsQuality = "AndroidHigh";
		}
		
		// Any saved string outside the four known names, after trimming, becomes AndroidHigh.
		graphicsQuality = PlayerPrefs.GetString("optionquality", graphicsQuality).Trim();
		if (graphicsQuality.Equals("Lowest")) {
			quality = Quality.Lowest;
		}
		else if (graphicsQuality.Equals("Low")) {
			quality = Quality.Low;
		}
		else if (graphicsQuality.Equals("Medium")) {
			quality = Quality.Medium;
		}
		else if (graphicsQuality.Equals("iOSHigh")) {
			quality = Quality.iOSHigh;
		}
		else {
			graphicsQuality = "AndroidHigh";
			quality = Quality.AndroidHigh;
		}
		
		return quality;
	}
	
	/// <summary>
	/// Writes every lock code back to prefs, saving code 4 as 0 so it comes back unlocked. It does
	/// not call PlayerPrefs.Save itself, unlike the unlock methods.
	/// </summary>
	public virtual void SaveToPrefs() {
		var i = 0;
		while (i < planeLockStatus.Length) {
			var storeStatus = planeLockStatus [i];
			
			if (storeStatus != 0) {
				if (storeStatus == 4) {
					storeStatus = 0;
				}
			}
			
			PlayerPrefs.SetInt("planelock_" + i, storeStatus);
			++i;
		}
		
		i = 0;
		while (i < envLockStatus.Length) {
			PlayerPrefs.SetInt("environmentlock_" + i, envLockStatus [i]);
			++i;
		}
	}
	
	/// <summary>
	/// Records the SKU and clears restoreCalled before handing the purchase to the store components
	/// through SendMessage on the instance.
	/// </summary>
	public static void ProcessPurchase (String sku) {
		skuPurchasing = sku;
		restoreCalled = false;
		
		instance.SendMessage("Purchase", sku);
	}
	
	/// <summary>
	/// Empties skuPurchasing and sets restoreCalled so the restore outcome callbacks forward their
	/// event.
	/// </summary>
	public static void ProcessRestorePurchases () {
		skuPurchasing = String.Empty;
		restoreCalled = true;
		
		instance.SendMessage("RestorePurchases");
	}
	
	/// <summary>
	/// Matching order is full game, then plane SKUs (first match returns), then environment SKUs
	/// (first match stops). Both sides are trimmed, and an SKU that matches nothing changes nothing
	/// and notifies no one.
	/// </summary>
	public virtual void PurchaseSuccessful (String sku) {
		Debug.Log("PurchaseSuccessful called for: " + sku);
		
		if (sku != null) {
			
			if (FullgameSKU != null && sku.Trim().Equals(FullgameSKU.Trim())) {
				Debug.Log("Found sku full game unlock");
				unlockFullgame();
				if (notificationListener) notificationListener.SendMessage("PurchaseSuccessful", sku);
			}
			else {
				var i = 0;
				while (i < PlaneSKUs.Length) {
					if (PlaneSKUs[i] != null) {
						if (sku.Trim().Equals(PlaneSKUs[i].Trim())) {
							Debug.Log("Found sku plane index: " + i);
							unlockPlane(i);
							if (notificationListener) notificationListener.SendMessage("PurchaseSuccessful", sku);
							return;
						}
					}
					++i;
				}
				
				i = 0;
				while (i < EnvironmentSKUs.Length) {
					if (EnvironmentSKUs[i] != null) {
						if (sku.Trim().Equals(EnvironmentSKUs[i].Trim())) {
							Debug.Log("Found sku environment index: " + i);
							unlockEnv(i);
							if (notificationListener) notificationListener.SendMessage("PurchaseSuccessful", sku);
							break;
						}
					}
					++i;
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Same matching as PurchaseSuccessful but sends no notification, so restores unlock content
	/// silently.
	/// </summary>
	public virtual void PurchaseRestored (String sku) {
		Debug.Log("PurchaseRestored called for: " + sku);
		
		if (sku != null) {
			if (FullgameSKU != null && sku.Trim().Equals(FullgameSKU.Trim())) {
				Debug.Log("Found sku full game unlock");
				unlockFullgame();
			}
			else {
				var i = 0;
				while (i < PlaneSKUs.Length) {
					if (PlaneSKUs [i] != null) {
						if (sku.Trim().Equals(PlaneSKUs[i].Trim())) {
							Debug.Log("Found sku plane index: " + i);
							unlockPlane(i);
							return;
						}
					}
					++i;
				}
				
				i = 0;
				while (i < EnvironmentSKUs.Length) {
					if (EnvironmentSKUs [i] != null) {
						if (sku.Trim().Equals(EnvironmentSKUs[i].Trim())) {
							Debug.Log("Found sku environment index: " + i);
							unlockEnv(i);
							break;
						}
					}
					++i;
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// Same matching as PurchaseSuccessful, but forwards "PurchasedAlready" to the listener
	/// instead.
	/// </summary>
	public virtual void PurchasedAlready (String sku) {
		Debug.Log("PurchasedAlready called for: " + sku);
		
		if (sku != null) {
			
			if (FullgameSKU != null && sku.Trim().Equals(FullgameSKU.Trim())) {
				Debug.Log("Found sku full game unlock");
				unlockFullgame();
				if (notificationListener) notificationListener.SendMessage("PurchasedAlready", sku);
			}
			else {
				var i = 0;
				while (i < PlaneSKUs.Length) {
					if (PlaneSKUs[i] != null) {
						if (sku.Trim().Equals(PlaneSKUs[i].Trim())) {
							Debug.Log("Found sku plane index: " + i);
							unlockPlane(i);
							if (notificationListener) notificationListener.SendMessage("PurchasedAlready", sku);
							return;
						}
					}
					++i;
				}
				
				i = 0;
				while (i < EnvironmentSKUs.Length) {
					if (EnvironmentSKUs[i] != null) {
						if (sku.Trim().Equals(EnvironmentSKUs[i].Trim())) {
							Debug.Log("Found sku environment index: " + i);
							unlockEnv(i);
							if (notificationListener) notificationListener.SendMessage("PurchasedAlready", sku);
							break;
						}
					}
					++i;
				}
				
			}
			
		}
	}
	
	/// <summary>
	/// An "already owned" error is treated as a purchase of skuPurchasing and unlocks it. A "User
	/// cancelled" error is passed on as a cancellation. Every other error, including a null or
	/// empty one, is forwarded as a failure.
	/// </summary>
	public virtual void PurchaseFailed (String error) {
		
		Debug.Log("PurchaseFailed called with error: " + error);
		
		if (!String.IsNullOrEmpty(error) && skuPurchasing != null) {
			if (error.Contains("7:Item Already Owned") || error.Contains("Already Entitled")) {
				PurchasedAlready(skuPurchasing);
				return;
			}
		}
		
		if (!String.IsNullOrEmpty(error) && error.Contains("User cancelled")) {
			PurchaseCancelled(error);
			return;
		}
		
		if (notificationListener) notificationListener.SendMessage("PurchaseFailed", error);
	}
	
	public virtual void PurchaseCancelled (String error) {
		Debug.Log("PurchaseCancelled called with error: " + error);
		
		if (notificationListener) notificationListener.SendMessage("PurchaseCancelled", error);
	}
	
	public virtual void InAppPurchasesUnsupported() {
		Debug.Log("InAppPurchasesUnsupported");
		
		if (notificationListener) notificationListener.SendMessage("InAppPurchasesUnsupported");
	}
	
	/// <summary>
	/// The flag is cleared either way, so only one outcome is forwarded per restore request.
	/// </summary>
	public virtual void RestoreFinished() {
		if (restoreCalled && notificationListener) notificationListener.SendMessage("RestoreFinished");
		restoreCalled = false;
	}
	
	public virtual void RestoreFailed() {
		if (restoreCalled && notificationListener) notificationListener.SendMessage("RestoreFailed");
		restoreCalled = false;
	}

	/// <summary>
	/// Deletes every PlayerPrefs key, ad and settings keys included. It restores lock codes from
	/// the defaults copied in Awake and turns the full-game state back off, so ads can be requested
	/// again.
	/// </summary>
	public static void Reset() {
		PlayerPrefs.DeleteAll();
		
		int i = 0;
		while (i < planeLockStatus.Length) {
			planeLockStatus[i] = origPlaneLockStatus[i];
			++i;
		}
		
		i = 0;
		while (i < envLockStatus.Length) {
			envLockStatus[i] = origEnvLockStatus[i];
			++i;
		}
		
		fullgameUnlocked = false;
		instance.SendMessage("FullGamePurchased", false);
		Locks.somethingBought = false;
	}
	
	public static void UnlockAll () {
		instance.unlockFullgame();
	}
	
	/// <summary>
	/// The banner is hidden only on the first purchase of a run and only if one was created. Each
	/// unlock writes prefs and saves at once.
	/// </summary>
	public virtual void unlockPlane(int planeIndex) {
		if (!Locks.somethingBought && admobBannerCreated) {
			AdMobAndroid.hideBanner(true);
		}
		Locks.somethingBought = true;
		
		planeLockStatus[planeIndex] = 0;
		PlayerPrefs.SetInt("planelock_" + planeIndex, 0);
		PlayerPrefs.Save();	
	}
	
	public virtual void unlockEnv(int envIndex) {
		if (!Locks.somethingBought && admobBannerCreated) {
			AdMobAndroid.hideBanner(true);
		}
		Locks.somethingBought = true;
		
		envLockStatus[envIndex] = 0;
		PlayerPrefs.SetInt("environmentlock_" + envIndex, 0);
		PlayerPrefs.Save();	
	}
	
	public virtual void unlockFullgame() {
		if (!Locks.somethingBought && admobBannerCreated) {
			AdMobAndroid.hideBanner(true);
		}
		Locks.somethingBought = true;
		
		fullgameUnlocked = true;
		PlayerPrefs.SetInt("fullgameunlocked", 1);
		PlayerPrefs.Save();
		
		SendMessage("FullGamePurchased", true);
	}
	
	/// <summary>
	/// An index of -1 (from LookupPlaneIndex) counts as unlocked, and so do owning the full game or
	/// having enough coins. For example, with 200000 coins slot 3 (cost 200000) is open. Slot 15
	/// (cost 500000) with code 1 is locked, but with code 4 it is open.
	/// </summary>
	public static bool IsLocked(int planeIndex) {
		if (planeIndex == -1) {
			return false;
		}
		
		if (fullgameUnlocked) {
			return false;
		}
		else if (planeCoinCost[planeIndex] <= coins) {
			return false;
		}
		else if (planeLockStatus[planeIndex] > 0) {
			return planeLockStatus[planeIndex] != 4;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Locked only when the full game isn't owned, coins are below the price and the code is
	/// non-zero. With 0 coins, slot 1 (cost 50000, code 1) is locked.
	/// </summary>
	public static bool IsEnvLocked(int envIndex) {
		if (!fullgameUnlocked && envCoinCost[envIndex] > coins && envLockStatus[envIndex] > 0) {
			return true;
		}
		else {
			return false;
		}
	}
	
	public virtual bool IsFacebook(int planeIndex) {
		return planeLockStatus[planeIndex] == 5;
	}
	
	public virtual bool IsRate(int planeIndex) {
		return false;
	}
	
	public virtual bool IsYouTube(int planeIndex) {
		return planeLockStatus[planeIndex] == 3;
	}
	
	public virtual bool IsInAppPurchase(int planeIndex) {
		return planeLockStatus[planeIndex] == 2;
	}
	
	public virtual bool IsBuyable(int planeIndex) {
		return planeLockStatus[planeIndex] == 1;
	}

	/// <summary>
	/// Runs only on or after the date saved in "ad_check_next". The index file answers "adN",
	/// "none" or "kill". A new N then triggers downloads of the tap URL text and the image for this
	/// platform. A success waits 3 days before the next check, and a failed text or image download
	/// retries after 1 day.
	/// </summary>
	public virtual IEnumerator DownloadAdIfUpdated () {
		if (ShouldntShowAd()) yield break;
		
		var checkDate = PlayerPrefs.GetInt("ad_check_next", 0);
		// Dates are compared as yyyyMMdd integers, so a later day is always a larger number, even
		// across month and year ends.
		var date = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
		
		if (date >= checkDate) {
			WWW www = null;
			var adNumber = -1;
			var urlPrefix = "http://ads.example/ads/";
			
			if (adTest) {
				www = new WWW(urlPrefix + "adtest.txt");
			}
			else {
				www = new WWW(urlPrefix + "ad.txt");
			}
			
			yield return www;
			string content;
			if (www.isDone && www.error == null && www.bytes != null) {
				content = www.text;
				if (content != null) {
					content = content.Trim();
					
					// For example, "ad12" gives adNumber 12. Text that matches none of the three
					// forms leaves adNumber at -1.
					if (content.Length > 2 && content.StartsWith("ad")) {
						adNumber = int.Parse(content.Substring(2));
					}
					
					if (content.Length >= 4 && content.StartsWith("none")) {
						ad = null;
						PlayerPrefs.SetInt("ad_none", 1);
						PlayerPrefs.SetInt("ad_check_next", daysFromNow(3));
						PlayerPrefs.Save();
						yield break;
					}
					
					// A "kill" answer is stored permanently. ShouldntShowAd then blocks both
					// coroutines until prefs are deleted.
					if (content.Length >= 4 && content.StartsWith("kill")) {
						ad = null;
						PlayerPrefs.SetInt("ad_kill", 1);
						PlayerPrefs.Save();
						yield break;
					}
				}
			}
			
			// When the index request fails, no next-check date is written, so the next call tries
			// again at once.
			if (adNumber == -1) yield break;
			if (PlayerPrefs.GetInt("ad_number", -1) == adNumber) {
				PlayerPrefs.SetInt("ad_check_next", daysFromNow(3));
				PlayerPrefs.Save();
				yield break;
			}
			
			var tapUrl = string.Empty;

			// The local os holds the path segment; the static field is read as Locks.os.
			var os = "ios";
			if (Locks.os == OS.Android) {
				if (Locks.store == Store.GooglePlay) {
					os = "google";
				}
				else {
					os = "amazon";
				}
			}

			var app = "airplaneflyhawaii";
			if (adTest) app = "test";
			
			www = new WWW(urlPrefix + os + "_" + app + ".txt");
			yield return www;
			if (www.isDone && www.error == null && www.bytes != null) {
				content = www.text;
				if (content != null) tapUrl = content.Trim();
			}
			else {
				PlayerPrefs.SetInt("ad_check_next", daysFromNow(1));
				PlayerPrefs.Save();
				yield break;
			}
			
			var worked = false;
			www = new WWW(urlPrefix + os + "_" + app + ".png");
			yield return www;
			if (www.isDone && www.error == null && www.bytes != null) {
				print("::downloaded png");
				// The image is cached as ad.png under persistentDataPath, which is the file LoadAd
				// reads on later launches.
				System.IO.File.WriteAllBytes(Application.persistentDataPath + "/ad.png", www.bytes);
				ad = www.texture;
				if (ad != null) {
					PlayerPrefs.SetInt("ad_number", adNumber);
					if (tapUrl == null) tapUrl = string.Empty;
					PlayerPrefs.SetString("ad_tap_url", tapUrl.Trim());
					
					PlayerPrefs.SetInt("ad_check_next", daysFromNow(3));
					PlayerPrefs.SetInt("ad_none", 0);
					PlayerPrefs.Save();
					worked = true;

					if (pokeWhenAdLoaded != null) {
						pokeWhenAdLoaded.SendMessage("AdLoaded");
					}
				}
			}
			if (!worked) {
				PlayerPrefs.SetInt("ad_check_next", daysFromNow(1));
				PlayerPrefs.Save();
				yield break;
			}
		}
	}

	/// <summary>
	/// Reloads the cached image only when an ad number has been recorded and the last answer was
	/// not "none". It makes no network request.
	/// </summary>
	public virtual  IEnumerator LoadAd () {
		if (ShouldntShowAd()) 
			yield break;
		
		if (PlayerPrefs.GetInt("ad_none", 0) != 1 && PlayerPrefs.GetInt("ad_number", -1) != -1) {
			var date = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
			
			var www = new WWW("file://" + Application.persistentDataPath + "/ad.png");
			yield return www;
			if (www.isDone && www.error == null) {
				ad = www.texture;
				if (pokeWhenAdLoaded != null) {
					pokeWhenAdLoaded.SendMessage("AdLoaded");
				}
			}
		}		
	}

	/// <summary>
	/// Ads are suppressed after a "kill" answer, or when the current language does not start with
	/// "English".
	/// </summary>
	public static bool ShouldntShowAd () {
		bool shouldKill = false;
		if (PlayerPrefs.GetInt("ad_kill", 0) == 1)	shouldKill = true;
		if (!shouldKill) {
			var lang = Locks.currentLanguage();
			if (lang != null && lang.Trim().Length != 0 && !lang.StartsWith("English")) shouldKill = true;
		}
		return shouldKill;
	}

	/// <summary>
	/// For example, days = 3 gives the yyyyMMdd integer three days ahead, in the same form
	/// DownloadAdIfUpdated compares against.
	/// </summary>
	public static int daysFromNow (int days) {
		var date = DateTime.Now;
		date = date.AddDays(days);
		return int.Parse(date.ToString("yyyyMMdd"));
	}
	
	/// <summary>
	/// Converts the banner's pixel height into the local units of relativeTo. The screen's
	/// bottom-left corner is mapped into local space, and twice its absolute y is taken as the full
	/// screen height there. For example, a 100 px banner on a 1000 px screen with a local height of
	/// 10 gives 1.0.
	/// </summary>
	public static float AdHeight (Camera cam, Transform relativeTo) {
		float adHeight = AdMobAndroid.getAdViewHeight();
		
		var zeroPos = relativeTo.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(0,0,0)));
		var adGroupScreenSize = new Vector2(Mathf.Abs(zeroPos.x)*2, Mathf.Abs(zeroPos.y)*2);
		
		var relative = adHeight / Screen.height;
		return adGroupScreenSize.y * relative;
	}

	/// <summary>
	/// Reads the saved language, falling back to the localization manager's current one. A name not
	/// in languages becomes languages[0].
	/// </summary>
	public static String currentLanguage() {
		var lang = PlayerPrefs.GetString("optionlanguage", LocalizationManager.CurrentLanguage);
		
		var found = false;
		for (int i = 0; i < languages.Length; ++i) {
			if (lang.Equals(languages[i])) {
				found = true;
				break;
			}
		}
		
		if (!found) {
			lang = languages[0];
		}
		return lang;
	}

	/// <summary>
	/// Linear search by exact name. It returns -1 when no slot matches, which IsLocked treats as
	/// unlocked.
	/// </summary>
	public static int LookupPlaneIndex(String planeName) {
		var i = 0;
		while (i < planeNames.Length) {
			if (planeNames [i] != null && planeNames [i].Equals(planeName)) {
				return i;
			}
			++i;
		}
		
		return -1;
	}
	
	public virtual void Main () {
	}
	
	#endregion

	#endregion

}
