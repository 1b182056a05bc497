/*
 * Cockpit camera that copies settings.target's rotation every LateUpdate, sits one unit behind it
 * and is raised by a height offset. It can also move a skybox camera to the same pose.
 */
using UnityEngine;

public class InsideCameraScript : MonoBehaviour {


	
	public  Camera  followCamera;
	public  Settings  settings;
	private float distance; // 3rd person
	private float height; // for compensating with follow cam 
	public  float heightOffset = 6;
	
	public  Camera  skyboxCamera;
	
	public void Start() {
		
		// Clearing depth only keeps the colour that cameras drawn earlier left behind.
		if(settings.useSkyboxCamera)
			camera.clearFlags = CameraClearFlags.Depth;
		
	} 
	
	public void LateUpdate() {
		if(!settings.target)
			return;
		
		float wantedRotationAngle = settings.target.eulerAngles.x;
		float wantedRoll = settings.target.eulerAngles.z;
		float wantedAngle = settings.target.eulerAngles.y;
		
		// For example, a target y of 100 with a follow height of 9 gives 103, and heightOffset 6
		// then puts the camera at 109.
		float wantedHeight = settings.target.position.y + height/3;
		
		float currentRotationAngle = transform.eulerAngles.x;
		float currentRoll = transform.eulerAngles.z;
		float currentAngle = transform.eulerAngles.y;
		
		float currentHeight = transform.position.y;
		
		// The current values are overwritten by the wanted ones, so the camera snaps with no
		// smoothing.
		currentRotationAngle = wantedRotationAngle;
		currentRoll = wantedRoll;
		currentAngle = wantedAngle;
		currentHeight = wantedHeight;
		
		Quaternion currentRotation = Quaternion.Euler(currentRotationAngle, currentAngle, currentRoll);
		
		transform.position = settings.target.position;
		// Moves back one unit along the forward direction of a rotation built from the target's
		// Euler angles.
		transform.position = transform.position - (currentRotation * Vector3.forward);
		
		Vector3 position = transform.position;
		position.y = currentHeight + heightOffset;
		transform.position = position;
		
		transform.rotation = settings.target.rotation;
		
		if(settings.useSkyboxCamera) {
			skyboxCamera.transform.position = transform.position;
			skyboxCamera.transform.rotation = transform.rotation;
		}
		
	}
	
	public void OnEnable() {
		
		// Reads the follow camera's values each time this camera is enabled, so it picks up their
		// current values.
		PlaneFollow pf = (PlaneFollow) followCamera.GetComponent("PlaneFollow");
		height = pf.height;
		distance = pf.distance;
		
		if(settings.useSkyboxCamera)
			skyboxCamera.gameObject.SetActive(true);
		
		
	}
	
	public void OnDisable() {
		
		if(settings.useSkyboxCamera)
			skyboxCamera.gameObject.SetActive(false);
		
	}
}
