/*
 * Shows the speed of the plane picked by SwitchPlane as a whole number in the GUIText, refreshed
 * every physics step; nothing is shown until SwitchPlane has run.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SpeedScript : MonoBehaviour{

	private PlaneMovement planeMovement;
	public Settings settings;
	public float showSpeed;//smooth the number

	public virtual void SwitchPlane (){
		planeMovement = (PlaneMovement)settings.target.gameObject.GetComponent("PlaneMovement");
	}
	
	public virtual void FixedUpdate (){
	    if(planeMovement != null){
			guiText.text = String.Empty + planeMovement.speed.ToString("0");
			showSpeed = planeMovement.speed;
			guiText.text = String.Empty + showSpeed.ToString("0");
		}
	}
	
	public virtual void Main (){
	}
}
