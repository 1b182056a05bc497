using UnityEngine;

[System.Serializable]
public class HideInMap : MonoBehaviour
{
	// MapCamera sends these to the sky: its children (clouds, dome) are hidden while the map
	// shows, so the overhead view is clear, and come back when it closes.
	public void MapSettingsOn () {
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
	}
	
	public void MapSettingsOff () {
		foreach (Transform child in transform)
			child.gameObject.SetActive(true);
	}
}
