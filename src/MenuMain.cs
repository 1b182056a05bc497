/*
 * Runs the main menu. Start resets time scale, registers this object for ad-loaded pokes, starts
 * the ad download, enables the buttons, shifts the restore button and shows either the ad or the
 * company graphic. Other handlers cycle the language, drive the restore-purchases flow through a
 * please-wait panel and its result alerts, load scenes, open store links, and edit the debug point
 * total. That total is stored under "coins" in PlayerPrefs and mirrored into Locks.coins.
 * OnDestroy clears the poke target and sets done, so later AdLoaded calls do nothing.
 */
using System;
using UnityEngine;
using System.Collections;
using I2.Loc;

[Serializable]
public partial class MenuMain : MonoBehaviour
{
	private bool done;

	public GameObject smallExit;
	public GameObject adButton;
	public UITexture ad;
	public GameObject pleaseWait;
	public GameObject restoreFinished;
	public GameObject restoreFailed;
	public Locks locks;
	public UIButton[] buttonsToDisable;
	public VersionMainMenu version;
	public Title title;
	public UIWidget restorePurchases;
	public GameObject company;
	public UILabel debugPointsLabel;
	public int debugPointsDifference = 20000;

	public void Start () {
		if (Locks.admobBannerCreated)
			AdMobAndroid.hideBanner(true);

		Resources.UnloadUnusedAssets();
		Time.timeScale = 1;
		Locks.pokeWhenAdLoaded = gameObject;
		try {
			DownloadAd();
		}
		catch (Exception){}

		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;

		SetAcceptInput(true);
		
		locks = (Locks)GameObject.Find("Locks").GetComponent(typeof(Locks));
		
		Game.lastPlaneLocation = false;
		smallExit.SetActive(true);
		// Moving both anchors by the same amount shifts the widget 123 units without resizing it.
		restorePurchases.leftAnchor.absolute -= 123;
		restorePurchases.rightAnchor.absolute -= 123;

		// Called directly as well, so an ad that is already loaded shows at once.
		AdLoaded();

		if (debugPointsLabel.gameObject.activeInHierarchy) {
			debugPointsLabel.text = "Points: " + PlayerPrefs.GetInt("coins", 0);
		}
	}

	public void DownloadAd() {
		StartCoroutine(((Locks)FindObjectOfType(typeof(Locks))).DownloadAdIfUpdated());
	}

	public void ChangeLanguage() {
		string lang = Locks.currentLanguage();
		// Moves to the next language and wraps around. With [a, b, c] and current c, i becomes 3,
		// wraps to 0 and gives a. An unlisted language is saved unchanged.
		for (int i = 0; i < Locks.languages.Length; i++) {
			if (lang.Equals (Locks.languages [i])) {
				i++;
				if (i >= Locks.languages.Length)
					i = 0;
				lang = Locks.languages [i];
				break;
			}
		}

		PlayerPrefs.SetString("optionlanguage", lang);
		LocalizationManager.CurrentLanguage = lang;

		if (version)
			version.poke();
		
		if (title)
			title.poke();
	}
	
	public void RestoreFinished() {
		// WaitForSeconds uses scaled time, so time scale is set to 1 first, or the six-second wait
		// could stall.
		if (pleaseWait.activeInHierarchy) {
			Time.timeScale = 1;
			StartCoroutine( WaitAndRestoreFinished() );
		}
	}

	public IEnumerator WaitAndRestoreFinished() {
		yield return new WaitForSeconds(6);
		pleaseWait.SetActive(false);
		restoreFinished.SetActive(true);
	}
	
	/// <summary>
	/// Failure swaps the panels at once, with no delay.
	/// </summary>
	public void RestoreFailed() {
		if (pleaseWait.activeInHierarchy)
		{
			pleaseWait.SetActive(false);
			restoreFailed.SetActive(true);
		}
	}
	
	public void SetAcceptInput(bool accept) {
		foreach (UIButton button in buttonsToDisable) button.isEnabled = accept;
	}
	
	public void closeAlert() {
		restoreFailed.SetActive(false);
		restoreFinished.SetActive(false);
		SetAcceptInput(true);
	}
	
	public void Play() {
		Application.LoadLevel("MenuEnvironment");
	}
	
	public void Options() {
		Application.LoadLevel("MenuOptions");
	}
	
	public void Tutorial() {
		Application.LoadLevel("Tutorial");
	}
	
	public void Website() {
		if (Locks.store == Store.iOS)
			Application.OpenURL("itms-apps://itunes.com/apps/samplestudio");
		else if (Locks.store == Store.GooglePlay)
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample%20Studio");
		else if (Locks.store == Store.Amazon)
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.samplestudio.airplaneflyhawaii&showAll=1");
		else
			Application.OpenURL("http://www.samplestudio.example");
	}
	
	public void RateLink() {
		AlertParent.rateLink();
	}

	public void Ad() {
		// A missing, empty or whitespace-only link opens nothing.
		string adLink = PlayerPrefs.GetString("ad_tap_url");

		if (adLink != null && !adLink.Trim().Equals(string.Empty))
			Application.OpenURL(adLink);
	}
	
	public void Quit() {
		Application.Quit();
	}
	
	public void Restore() {
		// Buttons stay disabled until closeAlert re-enables them after a result alert.
		SetAcceptInput(false);
		pleaseWait.SetActive(true);
		locks.notificationListener = gameObject;
		Locks.ProcessRestorePurchases();
	}

	public void Reset() {
		Locks.Reset();
		int p = 0;
		debugPointsLabel.text = "Points: " + p;
		
		PlayerPrefs.SetInt("coins", p);
		PlayerPrefs.Save();
		Locks.coins = p;
	}

	public void UnlockAll() {
		Locks.UnlockAll();
	}
	
	public void LessPoints() {
		int p = PlayerPrefs.GetInt("coins", 0);
		p -= debugPointsDifference;
		// Clamped at zero. For example, 15000 − 20000 gives 0. MorePoints has no upper clamp.
		if (p < 0)
			p = 0;
		debugPointsLabel.text = "Points: " + p;
		
		PlayerPrefs.SetInt("coins", p);
		PlayerPrefs.Save();
		Locks.coins = p;
	}
	
	public void MorePoints() {
		int p = PlayerPrefs.GetInt("coins", 0);
		p += debugPointsDifference;
		debugPointsLabel.text = "Points: " + p;
		
		PlayerPrefs.SetInt("coins", p);
		PlayerPrefs.Save();
		Locks.coins = p;
	}
	
	
	public void AdLoaded() {
		if (done)
			return;
		
		if (adButton == null || company == null)
			return;

		// With an ad texture, the ad button shows and the company graphic hides. Without one, it
		// is the reverse.
		if (Locks.ad != null) {
			try {
				ad.mainTexture = Locks.ad;
				adButton.SetActive(true);
				company.gameObject.SetActive(false);
			}
			catch (Exception){}
		}
		else {
			adButton.SetActive(false);
			company.gameObject.SetActive(true);
		}
	}

	public void OnDestroy() {
		Locks.pokeWhenAdLoaded = null;
		done = true;
	}
}
