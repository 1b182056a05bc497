/*
 * Resets Time.timeScale to 1 and may show an interstitial ad before loading Locks.LevelToLoad. Ads
 * are counted only for players with no purchase and an initialized interstitial.
 */
using UnityEngine;

public class InterstitialAd : MonoBehaviour {
	
	// Use this for initialization
	public void Start () {
		
		Time.timeScale = 1;
		
		if(!Locks.somethingBought) {
			if(Locks.interstitialInitialized) {
				int interstitialCount = PlayerPrefs.GetInt("plays_ad", 0);
				interstitialCount++;
				
				// For example, a stored 1 becomes 2; if an ad is ready the count resets to 0 and
				// the ad shows, and otherwise 2 is saved and the next visit tries again.
				if(AdMobAndroid.isInterstitalReady() && interstitialCount >= 2) {
					PlayerPrefs.SetInt("plays_ad", 0);
					PlayerPrefs.Save();
					// Cleared so no further counting or ads happen until the flag is set true
					// again.
					Locks.interstitialInitialized = false;
					AdMobAndroid.displayInterstital();
				}
				else {
					PlayerPrefs.SetInt("plays_ad", interstitialCount);
					PlayerPrefs.Save();
				}
			}
		}

		Application.LoadLevel(Locks.LevelToLoad);
	}
}
