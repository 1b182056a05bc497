using UnityEngine;
/*
ATTACH TO:  UIButton prefab
AFFECTS:    -
AFFECTED BY:   -
*/
[System.Serializable]
public class ColorChangeHandler : MonoBehaviour
{
	//public
	public GameObject normalBack;
	public GameObject pressedBack;
	
	public bool pressed = false;
	
    //called when mouse is down (can be both touch or mouse)
    public void Pressed() 
    {
    	// The button visuals follow the pressed flag only through StateChanged, so both handlers
    	// set the flag first.
    	pressed = true;
    	StateChanged();
    }
    
    //called when mouse is up (can be both touch or mouse)
    public void Released() 
    {
    	pressed = false;
    	StateChanged();
    }
    
    public void StateChanged()
    {		
    	// Exactly one of the two backgrounds is active at any time.
    	if( pressed ) //color change
    	{
    		normalBack.SetActive(false);
    		pressedBack.SetActive(true);
    	}
    	else // color back
    	{
    		normalBack.SetActive(true);
    		pressedBack.SetActive(false);
    	}
    }
}
