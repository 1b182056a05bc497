/*
 * Fills an unlock dialog's title and description labels with localized text for a plane or an
 * environment. It inserts the coin cost from the Locks tables.
 */
using UnityEngine;
using System;

[Serializable]
public class UnlockPlaneAlert : MonoBehaviour {
	public  UILabel  description;
	public  UILabel  title;
	public virtual  void  SetupPlaneText ( int  planeIndex ){
		// Groups thousands with the current culture's separator, so 12500 becomes 12,500 and zero
		// prints as 0.
		var  cost  = string.Format("{0:#,###0}", Locks.planeCoinCost[planeIndex]);
		description.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DialogUnlockAirplaneLine1"),cost);
		// The second line follows after a blank line.
		description.text += "\n\n"+I2.Loc.LocalizationManager.GetTermTranslation("DialogUnlockAirplaneLine2");
		title.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DialogUnlockAirplaneTitle"), Locks.GetPlaneName(planeIndex));
	}
	public virtual void SetupEnvironmentText ( int  envIndex , string  envName ){
		var  cost  = string.Format("{0:#,###0}", Locks.envCoinCost[envIndex]);
		description.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("DialogUnlockEnvironmentLine1"),cost);
		description.text += "\n\n"+I2.Loc.LocalizationManager.GetTermTranslation("DialogUnlockEnvironmentLine2");
		// Capitalizes the first letter of envName to build the term key, so desert gives
		// DialogUnlockAirplaneTitleDesert. envName must not be empty.
		var  key  = "DialogUnlockAirplaneTitle"+envName.Substring(0,1).ToUpper()+envName.Substring(1);
		key = I2.Loc.LocalizationManager.GetTermTranslation(key);
		key = key.Replace("\\","");
		title.text=key;
	}
}
