/*
 * Places the followed target's icon, its offset shadow and a destination icon on a GUI camera each
 * frame by projecting their world positions through this map camera's viewport. Once per enable,
 * it also draws a tapered arrow from the target toward the destination and a spline through the
 * recorded path. Start finds both airports and takes the camera's yaw as the rotation offset.
 * OnEnable resets lineComputed, shows the icons and thins or disables fog. LateUpdate builds the
 * lines on its first run after that. OnDisable restores the saved fog state, destroys both lines
 * and hides the icons.
 */
using UnityEngine;
using System;
using Vectrosity;

[Serializable]
public class MapCamera : MonoBehaviour
{
	public Material arrowLineMaterial;
	public Material pathLineMaterial;
	public Texture2D frontTex;

	public float lineStartMod = 0.045f;
	/// <summary>
	/// The path spline gets control-point count times this many segments. For example, 4 control
	/// points × 5 give 20 segments.
	/// </summary>
	public int lineSmoothnessMultiplier = 5;

	private bool fog;
	private float fogDensity;
	/// <summary>
	/// While false, the next LateUpdate builds both lines. OnEnable clears it, so the lines are
	/// rebuilt each time the map is shown.
	/// </summary>
	private bool lineComputed = false;

	/// <summary>
	/// Added to the shadow's x and subtracted from its y, in GUI-camera world units.
	/// </summary>
	public float shadowOffset = 0.006f;
	/// <summary>
	/// Replaced in Start by this camera's yaw, so the icon's rotation is measured relative to the
	/// map's heading.
	/// </summary>
	public int yAngleOffset = -90;

	public Camera guiCam;
	public GameObject mapIconPlane;
	public GameObject mapIconPlaneShadow;
	public GameObject mapIconDestination;
	public Transform destinationAirport;
	public Transform takeoffAirport;
	public float mapDistance = 30;
	public Camera followCamera;
	public Settings settings;
	
	private float distance;
	private float curDistance = 0;
	private float height = 0;

	private bool alwaysTrue = true;
	private Vector2 downPosition;
	private Vector3 origRot;
	private Rect touchZone;
	private bool dragging = false;
	private float rotDelta;
	private float rotDeltaCurrent = 0;
	private float xMin = 48.5f;
	private PlaneMovement planeMovement;
	public bool allowPositioning = false;
	public VectorLine arrowLine;
	public VectorLine pathLine;
	private float rotDeltaVert = 0;
	private float rotDeltaVertCurrent = 0;
	public float touchMargin = 0.25f;
	public bool hideArrow;

	// Use this for initialization
	public void Start () {
		int w = Screen.width;
		int h = Screen.height;
		float xMargin = Screen.width * touchMargin;
		float yMargin = Screen.height * touchMargin;

		touchZone = new Rect(xMargin, yMargin, w - xMargin, h - yMargin);

		rotDelta = 233;
		rotDeltaVert = xMin;
		// Sets up the camera Vectrosity draws 2D lines with, then adjusts its depth and near clip
		// plane.
		VectorLine.SetCamera();
		VectorLine.GetCamera().depth = -1;
		VectorLine.GetCamera().nearClipPlane -= 1;
		// Airports are looked up by a name built from Game's airport ids. If Find returns null,
		// reading .transform throws.
		takeoffAirport = GameObject.Find("Airport" + Game.takeoffAirport + "FinishPoint").transform;
		destinationAirport = GameObject.Find("Airport" + Game.destinationAirport + "FinishPoint").transform;
		yAngleOffset = (int)transform.eulerAngles.y;
	}

	public void HideArrow() {
		hideArrow = true;
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		// Map-camera viewport coordinates (0..1) are turned into world space of the GUI camera, so
		// the icon lands at the same screen spot. Z is flattened to 0.
		Vector3 mapPosition = camera.WorldToViewportPoint(settings.target.position);
		
		mapPosition = guiCam.ViewportToWorldPoint(mapPosition);
		mapIconPlane.transform.position = new Vector3(mapPosition.x, mapPosition.y, 0f);

		// For example, camera yaw 90 and target yaw 120 give a z rotation of -30 degrees.
		float deltaRotation = -settings.target.eulerAngles.y + yAngleOffset;
		Vector3 mapPositionEulerAngles = mapIconPlane.transform.eulerAngles;
		mapPositionEulerAngles.z = deltaRotation;
		mapIconPlane.transform.eulerAngles = mapPositionEulerAngles;
		
		// shadow
		mapIconPlaneShadow.transform.position = mapIconPlane.transform.position;

		// The shadow copies the icon's rotation and position first, and the two steps below then
		// shift it by shadowOffset.
		deltaRotation = mapIconPlane.transform.eulerAngles.z;
		Vector3 mapShadowPositionEulerAngles = mapIconPlaneShadow.transform.eulerAngles;
		mapShadowPositionEulerAngles.z = deltaRotation;
		mapIconPlaneShadow.transform.eulerAngles = mapShadowPositionEulerAngles;

		deltaRotation = mapIconPlaneShadow.transform.position.x + shadowOffset;
		Vector3 mapShadowPosition = mapIconPlaneShadow.transform.position;
		mapShadowPosition.x = deltaRotation;
		mapIconPlaneShadow.transform.position = mapShadowPosition;
		
		deltaRotation = mapIconPlaneShadow.transform.position.y - shadowOffset;
		mapShadowPosition = mapIconPlaneShadow.transform.position;
		mapShadowPosition.y = deltaRotation;
		mapIconPlaneShadow.transform.position = mapShadowPosition;
		
		mapPosition = camera.WorldToViewportPoint(destinationAirport.position);
		
		mapPosition = guiCam.ViewportToWorldPoint(mapPosition);
		mapIconDestination.transform.position = new Vector3(mapPosition.x, mapPosition.y, 0f);

		// Lines use positions from this single frame and do not follow the plane afterwards.
		if (!lineComputed) {
			lineComputed = true;

			// Viewport fractions are multiplied by the screen size below to get the pixel
			// coordinates the 2D VectorLines use.
			var planePosition = camera.WorldToViewportPoint(settings.target.position);
			var takeoffPosition = camera.WorldToViewportPoint(takeoffAirport.position);
			var destinationPosition = camera.WorldToViewportPoint(destinationAirport.position);

			if (!hideArrow) {
				// The arrow width works out to 0.8% of screen width. For example, a
				// 1280-pixel-wide screen gives 10.24 pixels.
				float offset = Screen.width * 0.5f;
				var points1 = new Vector2[] {
					new Vector2(Screen.width * planePosition.x, Screen.height * planePosition.y),
					new Vector2(Screen.width * destinationPosition.x, Screen.height * destinationPosition.y)
				};

				this.arrowLine = new VectorLine("ArrowLine", points1, this.arrowLineMaterial, offset * 0.016f, LineType.Continuous);

				// The two-point line is resampled into start, 88%, 90% and 92% of the way to the
				// destination, so the arrow stops short of the airport icon. The width array below
				// gives the long shaft full width, then a quarter width, then 1 for the tip
				// segments.
				Vector2 origin1 = arrowLine.GetPoint01(0f);
				Vector2 origin2 = arrowLine.GetPoint01(0.88f);
				Vector2 origin3 = arrowLine.GetPoint01(0.90f);
				Vector2 origin4 = arrowLine.GetPoint01(0.92f);
				
				this.arrowLine.Resize(new Vector2[] {
					origin1,
					origin2,
					origin3,
					origin4
				});
				
				float[] widths = {
					arrowLine.lineWidth, 
					arrowLine.lineWidth*0.25f, 
					1
				};
				
				this.arrowLine.smoothWidth = true;
				this.arrowLine.SetWidths(widths);

				// The arrow is built either way but drawn only when its start, the plane, lies on
				// screen.
				bool inLine = true;
				if (origin1.x < 0 || origin1.x > Screen.width || origin1.y < 0 || origin1.y > Screen.height)
					inLine = false;

				if (inLine)
					this.arrowLine.Draw();
			}

			// At least two recorded positions are needed. The extra array slot holds the plane's
			// current position as the final control point.
			if (settings.pathLocsCount > 1) {
				float offset = Screen.width * 0.5f;
				var points1 = new Vector2[settings.pathLocsCount + 1];

				int x = 0;
				// Once the ring buffer has wrapped, the oldest entry sits at pathLocsAt, so
				// reading starts there and wraps to 0.
				if (settings.pathLocsCycled)
					x = settings.pathLocsAt;
				// Example: a buffer of length 5 that has cycled with pathLocsAt 3 and count 5
				// reads indices 3, 4, 0, 1, 2. Without cycling, reading starts at 0.
				for (int i = 0; i < settings.pathLocsCount; i++) {
					if (x >= settings.pathLocs.Length)
						x = 0;
					
					var pathPosition = camera.WorldToViewportPoint(settings.pathLocs[x++]);
					points1[i] = new Vector2(Screen.width * pathPosition.x, Screen.height * pathPosition.y);
				}

				points1[points1.Length - 1] = new Vector2(Screen.width * planePosition.x, Screen.height * planePosition.y);

				// The line needs one more point than segments. For example, 4 control points × 5
				// give 20 segments stored in 21 points. The false argument keeps the spline open.
				this.pathLine = new VectorLine("PathLine", new Vector2[(points1.Length * lineSmoothnessMultiplier)+1], this.pathLineMaterial, offset * 0.006f, LineType.Continuous);
				this.pathLine.MakeSpline(points1, (points1.Length * lineSmoothnessMultiplier), 0, false);

				this.pathLine.Draw();
			}
		}
	}

	public void OnEnable () {
		planeMovement = (PlaneMovement)settings.target.GetComponent(typeof(PlaneMovement));
		var planeFollow = (PlaneFollow)followCamera.GetComponent("PlaneFollow");
		
		height = planeFollow.height;
		distance = planeFollow.distance;

		lineComputed = false;
		mapIconPlane.SetActive(true);
		mapIconPlaneShadow.SetActive(true);
		mapIconDestination.SetActive(true);

		fog = RenderSettings.fog;
		fogDensity = RenderSettings.fogDensity;
		// Fog and its density are saved first, and OnDisable restores both. In the last branch
		// fog is turned off.
		if (fog) {
			// Only "fog", "storm" and "night" keep fog, at a lower density. "day", the default, or
			// any other value turns fog off.
			if (PlayerPrefs.GetString("optionenvironment", "day").Equals("fog")) {
				fogDensity = RenderSettings.fogDensity;
				RenderSettings.fogDensity = 2.185e-05f;
			} else if (PlayerPrefs.GetString("optionenvironment", "day").Equals("storm")) {
				fogDensity = RenderSettings.fogDensity;
				RenderSettings.fogDensity = 1.55e-05f;
			} else if (PlayerPrefs.GetString("optionenvironment", "day").Equals("night")) {
				fogDensity = RenderSettings.fogDensity;
				RenderSettings.fogDensity = 1.55e-05f;
			} else
				RenderSettings.fog = false;
		}
		
		// The sky object is told the map is showing, and OnDisable sends the matching off message.
		if (settings != null && settings.sky != null)
			settings.sky.SendMessage("MapSettingsOn");
	}
	
	public void OnDisable () {
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fog = fog;
		
		// Both lines are destroyed, so the next enable builds fresh ones.
		VectorLine.Destroy(ref arrowLine);
		VectorLine.Destroy(ref pathLine);
		arrowLine = null;
		
		// These guards skip icons whose references are already null.
		if (mapIconPlane != null)
			mapIconPlane.SetActive(false);
		if (mapIconPlaneShadow != null)
			mapIconPlaneShadow.SetActive(false);
		if (mapIconDestination != null)
			mapIconDestination.SetActive(false);
		
		if (settings != null && settings.sky != null)
			settings.sky.SendMessage("MapSettingsOff");
	}
}
