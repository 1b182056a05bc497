/*
 * At start, sets the first entry of textures as the material's bump map. Each frame after that, it
 * oscillates the main texture's tiling scale slightly around 600.
 */
using UnityEngine;
using System;

[Serializable]
public class WaveMotion : MonoBehaviour {
	public  float  offset ;
	public  float  offsetTime  = 0.25f;
	public  Texture [ ]  textures ;
	private  float  lastOffset  = 0;
	private  int  index  = 0;
	public  float  offsetDelta  = 0.1f;
	public  float  bumpOffsetDelta  = 0.1f;
	public  float  bumpOffset  = 0;
	public virtual   void  Start (){
		lastOffset = Time.timeSinceLevelLoad;
		renderer.material.SetTexture("_BumpMap", textures[index]);
		index++;
	}
	public virtual void Update(){
        // x stays within 599.996 to 600.004 and y within 599.99 to 600.01, tracing a small ellipse
        // over time.
        float x  = Mathf.Cos(Time.time) * 0.004f + 600; 
        float y  = Mathf.Sin(Time.time) * 0.01f + 600;
        renderer.material.SetTextureScale("_MainTex", new Vector2(x,y));
    }
}
