using UnityEngine;

[System.Serializable]
public class MenuMission : MonoBehaviour
{
	public UIButton[] buttonsToDisable;
	public GameObject lockGameObject;
	public GameObject unlockAlert;
	public AlertParent alertParent;
	public int reward = 100;

	public void Start () {
		// The chosen plane's lock is shown while it is still locked; a click on it opens the unlock
		// alert, and OnAlertClose hides it (through ClearLock) once the plane is unlocked.
		lockGameObject.SetActive(Locks.IsLocked(Locks.LookupPlaneIndex(Settings.planeName)));
	}

	public void LockPressed () {
		int planeIndex = Locks.LookupPlaneIndex(Settings.planeName);
		enableButtons(false);
		alertParent.planeIndex = planeIndex;
		((UnlockPlaneAlert)unlockAlert.GetComponent(typeof(UnlockPlaneAlert))).SetupPlaneText(planeIndex);
		unlockAlert.SetActive(true);
	}

	public void enableButtons (bool enable) {
		foreach (UIButton button in buttonsToDisable) button.isEnabled = enable;
	}

	public void OnAlertClose () {
		enableButtons(true);
		ClearLock(Locks.LookupPlaneIndex(Settings.planeName));
	}

	public void ClearLock (int planeIndex) {
		if (!Locks.IsLocked(planeIndex)) lockGameObject.SetActive(false);
	}

	public void MissionPressed (MissionButton missionButton) {
		Game.destinationAirport = missionButton.button;
		// After a landing the next flight takes off where the last one ended.
		if (Game.lastPlaneLocation) Game.takeoffAirport = Game.lastAirport;
		Game.missionReward = reward;
		Application.LoadLevel("Game");
	}
}
