/*
 * Shows the Locks.coins value in a UILabel through the localized "Points" term, rebuilding the
 * text only when the number changes; for English languages the number gets thousands separators.
 */
using UnityEngine;

[System.Serializable]
public class Points : MonoBehaviour
{
	public UILabel label;
	/// <summary>
	/// Starting at -1 makes the first Update write the label, unless coins is also -1.
	/// </summary>
	public int points = -1;

	public Locks locks;
	
	public void Start()
	{
		label = GetComponent(typeof(UILabel)) as UILabel;
	}
	
	public void Update()
	{
		if (points != Locks.coins)
		{
			points = Locks.coins;
			string txt = ""+points;
			if (PlayerPrefs.GetString("optionlanguage", "English (United States)").StartsWith("English"))
				txt = string.Format("{0:#,###0}", points);
			label.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Points"), txt);
		}
	}
}
