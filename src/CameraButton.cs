/*
 * Places the camera-switch button by device and, while the HUD and settings allow input, switches
 * camera when a touch ends on it.
 */
using UnityEngine;

public class CameraButton : MonoBehaviour {

	public GUITexture buttonCamera;

	public Settings settings;
	public Game game;
	
	private bool alwaysTrue = true;
	
	public CameraButton() {}
	
	// Use this for initialization
	public void Start () {
		// This is the default layout; phones and Android tablets then replace it.
		buttonCamera.pixelInset = new Rect(Screen.width-Screen.height*0.12f, Screen.height*0.78f, Screen.height*0.085f, Screen.height*0.085f);		
		
		if(Locks.device == Device.iPhone)buttonCamera.pixelInset = new Rect(Screen.width-Screen.height*0.14f, Screen.height*0.74f, Screen.height*0.12f, Screen.height*0.12f);
		else if(Locks.device == Device.AndroidPhone)buttonCamera.pixelInset = new Rect(Screen.width-Screen.height*0.14f, Screen.height*0.74f, Screen.height*0.12f, Screen.height*0.12f);
		else if(Locks.device == Device.AndroidTablet)buttonCamera.pixelInset = new Rect(Screen.width*0.92f, Screen.height*0.73f, Screen.height*0.10f, Screen.height*0.10f);
		
		buttonCamera.enabled = true;
	}
	
	public void Update () {
		// Touches are ignored while the HUD is hidden or settings.inputOK is false.
		if (!game.hudActive) return;
		if (!settings.inputOK) return;
		Vector2 pos = new Vector2();
		foreach (Touch touch in Input.touches) {
			pos = touch.position;
			// Each touch that ends on the button calls ChangeCamera, so two such touches in one
			// frame switch the camera twice.
			if (touch.phase == TouchPhase.Ended) {
				if (buttonCamera.HitTest(pos)) {
					settings.ChangeCamera(false);
				}
			}
		}
	}
    
	public void Main () {}
}
