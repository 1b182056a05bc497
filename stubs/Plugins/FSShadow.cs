// Stand-in for the FS_ShadowSimple plug-in (a simple blob shadow): it holds its size, hover height
// and adjust-size flag; nothing is rendered.
using UnityEngine;

public class FS_ShadowSimple : MonoBehaviour {
	public float size = 1f;
	public float shadowHoverHeight = 0.2f;
	public bool adjustSize = true;

	public void SetSize (float size) { this.size = size; }
}
