/*
 * Shifts chosen menu widgets down by the banner ad's height the first time an ad is found, and
 * toggles menu buttons around an alert. The relayout runs from Awake when a banner loads, and from
 * the ad-received event, which is subscribed while the component is enabled. adShown keeps it from
 * running twice.
 */
using UnityEngine;
using System;

[Serializable]
public partial class MenuEnvironment : MonoBehaviour
{
	public UIButton[] buttonsToDisable;
	public EnvironmentButton[] environmentButtons;
	public UIWidget[] widgetsToMoveUnderAd;
	/// <summary>
	/// Indexed in step with widgetsToMoveUnderAd, so it must be at least as long.
	/// </summary>
	public float[] widgetMoveRatio;
	
	public Camera cam;
	public Transform center;
	
	private bool adShown;

	public void Awake() {
		if (Locks.LoadBannerAd())
			AdRelayout();
	}
	
	public void OnEnable() {
		AdMobAndroidManager.receivedAdEvent += AdRelayout;
	}

	public void OnDisable() {
		AdMobAndroidManager.receivedAdEvent -= AdRelayout;
	}

	public void AdRelayout() {
		if (!adShown) {
			float offset = Locks.AdHeight(cam, center);

			// Example: an offset of 50 with ratio 0.5 moves both anchors down 25. The int cast
			// truncates fractions.
			if (offset > 1) {
				adShown = true;
				
				int i = 0;
				foreach(UIWidget w in widgetsToMoveUnderAd) {
					w.topAnchor.absolute = (int)(w.topAnchor.absolute - offset * widgetMoveRatio[i]);
					w.bottomAnchor.absolute = (int)(w.bottomAnchor.absolute - offset * widgetMoveRatio[i]);
					
					i++;
				}
			}
		}
	}
	
	public void enableButtons(bool enable) {
		foreach (UIButton button in buttonsToDisable) button.isEnabled = enable;
	}
	
	public void OnAlertClose() {
		enableButtons(true);
		
		foreach (EnvironmentButton eb in environmentButtons) {
			if (eb)
				eb.OnAlertClose();
		}
	}
}
