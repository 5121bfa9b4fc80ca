// Stands in for UnityEngine.Physics.Raycast, Ray, RaycastHit and the colliders (boxes in their object's space).
using System;

namespace UnityEngine
{
	public partial struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public partial struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>
		/// Any collider other than a box never reports a hit in this stub, unlike Unity, where each
		/// collider type is tested against its own shape.
		/// </summary>
		internal virtual bool Raycast(Ray ray, out float distance) { distance = 0f; return false; }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// slab test in the box's local space, where the ray keeps its world length per step
		internal override bool Raycast(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float h = (i == 0 ? size.x : i == 1 ? size.y : size.z) * 0.5f;
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < -h || oi > h) return false;
					continue;
				}
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter > exit || exit < 0f) return false;
			// A ray that starts inside the box hits it here at distance 0, whereas Unity's
			// raycasts do not detect a collider the ray starts inside.
			distance = Math.Max(enter, 0f);
			return true;
		}
	}

	public static partial class Physics
	{
		/// <summary>The nearest enabled collider of an active object that the ray enters.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				if (collider.enabled && collider.Raycast(ray, out distance) && distance < best)
				{
					best = distance;
					hitInfo = new RaycastHit { collider = collider, point = ray.GetPoint(distance), distance = distance };
				}
			}
			return hitInfo.collider != null;
		}
	}
}
