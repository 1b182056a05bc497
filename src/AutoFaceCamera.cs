//このスクリプトを付けた3Dオブジェクトは常にカメラに正面を向きます
using UnityEngine;

public class AutoFaceCamera : MonoBehaviour {
	
	public Settings settings;
    
	public AutoFaceCamera() {
		
	}
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		// Every active camera is applied in turn, so when several are active the last one sets the
		// object's y angle: that camera's yaw plus 90 degrees.
		foreach (Camera camera in settings.cameras)	{
			if (camera.gameObject.activeSelf) {
				float rotation = camera.transform.rotation.eulerAngles.y+90;
		
				Quaternion newtrans = this.transform.rotation;
				Vector3 euler = newtrans.eulerAngles;
				euler.y = rotation;
				newtrans.eulerAngles = euler;		
				this.transform.rotation = newtrans;
			}
		}
	}
    
	public void Main () {}
}
