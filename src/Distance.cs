using UnityEngine;
/*
ATTACH TO:  GUIText HUD Object
AFFECTS:    -
AFFECTED BY:   Game
*/
[System.Serializable]
public class Distance : MonoBehaviour
{

//public
	public Settings settings;
	
	private Transform target;
	public Transform destination;
	
	private float startingDistance;
	public bool tooClose=false;
	
	public UILabel label;
	

	public int updateCount;
	
	private string labelText;
	
	public void Start () 
    {	
		label = (UILabel)GetComponent(typeof(UILabel));
		updateCount = 100;
		
		//localize description text
		labelText = I2.Loc.LocalizationManager.GetTermTranslation("HudDistance");
	    // Falls back to an English format string that keeps the {0} slot for the distance.
	    if (labelText == null || labelText.Equals(string.Empty))  //These two if statements just check if the description is empty and if it is then sets description string to default language
	        labelText = "DISTANCE: {0}";
    }

	
	public void SwitchPlane()
	{
		target = settings.target;
		// The finish point is found by name, so the scene must contain "Airport<n>FinishPoint" for
		// Game.destinationAirport.
		destination = GameObject.Find("Airport"+Game.destinationAirport+"FinishPoint").transform;
		if( !target || !destination ) return;
		startingDistance = Vector3.Distance( target.position, destination.position ) * 0.01f;
	}

	
    public void FixedUpdate () 
    {
    	if( !target | !destination ) return;
    	
    	// Setting updateCount to 100 makes the numeric label refresh on the first step after
    	// tooClose clears.
    	if( tooClose ) {label.text = string.Format( labelText, "-" ); updateCount = 100;}
    	else
    	{
    		// After each write the counter restarts at 0, so the label is rewritten every seventh
    		// FixedUpdate.
    		if( updateCount++ > 5 )
    		{
    			updateCount = 0;
    			// Horizontal distance only, in hundreds of units truncated, e.g. 1234 units shows
    			// 12.
    			int distance = (int)( Vector3.Distance( new Vector3( target.position.x ,0, target.position.z ), new Vector3( destination.position.x ,0, destination.position.z ) ) * 0.01f );
	    		label.text = string.Format( labelText, distance );
    		}
    	}
	}
}
