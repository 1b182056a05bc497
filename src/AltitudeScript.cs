/*
 * Turns a dial needle about z from the selected plane's height, scaled down and subtracted from
 * offset.
 */
using UnityEngine;

public class AltitudeScript : MonoBehaviour {

	private PlaneMovement planeMovement;
	
	public Settings settings;
	
	public float offset = 180; 
	
	public bool slowIndicator;
	
	private float altitude;
	public float factor = 1;
	
	public AltitudeScript() {
		
	}
	
	public void SwitchPlane()
    {
		planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent("PlaneMovement");
	}
    
	public void FixedUpdate()
    {
		if (planeMovement != null) {
			altitude = planeMovement.positiony;
			
			// At height 1000 with factor 1, the fast scale gives 70 and a rotation of 110;
			// slowIndicator gives 8 and a rotation of 172.
			if (slowIndicator) altitude *= 0.008f*factor;			
			else altitude *= 0.07f*factor;
			
			float rotation = -altitude+offset;
			
			Quaternion newtrans = this.transform.localRotation;
			Vector3 euler = newtrans.eulerAngles;
			euler.z = rotation;
			newtrans.eulerAngles = euler;		
			this.transform.localRotation = newtrans;
		}
	}
	
	public void Main () {}
}
