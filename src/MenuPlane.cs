/*
 * Lays out two grids of plane buttons, switches between the two pages and moves chosen widgets
 * down when a banner ad appears. Awake sizes every button from the camera's visible width and
 * places both grids, then shifts for an ad if one is already loaded. Start restores the page saved
 * in PlayerPrefs, and OnDisable writes it back. OnEnable and OnDisable hook and unhook AdRelayout
 * on the ad event. PlaneButton calls enableButtons to block input while an alert is open, and
 * OnAlertClose unblocks it and refreshes every button's lock overlay.
 */
using UnityEngine;

[System.Serializable]
public partial class MenuPlane : MonoBehaviour
{
    /// <summary>
    /// Buttons that enableButtons switches off while an alert is open and that OnAlertClose
    /// switches back on.
    /// </summary>
    public UIButton[] buttonsToDisable;

    public PlaneButton[] planeButtons;
    public PlaneButton[] plane2Buttons;

    /// <summary>
    /// Grid shape used by Awake: planesPerRow sets the button width and when a row wraps, and rows
    /// sets the vertical gap between rows.
    /// </summary>
    public int planesPerRow = 7;
    public int rows = 3;

    public UILabel title;
    public Color buttonLabelInactiveColor = new Color (0,0,0);
    public Color buttonLabelActiveColor = new Color (0.211f, 0.211f, 0.211f);

    public int pageSelected = 1;
    public GameObject page1Parent;
    public GameObject page2Parent;
    public GameObject page1Button;
    public GameObject page2Button;
    public UILabel page1Label;
    public UILabel page2Label;

    public Camera cam;
	public Transform center;
    /// <summary>
    /// Each widget moves down by the ad height times the widgetMoveRatio entry at the same index,
    /// so the ratio array needs at least as many entries as there are widgets.
    /// </summary>
    public UIWidget[] widgetsToMoveUnderAd;
    public float[] widgetMoveRatio;
    private bool    adShown = false;
    
    void Awake () {
        // The screen's bottom-left corner in center's local space; doubling its absolute
        // coordinates gives the view's width and height when center sits at the middle of the
        // view.
        Vector3 screenPos = center.InverseTransformPoint(cam.ScreenToWorldPoint (new Vector3(0,0,0)));
        Vector2 cameraSize = new Vector2(Mathf.Abs(screenPos.x)*2, Mathf.Abs(screenPos.y)*2);

		float	spacing = cameraSize .x * 0.02f;
		// Example: a width of 1000 with seven per row gives spacing 20 and a button size of (1000
		// - 20*8)/7 = 120; a height of 600 with three rows gives a margin of (480 - 360)/4 = 30,
		// so each row steps down 150.
		float buttonSize = (cameraSize.x - spacing * (planesPerRow + 1)) / planesPerRow;
		float planeMargin = (cameraSize.y * 0.8f - buttonSize * rows)/4;

		float left = spacing;
		float top = 0;
		bool	set = true;
		int count = 0;
		foreach (PlaneButton planeButton in planeButtons) {
			UIWidget button = (UIWidget)planeButton.GetComponent (typeof(UIWidget));
			if (set) {
				set = false;
				// The grid starts at the first button's existing top anchor, so where that button
				// sits in the scene sets the grid's top edge.
				top = button.topAnchor.absolute;
			}
			button.leftAnchor.absolute = (int)left;
			button.rightAnchor.absolute = (int)(left + buttonSize);
			button.topAnchor.absolute = (int)top;
			button.bottomAnchor.absolute = (int)(top - buttonSize);
			left += spacing + buttonSize;

			count++;
			// After planesPerRow buttons, the next row starts back at the left margin, one button
			// height plus the margin lower.
			if (count >= planesPerRow) {
				count = 0;
				top -= planeMargin + buttonSize;
				left = spacing;
			}
		}

		// The second page follows the same rules and starts from its own first button's top
		// anchor.
		left = spacing;
		top = 0;
		set = true;
		count = 0;
		foreach (PlaneButton planeButton in plane2Buttons) {
			UIWidget button = (UIWidget)planeButton.GetComponent (typeof(UIWidget));
			if (set) {
				set = false;
				top = button.topAnchor.absolute;
			}
			button.leftAnchor.absolute = (int)left;
			button.rightAnchor.absolute = (int)(left + buttonSize);
			button.topAnchor.absolute = (int)top;
			button.bottomAnchor.absolute = (int)(top - buttonSize);
			left += spacing + buttonSize;

			count++;
			if (count >= planesPerRow) {
				count = 0;
				top -= planeMargin + buttonSize;
				left = spacing;
			}
		}

        // Shifts for the banner at once if one is already loaded; ads that arrive later come
        // through the event hooked in OnEnable.
        if (Locks.LoadBannerAd ()) {
            AdRelayout();
        }
    }

    public void Start () {
        // Any saved page other than 1 opens page 2.
        if (PlayerPrefs.GetInt( "Page", 1) == 1) {
            Page1Button ();
        } else {
            Page2Button ();
        };
    }

    public void OnEnable() {
        AdMobAndroidManager.receivedAdEvent += AdRelayout;
    }

    public void OnDisable() {
        PlayerPrefs.SetInt( "Page", pageSelected);
        AdMobAndroidManager.receivedAdEvent -= AdRelayout;
    }

    public void AdRelayout() {
        // The shift runs only once because it subtracts from the current anchors, and a second
        // call would move the widgets again.
        if (adShown)
            return;

        float newTop = Locks.AdHeight(cam, center);

        // A height of 1 or less counts as no ad.
        if (newTop <= 1)
            return;

        adShown = true;

        int i = 0;
        foreach (UIWidget widget in widgetsToMoveUnderAd) {
            widget.topAnchor.absolute = (int)(widget.topAnchor.absolute - newTop * widgetMoveRatio[i]);
            widget.bottomAnchor.absolute = (int)(widget.bottomAnchor.absolute - newTop * widgetMoveRatio[i]);
            i++;
        }

        title.text = "";
    }

    public void enableButtons (bool enable) {
        foreach (UIButton button in buttonsToDisable) button.isEnabled = enable;
    }

    public void OnAlertClose () {
        enableButtons(true);

        foreach (PlaneButton planeButton in planeButtons) {
            planeButton.OnAlertClose ();
        }
        foreach (PlaneButton planeButton in plane2Buttons) {
            planeButton.OnAlertClose ();
        }
    }

    public void Page1Button () { 
        pageSelected = 1;

        page1Parent.SetActive(true);
        page2Parent.SetActive(false);

        // The selected page's button plays its animation forward and is disabled with the inactive
        // colour, while the other plays in reverse and becomes clickable again; Page2Button
        // mirrors this.
        page1Button.SendMessage( "ResetToBeginning");
        page1Button.SendMessage( "PlayForward");
        ((UIButton)page1Button.GetComponent(typeof(UIButton))).isEnabled = false;
        ((UIButton)page1Button.GetComponent(typeof(UIButton))).defaultColor = buttonLabelInactiveColor;

        page2Button.SendMessage( "ResetToBeginning");
        page2Button.SendMessage( "PlayReverse");
        ((UIButton)page2Button.GetComponent(typeof(UIButton))).isEnabled = true;
        ((UIButton)page2Button.GetComponent(typeof(UIButton))).defaultColor = buttonLabelActiveColor;
    }

    public void Page2Button () { 
        pageSelected = 2;
        page2Parent.SetActive(true);
        page1Parent.SetActive(false);

        page2Button.SendMessage( "ResetToBeginning");
        page2Button.SendMessage( "PlayForward");
        ((UIButton)page2Button.GetComponent(typeof(UIButton))).isEnabled = false;
        ((UIButton)page2Button.GetComponent(typeof(UIButton))).defaultColor = buttonLabelInactiveColor;

        page1Button.SendMessage( "ResetToBeginning");
        page1Button.SendMessage( "PlayReverse");
        ((UIButton)page1Button.GetComponent(typeof(UIButton))).isEnabled = true;
        ((UIButton)page1Button.GetComponent(typeof(UIButton))).defaultColor = buttonLabelActiveColor;
    }

}
