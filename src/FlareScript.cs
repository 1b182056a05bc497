/*
 * Places the flare 20% of the way from the plane toward its parent's position on every frame, once
 * SwitchPlane has copied settings.target.
 */
using UnityEngine;
/*
ATTACH TO:  Flare
AFFECTS:    -
AFFECTED BY:   Settings
*/
[System.Serializable]
public class FlareScript : MonoBehaviour
{
	//public
	public Settings settings;
	public Transform plane;

    public void Update () 
    {
        if(transform.gameObject.activeInHierarchy && plane )
            transform.position = Vector3.Lerp( plane.position, transform.parent.position, 0.2f);
    }
    
    public void SwitchPlane()
    {
    	plane = settings.target;
    }
}
