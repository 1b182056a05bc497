/*
 * Runs the in-flight help layer: tutorial tips, the map overlay and the auto-land confirmation
 * button. Start places the buttons for the device, loads the tip flags from PlayerPrefs and may
 * show the first tip. The destination-zone trigger callbacks show or hide the auto-land button.
 * Update opens the map, or pauses and asks for confirmation when the auto-land button is tapped.
 * The tip methods TakeoffHelp, DirHelp, FlyingSteady and Landed clear and save earlier tips as the
 * flight goes on. Every tip goes through ShowAlert and HideAlert, which queue the next text while
 * the current alert tweens out.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;

public class Helps : MonoBehaviour {
	
	public  bool showMapOnCrash;
	public  GameObject  autoLandAlert;

	/// <summary>
	/// Set once DirHelp starts the direction-tip coroutine, so later calls in the same session
	/// don't start it again.
	/// </summary>
	private  bool dirHelpShown;
	
	/// <summary>
	/// Text waiting while the current alert tweens out; FinishHidingAlert shows it, and ShowAlert
	/// clears it when it displays text directly.
	/// </summary>
	private  string  alertToShow;
	
	private  bool mapActive;
	
	public  GameObject  missionFailed;
	public  GameObject  map;
	public  GameObject  mapUI;
	public  GameObject  distanceLabel;
	public  GameObject  mapBackiPhone;
	public  GameObject  mapBackiPad;
	public  GameObject  warpButtons;
	public  GameObject  buttonCamera;
	public  GameObject  buttonPause;
	
	public  Settings  settings;
	public  GameObject  destination;
	
	public  bool autoLandActive;
	
	public  GUITexture  autoLand;
	
	private  bool alwaysTrue = true;
	
	public  Alert  alert;
	public  bool alertShowing;
	
	public  bool acceptInput = true;
	
	public  Game  game;
	
	public  GUITexture  buttonYes;
	public  GUITexture  buttonNo;
	public  Pause  pause;
	
	public  GUITexture  buttonMap;
	
	public UILabel alertLabel;
	public GameObject nguiAlert;

	public bool showAccel = true;
	public bool showTakeoff = true;
	public bool showDestinationDir = true;
	public bool showTaxi = true;

	public string prefOptionJoystick;

	/// <summary>
	/// Label text of an alert that was open when the map was shown; HideMap shows it again, and
	/// null means there is nothing to restore.
	/// </summary>
	public string alertShowingBeforeMap;

	//whether the last touch that counts as game playing began inside the button (keep input in button alone for alert)
	private bool buttonBeganInAutoLand = false;

	public void Start() {
		// Default map button placement, sized from screen height so it stays square; the device
		// branches below override it. For example, on 1920x1080 the inset is x 1790.4, y 734.4 and
		// size 91.8.
		buttonMap.pixelInset = new Rect(Screen.width - Screen.height * 0.12f, Screen.height*0.68f, Screen.height * 0.085F, Screen.height * 0.085F);
		if(Locks.device ==Device.iPhone) {
			buttonMap.pixelInset = new Rect(Screen.width - Screen.height * 0.14f, Screen.height*0.61f, Screen.height * 0.12F, Screen.height * 0.12F);
		}
		else if(Locks.device == Device.AndroidPhone) {
			buttonMap.pixelInset = new Rect(Screen.width - Screen.height * 0.14f, Screen.height*0.61f, Screen.height * 0.12F, Screen.height * 0.12F);
		}
		else if(Locks.device == Device.AndroidTablet) {
			buttonMap.pixelInset = new Rect(Screen.width*0.92f, Screen.height*0.6f, Screen.height*0.1f, Screen.height*0.1f);
		}

		bool helpsOn = false;
		prefOptionJoystick = PlayerPrefs.GetString("optionjoystick", "normal");
		// This read has no default, so any value other than "off", including a missing key, turns
		// helps on.
		string prefOptionHelps = PlayerPrefs.GetString("optionhelps");
		if(prefOptionHelps == "off") {
			helpsOn = false;
		}
		else {
			helpsOn = true;
		}

		acceptInput = true;

		// On iPad, when the warp-speed buttons are showing, the auto-land button sits at 0.48 of
		// screen height instead of 0.58.
		if(Locks.device == Device.iPad && ((Pause)settings.pause.GetComponent(typeof(Pause))).warpSpeedShowing) {
			autoLand.pixelInset = new Rect(Screen.width - Screen.height * 0.12f, Screen.height*0.48f, Screen.height * 0.085F, Screen.height * 0.085F);
		}
		else {

			autoLand.pixelInset = new Rect(Screen.width - Screen.height * 0.12f, Screen.height*0.58f, Screen.height * 0.085F, Screen.height * 0.085F);
			if(Locks.device ==Device.iPhone) {
				autoLand.pixelInset = new Rect(Screen.width - Screen.height * 0.14f, Screen.height*0.48f, Screen.height * 0.12F, Screen.height * 0.12F);
			}
			else if(Locks.device == Device.AndroidPhone) {
				autoLand.pixelInset = new Rect(Screen.width - Screen.height * 0.14f, Screen.height*0.48f, Screen.height * 0.12F, Screen.height * 0.12F);
			}
			else if(Locks.device == Device.AndroidTablet) {
				autoLand.pixelInset = new Rect(Screen.width*0.92f, Screen.height*0.47f, Screen.height*0.1f, Screen.height*0.1f);
			}
		}

		// With helps off, all four tip flags are cleared. Otherwise three come from saved prefs,
		// defaulting to true, and the taxi tip is always enabled for the session.
		if(!helpsOn) {
			showAccel = false;
			showTakeoff = false;
			showDestinationDir = false;
			showTaxi = false;
		}
		else {
			showAccel = PlayerPrefs.GetString("tips_showAccel", "true") == "true";
			showTakeoff = PlayerPrefs.GetString("tips_showTakeoff", "true") == "true";
			showDestinationDir = PlayerPrefs.GetString("tips_showDestinationDir", "true") == "true";
			showTaxi = true;
		}


		if(showAccel) {
			ShowAlert(LocalizationManager.GetTermTranslation("TipThrottle"));
		}

		// Runs after the throttle tip above, so that tip can still appear in this session even if
		// this turns helps off.
		CheckSuccessfulLandings();
	}

	public void SwitchPlane () {
		// The zone is found by a name built from the destination airport number, so airport 3
		// gives "Airport3AutoLandZone". The trigger callbacks compare against this object, and if
		// no object matches they never match.
		destination = GameObject.Find("Airport"+Game.destinationAirport+"AutoLandZone");
		// In debug mode the button shows from the start; otherwise it stays hidden until the plane
		// enters the zone.
		autoLandActive = settings.debug;
		autoLand.gameObject.SetActive(autoLandActive);
	}

	public void ExitTriggered (GameObject gameObject) {
		// Leaving the zone hides the button, except in debug mode, where it stays visible.
		if(!settings.debug && gameObject == destination) {
			autoLandActive = false;
			autoLand.gameObject.SetActive(autoLandActive);
		}
	}

	public void EnterTriggered (GameObject gameObject) {
		if(gameObject == destination) {
			autoLandActive = true;
			autoLand.gameObject.SetActive(autoLandActive);
		}
	}

	public void Update() {

		// All touch handling stops while the HUD is off, which ShowMap causes by calling
		// SetHud(false).
		if(!game.hudActive) {
			return;
		}

		Vector2 pos = new Vector2();
		foreach (Touch t in Input.touches) {
			pos = t.position;
			if(t.phase == TouchPhase.Ended) {

				// The map opens when a touch is released on its button. This check comes before
				// the acceptInput, auto-land and crash guards, so it does not depend on them.
				if(buttonMap.gameObject.activeSelf && buttonMap.HitTest(pos))
				{
					ShowMap(false);
				}
			}
		}

		
		if(acceptInput == false)
			return;
		
		if(autoLand.gameObject.activeSelf == false)
			return;
		
		if(settings.crashed) {
			return;
		}
		
		foreach (Touch touch in Input.touches) {
			
			// Records whether the touch began on the button, so a release counts only if both
			// press and release land on it. With several touches, the last one to begin decides.
			if(touch.phase == TouchPhase.Began) {

				if(autoLand.HitTest(touch.position)) {

					buttonBeganInAutoLand = true;
				}
				else {
					buttonBeganInAutoLand = false;
				}

			}

			if(touch.phase == TouchPhase.Ended) {
				if(autoLand.HitTest(touch.position)) {
					if(buttonBeganInAutoLand == false) {
						continue;
					}
					// Blocks plane input, pauses the game and stops this script's input.
					// autoLandYesPressed and autoLandNoPressed reverse these steps when the player
					// answers.
					settings.inputOK = false;
					pause.SetPause(true, false);
					acceptInput = false;

					autoLandAlert.SetActive(true);

				}
				
			}
			
		}
	}

	/// <summary>
	/// Loads the interstitial ad scene, which then loads the level named in Locks.LevelToLoad.
	/// </summary>
	public virtual void gameOverMapClosePressed () {
		Resources.UnloadUnusedAssets();
		Locks.LevelToLoad = "MenuMain";
		Application.LoadLevel("InterstitialAd");
	}

	/// <summary>
	/// Undoes the pause and input block from Update, then starts the landing through game.AutoLand.
	/// </summary>
	public virtual void autoLandYesPressed () {
		settings.inputOK = true;
		autoLandAlert.SetActive(false);
		acceptInput = true;
		pause.SetPause(false, false);

		game.AutoLand();
	}
	
	public virtual void autoLandNoPressed () {
		settings.inputOK = true;
		autoLandAlert.SetActive(false);
		acceptInput = true;
		pause.SetPause(false, false);

	}

	public virtual void BumpSuccessfulLandings () {
		int successfulLandings = PlayerPrefs.GetInt("tips_successfulLandings", 0);
		// The count stops at 100 so the stored value stays bounded. CheckSuccessfulLandings turns
		// helps off once the count is above 3, that is from the fourth landing.
		if(successfulLandings < 100)
			successfulLandings++;
		PlayerPrefs.SetInt("tips_successfulLandings", successfulLandings);

		CheckSuccessfulLandings();
	}

	public virtual void CheckSuccessfulLandings () {
		int successfulLandings = PlayerPrefs.GetInt("tips_successfulLandings", 0);
		if(successfulLandings > 3) {
			PlayerPrefs.SetString("optionhelps", "off");
			settings.helpsOn = false;
		}
	}

	public virtual void TakeoffHelp () {

		// The throttle tip is dismissed for good by saving false. It is not hidden here; a
		// following ShowAlert replaces its text.
		if(showAccel) {
			showAccel = false;
			PlayerPrefs.SetString("tips_showAccel", "false");
		}

		if(settings.helpsOn == false)
			return;

		if(showTakeoff) {
			// The tip text depends on the joystick pref: "reversed" must match exactly,
			// "accelerometer" is a prefix match, and any other value gives the joystick tip.
			if(prefOptionJoystick.Equals("reversed")) {
				ShowAlert(LocalizationManager.GetTermTranslation("TipReversed"));
			}
			else if(prefOptionJoystick.StartsWith("accelerometer")) {
				ShowAlert(LocalizationManager.GetTermTranslation("TipAccel"));
			}
			else {
				ShowAlert(LocalizationManager.GetTermTranslation("TipJoystick"));
			}
		}
	}

	public virtual void DirHelp () {
		
		// Each pending earlier tip is hidden and saved as false before the direction tip is
		// considered.
		if(showAccel) {
			showAccel = false;
			HideAlert();
			PlayerPrefs.SetString("tips_showAccel", "false");
		}

		if(showTakeoff) {
			showTakeoff = false;
			HideAlert();

			PlayerPrefs.SetString("tips_showTakeoff", "false");
		}
		if(settings.helpsOn == false)
			return;

		if(showDestinationDir && dirHelpShown == false) {
			dirHelpShown = true;
			StartCoroutine(showDirHelp());
			
		}
	}

	/// <summary>
	/// These waits use scaled time. After 8 seconds the direction tip shows only if the plane has
	/// not crashed; 12 seconds later FlyingSteady dismisses it if it is still pending.
	/// </summary>
	public virtual IEnumerator showDirHelp () {
		yield return new WaitForSeconds(8);
		if(settings && settings.planeMovement && !settings.planeMovement.crashed) {
			ShowAlert(LocalizationManager.GetTermTranslation("TipDirection"));
		}

		yield return new WaitForSeconds(12);
		
		if(showDestinationDir) {
			FlyingSteady();
		}
	}
	
	/// <summary>
	/// Each pending tip flag is cleared, hidden and saved as false, so it does not come back on
	/// later starts.
	/// </summary>
	public virtual void FlyingSteady () {
		
		if(showAccel) {
			showAccel = false;
			HideAlert();
			PlayerPrefs.SetString("tips_showAccel", "false");
		}
		
		if(showTakeoff) {
			showTakeoff = false;
			HideAlert();
			PlayerPrefs.SetString("tips_showTakeoff", "false");
		}
		
		if(showDestinationDir) {
			showDestinationDir = false;
			HideAlert();
			PlayerPrefs.SetString("tips_showDestinationDir", "false");
		}

	}
	
	/// <summary>
	/// Returns true only on the first call in a session while the taxi tip is pending. It also
	/// turns helps off for good, so later checks of settings.helpsOn stop further tips.
	/// </summary>
	public virtual bool Landed () {
		
		if(showTaxi == true) {
			StartCoroutine(showLanded());
			showTaxi = false;
			
			PlayerPrefs.SetString("optionhelps", "off");
			settings.helpsOn = false;
			return true;
		}
		else {
			return false;
		}
		
	}

	public virtual IEnumerator showLanded() {
		// The mission tip shows half a second after landing, unless the plane has crashed, and is
		// hidden after 8 more seconds of scaled time.
		yield return new WaitForSeconds(.5f);
		if(settings && settings.planeMovement && !settings.planeMovement.crashed) {
			ShowAlert(LocalizationManager.GetTermTranslation("TipMission"));
		}
		yield return new WaitForSeconds(8);
		HideTaxiTip();

	}

	public virtual void HideTaxiTip() {
		HideAlert();
	}

	public virtual void ShowMap(bool gameOver) {
		// On game over with showMapOnCrash off, the map is skipped and the player goes straight
		// back to the menu.
		if(gameOver && !showMapOnCrash) {

			gameOverMapClosePressed();
            return;

		}

		if(gameOver)
			distanceLabel.SetActive(false);

		// The map opens only when the game is not already paused, except on game over, which
		// always opens it.
		if(pause.pauseIsActive == false || gameOver) {

			alertShowingBeforeMap = null;
			// An alert that is open has its text saved and is hidden, so HideMap can restore it.
			if(nguiAlert.activeInHierarchy) {
				alertShowingBeforeMap = alertLabel.text;
				HideAlert();

			}

			acceptInput = false;
			pause.SetPause(true, false);
			settings.HideCamera();
			map.SetActive(true);
			mapUI.SetActive(true);

			// A back button appears only outside game over. Phones and Android tablets get the
			// iPhone one; other devices get the iPad one.
			if(!gameOver) {
				if(Locks.device == Device.iPhone || Locks.device == Device.AndroidPhone || Locks.device == Device.AndroidTablet) {
					mapBackiPhone.SetActive(true);
				}
				else {
					mapBackiPad.SetActive(true);
				}
			}
			else {
				mapBackiPhone.SetActive(false);
				mapBackiPad.SetActive(false);
			}

			game.SetHud(false);
			buttonMap.gameObject.SetActive(false);
			warpButtons.SetActive(false);
			buttonCamera.SetActive(false);
			buttonPause.SetActive(false);
			autoLand.gameObject.SetActive(false);

			if(gameOver) {
				((MapCamera)map.GetComponent(typeof(MapCamera))).HideArrow();
				missionFailed.SetActive(true);
			}

		}
	}

	public virtual void HideMap () {

		if(alertShowingBeforeMap != null) {
			ShowAlert(alertShowingBeforeMap);
			alertShowingBeforeMap = null;
		}

		distanceLabel.SetActive(true);
		acceptInput = true;
		settings.ShowCamera();
		game.SetHud(true);
		map.SetActive(false);
		mapUI.SetActive(false);
		pause.SetPause(false, false);
		buttonMap.gameObject.SetActive(true);
		warpButtons.SetActive(true);
		buttonCamera.SetActive(true);
		buttonPause.SetActive(true);
		// The auto-land button goes back to its zone-driven state instead of always showing.
		autoLand.gameObject.SetActive(autoLandActive);
	}

	public virtual void HideAlert () {
		
		// Cleared before the tween starts, so FinishHidingAlert deactivates the widget unless it
		// is marked as showing again.
		alertShowing = false;

		
		if(nguiAlert.activeInHierarchy) {
			nguiAlert.SendMessage("Toggle");
			StartCoroutine(waitForTween());
		}

	}

	public virtual IEnumerator waitForTween() {
		// Waits in real time, which Time.timeScale does not affect, unlike WaitForSeconds.
		yield return StartCoroutine(WaitForRealSeconds(.5f));
		FinishHidingAlert();
	}

	public virtual void FinishHidingAlert() {
		
		if(!alertShowing) {
			nguiAlert.SetActive(false);
		}


		// The queued text is shown after the widget is deactivated, so ShowAlert takes its
		// inactive branch and plays the intro tween. For example, with A showing, ShowAlert(B)
		// queues B and hides A; half a second later B appears.
		if(alertToShow != null) {
			ShowAlert(alertToShow);
		}

	}

	public virtual IEnumerator WaitForRealSeconds(float time) {
		float start = Time.realtimeSinceStartup;
		// Checks real time once per frame until the given time has passed since start.
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}

	public virtual void ShowAlert (string alert) {

		// If the widget is already up, the new text replaces any queued text and shows once the
		// current alert has hidden.
		if(nguiAlert.activeInHierarchy) {
			alertToShow = alert;
			HideAlert();
		}

		else {
			alertShowing = true;
			alertToShow = null;

			nguiAlert.SetActive(true);
			nguiAlert.SendMessage("Play");
			alertLabel.text = alert;



		}


	}
}
