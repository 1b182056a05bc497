/*
 * Turns a dial needle about z from the selected plane's speed, as a fraction of its top speed,
 * mapped into min..max and subtracted from offset.
 */
using UnityEngine;

public class Airspeed : MonoBehaviour {

	private PlaneMovement planeMovement;
	
	public Settings settings;
	
	private float speed;
	public float offset = 220; 
	
	public float min;
    public float max = 360;
	private float diff;
	
	public Airspeed()
    {

    }

    public void Start()
    {
		diff = max - min;
	}
	
	public void SwitchPlane()
    {
		// Until this runs, planeMovement is null and FixedUpdate leaves the needle alone.
		planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent("PlaneMovement");
	}
	
	public void FixedUpdate()
    {
		if (planeMovement != null) 
		{
			speed = planeMovement.speed / planeMovement.maxSpeed;		
			// With min 0 and max 360, half speed gives 180, so the rotation is 220 - 180 = 40
			// degrees.
			speed = speed * diff + min;
			
			float rotation = -speed+offset;
			
			Quaternion newtrans = this.transform.localRotation;
			Vector3 euler = newtrans.eulerAngles;
			euler.z = rotation;
			newtrans.eulerAngles = euler;		
			this.transform.localRotation = newtrans;
		}
	}
    
	public void Main () {}
}
