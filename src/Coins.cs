/*
 * Shows the player's coin count from Locks.coins on a GUIText HUD element, and places and sizes
 * that text for the device Locks reports. Start runs once: without a GUIText the component
 * disables itself; otherwise it picks a font size and viewport position for iPad, iPhone or
 * Android. On smaller screens with a background texture assigned, it hides the background, pins
 * the text to the top-right corner and clears backgroundShowing. Update then rewrites the text
 * only when Locks.coins differs from the cached count, adding a "Coins: " prefix when the
 * background is hidden.
 */
using UnityEngine;
/*
ATTACH TO:  GUIText HUD Object
AFFECTS:    -
AFFECTED BY:   Locks
*/
[System.Serializable]
public class Coins : MonoBehaviour
{
	//public
	public int coins = -1;
	public bool mainMenu = false;
	
	public GUITexture coinBackgroundTexture;
	/// <summary>
	/// Picks the text format in Update: a bare number over the background, or "Coins: " plus the
	/// number once Start has hidden the background.
	/// </summary>
	public bool backgroundShowing = true;
	
	public void Start () 
	{
		if( !this.guiText )						
		{
			print ("Coins needs a GUIText component!");	//Checking if attached in right place.
			this.enabled = false;								//Coins doesn't needs this.enabled for now.
		}
		else
		{
			guiText.material.color = Color.black;
			bool scale = true;	
			// The Android branch is only tried when the device is neither iPad nor iPhone; a
			// platform matching none keeps its scene defaults and leaves scale true.
			if( Locks.device == Device.iPad )
			{
				guiText.fontSize = 36;				
				guiText.transform.position = new Vector3( 0.914f, guiText.transform.position.y, guiText.transform.position.z );
				guiText.transform.position = new Vector3( guiText.transform.position.x, 0.948f, guiText.transform.position.z );
				guiText.anchor = TextAnchor.LowerLeft;
				// For example, a 1024-wide iPad screen with a texture assigned sets scale false,
				// while a 2048-wide screen keeps the background.
				if( coinBackgroundTexture && Screen.width <= 1024 ) scale = false;
			}
			else if( Locks.device == Device.iPhone )
			{
				guiText.fontSize = 16;
				guiText.transform.position = new Vector3( 0.904f, guiText.transform.position.y, guiText.transform.position.z );
				guiText.transform.position = new Vector3( guiText.transform.position.x, 0.958f, guiText.transform.position.z );
				guiText.anchor = TextAnchor.LowerLeft;
				if( coinBackgroundTexture && Screen.width <= 960 ) {scale = false; guiText.fontSize = 24;}
			}else if( Locks.os == OS.Android )
			{				
				guiText.fontSize = 34;
				guiText.transform.position = new Vector3( 0.904f, guiText.transform.position.y, guiText.transform.position.z );
				guiText.transform.position = new Vector3( guiText.transform.position.x, 0.952f, guiText.transform.position.z );
				guiText.anchor = TextAnchor.LowerLeft;
				if( coinBackgroundTexture && Screen.width < 1300 ) {guiText.fontSize = 36; scale = false;}
			}
		
			// Scale only turns false when coinBackgroundTexture is assigned, so the next line
			// always has a texture to deactivate.
			if( !scale )
			{
				coinBackgroundTexture.gameObject.SetActive(false);
				guiText.fontStyle = FontStyle.Normal;
				guiText.anchor = TextAnchor.UpperRight;
				int x = 0;
				// Viewport position goes to (0,0) so the pixel offsets below are measured from the
				// lower-left corner of the screen.
				guiText.transform.position = new Vector3( x, guiText.transform.position.y, guiText.transform.position.z );
				int y = 0;
				guiText.transform.position = new Vector3( guiText.transform.position.x, y, guiText.transform.position.z );
				
				// On a 960x640 screen this gives an offset of (950.4, 633.6), about 1% in from the
				// top-right corner, with the text anchored UpperRight.
				guiText.pixelOffset = new Vector2( Screen.width - Screen.width * 0.01f, guiText.pixelOffset.y );
				guiText.pixelOffset = new Vector2( guiText.pixelOffset.x, Screen.height - Screen.height * 0.01f );
				
				backgroundShowing = false;
			}

		}
    }
    
    
    
    public void Update () 
    {
    	// Because coins starts at -1, the first Update writes the text unless Locks.coins is
    	// itself -1.
    	if( coins != Locks.coins )	//If coins changed, print new coins
    	{
	    	coins = Locks.coins;		
	    	if( backgroundShowing ) guiText.text = string.Empty + coins;
	    	else guiText.text = "Coins: " + coins;
    	}

    }
}
