/*
 * Cycles a CS_Cloud's Fading value for as long as the coroutine runs. It goes down from 1 to 0
 * over duration seconds, pauses for waitDuration, climbs back to 1, then pauses again. OnEnable
 * finds the cloud on the same object and starts the coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

using Edelweiss.CloudSystem;

[Serializable]
public class FadeCloud : MonoBehaviour
{
    public float duration = 10.0f;
    public float waitDuration = 3.0f;

    float m_PassedTime = 0;
    CS_Cloud m_Cloud;

    public void OnEnable()
    {
        m_Cloud = GetComponent<CS_Cloud>();

        if (m_Cloud != null)
            StartCoroutine(Fading());
        else
            Debug.LogError("FadeCloud script is not in a GameObject that contains a CS_Cloud!");
    }

    public IEnumerator Fading()
    {
        // Waits one frame before the first write.
        yield return null;
        while (true){

	    // fade out
	    m_PassedTime = 0;

	    while (m_PassedTime < duration)
	    {
		// Linear ramp: with duration 10, after 2.5 s Fading is 0.75.
		m_Cloud.Fading = 1-(m_PassedTime/duration);
		m_PassedTime += Time.deltaTime;

		yield return null;
	    }

	    // The loop stops just short of the end, so the final value is set exactly.
	    m_Cloud.Fading = 0;
	    
	    yield return new WaitForSeconds(waitDuration);

	    // fade in
	    m_PassedTime = 0;

	    while (m_PassedTime < duration)
	    {
		m_Cloud.Fading = (m_PassedTime/duration);
		m_PassedTime += Time.deltaTime;

		yield return null;
	    }

	    m_Cloud.Fading = 1f;

	    yield return new WaitForSeconds(waitDuration);

	}
    }
}
