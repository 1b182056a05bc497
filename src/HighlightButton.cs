/*
 * Tints a GUITexture with selectedColor while a held touch is on it. It can keep the tint after a
 * touch is released on it, and the selection clears when the object is disabled.
 */
using UnityEngine;

public class HighlightButton : MonoBehaviour {
	
	public  Color selectedColor = new Color(0.75F, 0.8F, 0.88F, 0.76F);
	public  bool stayHighlightedAfterSelection = true;
	public bool stayHighlightedOnlyOnUp = false;
	private Color origColor;
	
	public bool selected = false;
	
	private bool alwaysTrue = true;
	
	public bool acceptInput = true;
	public Settings settings;
	
	public void Start () {
		
		origColor = guiTexture.color;
		
		acceptInput = true;

	}

	public void OnDisable () {
		selected = false;
	}

	public void Update ()
	{

		// Returns early unless settings reports paused, so highlighting works only while paused or
		// when no settings is assigned.
		if(settings && !settings.paused) { return; }

		if (acceptInput == false) {
			
			if(selected == false) {
				guiTexture.color = origColor;
			}
			return;
		}

		bool touching = false;
		
		foreach (Touch touch in Input.touches) {
			
			if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
				
				if(guiTexture.HitTest(touch.position)) {
					guiTexture.color = selectedColor;
					touching = true;
				}

			}
		}


		
		// The original colour comes back unless a touch is on the button or it has been selected.
		if(!touching && !selected) {
			guiTexture.color = origColor;
		}
		
		if(stayHighlightedAfterSelection) {
			foreach (Touch touch in Input.touches) {
				if(touch.phase == TouchPhase.Ended) {
					
					if(guiTexture.HitTest(touch.position)) {
						guiTexture.color = selectedColor;
						selected = true;
					}
				
				}
				
			}
			
		}
		
	}
	
}
