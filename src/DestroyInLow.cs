/*
 * Removes this object at start when the global quality is Lowest or Low.
 */
using UnityEngine;
using System;

[Serializable]
public class DestroyInLow : MonoBehaviour {
	public virtual   void  Start (){
		if (Locks.quality == Quality.Lowest || Locks.quality == Quality.Low)			Destroy (this.gameObject);
	}
}
