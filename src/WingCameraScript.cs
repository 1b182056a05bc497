/*
 * Places this camera around settings.target in LateUpdate. The target must exist before OnEnable,
 * which reads its PlaneMovement and the follow camera's PlaneFollow height and distance. One
 * placement runs per frame: an orbit from stored drag angles when allowPositioning is set, a view
 * from the plane's right when wing is set, a fixed mount when below is set, or else a view from
 * ahead. xUpdate turns touch drags into the orbit angles. With settings.useSkyboxCamera on, a
 * skybox camera copies this camera's pose and is shown only while this component is enabled.
 */
using UnityEngine;
using System;
[Serializable]
public class WingCameraScript : MonoBehaviour {
	public  float  xDist  = 25;
	public  float  yDist  = 10;
	public  float  distMod  = 1;
	public  Camera  followCamera ;
	public  float  heightAdd  = 3;
	public  float  frontHeightMod  = 1.2f;
	public  float  wingDistanceMod  = 0.8f;
	public Settings settings;
	private  float  distance ;
	private  float  curDistance ;
	private  float  height ;
	private  bool  alwaysTrue  = true;
	private  Vector2  downPosition ;
	private  Vector3  origRot ;
	private  Rect  touchZone ;
	private  bool  dragging ;
	private  float  rotDelta ;
	private  float  rotDeltaCurrent ;
	private  float  xMin  = 48.5f;
	private  PlaneMovement  planeMovement ;
	public  Camera  skyboxCamera ;
	public  bool  allowPositioning ;
	public  bool  wing  = true;
	public  bool  below ;
	private  float  rotDeltaVert ;
	private  float  rotDeltaVertCurrent ;
	public  float  touchMargin  = 0.25f;
	public  float  vtolYAdd  = 3;
	public  float  vtolRotation  = 60;
	public virtual   void  Start (){
		var  width = Screen.width;
		var  height = Screen.height;
		float marginX = Screen.width*touchMargin;
		float marginY = Screen.height*touchMargin;
		float xMax = width - marginX;
		float yMax = height - marginY;
		// The touch zone begins touchMargin of the screen size in from the bottom-left corner;
		// drags only start inside it.
		touchZone = new Rect(marginX,marginY,xMax,yMax);
		// Initial orbit angles: 233 degrees of yaw, with pitch at the xMin floor.
		rotDelta = 233;
		rotDeltaVert = xMin;
		// Clearing only depth keeps the skybox camera's image behind this camera's output.
		if (settings.useSkyboxCamera) GetComponent<Camera>().clearFlags=CameraClearFlags.Depth;
	}
	public virtual   void  xUpdate(){
		// Touches are read only while orbiting is allowed and settings.inputOK is set.
		if(!allowPositioning || !settings.inputOK ) return;
		var  p   = new Vector2();
		var  startTouch = false ;
		var  moveTouch = false ;
		var  endDrag = false ;
		foreach(var t in Input.touches){
			p = t.position;
			if(t.phase == TouchPhase.Began && touchZone.Contains(p)){
				startTouch = true;
			}
			else if(t.phase == TouchPhase.Ended){
				endDrag = true;
			}
			else if(t.phase == TouchPhase.Moved){
				moveTouch = true;
			}
			
			if(startTouch || endDrag || moveTouch){
				if(startTouch){
					// A new touch inside the zone anchors the drag at its position.
					dragging = true;
					downPosition = p;
				}
				else if (endDrag){
					dragging = false;
					// On release while grounded, the pending pitch is raised if needed so the
					// total is not below xMin. Both pending angles are then folded into the stored
					// ones and cleared.
					if(rotDeltaVertCurrent+rotDeltaVert < xMin && planeMovement.grounded) rotDeltaVertCurrent=xMin-rotDeltaVert;
					rotDelta += rotDeltaCurrent;
					rotDeltaCurrent = 0;
					rotDeltaVert +=rotDeltaVertCurrent;
					rotDeltaVertCurrent = 0;
				}
				else if(moveTouch ){
					if(dragging){
						var  delta  = p-downPosition;
						// Pending angles change by 0.1 degree per pixel from the anchor, offset by
						// origRot, so a 100-pixel rightward drag adds 10 degrees of yaw.
						rotDeltaCurrent = origRot.x+delta.x*0.1f;
						rotDeltaVertCurrent = -origRot.y+delta.y*0.1f;
					}
				}
			}
		}
		if (settings.useSkyboxCamera) {
			skyboxCamera.transform.position = transform.position;
			skyboxCamera.transform.rotation = transform.rotation;
		}
	}
	public virtual  void  LateUpdate (){
		if (!settings.target) return ;
		var  tY = settings.target.eulerAngles.y;
		var  cX  = transform.eulerAngles.x;
		var  cZ  = transform.eulerAngles.z;
		var  cY  = transform.eulerAngles.y;
	    // The camera's own angles are replaced by the target's, so the orbit follows the target's
	    // full orientation.
	    cX  = settings.target.eulerAngles.x;
	    cZ  = settings.target.eulerAngles.z;
	    cY = tY;
		transform.position = settings.target.position;
		if (settings.crashed || planeMovement.crashed) {
			// After a crash, the distance eases toward 3.5 times the base each frame, pulling the
			// camera back; otherwise it is reset to the base at once.
			curDistance = Mathf.Lerp (curDistance, distance * 3.5f, Time.deltaTime);
		} else { 
            curDistance = distance;
        }
		if (allowPositioning) {
			var  rotation  = Quaternion.Euler (cX, cY, cZ);
			var  vert  = (rotDeltaVert+rotDeltaVertCurrent);
			// While grounded, pitch is floored at xMin, the same rule applied on release.
			if(vert < xMin && planeMovement.grounded) vert = xMin;
			var  horiz  = rotation.eulerAngles.y+(rotDelta+rotDeltaCurrent);
			{var euler=rotation.eulerAngles;euler.y=horiz;rotation.eulerAngles = euler;}
			var  xp  = rotation.eulerAngles.x+vert;
			{var euler=rotation.eulerAngles;euler.x=xp;rotation.eulerAngles = euler;}
			// Steps back along the rotated diagonal (1,1,1), so the camera sits curDistance·√3
			// from the target.
			transform.position = transform.position - rotation*Vector3.one*curDistance;
			transform.LookAt (settings.target);
		} else if (wing) {
			var  wrotation  = Quaternion.Euler (0, cY, 0);
			// Height is a third of the follow height plus heightAdd above the target.
			var  y  = settings.target.position.y+height*.333f+ heightAdd;
			{var position=transform.position;position.y=y;transform.position = position;}
			// Subtracting the left vector puts the camera on the target's right in its heading
			// frame, scaled by wingDistanceMod and frontViewMod.
			transform.position = transform.position - wrotation*Vector3.left*curDistance*wingDistanceMod * planeMovement.frontViewMod;
			transform.LookAt (settings.target);
		} else if (below) {
			if (planeMovement.belowCameraPosition != null) {
				transform.rotation = planeMovement.belowCameraPosition.rotation;
				transform.position = planeMovement.belowCameraPosition.position;
				// VTOL planes pitch the mounted camera a further vtolRotation degrees and raise it
				// by vtolYAdd.
				if (planeMovement.vtol) {
					var  nX  = transform.eulerAngles.x+vtolRotation;
					{var euler=transform.eulerAngles;euler.x=nX;transform.eulerAngles = euler;}
					var  y  = transform.position.y+vtolYAdd;
					{var position=transform.position;position.y=y;transform.position = position;}
				}
			}
		} else {
			var  rotation  = Quaternion.Euler (0, cY, 0);
			var  y  = settings.target.position.y+height*frontHeightMod;
			{var position=transform.position;position.y=y;transform.position = position;}
			// Only yaw is used, so the camera stays level. It sits ahead of the plane by
			// curDistance·distMod·frontViewMod, and a quarter of that to its left.
			transform.position = transform.position - rotation*new Vector3(.25f, 0, -1) * curDistance*distMod * planeMovement.frontViewMod;
			transform.LookAt (settings.target);
		}
		if (settings.useSkyboxCamera) {
			skyboxCamera.transform.position = transform.position;
			skyboxCamera.transform.rotation = transform.rotation;
		}
	}
	public virtual   void  OnEnable (){
		planeMovement = (PlaneMovement)settings.target.GetComponent(typeof(PlaneMovement));
		var  follow  = (PlaneFollow)followCamera.GetComponent("PlaneFollow");
		// Base height and distance come from the follow camera's PlaneFollow; views other than
		// wing divide them by the Android modifiers.
		height = follow.height;
		distance = follow.distance;
		if (!wing) {
			distance /= settings.androidDistanceMod;
			height /= settings.androidHeightMod; 
		}
		if (settings.useSkyboxCamera)	skyboxCamera.gameObject.SetActive(true);
	}
	public virtual  void  OnDisable (){
		if (settings.useSkyboxCamera) skyboxCamera.gameObject.SetActive (false);
	}
}
