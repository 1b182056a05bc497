/*
 * Shows the current plane's height above ground in a label, in FixedUpdate, once SwitchPlane has
 * taken the PlaneMovement from settings. When the height is -1 and the plane is airborne, and is
 * either VTOL or at or above minimum airspeed, a raycast along PlaneMovement.raycastDir fills it
 * in.
 */
using UnityEngine;
/*
ATTACH TO:  GUIText HUD Object
AFFECTS:    -
AFFECTED BY:   PlaneMovement
*/
[System.Serializable]
public class Height : MonoBehaviour
{
	//public
	public Settings settings;
	
	private PlaneMovement plane;
	
	public UILabel label;

	public int updateCount;
	
	public void Start () 
    {
		label = (UILabel)GetComponent(typeof(UILabel));
		updateCount = 100;
    }
    
    
    
    public void SwitchPlane()
    {
    	plane = settings.planeMovement;
    }
    

    public void FixedUpdate () 
    {
    	if( !plane ) return;
    	
    	if( plane.height == -1 && !plane.grounded )
    	if( plane.vtol || !(plane.speed < plane.minimumAirspeed) )
    	{ 
    		RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(plane.transform.position, PlaneMovement.raycastDir, out hit))
				plane.height = (int)hit.distance;
		}
		// Negative heights blank the label, and zero shows "00".
		if( plane.height < 0 ) label.text = string.Empty;
		else if( plane.height == 0 ) label.text = "00";
		else
		{	
			// For example, height 57 gives 5+1 = 6, shown as "06"; height 123 gives 13.
			int height = (plane.height / 10)+1;
			if (height < 10)
				label.text = string.Empty + 0 + height;
			else
				label.text = string.Empty + height;
		}
	}
}
