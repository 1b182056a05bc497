/*
 * Each frame moves the object along its local x and z by the input axes.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraMove : MonoBehaviour {
	public virtual void Update(){
        transform.Translate(Input.GetAxis("Horizontal"),0.0f,Input.GetAxis("Vertical"));
    }
}
