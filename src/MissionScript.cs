/*
 * Turns this object about its local Z axis to point from the player's plane toward the destination
 * airport, and can instead set an angle from a fixed number for each airport. The destination
 * objects are found by a name built from Game.destinationAirport. FixedUpdate refreshes the
 * rotation only on every fifth step and only once a plane and a destination are both known.
 */
using UnityEngine;

[System.Serializable]
public class MissionScript : MonoBehaviour
{
	 public GameObject destination;
	 private GameObject plane;
	 public Settings settings;
    
	 public bool outlinedIndicator;
     public bool on;
 	 public float offset = 180; 
	 
	 public bool destinationOn;
	 public GameObject destination2;
	 private PlaneMovement planeMovement;
	 private float altitude;
	 public DirectionScript directionDial;
	 
	 public int updateCount;
	 
	/// <summary>
	/// plane is assigned only here, so FixedUpdate does nothing until SwitchPlane has run; VTOL
	/// planes aim at the helipad, and other planes fall back to the Start lookup.
	/// </summary>
	public void SwitchPlane () {
		plane = settings.target.gameObject;
		planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent("PlaneMovement");
		if(planeMovement.vtol) {
			destination = GameObject.Find("Airport" + Game.destinationAirport + "Helipad");
			destination2 = GameObject.Find("Airport" + Game.destinationAirport + "Helipad");
		}
		else Start();
	} 
	
	//********************************************
	public void Start () {
		// A destination number of 0 or less leaves both targets unchanged; if no object has the
		// built name, destination becomes null and FixedUpdate skips it.
		if(Game.destinationAirport > 0) {
			destination = GameObject.Find("Airport" + Game.destinationAirport + "SafeLandingZone");
			destination2 = GameObject.Find("Airport" + Game.destinationAirport + "SafeLandingZone");
			
			if(Game.destinationAirport == 24) {
				destination = GameObject.Find("Airport" + Game.destinationAirport + "FinishPoint");
				destination2 = GameObject.Find("Airport" + Game.destinationAirport + "FinishPoint");
			}
		}
		
		// Starting above 4 makes the first eligible FixedUpdate refresh at once; after that the
		// counter runs 1 to 5, so the dial turns every fifth step.
		updateCount = 100;
	}
	 
	//********************************************
	public void FixedUpdate () {
    	if(on && plane != null && destination != null) {
			updateCount = updateCount + 1;
			if(updateCount > 4) {
				updateCount = 0;
				
		 		Vector3 targetDir = plane.transform.position - destination.transform.position;
		    	if (targetDir != Vector3.zero) {
					Quaternion q = Quaternion.LookRotation (targetDir);
					// Example: a heading of 90 with a dial offset of 0 and an offset of 180 gives
					// z = -270.
					float newZ = -q.eulerAngles.y + directionDial.offset - offset;
			    	Quaternion q2 = transform.localRotation;
			    	Vector3 v = q2.eulerAngles;
			    	v.z = newZ;
			    	q2.eulerAngles = v;
			    	transform.localRotation = q2;
				}
				
				// When destinationOn is set, this angle replaces the heading written above in the
				// same step; airport 1 gives 3692 * .016 = 59.07, so z = 120.93, and numbers above
				// 7 share airport 7's value.
				if (destinationOn) {
					if(Game.destinationAirport == 1) {
						altitude = 3692;
					} else if(Game.destinationAirport == 2) {
						altitude = 11895;
					} else if(Game.destinationAirport == 3) {
						altitude = 19219;
					} else if(Game.destinationAirport == 4) {
						altitude = 10007;
					} else if(Game.destinationAirport == 5) {
						altitude = 11101;
					} else if(Game.destinationAirport == 6) {
						altitude = 8254;
					} else if(Game.destinationAirport == 7) {
						altitude = 16990;
					} else {
						altitude = 16990;
					}
					altitude *= .016f;
					
					float newAngle = -altitude + 180;
			    	Quaternion q3 = transform.localRotation;
			    	Vector3 v2 = q3.eulerAngles;
			    	v2.z = newAngle;
			    	q3.eulerAngles = v2;
			    	transform.localRotation = q3;
				}
			}
		}
   	}     
}
