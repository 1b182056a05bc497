using UnityEngine;

/// <summary>
/// The follow camera: stays behind and above the plane at distances scaled by the plane's size.
/// </summary>
[System.Serializable]
public class PlaneFollow : MonoBehaviour
{
	public Settings settings;
	public float distance;
	public float height;
	public float damping = 3;

	private float planeSize;

	/// <summary>
	/// Sent by Settings.ChangePlane while the new plane sits unrotated at the origin.
	/// </summary>
	public void CalculateDistances () {
		planeSize = settings.targetRenderer.bounds.extents.magnitude;
	}

	public void SwitchPlane () {
		distance = planeSize * settings.getFollowDistance();
		height = planeSize * settings.getFollowHeight();
	}

	public void LateUpdate () {
		if (!settings.target)
			return;

		// Behind the plane along its heading only, so pitch and roll don't swing the camera.
		Vector3 wanted = settings.target.position - Quaternion.Euler(0, settings.target.eulerAngles.y, 0) * Vector3.forward * distance;
		wanted.y += height;

		if (settings.planeMovement && settings.planeMovement.updateCameraImmediately) {
			settings.planeMovement.updateCameraImmediately = false;
			transform.position = wanted;
		}
		else
			transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);

		transform.LookAt(settings.target);
	}
}
