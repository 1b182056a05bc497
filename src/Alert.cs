/*
 * Lays out and shows one modal alert built from GUITexture backgrounds and buttons. All sizes come
 * from GetFactor, a tenth of the average screen side. Callers set one of the autoLand, restore or
 * boost flags and then call Setup. Setup hides every panel and button, then shows only the one
 * alert chosen by the flags.
 */
using UnityEngine;

public class Alert : MonoBehaviour {

	public bool autoLand;
	
	public bool restoreFailed;
    public bool restoreSuccess;
	public bool restoreWait;
	
	public bool boost;
	
	public GUITexture alertGreyBackground;
    public GUITexture boostBackground;
    public GUITexture restoreFailedBackground;
    public GUITexture restoreWaitBackground;
    public GUITexture restoreSuccessBackground;
	public GUITexture autoLandBackground;
	
	public GUITexture alertButtonCancel;
	public GUITexture alertButtonNo;
	public GUITexture alertButtonOk;
	public GUITexture restoreAlertButtonOk;
	public GUITexture alertButtonYes;
	public GUITexture alertButtonUnlock;
	
	public Alert()
    {

    }

    /// <summary>
    /// Returns a tenth of the mean of width and height; for example, 1920x1080 gives 150.
    /// </summary>
    public virtual float GetFactor(){
		float factor = Screen.height + Screen.width;
		factor /= 2;
		factor *= 0.1f;
		return factor;
	}
	
	/// <summary>
	/// Clears the autoland and restore flags but leaves boost as it is.
	/// </summary>
	public virtual void Reset()
    {
		autoLand = false;
        restoreFailed = false;
        restoreSuccess = false;
        restoreWait = false;
		
	}
	
	/// <summary>
	/// Optional textures are null-checked before use; alertButtonOk is always resized and hidden
	/// here.
	/// </summary>
	public virtual void Setup()
    {
		if (alertGreyBackground) alertGreyBackground.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		if (alertGreyBackground) alertGreyBackground.enabled = true;

		float factor = GetFactor();
		
		float autoLandSize = factor * 5;
		// The autoland panel is moved down by 45 pixels.
		int offset = 45;
		if (autoLandBackground) autoLandBackground.pixelInset = new Rect(0, -offset, autoLandSize, autoLandSize);
		if (autoLandBackground) autoLandBackground.enabled = false;

		// Yes, OK and Unlock share the upper slot at 1.5 factor; Cancel and No share the lower
		// slot at 0.2 factor.
		alertButtonOk.pixelInset = new Rect(factor, factor * 1.5f, factor * 3, factor);
		if (alertButtonYes) alertButtonYes.pixelInset = new Rect(factor, factor * 1.5f, factor * 3, factor);
		if (alertButtonUnlock) alertButtonUnlock.pixelInset = new Rect(factor, factor * 1.5f, factor * 3, factor);
		if (alertButtonCancel) alertButtonCancel.pixelInset = new Rect(factor, factor * 0.2f, factor * 3, factor);
		if (alertButtonNo) alertButtonNo.pixelInset = new Rect(factor, factor * 0.2f, factor * 3, factor);
		alertButtonOk.enabled = false;
		if (alertButtonYes) alertButtonYes.enabled = false;
		if (alertButtonUnlock) alertButtonUnlock.enabled = false;
		if (alertButtonCancel) alertButtonCancel.enabled = false;
		if (alertButtonNo) alertButtonNo.enabled = false;

		SetEnabled(restoreAlertButtonOk, false);
        SetEnabled(restoreSuccessBackground, false);
        SetEnabled(restoreFailedBackground, false);
        SetEnabled(restoreWaitBackground, false);
        SetEnabled(boostBackground, false);

        // The flags are checked in the order autoLand, restoreSuccess, restoreFailed, restoreWait,
        // boost, so only the first one set is shown.
        if (autoLand)
        {
			autoLandBackground.enabled = true;
			alertButtonYes.enabled = true;
			alertButtonNo.enabled = true;
			// The Yes and No buttons are lowered by offset - 10, which is 35 pixels, to follow the
			// lowered autoland panel.
			alertButtonYes.pixelInset = new Rect(factor, factor * 1.5f - offset + 10, factor * 3, factor);
			alertButtonNo.pixelInset = new Rect(factor, factor * 0.2f - offset + 10, factor * 3, factor);
		}
        else if (restoreSuccess)
        {
            restoreSuccessBackground.enabled = true;
            restoreAlertButtonOk.enabled = true;

            // The panel is 4 by 5 factors and centred. With factor 150 on 1920x1080 it is 600x750
            // at (660, 165), and the OK button is 300x90 at (810, 315).
            restoreSuccessBackground.pixelInset = new Rect(Screen.width / 2 - factor * 2, Screen.height / 2 - factor * 2.5f, factor * 4, factor * 5);
            restoreAlertButtonOk.pixelInset = new Rect(Screen.width / 2 - factor, Screen.height / 2 - factor * 1.5f, factor * 2, factor * 2 * 0.3f);
        }
        else if (restoreFailed)
        {
            restoreFailedBackground.enabled = true;
            restoreAlertButtonOk.enabled = true;

            restoreFailedBackground.pixelInset = new Rect(Screen.width / 2 - factor * 2, Screen.height / 2 - factor * 2.5f, factor * 4, factor * 5);
            restoreAlertButtonOk.pixelInset = new Rect(Screen.width / 2 - factor, Screen.height / 2 - factor * 1.5f, factor * 2, factor * 2 * 0.3f);
        }
        else if (restoreWait)
        {
            // The wait panel has no button, so it can only close when Setup runs again with other
            // flags.
            restoreWaitBackground.enabled = true;

            restoreWaitBackground.pixelInset = new Rect(Screen.width / 2 - factor * 2, Screen.height / 2 - factor * 2.5f, factor * 4, factor * 5);
        }
		else if (boost)
		{
			boostBackground.enabled = true;
			alertButtonOk.enabled = true;
			float w = factor * 5;
			float e = factor * 2;
			// Phones enlarge the boost panel by 1.2 and the OK button by 1.55.
			if (Locks.device == Device.iPhone || Locks.device == Device.AndroidPhone) {
				w *= 1.2f;
				e *= 1.55f;
			}
			boostBackground.pixelInset= new Rect( Screen.width / 2 - w*0.5f , Screen.height / 2 - w*0.5f , w, w);
			alertButtonOk.pixelInset = new Rect( Screen.width / 2 - e*0.5f , Screen.height / 2 - factor * 1.8f , e, e*0.3f);
		}
	}
	
	/// <summary>
	/// Skips textures that are not assigned, so optional panels can be toggled without a check at
	/// each call.
	/// </summary>
	public virtual void SetEnabled(GUITexture guiTexture, bool @bool)
    {
		if (guiTexture) guiTexture.enabled = @bool;
	}

	public void Main () {}
}
