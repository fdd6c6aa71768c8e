// Stand-in for Unity's 2D physics (the engine is not available here): colliders are boxes in the xy plane
// (z ignored), bodies move by velocity and forces each fixed step, queries test rays and circles against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public bool OverlapPoint(Vector2 point) { return PhysicsWorld.Live(this) && Box.Contains(point); }

		// The world box flattened to z = 0, so that z plays no part.
		internal Bounds Box
		{
			get
			{
				Bounds b = WorldBounds();
				return new Bounds(new Vector3(b.center.x, b.center.y, 0f), new Vector3(b.size.x, b.size.y, 0f));
			}
		}
		internal abstract Bounds WorldBounds();
		internal Rigidbody2D Body { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal override void OnAdded() { PhysicsWorld.Add(this); }
		internal override void OnRemoved() { PhysicsWorld.Remove(this); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		internal override Bounds WorldBounds() { return PhysicsWorld.Box(transform, Vector3.zero, size); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.position, Vector3.one * (2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y))));
		}
	}

	public class Rigidbody2D : Component
	{
		Vector3 pending;
		public Vector2 velocity { get; set; }
		// Degrees a second about z.
		public float angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		// Smoothing between steps is a matter of drawing, which nothing does here.
		public RigidbodyInterpolation2D interpolation { get; set; }
		public Vector2 position { get { return transform.position; } }

		// Takes effect at the next fixed step, as in Unity.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			pending += (Vector3)force * (mode == ForceMode2D.Force ? Time.fixedDeltaTime / mass : 1f / mass);
		}

		internal void Move(float dt)
		{
			velocity = (Vector3)velocity + pending;
			pending = Vector3.zero;
			Vector3 v = velocity;
			if (v != Vector3.zero) transform.position += v * dt;
			if (angularVelocity != 0f) transform.Rotate(0f, 0f, angularVelocity * dt, Space.World);
		}

		internal override void OnAdded() { PhysicsWorld.Add(this); }
		internal override void OnRemoved() { PhysicsWorld.Remove(this); }
	}

	public static class Physics2D
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
		}

		// Nearest first; a collider the ray starts inside is not reported (the caster's own body).
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var ray = new Ray(origin, direction);
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in PhysicsWorld.Query<Collider2D>(layerMask, true))
			{
				float d;
				if (c.Box.IntersectRay(ray, out d) && d >= 0f && d <= distance) hits.Add(new RaycastHit2D(c, ray.GetPoint(d), d));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			return PhysicsWorld.Query<Collider2D>(layerMask, true).Where(c => c.Box.SqrDistance(point) <= radius * radius).ToArray();
		}
	}

	public struct RaycastHit2D
	{
		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.distance = distance;
		}
		public Collider2D collider { get; }
		public Vector2 point { get; }
		public float distance { get; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		// True when the ray hit something.
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public class Collision2D
	{
		readonly Collider2D collider;
		internal Collision2D(Collider2D other) { collider = other; }
		public GameObject gameObject { get { Rigidbody2D rb = collider.Body; return rb != null ? rb.gameObject : collider.gameObject; } }
	}
}
