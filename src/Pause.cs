/*
 * Handles pausing and time warp. Start places the pause and warp buttons according to the device
 * and screen height, and reads the warp option from PlayerPrefs. Update turns ended touches on
 * those buttons into calls to SetPause or into changes of the game speed. SetPause stops or
 * restores Time.timeScale, pauses or resumes audio, and shows or hides the pause menu or the
 * on-screen controls. The timeScale field carries the chosen speed across a pause.
 */
using UnityEngine;

[System.Serializable]
public class Pause : MonoBehaviour
{

	public GUITexture buttonPause;
	public GameObject pauseMenu;
	public GameObject buttonExitGame;
   	public bool pauseIsActive;
   	public Settings settings;
    /// <summary>
    /// The game speed to use while not paused: 1 normally, or warpSpeed once warp is on; SetPause
    /// restores it on resume.
    /// </summary>
    private float timeScale = 1f;
    private bool alwaysTrue = true;

    public GUITexture button1x;    
	public GUITexture button2x;
	public GUITexture button3x;
	public GUITexture button4x;
	private float warpSpeed = 2;
	private GameObject throttleLine;
	
	public bool warpSpeedShowing;
	public Game game;
		
	//******************************
	public void Start () {
		// Sizes and offsets are fractions of Screen.height, which keeps the buttons square; the
		// listed device types replace this default rect.
		buttonPause.pixelInset = new Rect(Screen.width - Screen.height * .12f , Screen.height * .88f , Screen.height * .085f, Screen.height * .085f);
		if(Locks.device == Device.iPhone) {
			buttonPause.pixelInset = new Rect(Screen.width - Screen.height * .14f , Screen.height * .87f  , Screen.height * .12f, Screen.height * .12f);
		} else if(Locks.device == Device.AndroidPhone) {
			buttonPause.pixelInset = new Rect(Screen.width - Screen.height * .14f  , Screen.height * .87f  , Screen.height * .12f, Screen.height * .12f);
		} else if(Locks.device == Device.AndroidTablet) {
			buttonPause.pixelInset = new Rect(Screen.width * .92f , Screen.height * .86f , Screen.height * .1f, Screen.height * .1f);
		}
			 
		//button position for 1x2x speed		
		if(settings.takingScreenshot)	throttleLine = GameObject.Find ("ThrottleLine");
		// On iPad the warp button sits below the pause button; on other devices it sits to the
		// left of it.
		if(Locks.device == Device.iPad) { 
			button1x.pixelInset = new Rect(Screen.width - Screen.height * .12f , Screen.height * .58f, Screen.height * .085f, Screen.height * .085f);
		} else {
			button1x.pixelInset = new Rect(Screen.width - Screen.height * .22f , Screen.height * .88f  , Screen.height * .085f, Screen.height * .085f);
			if(Locks.device == Device.iPhone) {
				button1x.pixelInset = new Rect(Screen.width - Screen.height * .28f , Screen.height * .87f , Screen.height * .12f, Screen.height * .12f);
			} else if(Locks.device == Device.AndroidPhone) {
				button1x.pixelInset = new Rect(Screen.width - Screen.height * .28f  , Screen.height * .87f  , Screen.height * .12f, Screen.height * .12f);
			} else if(Locks.device == Device.AndroidTablet) {
				button1x.pixelInset = new Rect(Screen.width * .92f - Screen.height * .13f , Screen.height * .86f , Screen.height * .1f, Screen.height * .1f);
			}
		}
		
		// All four warp buttons share one rect and start hidden, so at most one of them shows in
		// that spot at a time.
		button2x.pixelInset = button1x.pixelInset; 
		button3x.pixelInset = button1x.pixelInset; 
		button4x.pixelInset = button1x.pixelInset; 
						
		button1x.gameObject.SetActive(false); 
		button2x.gameObject.SetActive(false); 
		button3x.gameObject.SetActive(false); 
		button4x.gameObject.SetActive(false); 
		
		if (Locks.os == OS.iOS) {
			buttonExitGame.SetActive(false);
		} else {
			buttonExitGame.SetActive(true);
		}
		buttonPause.gameObject.SetActive(true);
		
		// Only 2x, 3x or 4x shows the warp button; the default "off" or any other value keeps warp
		// unavailable.
		string s = PlayerPrefs.GetString("optionwarp", "off").Trim();
		if(s.Equals("2x")) {
			button1x.gameObject.SetActive(true); 
			warpSpeed = 2;
			warpSpeedShowing = true;
		} else if(s.Equals("3x")) {
			button1x.gameObject.SetActive(true); 
			warpSpeed = 3;
			warpSpeedShowing = true;
		} else if(s.Equals("4x")) {
			button1x.gameObject.SetActive(true); 
			warpSpeed = 4;
			warpSpeedShowing = true;
		}
	}
		
	//******************************
	public void SwitchPlane () {
   	}
	
	public void OnApplicationPause (bool pause) {
		if(pause) {
			// Losing focus opens the pause menu unless the game is already paused or time is
			// already stopped.
			if(!pauseIsActive && Time.timeScale > 0) {
				SetPause(true, true);
  			}
		} else {
			// Returning to a paused game keeps audio paused until SetPause resumes it.
			if(pauseIsActive) {
				foreach(Camera cam in settings.cameras) {
					AudioListener al = (AudioListener)cam.gameObject.GetComponent("AudioListener");
					AudioListener.pause = true;
				}
			}
		}
	}
	
	//******************************
	public void SetPause (bool pause, bool buttons) { 
		pauseIsActive = pause;
		settings.paused = pause;
		if(pause)
			Time.timeScale = 0;		
		else {
			// Resuming restores the stored speed rather than 1, so a warp chosen before pausing
			// carries on.
			Time.timeScale = timeScale;
			if (settings.soundOn) { 
				PlaneMovement planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent(typeof(PlaneMovement));
				planeMovement.SoundOn ();
			}
		}
		
		// AudioListener.pause is static, so each pass sets the same flag; with sound off, resuming
		// leaves the audio as it was.
		if (settings.soundOn || pause) {
			foreach (Camera cam in settings.cameras) {
				AudioListener al = (AudioListener)cam.gameObject.GetComponent("AudioListener");
				AudioListener.pause = pause;
			}
		}
		
		// Pausing without buttons only closes an open menu; with buttons, screenshot mode hides
		// the joysticks and throttle line instead of showing the menu.
		if(pause && !buttons && pauseMenu.activeInHierarchy) {
			pauseMenu.SetActive(false);
		} else if(buttons) { 
			if (settings.takingScreenshot) {
				settings.joystick1.gameObject.SetActive(!pause);
				if (!settings.accelerometer) {
					settings.joystick2.gameObject.SetActive(!pause);
				}
				if (throttleLine != null) { 
					throttleLine.SetActive(!pause);
				}
			} else
				pauseMenu.SetActive(pause);
		}
	}
		
	//******************************
	public void Update () {
		if(!game.hudActive) return;
		
		Vector2 pos = new Vector2();
		// Taps act when a touch ends, and only while the HUD is active and input is allowed.
		if(!settings.inputOK)	return;
		foreach (Touch touch in Input.touches) {
			pos = touch.position;
			if (touch.phase == TouchPhase.Ended) {
				if (buttonPause.HitTest (pos)) { 
					if(!pauseIsActive)	SetPause(true, true);
					else if(pauseIsActive == alwaysTrue)	SetPause(false, true);
				} 
				if(button1x.gameObject.activeSelf && button1x.HitTest(pos)) {
					// While paused, the new speed is only stored, and it takes effect when
					// SetPause resumes.
					timeScale = warpSpeed;

					//version 1.1: issue 12, leftover time elapsed after pausing causes hang-over in 1x time
					if(!pauseIsActive)
						Time.timeScale = timeScale;
						
					button1x.gameObject.SetActive(false); 
					
					// The 1x button is swapped for the one matching warpSpeed; the else-if below
					// keeps the same tap from switching straight back.
					if(warpSpeed == 2)		button2x.gameObject.SetActive(true); 
					else if(warpSpeed == 3) button3x.gameObject.SetActive(true); 
					else if(warpSpeed == 4) button4x.gameObject.SetActive(true); 
					
					settings.warp(true); 
				} else if(button2x.gameObject.activeSelf && button2x.HitTest(pos) || 
						  button3x.gameObject.activeSelf && button3x.HitTest(pos) ||
						  button4x.gameObject.activeSelf && button4x.HitTest(pos)) {
					// Tapping any visible warp button returns to normal speed and shows the 1x
					// button again.
					settings.warp(false); 
					timeScale = 1f;
					
					//version 1.1: issue 12, leftover time elapsed after pausing causes hang-over in 1x time
					if(!pauseIsActive)
						Time.timeScale = timeScale;
					
					button1x.gameObject.SetActive(true); 
					button2x.gameObject.SetActive(false); 
					button3x.gameObject.SetActive(false); 
					button4x.gameObject.SetActive(false); 
				}
			}
		}	
	}
	
   	public void ResumePressed () {
   		SetPause(false, true);
    }
    
   	public void MainMenuPressed () {
   		Resources.UnloadUnusedAssets();

        // The target scene is stored in Locks.LevelToLoad, and the InterstitialAd scene loads
        // first.
        Locks.LevelToLoad = "MenuMain";
        Application.LoadLevel("InterstitialAd");
    }
    
   	public void ExitPressed () {
   		Application.Quit ();
   	}
}
