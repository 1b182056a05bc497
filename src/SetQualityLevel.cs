/*
 * Picks a quality tier from device detection and lets a stored "optionquality" preference override
 * it. It then switches Unity's quality level to the entry with the matching name. Finally it
 * either quits or frees unused assets and loads the main menu.
 */
using UnityEngine;

[System.Serializable]
public class SetQualityLevel : MonoBehaviour
{
	[System.NonSerialized]
	public static bool exitAfterSetQuality = false;

	public void Start()
	{
		var quality = Locks.DeviceFlags();
		string qualityName = null;
		if (quality == Quality.Lowest)
			qualityName = "Lowest";
		else if (quality == Quality.Low)
			qualityName = "Low";
		else if (quality == Quality.Medium)
			qualityName = "Medium";
		else if (quality == Quality.iOSHigh)
			qualityName = "iOSHigh";
		else
			qualityName = "AndroidHigh";
		
		// The detected name is the default. "Highest" is treated as iOSHigh, and any name that is
		// not recognized falls through to AndroidHigh.
		qualityName = PlayerPrefs.GetString("optionquality", qualityName).Trim();
		if (qualityName.Equals("Lowest"))
			quality = Quality.Lowest;
		else if (qualityName.Equals("Low"))
			quality = Quality.Low;
		else if (qualityName.Equals("Medium"))
			quality = Quality.Medium;
		else if (qualityName.Equals("iOSHigh") || qualityName.Equals("Highest"))
		{
			qualityName = "iOSHigh";
			quality = Quality.iOSHigh;
		}
		else
		{
			qualityName = "AndroidHigh";
			quality = Quality.AndroidHigh;
		}

		var changed = false;
		var names = QualitySettings.names;
		for (var i = 0; i < names.Length; i++)
		{
			// Skipping the active level means nothing is reapplied when the wanted name is already
			// current. A name missing from QualitySettings.names leaves the level as it is.
			if (QualitySettings.GetQualityLevel() == i)
				continue;
			
			if (names[i].Equals(qualityName))
			{
				QualitySettings.SetQualityLevel(i, true);
				changed = true;
				break;
			}
		}
		
		if (exitAfterSetQuality)
			Application.Quit();
		else
		{
			Resources.UnloadUnusedAssets();
			Application.LoadLevel("MenuMain");
		}
	}
}
