/*
 * Starts from the follow camera's pose each time it is enabled, then stays put and turns every
 * frame to keep the settings target in view.
 */
using UnityEngine;
using Vectrosity;

[System.Serializable]
public class StoppedCamera : MonoBehaviour{

	public Camera followCamera;
	public Settings settings;
	
	public virtual void Start (){
	}
	
	public virtual void LateUpdate (){
    	if(settings.target){
			transform.LookAt(settings.target);
		}
	}
	
	public virtual void OnEnable (){
		transform.position = followCamera.transform.position;
		transform.rotation = followCamera.transform.rotation;		
	}
	
	public virtual void Main (){
	}
}
