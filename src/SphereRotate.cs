/*
 * Spins the object about its y axis at speed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class SphereRotate : MonoBehaviour{
	public float speed;

	public virtual void Start (){
	}

	public virtual void Update (){
		transform.Rotate (new Vector3(0,speed*Time.deltaTime,0));
	}
	
	public virtual void Main (){
	}
}
