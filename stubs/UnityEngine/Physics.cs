// Stand-in for UnityEngine (Unity 4): box colliders, rigidbodies and raycasts against boxes.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Bounds WorldBox() { return new Bounds(transform.position, Vector3.zero); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The axis-aligned box around the collider's box as its transform places it in the world.
		internal override Bounds WorldBox()
		{
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++)
			{
				var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				// Only the axis-aligned extent of the eight transformed corners is kept, so for a
				// rotated box a ray can hit the empty corners of the enclosing box; Unity tests
				// the rotated box itself.
				var p = transform.TransformPoint(corner);
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public class Rigidbody : Component
	{
		public RigidbodyInterpolation interpolation;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// The nearest non-trigger box on the mask's layers that the ray enters within distance; a ray
		// starting inside a box does not hit it, as in Unity.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			var dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = float.PositiveInfinity;
			foreach (var go in Engine.objects)
			{
				if (!go.Live || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.components)
				{
					var col = c as Collider;
					if (col == null || !col.enabled || col.isTrigger) continue;
					float t = Enter(origin, dir, col.WorldBox());
					if (t >= 0 && t <= distance && t < best)
					{
						best = t;
						hitInfo = new RaycastHit { point = origin + dir * t, distance = t, collider = col };
					}
				}
			}
			return hitInfo.collider != null;
		}

		static float Enter(Vector3 o, Vector3 d, Bounds b)
		{
			double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
			Vector3 min = b.min, max = b.max;
			for (int a = 0; a < 3; a++)
			{
				double oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
				double lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
				if (System.Math.Abs(da) < 1e-12) { if (oa < lo || oa > hi) return -1; continue; }
				double t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				tmin = System.Math.Max(tmin, System.Math.Min(t1, t2));
				tmax = System.Math.Min(tmax, System.Math.Max(t1, t2));
			}
			return tmax >= tmin && tmin >= 0 ? (float)tmin : -1;
		}
	}
}
