using UnityEngine;

[System.Serializable]
public class DebugLoc : MonoBehaviour {

    public void Start()
    {
        // Logs the world position once, at start.
        print(transform.position);
    }
    // Update is called once per frame
    public void Update () {
	
	}
}
