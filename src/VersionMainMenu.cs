/*
 * Writes the localized Version term, formatted with 2.6, into the sibling UILabel at start;
 * calling poke again rewrites it.
 */
using UnityEngine;
using System;

[Serializable]
public class VersionMainMenu : MonoBehaviour {
	public virtual  void  Start (){
		poke ();
	}
	public virtual  void  poke (){
		var  label  = (UILabel)GetComponent(typeof(UILabel));
		label.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Version"),"2.6");
	}
}
