using UnityEngine;
/*
ATTACH TO:  UIButton prefab
AFFECTS:    -
AFFECTED BY:   -
*/
[System.Serializable]
public class EnvironmentButton : MonoBehaviour
{
	//public
	public string environment;
	public int environmentIndex;
	public GameObject lockGameObject;
	public GameObject unlockAlert;
	
	public MenuEnvironment menuEnvironment;
	public AlertParent alertParent;
	
	public void Start()
	{
		// The lock icon reflects the state at scene start. OnAlertClose refreshes it after an
		// unlock attempt.
		lockGameObject.SetActive( Locks.IsEnvLocked(environmentIndex) );
	}
	
    //called when mouse is down (can be both touch or mouse)
    public void Pressed() 
    {
    	if( !Locks.IsEnvLocked(environmentIndex) ) //If not locked
    	{
	    	// The menu reads the chosen environment from this pref after loading MenuPlane.
	    	PlayerPrefs.SetString( "optionenvironment", environment );	//Set level and load
			Application.LoadLevel("MenuPlane");
    	}
    	else	//else get local description info and activate unlockAlert
    	{
    		// Stored even while locked, so a successful unlock from the alert already has the
    		// choice saved.
    		PlayerPrefs.SetString( "optionenvironment", environment );	//Set level
			menuEnvironment.enableButtons( false );					//Deactivate all buttons
			// The alert needs the index before it activates, so these calls come before SetActive.
			alertParent.environmentIndex = environmentIndex;			//Tell alertParent which environment is currently trying to be unlocked
			( (UnlockPlaneAlert)unlockAlert.GetComponent(typeof(UnlockPlaneAlert)) ).SetupEnvironmentText(environmentIndex, environment);	//Send information to unlockAlert for setting up unlock description
			unlockAlert.SetActive( true );								//Activate unlockAlert
    	}
    }
    
    
    //Called when unlockAlert is closed
    public void OnAlertClose()
    {
    	if( !Locks.IsEnvLocked(environmentIndex) ) lockGameObject.SetActive( false ); //if environment is no longer locked, deactivate lockGameObject
    }
}
