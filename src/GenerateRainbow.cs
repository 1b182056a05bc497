/*
 * When New is called, fills the sibling LineRenderer with segments points in the local y–z plane;
 * curveTypeA picks the shape.
 */
using UnityEngine;
using System;

[Serializable]
public class GenerateRainbow : MonoBehaviour {
	public  int  segments  ;
	public  float  zSpacing  ;
	public  float  ySpacing  ;
	public  bool  curveTypeA  ;
	public virtual  void  New (){
		var  curveIsA  = true;
		var  lr  = (LineRenderer)GetComponent(typeof(LineRenderer));
		lr.SetVertexCount(segments);
		for(float  i = 0f ; i < segments ; i+=1){
			if (curveTypeA == curveIsA) {
				// y grows linearly with i and z quadratically.
				lr.SetPosition((int)i, new Vector3(0.0f ,i*(ySpacing),i*i*zSpacing) );
			} else {
				// An arch that is zero at both ends and peaks midway; with segments 10, i 5 gives
				// y = 25/30·ySpacing ≈ 0.83·ySpacing.
				lr.SetPosition((int)i, new Vector3(0.0f ,-i*((i-segments)/(3*segments))*(ySpacing),i*zSpacing) );
			}
		}
	}
}
