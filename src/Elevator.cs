using UnityEngine;
[System.Serializable]
public class Elevator : MonoBehaviour
{
	public float yMax =0;				//Max height Elevator goes to
	public float yMin =0;				//Min height Elevator goes to
	public float speedFactor = 2000;	//Used to calculate speed based on distance to target
	public float target =0;				//Current target height
	public float closeEnough = 0.1f;		//How close does Elevator get to target before retargeting
	public float maxSpeed = 10;		//Maximum speed for Elevator
	public float maxPause = 8;		//longest amount of time Elevator will pause
	public float minPause = 2;		//Shortest amount of time elevator will pause
	public float pauseDone =0;			//Time Elevator can start moving
	
	
   	public void Start () 
   	{
		// Random start height within yMin..yMax.
		float yPos = Random.Range( yMin, yMax );					//Random start location for Elevator
		this.transform.position = new Vector3( this.transform.position.x, yPos, this.transform.position.z );
		retarget();													//Find a target to move towards
    }

    public void FixedUpdate () 
    {
    	//Wait until pause period is done before moving
    	if( !(Time.timeSinceLevelLoad >= pauseDone) ) return;		
    	
    	//Move towards target and retarget when close enough
		float distance = target - transform.position.y;				//distance = the distance the elevator needs to move to reach target
		// The step scales with the remaining distance. 100 units with speedFactor 2000 and a 0.02
		// s step gives 2.5 per step, then maxSpeed caps it.
		distance /= (speedFactor * Time.fixedDeltaTime);
		if( distance >= 0 )											//Make sure the distance isn't too high
		{
			if( distance > maxSpeed ) distance = maxSpeed;
			// Retargeting also sets a new pause, but the small step already computed is still
			// applied this frame.
			if( distance < closeEnough ) retarget();
		}
		else
		{
			if( distance < -maxSpeed ) distance = -maxSpeed;
			// Mirror of the upward case for downward travel.
			if( distance > -closeEnough ) retarget();
		}
		
		
		this.transform.position = new Vector3( this.transform.position.x, this.transform.position.y + distance, this.transform.position.z );
	}
	
	//Function for finding a new target and time to pause at that place
	public void retarget()
	{
		float ran = Random.value;									//This and next two if lines are 15% chance to go to max ,15% chance to go to minimum, and 70% random height between
		if( ran < 0.15 ) target = yMax;
		else if( ran < 0.30) target = yMin;
		else target = Random.Range( yMin, yMax );
		// Movement waits until this time, measured from level load.
		pauseDone = Time.timeSinceLevelLoad + Random.Range( minPause, maxPause );        //Set how long this Elevator will pause at current target
	}
}
