using UnityEngine;

[System.Serializable]
public class ShadowNoRotate : MonoBehaviour{

	public PlaneMovement planeMovement;
	public Transform plane;
	public Vector3 position;
	
	public virtual void Start (){
		// Unparenting below keeps the shadow from inheriting the plane's rotation, so it is
		// captured before being detached.
		plane = transform.parent;
		planeMovement = (PlaneMovement)transform.parent.gameObject.GetComponent(typeof(PlaneMovement));
		// The offset is taken in world space while still attached and is then re-added every
		// step, so the shadow stays where it was placed.
		position = transform.position - plane.position;
		transform.parent = null;
	}	
	
	/// <summary>
	/// Follows the plane's position only, never its rotation.
	/// </summary>
	public virtual void FixedUpdate (){
		transform.position = plane.transform.position + position;
		if(planeMovement.crashed)gameObject.SetActive(false);
	}
	
	public virtual void Main (){
	}
}
