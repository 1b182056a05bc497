// Stand-in for the LeanTween plug-in: moveLocal moves an object along a path of cubic bezier curves
// (every 4 points: start, control 1, control 2, end) in local space over the given seconds of game
// time, after the delay, facing along the path when asked, then calls onComplete. The tweens are
// advanced by a hidden "~LeanTween" object made on first use.
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour {
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	public static LTDescr moveLocal (GameObject gameObject, Vector3[] path, float time) {
		if (runner == null) {
			tweens.Clear();
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		if (path.Length < 4 || path.Length % 4 != 0)
			Debug.LogError("LeanTween: a bezier path needs its points in sets of 4");
		LTDescr d = new LTDescr(gameObject, path, time);
		tweens.Add(d);
		return d;
	}

	public void Update () {
		float dt = Time.deltaTime;
		foreach (LTDescr d in tweens.ToArray())
			if (!d.Step(dt)) tweens.Remove(d);
	}
}

public class LTDescr {
	GameObject go;
	Vector3[] pts;
	float[] lengths;
	float total, time, delay, passed;
	bool orient;
	System.Action onComplete;

	internal LTDescr (GameObject go, Vector3[] path, float time) {
		this.go = go;
		this.time = time;
		pts = (Vector3[])path.Clone();	// the caller may change its array later
		lengths = new float[pts.Length / 4];
		for (int c = 0; c < lengths.Length; c++) {
			Vector3 prev = pts[c * 4];
			for (int s = 1; s <= 20; s++) {
				Vector3 p = Bezier(c, s / 20f);
				lengths[c] += (p - prev).magnitude;
				prev = p;
			}
			total += lengths[c];
		}
	}

	public LTDescr setOrientToPath (bool doesOrient) { orient = doesOrient; return this; }
	public LTDescr setDelay (float delay) { this.delay = delay; return this; }
	public LTDescr setOnComplete (System.Action onComplete) { this.onComplete = onComplete; return this; }

	Vector3 Bezier (int c, float t) {
		Vector3 a = pts[c * 4], b = pts[c * 4 + 1], d = pts[c * 4 + 2], e = pts[c * 4 + 3];
		float u = 1f - t;
		return u * u * u * a + 3f * u * u * t * b + 3f * u * t * t * d + t * t * t * e;
	}

	// The point at a fraction of the path; each curve gets its share by length.
	Vector3 PointAt (float ratio) {
		if (lengths.Length == 0) return pts.Length > 0 ? pts[pts.Length - 1] : go.transform.localPosition;
		float left = ratio * total;
		for (int c = 0; c < lengths.Length; c++) {
			if (left <= lengths[c] && lengths[c] > 0f) return Bezier(c, left / lengths[c]);
			left -= lengths[c];
		}
		return Bezier(lengths.Length - 1, 1f);
	}

	// Advances the tween; false once it is finished or its object is gone.
	internal bool Step (float dt) {
		if (go == null) return false;
		if (delay > 0f) {
			delay -= dt;
			if (delay > 0f) return true;
			dt = -delay;
			delay = 0f;
		}
		passed += dt;
		float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		Transform tr = go.transform;
		tr.localPosition = PointAt(ratio);
		if (orient && ratio < 1f) {
			Vector3 dir = PointAt(Mathf.Min(ratio + 0.001f, 1f)) - tr.localPosition;
			if (dir.sqrMagnitude > 0f) tr.localRotation = Quaternion.LookRotation(dir);
		}
		if (ratio < 1f) return true;
		if (onComplete != null) onComplete();
		return false;
	}
}
