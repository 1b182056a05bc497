/*
 * Each physics step, adjusts a legacy rain particle emitter from the plane's speed. Faster flight
 * makes the drops stream back faster, moves the emitter forward and up, and shrinks the boost
 * applied to their opacity.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RainEffect : MonoBehaviour
{
	public PlaneMovement planeMovement;
	
	ParticleEmitter particle;
	ParticleSystem system;
	ParticleAnimator animator;
	/// <summary>
	/// Keeps the alphas captured in Start so each step scales from the originals instead of
	/// compounding. It has room for five entries.
	/// </summary>
	private float[] origAlphas = new float[5];
	
	public void Start() {
		particle = gameObject.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		system = gameObject.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		animator = gameObject.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
		
		for (var i = 0; i < animator.colorAnimation.Length; i++)
			origAlphas[i] = animator.colorAnimation[i].a;
	}
	
	public void FixedUpdate() {
		if (planeMovement) {
			// For example, a plane speed of 5000 gives 120, and any speed above 8250 hits the cap
			// of 185.
			float speed = planeMovement.speed * 0.02f + 20;
			
			//min: 20, max: 185
			speed = Mathf.Min(speed, 185);
			
			Vector3 velocity = particle.localVelocity;
			velocity.z = -speed;
			particle.localVelocity = velocity;
			
			
			float newZPosition = speed - 40;
			
			// Using the value as its own upper bound only raises z to at least 10. For example,
			// speed 20 gives -20, which becomes 10.
			newZPosition = Mathf.Clamp(newZPosition, 10, newZPosition);
			
			Vector3 position = gameObject.transform.localPosition;
			position.z = newZPosition;
			gameObject.transform.localPosition = position;
			
			//min: 20, max: 70
			float newYPosition = Mathf.Clamp(speed * 0.55f, 20, 70);
			
			position = gameObject.transform.localPosition;
			position.y = newYPosition;
			gameObject.transform.localPosition = position;
			
			var colorArray = animator.colorAnimation;
			
			for (var i = 0; i < animator.colorAnimation.Length; i++)
			{
				// At speed 20 this is 2.5, and from about 33.3 upward it stays at 1.5.
				var alphaMod = Mathf.Clamp(50 / speed, 1.5f, 2.5f);
				colorArray[i].a = origAlphas[i] * alphaMod;
			}
			animator.colorAnimation = colorArray;
		}
	}
}
