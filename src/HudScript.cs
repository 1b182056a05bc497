/*
 * Turns the transform's screen-fraction position into a pixel-inset offset once at start, then
 * zeroes the transform's x and y, so the texture is placed by pixelInset alone.
 */
using UnityEngine;

#pragma warning disable
[RequireComponent(typeof(GUITexture))]
public class HudScript : MonoBehaviour {
	
	private GUITexture gui;
	
	private Rect defaultRect;
	
	private Vector2 guiCenter;
	
	public void Start()
	{
		gui = (GUITexture) GetComponent(typeof(GUITexture));
		defaultRect = gui.pixelInset;
		// For example, a transform x of 0.5 on an 800-pixel-wide screen adds 400 to the inset x.
		defaultRect.x += transform.position.x * Screen.width;
		defaultRect.y += transform.position.y * Screen.height;
		Vector3 position = transform.position;
		position.x = 0;
		transform.position = position;
		position = transform.position;
		position.y = 0;
		transform.position = position;
		guiCenter.x = defaultRect.x;
		guiCenter.y = defaultRect.y;
		Rect inset = gui.pixelInset;
		inset.x = guiCenter.x;
		gui.pixelInset = inset;
		inset = gui.pixelInset;
		inset.y = guiCenter.y;
		gui.pixelInset = inset;
	}
	
	public void Disable () {
		gameObject.SetActive(false);
	}
	
	
	public void Update() {
		
	}
}
