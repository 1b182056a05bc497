/*
 * Removes this object at start unless the saved environment is day or dusk; an unset preference
 * counts as day.
 */
using UnityEngine;
using System;

[Serializable]
public class DestroyInFogNightStorm : MonoBehaviour {
	public virtual void Start (){
		var time = PlayerPrefs.GetString("optionenvironment","day");
		if (time!=null && !time.Equals("day") && !time.Equals("dusk")){
			MonoBehaviour.Destroy(this.gameObject);
		}

	}
}
