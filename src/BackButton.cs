/*
 * Places a square back button, or exit button, in a top corner sized for the device. A touch that
 * ends on it loads levelToLoad, or quits the app when exitButton is set.
 */
using UnityEngine;

public class BackButton : MonoBehaviour {

	public Settings settings;
	public string levelToLoad;
	public bool acceptInput = true;
	private HighlightButton highlight;
	
	public bool exitButton;
	
	private bool alwaysTrue = true;
	
	public BackButton() {}
	
	// Use this for initialization
	public void Start () {
		highlight = (HighlightButton)gameObject.GetComponent(typeof(HighlightButton));
		acceptInput = true;
		// HighlightButton must be on the same object; this keeps its input flag in step with this
		// one.
		highlight.acceptInput = true;

		// On a 1920x1080 phone, sizew is min(326.4, 167.4) = 167.4 and sizeh is 151.2, so the
		// margin is about 25 pixels.
		float sizew = Mathf.Min(Screen.width * 0.17f, Screen.height * 0.155f);
		float sizeh = Screen.height * 0.14f;
		if(Locks.device == Device.AndroidTablet) sizeh = Screen.height * 0.10f;
		else if(Locks.device == Device.iPad) sizeh = Screen.height * 0.08f;
		// The exit button is 10% smaller and goes top-right; the back button goes top-left.
		if(exitButton)
        {
			sizeh *= 0.9f;
			this.guiTexture.pixelInset = new Rect(Screen.width - sizeh-sizew*0.15f, Screen.height-sizeh-sizew*0.15f, sizeh, sizeh);
		}
        else this.guiTexture.pixelInset = new Rect(sizew*0.15f, Screen.height-sizeh-sizew*0.15f, sizeh, sizeh);	
	}
	
	/// <summary>
	/// Callers should use this rather than the field, so the highlight stops and starts with the
	/// button.
	/// </summary>
	public virtual void SetAcceptInput(bool accept) {
		acceptInput=accept;
		if (highlight) highlight.acceptInput = accept;
	}

	// Update is called once per frame
	public void Update () {
		if (!acceptInput) return;
		
		Vector2 pos = new Vector2();
		foreach (Touch touch in Input.touches) {
			pos = touch.position;
			if (touch.phase == TouchPhase.Ended) {
				if (this.guiTexture.HitTest(pos)) {
					if(exitButton)Application.Quit();
					else Application.LoadLevel(levelToLoad);
				}
			}
		}	    
	}
    
	public void Main () {}
}
