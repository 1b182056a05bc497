/*
 * Shows each mist object with an independent 35% chance on PlaneIn and hides all of them on
 * PlaneOut.
 */
using UnityEngine;

[System.Serializable]
public class Mist : MonoBehaviour
{
    public GameObject[] mists;
    
	public void PlaneIn () {
		foreach (GameObject go in mists) {
			if(Random.value < .35f) {
				go.SetActive(true);
			}
		}
	}
	
	public void PlaneOut () {
		foreach (GameObject go in mists) {
			go.SetActive(false);
		}
	}
}
