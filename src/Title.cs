/*
 * Fills this object's UILabel with the translated "Title" term at Start and on each poke.
 */
using UnityEngine;
using System;

[Serializable]
public class Title : MonoBehaviour {
	public virtual  void  Start (){
		poke ();
	}
	public virtual  void  poke (){
		var  label  = (UILabel)GetComponent(typeof(UILabel));
		label.text = I2.Loc.LocalizationManager.GetTermTranslation("Title");
	}
}
