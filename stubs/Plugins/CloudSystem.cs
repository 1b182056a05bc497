// Stand-in for the Edelweiss CloudSystem plug-in: a CS_Cloud holds its Fading value (1 = fully shown,
// 0 = faded out); nothing is rendered.
using UnityEngine;

namespace Edelweiss.CloudSystem {
	public class CS_Cloud : MonoBehaviour {
		public float Fading = 1f;
	}
}
