/*
 * Fades the attached UITexture's alpha back and forth between 0.5 and 1 at speed units per real
 * second, so it keeps running when Time.timeScale is changed.
 */
using UnityEngine;

[System.Serializable]
public class Pulse : MonoBehaviour
{
	private UITexture texture;
	float alpha = 0;
	float dir = 0;
	
	public float speed = 1;
	float lastTime;
	
	public void Start()
	{
		texture = GetComponent(typeof(UITexture)) as UITexture;
		
		lastTime = Time.realtimeSinceStartup;
	}
	
	public void Update()
	{
		float timeDif = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		
		alpha = Mathf.Clamp(alpha + dir * timeDif * speed, 0.5f, 1);
		
		// Because dir starts at 0, the first frame clamps alpha from 0 up to 0.5 and this branch
		// starts the rise. The exact comparisons hold because Clamp returns the bound itself.
		if (alpha == 0.5f)
		{
			dir = 1;
		}
		else if (alpha == 1)
		{
			dir = -1;
		}
		
		Color color = texture.color;
		color.a = alpha;
		texture.color = color;
	}
}
