// Stand-in for the AdMob plug-in (the ad service): a plain stand-in, not rebuilt. It prints each
// call; a banner asked for by createBanner loads on a later frame (its manager object, made on
// first use, answers then) and raises receivedAdEvent, and reports its height from then until
// hidden; an interstitial is ready once requested and used up when displayed.
using UnityEngine;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { TopCenter }

public static class AdMobAndroid {
	static bool bannerHidden, interstitialReady;

	public static void createBanner (string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) {
		Debug.Log("AdMob: createBanner " + adUnitId + " " + type + " " + placement);
		bannerHidden = false;
		AdMobAndroidManager.LoadBanner();
	}

	public static void hideBanner (bool shouldHide) {
		Debug.Log("AdMob: hideBanner " + shouldHide);
		bannerHidden = shouldHide;
	}

	// Height in pixels of the banner on screen, 0 when none is showing.
	public static float getAdViewHeight () {
		float height = AdMobAndroidManager.bannerLoaded && !bannerHidden ? Mathf.Round(Screen.height * 0.1f) : 0f;
		Debug.Log("AdMob: getAdViewHeight " + height);
		return height;
	}

	public static void requestInterstital (string adUnitId) {
		Debug.Log("AdMob: requestInterstital " + adUnitId);
		interstitialReady = true;
	}

	public static bool isInterstitalReady () {
		Debug.Log("AdMob: isInterstitalReady " + interstitialReady);
		return interstitialReady;
	}

	public static void displayInterstital () {
		Debug.Log("AdMob: displayInterstital" + (interstitialReady ? "" : " (none ready)"));
		interstitialReady = false;
	}
}

public class AdMobAndroidManager : MonoBehaviour {
	public static event System.Action receivedAdEvent;
	internal static bool bannerLoaded;
	static AdMobAndroidManager manager;

	internal static void LoadBanner () {
		bannerLoaded = false;
		if (manager == null) {
			GameObject go = new GameObject("AdMobAndroidManager");
			DontDestroyOnLoad(go);
			manager = go.AddComponent<AdMobAndroidManager>();
		}
		manager.enabled = true;
	}

	// The frame after the request: the banner has loaded.
	public void Update () {
		enabled = false;
		bannerLoaded = true;
		Debug.Log("AdMob: receivedAdEvent");
		if (receivedAdEvent != null) receivedAdEvent();
	}
}
