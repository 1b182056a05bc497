// Stand-in for the NGUI plug-in: the widgets hold their state (label text, anchors, texture, button
// state and colour, stretch); a click that the host makes on a UIButton sends the message the scene
// wires to it, and a UIButtonMessage sends its own on a press or release; a tween component answers
// the play messages. Nothing is drawn.
using UnityEngine;

public class UIRect : MonoBehaviour {
	[System.Serializable]
	public class AnchorPoint {
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
}

public class UIWidget : UIRect {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UIStretch : MonoBehaviour {
	public Vector2 relativeSize = Vector2.one;
}

public class UIButtonColor : MonoBehaviour {
	public Color defaultColor = Color.white;

	public virtual bool isEnabled {
		get { return enabled; }
		set { enabled = value; }
	}
}

public class UIButton : UIButtonColor {
	// What a click sends: functionName to target, with argument unless it is null.
	public GameObject target;
	public string functionName = "";
	public object argument;

	public void Click () {
		if (!isEnabled || target == null || string.IsNullOrEmpty(functionName)) return;
		if (argument == null) target.SendMessage(functionName);
		else target.SendMessage(functionName, argument);
	}
}

// What the scene wires to the press or the release of a button: NGUI sends OnPress(true) and
// OnPress(false) to the object before its click.
public class UIButtonMessage : MonoBehaviour {
	public enum Trigger { OnPress, OnRelease }

	public GameObject target;
	public string functionName = "";
	public Trigger trigger;

	public void OnPress (bool isPressed) {
		if (enabled && target != null && isPressed == (trigger == Trigger.OnPress)) target.SendMessage(functionName);
	}
}

public class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float tweenFactor;	// 0 = beginning, 1 = end
	public bool forward = true;
	float lastTime;

	public void ResetToBeginning () { tweenFactor = forward ? 0f : 1f; }
	public void Play () { Begin(true); }
	public void PlayForward () { Begin(true); }
	public void PlayReverse () { Begin(false); }
	public void Toggle () { Begin(!forward); }

	void Begin (bool fwd) {
		forward = fwd;
		lastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	public void OnEnable () { lastTime = Time.realtimeSinceStartup; }

	// NGUI tweens ignore the time scale by default, so the factor moves in real time.
	public void Update () {
		float now = Time.realtimeSinceStartup, step = duration > 0f ? (now - lastTime) / duration : 1f;
		lastTime = now;
		tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? step : -step));
		if (tweenFactor == (forward ? 1f : 0f)) enabled = false;
	}
}
