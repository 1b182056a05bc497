// Stand-in for the Vectrosity plug-in: a VectorLine holds its points, widths and material, finds
// points along its length and fits Catmull-Rom splines; Draw only records that the line was drawn.
using UnityEngine;

namespace Vectrosity {
	public enum LineType { Continuous, Discrete }

	public class VectorLine {
		public string name;
		public Vector2[] points2;
		public Material material;
		public float lineWidth;
		public bool smoothWidth;
		public LineType lineType;
		public float[] widths;
		public bool drawn;	// Draw was called
		static Camera cam;

		public VectorLine (string name, Vector2[] points, Material material, float width, LineType lineType) {
			this.name = name;
			points2 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
		}

		int SegmentCount { get { return lineType == LineType.Continuous ? Mathf.Max(points2.Length - 1, 0) : points2.Length / 2; } }
		Vector2 SegStart (int i) { return points2[lineType == LineType.Continuous ? i : i * 2]; }
		Vector2 SegEnd (int i) { return points2[lineType == LineType.Continuous ? i + 1 : i * 2 + 1]; }

		// The point at that fraction (0..1) of the line's total length along its segments.
		public Vector2 GetPoint01 (float distance) {
			int n = SegmentCount;
			if (n == 0) return points2.Length > 0 ? points2[0] : Vector2.zero;
			float total = 0;
			for (int i = 0; i < n; i++) total += (SegEnd(i) - SegStart(i)).magnitude;
			float left = Mathf.Clamp01(distance) * total;
			for (int i = 0; i < n; i++) {
				float len = (SegEnd(i) - SegStart(i)).magnitude;
				if (left <= len && len > 0) return Vector2.Lerp(SegStart(i), SegEnd(i), left / len);
				left -= len;
			}
			return SegEnd(n - 1);
		}

		public void Resize (Vector2[] newPoints) { points2 = newPoints; }

		public void SetWidths (float[] lineWidths) {
			if (lineWidths.Length != SegmentCount) {
				Debug.LogError("VectorLine.SetWidths: the array needs " + SegmentCount + " entries, one per segment");
				return;
			}
			widths = (float[])lineWidths.Clone();
		}

		public void Draw () { drawn = true; }

		// Fills segments + 1 points from index with a Catmull-Rom spline through the control points.
		public void MakeSpline (Vector2[] splinePoints, int segments, int index, bool loop) {
			int n = splinePoints.Length, spans = loop ? n : n - 1;
			if (n < 2 || segments < 1 || index < 0 || index + segments + 1 > points2.Length) {
				Debug.LogError("VectorLine.MakeSpline: needs 2 or more control points and room for " + (segments + 1) + " points from index " + index);
				return;
			}
			for (int i = 0; i <= segments; i++) {
				float u = (float)i / segments * spans;
				int k = Mathf.Min((int)u, spans - 1);
				float t = u - k;
				points2[index + i] = CatmullRom(Ctrl(splinePoints, k - 1, loop), Ctrl(splinePoints, k, loop),
					Ctrl(splinePoints, k + 1, loop), Ctrl(splinePoints, k + 2, loop), t);
			}
		}

		static Vector2 Ctrl (Vector2[] p, int i, bool loop) {
			return loop ? p[(i % p.Length + p.Length) % p.Length] : p[Mathf.Clamp(i, 0, p.Length - 1)];
		}

		static Vector2 CatmullRom (Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}

		// The camera that draws the lines: a "VectorCam" object with a Camera, made when missing.
		public static Camera SetCamera () {
			if (cam == null) {
				GameObject go = GameObject.Find("VectorCam");
				if (go == null) go = new GameObject("VectorCam");
				cam = go.GetComponent<Camera>();
				if (cam == null) cam = go.AddComponent<Camera>();
			}
			return cam;
		}

		public static Camera GetCamera () {
			if (cam == null) Debug.LogError("VectorLine.GetCamera: the vector camera has not been set up; call SetCamera first");
			return cam;
		}

		public static void Destroy (ref VectorLine line) { line = null; }
	}
}
