// A plain stand-in for Unity's UnityEngine, not Unity: colliders as axis-aligned boxes, ray and line casts against
// them, triggers and collisions when two start to overlap, and rigidbodies whose velocity moves them. No more.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Colliders are treated as world-aligned boxes sized from the transform.
	/// CharacterController.Move tests these boxes for overlap through Physics.blocked. Physics.step
	/// moves rigidbodies by their velocity, then sends enter messages only for pairs not already
	/// overlapping in the previous step.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, localSize) * 0.5f;
				Quaternion q = transform.rotation;
				Vector3 a = q * new Vector3(s.x, 0, 0), b = q * new Vector3(0, s.y, 0), c = q * new Vector3(0, 0, s.z);
				Vector3 e = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
				return new Bounds(transform.TransformPoint(localCenter), e * 2f);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		/// <summary>
		/// Unity's CharacterController is a capsule set by center, height and radius; here it is a
		/// fixed box one wide and two high.
		/// </summary>
		internal override Vector3 localCenter { get { return new Vector3(0, 1, 0); } }
		internal override Vector3 localSize { get { return new Vector3(1, 2, 1); } }
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			Vector3 start = transform.position;
			transform.position = start + new Vector3(motion.x, 0, motion.z);
			// Unity slides the controller along what it touches; here any horizontal overlap
			// cancels the whole horizontal move.
			if (Physics.blocked(this)) { transform.position = start; flags |= CollisionFlags.Sides; }
			transform.position += new Vector3(0, motion.y, 0);
			Collider ground = Physics.blocked(this);
			if (ground != null)
			{
				Bounds g = ground.bounds, me = bounds;
				transform.position += new Vector3(0, g.max.y - me.min.y, 0);
				flags |= CollisionFlags.Below;
			}
			return flags;
		}
	}

	public enum ForceMode { Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		internal Vector3 velocity;
		public bool useConeFriction;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		/// <summary>
		/// The mode and mass are ignored, whereas Unity divides an Impulse by mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
		/// <summary>
		/// The position is ignored, so no spin results, unlike Unity.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { velocity += force; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Collider c = collider;
			if (c == null) return position;
			Bounds b = c.bounds;
			return new Vector3(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y), Math.Clamp(p.z, b.min.z, b.max.z));
		}
	}

	public class Collision
	{
		internal GameObject other;
		public GameObject gameObject { get { return other; } }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && !go.isAsset && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider col && col.enabled && !col.destroyed) all.Add(col);
			return all;
		}

		static bool overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y
				&& Math.Abs(a.center.z - b.center.z) < a.extents.z + b.extents.z;
		}

		internal static Collider blocked(Collider me)
		{
			Bounds b = me.bounds;
			foreach (Collider c in colliders())
				if (c != me && !c.isTrigger && c.transform.root != me.transform.root && overlap(b, c.bounds)) return c;
			return null;
		}

		internal static void step(float dt)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				Rigidbody rb = go.isAsset || !go.activeInHierarchy ? null : go.GetComponent<Rigidbody>();
				if (rb == null || rb.velocity.sqrMagnitude < 1e-6f) continue;
				// No gravity is applied here, unlike Unity's default.
				rb.position += rb.velocity * dt;
				rb.velocity *= Math.Max(0f, 1f - 2f * dt);
			}
			List<Collider> all = colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.transform.root == b.transform.root || !overlap(a.bounds, b.bounds)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null
						&& a.transform.root.GetComponent<Rigidbody>() == null && b.transform.root.GetComponent<Rigidbody>() == null) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (trigger)
					{
						Engine.send(a.gameObject, "OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						Engine.send(b.gameObject, "OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						Engine.send(a.transform.root.gameObject, "OnCollisionEnter", new Collision { other = b.gameObject }, SendMessageOptions.DontRequireReceiver);
						Engine.send(b.transform.root.gameObject, "OnCollisionEnter", new Collision { other = a.gameObject }, SendMessageOptions.DontRequireReceiver);
					}
				}
			touching = now;
		}

		static bool cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (Collider c in colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 min = b.min - Vector3.one * radius, max = b.max + Vector3.one * radius;
				if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z) continue;
				float tmin = 0f, tmax = best;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					float o = k == 0 ? origin.x : k == 1 ? origin.y : origin.z, v = k == 0 ? d.x : k == 1 ? d.y : d.z;
					float lo = k == 0 ? min.x : k == 1 ? min.y : min.z, hi = k == 0 ? max.x : k == 1 ? max.y : max.z;
					if (Math.Abs(v) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
					miss = tmin > tmax;
				}
				if (miss || tmin > best) continue;
				best = tmin;
				hit.point = origin + d * tmin; hit.distance = tmin; hit.collider = c;
			}
			return hit.collider != null;
		}

		const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return cast(ray.origin, ray.direction, 0f, out hitInfo, float.MaxValue, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return cast(origin, direction, 0f, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return cast(origin, direction, 0f, out hitInfo, distance, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return cast(start, end - start, 0f, out hitInfo, (end - start).magnitude, layerMask); }
		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask) { return cast(ray.origin, ray.direction, radius, out RaycastHit h, distance, layerMask); }
	}
}
