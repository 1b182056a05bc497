/*
 * Steps through the screens array one at a time, keeping only the screen at index at active.
 */
using UnityEngine;
using System;

[Serializable]
public class Tutorial : MonoBehaviour {
	int at = 0;
	public  GameObject[]  screens;
	public  UILabel  button;
	public virtual   void  Start (){
		at = 0;
		show ();
	}
	public virtual  void  show (){
		for(var i = 0;i<screens.Length;i++)
			screens[i].SetActive (at == i);
	}
	public virtual  void  nextPressed (){
		// Going past the last screen returns to MenuMain. Reaching the last screen relabels the
		// button with the localized DoneButton term.
		if (++at >= screens.Length) {
			Application.LoadLevel("MenuMain");
		}
		else {
			if(at == screens.Length-1){	
				button.text=I2.Loc.LocalizationManager.GetTermTranslation("DoneButton");
			}
			show ();
		}
	}
}
