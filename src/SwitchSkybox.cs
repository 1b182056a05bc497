/*
 * Shows the current skybox's name in the GUIText every frame, then, once settings.inputOK allows,
 * walks the active touches checking whether one ended over the text.
 */
using UnityEngine;
using Vectrosity;
using System;

[System.Serializable]
public class SwitchSkybox : MonoBehaviour{

	public Settings settings;
	private bool alwaysTrue;
	
	public SwitchSkybox (){
		alwaysTrue = true;
	}

	public virtual void Start (){
	}
	
	public virtual void Update (){
	    guiText.text = RenderSettings.skybox.name;
	    var touchPos = new Vector2();
		if(!settings.inputOK)return;
		foreach (var touch in Input.touches) {
			touchPos = touch.position;
		    if(touch.phase == TouchPhase.Ended && guiText.HitTest(touchPos)){
			}
		}
	}
	
	public virtual void Main (){
	}
}
