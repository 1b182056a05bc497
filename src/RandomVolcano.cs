using UnityEngine;

// Basic random enabler and disabler for seemingly spontaneous volcano eruptions
[System.Serializable]
public class RandomVolcano : MonoBehaviour
{
	
	private float nextToggle;
	public float minTime = 10f;
	public float maxTime = 50f;
	
	// Probability of the volcano being active when Start is called used for setting default state
	public void Start() {
		// About an 8% chance of starting already erupting.
		if (Random.value > 0.92f) {
			particleSystem.Play();
		} else {
			particleSystem.Stop();
		}
	
	    // Each state lasts a random 10 to 50 seconds by default.
	    nextToggle = Time.timeSinceLevelLoad + Random.Range(minTime, maxTime);
	}
	// Simple if then to toggle on and off the particle system
	public void Update () {
		if(Time.timeSinceLevelLoad > nextToggle) {
			if(particleSystem.isStopped) {
				particleSystem.Play();
			} else {
				particleSystem.Stop();
			}
			nextToggle = Time.timeSinceLevelLoad + Random.Range(minTime, maxTime);
		}
	}
}
