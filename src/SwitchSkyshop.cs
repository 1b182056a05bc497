/*
 * When Settings.useSkyshop is on, replaces each renderer material whose name ends in _low with a
 * new copy of the material of the same base name loaded from Resources under #mats/. The array is
 * written back only if something changed.
 */
using UnityEngine;
using System;

[Serializable]
public class SwitchSkyshop : MonoBehaviour {
	public bool debug= false;
	public virtual void  Start ()
	{
		if (debug)		print ("useSkyshop="+Settings.useSkyshop);
		if (Settings.useSkyshop && renderer.sharedMaterials != null) {
			var mats = new Material[renderer.sharedMaterials.Length];
			var change = false;
		
			for (var i = 0; i < mats.Length; i++) {
				var  mat  =  renderer.sharedMaterials[i];

				mats[i] = mat;
				var name = mat.name;

				// Strips the 11-character instancing suffix, so "rock_low (Instance)" becomes
				// "rock_low" and then "rock".
				if (name.EndsWith(" (Instance)")) name = name.Substring(0,name.Length-11);

				if(debug) print (name);
				name = name.Trim();
				if (name.EndsWith("_low")) {
					name = name.Substring(0,name.Length-4);
					if(debug) print (name);
					var newMat = (Material)Instantiate(Resources.Load("#mats/"+name));
					change = true;
					mats[i] = newMat;
					if(debug) print(newMat);
				}
			}
			if(change) renderer.sharedMaterials = mats;
		}
	}
}
