/*
 * Runs the end of a mission: landing detection through a timed wait, the coin payout, HUD toggling
 * and leaving the scene. Static fields carry the takeoff and destination airports, the reward and
 * the last landing pose across scene loads. landed is meant to be called repeatedly with the
 * plane's speed; it pays the reward once the wait has elapsed. AutoLand moves the plane straight
 * onto the destination's finish point, cuts the reward and forces the camera change.
 */
using UnityEngine;
/*
ATTACH TO:  SCENE
AFFECTS:    -
AFFECTED BY:   SelectedStats
*/
[System.Serializable]
public class Game : MonoBehaviour
{
	public bool autoLanded = false;
	
	public bool hudActive = false;
	private bool alwaysTrue = true;
	
	public static int takeoffAirport = 2;
	public static int destinationAirport = 1;
	
	public static int missionReward = 100;
	
	public static bool firstTimeLoading = true;
	
	public float landingWaitEndTime = 0;
	
	public GameObject missionSuccess;
	public UILabel rewardLabel;
	public Settings settings;

	public float autoLandRewardModifier = 0.5f;
	
	public GameObject[] hud;

	public void Awake()
	{
		HideAds();
	}
	
	public void HideAds()
	{
		if( Locks.admobBannerCreated ) AdMobAndroid.hideBanner(true);
	}

	public void Start () 
    {
    	autoLanded = false;
    	landingWaitEndTime = 0;
	}



	private bool done = false;
	
	public void AutoLand()
	{
		landingWaitEndTime = Time.timeSinceLevelLoad + 6;
        autoLanded = true;
        // With the default modifier, 100 becomes 50; the int cast truncates, so 75 gives 37.
        missionReward = (int)( missionReward * autoLandRewardModifier );
        
        
        PlaneMovement plane = (PlaneMovement)( settings.target.GetComponent(typeof(PlaneMovement)) );
    	GameObject airport = GameObject.Find("Airport"+destinationAirport+"FinishPoint");
		settings.target.transform.position = airport.transform.position;
		int cameraIndex = 0;
		 
		// These three assignments take z and then y from the airport's rotation, and set x to the
		// plane's grounded pitch.
		settings.target.transform.eulerAngles = new Vector3( settings.target.transform.eulerAngles.x, settings.target.transform.eulerAngles.y, airport.transform.rotation.eulerAngles.z );
		settings.target.transform.eulerAngles = new Vector3( settings.target.transform.eulerAngles.x, airport.transform.rotation.eulerAngles.y, settings.target.transform.eulerAngles.z );
		settings.target.transform.eulerAngles = new Vector3( plane.groundedRotation, settings.target.transform.eulerAngles.y, settings.target.transform.eulerAngles.z );
		
		plane.Stop();
		settings.PokeScripts();
		
		cameraIndex = 1;

		// ChangeCamera is called again and again until settings.cameraIndex equals 1.
		while( settings.cameraIndex != cameraIndex )
			settings.ChangeCamera( (bool)camera );
			
		// For airport 7 the wait is skipped: the plane is set just under its ground hit distance
		// above the airport, the game is paused, and landed(0) pays out at once.
		if( destinationAirport == 7 )
		{
			landingWaitEndTime = Time.timeSinceLevelLoad;
			
			settings.target.transform.position = new Vector3( settings.target.transform.position.x, airport.transform.position.y + plane.groundHitDist - 0.1f, settings.target.transform.position.z );
			( (Pause)settings.pause.GetComponent(typeof(Pause)) ).SetPause( true, false );
			landed( 0, settings.target.transform );
		}
		
	}
	
	public bool landed(float speed,Transform plane)
	{
		// Any speed above 1 cancels a pending wait, so the plane must stay at or below 1 for the
		// whole wait.
		if( speed > 1 )
		{
			landingWaitEndTime = 0;
			return false;
		}
		else
		{
			// Zero means no wait is running. The first slow call starts a 6 s wait, or 10 s when
			// Helps.Landed() returns true on a manual landing at an airport below 8.
			if( landingWaitEndTime == 0 )
			{
				landingWaitEndTime = Time.timeSinceLevelLoad + 6.0f;
		    	if( !autoLanded && destinationAirport < 8 )
		    	{
					if(settings.helps.Landed())
						landingWaitEndTime = Time.timeSinceLevelLoad + 10.0f;
		    	}
		    }
		}
		if( Time.timeSinceLevelLoad >= landingWaitEndTime ) 
		{
			settings.helps.HideTaxiTip();
		    // missionReward is zeroed after payout, so later calls still return true but pay
		    // nothing.
		    if(missionReward > 0)
		    {
		    	Locks.coins = Locks.coins + missionReward;
				// Coins are written to PlayerPrefs only while the total is positive.
				if( Locks.coins > 0 ) 
				{
					PlayerPrefs.SetInt( "coins", Locks.coins );			//Update coins in prefs file
					PlayerPrefs.Save();									//Save coins prefs change
				}
				// Kept in static fields so the landing pose outlives the scene load.
				if( plane )
				{
					lastPlaneLocation = true;
					lastPlanePosition = plane.position;
					lastPlaneRotation = plane.localRotation;
					lastAirport = destinationAirport;
				}
		    	// A time scale of 0 freezes the game until GameDone sets it back to 1.
		    	Time.timeScale = 0; //Stop game
		    	SetHud( false );
				missionSuccess.SetActive( true );	//PRINT MISSION SUCCESS
				rewardLabel.text = string.Format( I2.Loc.LocalizationManager.GetTermTranslation("Points"), missionReward);
				missionReward = 0;
				done = true;
			}
			return true;
		}
		return false;
	}
	
	public static bool lastPlaneLocation = false;
	public static Vector3 lastPlanePosition;
	public static Quaternion lastPlaneRotation;
	public static int lastAirport;
	
	public void GameDone()
	{		
		Resources.UnloadUnusedAssets();
		// Reset
		Time.timeScale = 1;
		// The next scene's name is stored in Locks before the interstitial scene loads.
		Locks.LevelToLoad = "MenuMission";
		Application.LoadLevel( "InterstitialAd" );
	}
	
	public void SetHud( bool boolean )
	{
		hudActive = boolean;
		foreach( GameObject obj in hud )
			obj.SetActive( boolean );
	}
}
