using UnityEngine;
/*
ATTACH TO:  Unlock Planes GUIText ( DebugMainMenu )
AFFECTS:    PlanesSelected
AFFECTED BY:   -
*/
[System.Serializable]
public class DebugMainMenu : MonoBehaviour
{
    //public
    public GUIText unlockAll;
    public GUIText resetPreferences;
    public Locks locks;
    
    public bool alwaysTrue = true;
    
    public void Start () 
    {
    	// Requires an object named "Locks" in the scene, or this line throws.
    	locks = (Locks)GameObject.Find("Locks").GetComponent(typeof(Locks));  //finding locks object
    }

    public void Update()
    {        
        Vector2 touchPos = new Vector2();
        foreach (Touch touch in Input.touches)
        {
            touchPos = touch.position;                                    //getting position of touch

            // Acts only when a touch ends, so a held finger triggers once.
            if (touch.phase == TouchPhase.Ended)                         //touch ended                               
            {             
                if (unlockAll.HitTest(touchPos))  //touch was for unlocking planes
                {                   
                    // Each element is hidden after use so the same touch cannot fire it again.
                    unlockAll.gameObject.SetActive(false);                //deactivate unlock element
					Locks.UnlockAll( );          //Unlock all                      
                }
                else if (resetPreferences.HitTest(touchPos))  //touch was for resetting preferences
                {                 
                    resetPreferences.gameObject.SetActive(false);                //deactivate reset element
                    Locks.Reset( );                  //Reset                          
                }                            
            }
        }

    }
}
