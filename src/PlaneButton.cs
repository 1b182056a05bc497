/*
 * Each button maps its planeName to an index through Locks in Start and shows a lock overlay while
 * that plane is locked. A press opens the unlock alert, shows the rate alert once, or stores the
 * plane name and loads the mission menu. Alerts block the menu's buttons through menuPlane, and
 * MenuPlane calls OnAlertClose afterwards to drop the overlay once the plane is unlocked.
 */
using UnityEngine;

[System.Serializable]
public class PlaneButton : MonoBehaviour
{

    public string planeName;
    private int planeIndex;

	public MenuPlane menuPlane;

    public GameObject lockGameObject;
	public GameObject unlockAlert;
    public AlertParent alertParent;

    public void Start () {
        planeIndex = Locks.LookupPlaneIndex (planeName);
        lockGameObject.SetActive (Locks.IsLocked (planeIndex));
    }
    
    public void ButtonPressed () {
        if (Locks.IsLocked (planeIndex)) {
			Settings.planeName = planeName;
            
			menuPlane.enableButtons(false);
            alertParent.planeIndex = planeIndex;
            ((UnlockPlaneAlert)unlockAlert.GetComponent(typeof(UnlockPlaneAlert))).SetupPlaneText(planeIndex);
			unlockAlert.SetActive(true);
        } else if (ShouldShowRateAlert (planeIndex)) {
			Settings.planeName = planeName;
		
			// The shown flag is kept in Locks and saved to PlayerPrefs at once, so the rate alert
			// appears only once.
			Locks.rateAlertShown = 1;
			PlayerPrefs.SetInt("rate_shown", 1);
			PlayerPrefs.Save ();
			
			menuPlane.enableButtons(false);
			alertParent.rateAlert.SetActive(true);
        } else {			
			Settings.planeName = planeName;
			Application.LoadLevel("MenuMission");
		}
    }
    
    public bool ShouldShowRateAlert (int planeIndex) {
        // True only for an index below 1, when the rate alert has not been shown and more than one
        // play is recorded.
        return planeIndex < 1
	        && Locks.rateAlertShown != 1
	        && Locks.numberOfPlays > 1;
    }
    
    public void OnAlertClose () {
        if (!Locks.IsLocked (planeIndex)) {
            lockGameObject.SetActive (false);
		}
    }
}
