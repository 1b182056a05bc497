using UnityEngine;

/// <summary>
/// A touch stick drawn by a GUITexture: position is the held touch's offset from the texture's
/// centre over half its size, -1 to 1 on each axis.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour
{
	public Vector2 position;
	// The stick springs back to the centre when released; the throttle stays where it was left.
	public bool returnToCenter = true;

	private int fingerId = -1;

	public void Start () {
		// A throttle rests at idle until it is first moved.
		if (!returnToCenter)
			Stop();
	}

	public void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began && fingerId == -1 && guiTexture.HitTest(touch.position))
				fingerId = touch.fingerId;

			if (touch.fingerId != fingerId)
				continue;

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				fingerId = -1;
				if (returnToCenter)
					position = Vector2.zero;
				continue;
			}

			Rect inset = guiTexture.pixelInset;
			float halfWidth = inset.width / 2;
			float halfHeight = inset.height / 2;
			float centerX = transform.position.x * Screen.width + inset.x + halfWidth;
			float centerY = transform.position.y * Screen.height + inset.y + halfHeight;
			position.x = Mathf.Clamp((touch.position.x - centerX) / halfWidth, -1, 1);
			position.y = Mathf.Clamp((touch.position.y - centerY) / halfHeight, -1, 1);
		}
	}

	public void Stop () {
		position.y = -1;
	}
}
