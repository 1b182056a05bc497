using UnityEngine;
/*
ATTACH TO:  GUIText HUD Object
AFFECTS:    -
AFFECTED BY:   Game
*/
[System.Serializable]
public class FPSScript : MonoBehaviour
{
	// Attach this to a GUIText to make a frames/second indicator.

	public float updateInterval = 0.5f;
	 
	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private UILabel label;

	private string qualityLevel = string.Empty;
	
	private string suffix = string.Empty;
	
	public bool dpi = false;
	public bool gpu = false;

	public void Start()
	{
		// Any value not listed, including iOSHigh's siblings, shows as "High".
		if( Locks.quality == Quality.Lowest ) qualityLevel = "Lowest";
		else if( Locks.quality == Quality.Low ) qualityLevel = "Low";
		else if( Locks.quality == Quality.Medium ) qualityLevel = "Medium";
		else if( Locks.quality == Quality.iOSHigh ) qualityLevel = "Highest";
		else qualityLevel = "High";
		
		label = (UILabel)GetComponent(typeof(UILabel));
		timeleft = updateInterval;  
		// In dpi mode the label shows Screen.dpi once, and Update stops at its first line.
		if( dpi ) label.text = string.Empty + Screen.dpi;
		if( gpu ) suffix = ", gpu_mem=" + SystemInfo.graphicsMemorySize + ", shader=" + SystemInfo.graphicsShaderLevel;
	}

	public void Update()
	{
		if( dpi ) return;
		// Interval ended - update GUI text and start new interval
		timeleft -= Time.deltaTime;
		// Averages instantaneous rates over the interval, e.g. 30 frames at 1/60 s each give 60.
		// The result is scaled by timeScale.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		if( timeleft <= 0.0 )
		{
			// display no fractional digits (f0 format)
			label.text = "qual=" + qualityLevel + ", fps=" + string.Empty + (accum/frames).ToString("f0") + suffix;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
