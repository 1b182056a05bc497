using UnityEngine;

public class BusMove : MonoBehaviour {
    
	/// <summary>
	/// Waypoints in local space for the LeanTween spline; the points are repeated so that it passes
	/// through them.
	/// </summary>
	public static Vector3 [] path1 = new Vector3[] { 
																		 new Vector3 (20464.09f,2133.127f,-33800.88f), //start
																		 new Vector3 (12817.82f,2133.127f,-43485.65f), //village
																		 new Vector3 ( 20414.43f,2133.127f,-33767.2f), //start loop
																		 new Vector3 (12835.32f,2133.127f,-45062.09f), //another way from start
																		 new Vector3 (12835.32f,2133.127f,-45062.09f),
																		 new Vector3 (6338.253f,2133.127f,-61579.45f), 
																		 new Vector3 (11638.95f,2133.127f,-55837.65f),
																		 new Vector3 (1840.092f,2133.127f,-64953.5f), 
																		 new Vector3 (1840.092f,2133.127f,-64953.5f), //aerial
																		 new Vector3 (-46702.84f,2133.127f,-59721.75f), //wind use
																		 new Vector3 (-19285.6f,2133.127f,-80011.41f), //cable car
																		 new Vector3 (-39518.64f,2133.127f,-35735.38f)//beach
																		};

	public static Vector3 [] path2 = new Vector3[] { new Vector3 (20535.64f,2133.127f,-33812.89f), //start
																		 new Vector3 (12942.41f,2133.127f,-43677.25f), //village
																		 new Vector3 (14043.52f,2133.127f,-42842.57f), //start loop
																		 new Vector3 (13455.97f,2133.127f,-46028.2f),//another way from start
																		 new Vector3 (13455.97f,2133.127f,-46028.2f),
																		 new Vector3 (6043.312f,2133.127f,-62499.89f), 
																		 new Vector3 (12250.32f,2133.127f,-56816.09f),
																		 new Vector3 (3012.047f,2133.127f,-64953.54f), 
																		 new Vector3 (3012.047f,2133.127f,-64953.54f), //aerial
																		 new Vector3 (-46738.84f,2133.127f,-62034.74f), //wind use
																		 new Vector3 (-18498.57f,2133.127f,-80879.25f), //cable car
																		 new Vector3 (-40448.27f,2133.127f,-35735.41f)//beach
		};
		
		
	private Vector3 [] path;	
	public int pathNum;
	public float timeMin = 6; 
	public float timeMax = 12;
	public float delayMin = 0; 
	public float delayMax = 2;
	
	public void Start() {
		// Any pathNum other than 1 uses path2. Each bus reverses its own copy.
		if(pathNum==1) path=(Vector3[])path1.Clone();
		else path=(Vector3[])path2.Clone();
			
		loopAgain();
	}
	
	public void loopAgain()
    {
		// Reverses this bus's copy of the path in place, so buses on the same path keep their own
		// routes.
		if(Random.value >= 0.5f)System.Array.Reverse(path);
		
		// Each lap takes a random 6–12 seconds after a 0–2 second delay by default, then calls
		// this method again, so the bus loops forever.
		LeanTween.moveLocal(gameObject, path, Random.Range(timeMin,timeMax)).setOrientToPath(true).setDelay(Random.Range(delayMin,delayMax)).setOnComplete(loopAgain);
	}
	
	public void Main () {}
}
