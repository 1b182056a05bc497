/*
 * Sizes the full-screen background and the logo once on start; the logo's size scales with a tenth
 * of the average screen side.
 */
using UnityEngine;

public class Achievements : MonoBehaviour {

	public GUITexture background;
	public GUITexture menuLogo;
	
	private bool alwaysTrue = true;
	
	// Use this for initialization
	public void Start () {
		// On 1920x1080 this gives 150, so the logo is 900x210 and its corner sits at 25% of the
		// width and 80% of the height.
		float factor = Screen.height + Screen.width;
		factor /= 2;
		factor *= 0.1f;
		
		background.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		menuLogo.pixelInset = new Rect(Screen.width * 0.25f, Screen.height * 0.80f, factor * 6, factor * 1.4f);
	}
	
	public void Main () {
	
	}
}
