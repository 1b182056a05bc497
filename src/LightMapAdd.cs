/*
 * Assigns this renderer the first lightmap at start.
 */
using UnityEngine;

public class LightMapAdd : MonoBehaviour {
	
	public void Start () {
		renderer.lightmapIndex = 0;
	}
}
