// Stand-in for Unity's physics (the engine is not available here): queries against the colliders' world
// bounds, and a fixed step that moves bodies and agents and sends the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
	// Not Unity's API: the host calls Step after each FixedUpdate.
	static class PhysicsWorld
	{
		static readonly List<Component> parts = new List<Component>();
		static HashSet<(Component, Component, string)> touching = new HashSet<(Component, Component, string)>();

		static PhysicsWorld() { Host.OnReset(() => { parts.Clear(); touching.Clear(); }); }

		internal static void Add(Component c) { parts.Add(c); }
		internal static void Remove(Component c) { parts.Remove(c); }

		// Enabled, on an active scene object, not destroyed.
		internal static bool Live(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return false;
			if (c is Collider col) return col.enabled;
			return !(c is Behaviour b) || b.enabled;
		}

		internal static IEnumerable<T> Query<T>(int layerMask, bool triggers) where T : Component
		{
			return parts.OfType<T>().Where(c => Live(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !IsTrigger(c))).ToList();
		}

		static bool IsTrigger(Component c) { return c is Collider col ? col.isTrigger : ((Collider2D)c).isTrigger; }

		// An axis-aligned box around a (rotated, scaled) box of the given local centre and size.
		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = Vector3.Scale(size, t.lossyScale) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 x = Abs(r * new Vector3(s.x, 0f, 0f)), y = Abs(r * new Vector3(0f, s.y, 0f)), z = Abs(r * new Vector3(0f, 0f, s.z));
			return new Bounds(t.TransformPoint(center), (x + y + z) * 2f);
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Component c in parts.ToList())
			{
				if (!Live(c)) continue;
				if (c is Rigidbody rb) rb.Move(dt);
				else if (c is Rigidbody2D rb2) rb2.Move(dt);
				else if (c is NavMeshAgent agent) agent.Move(dt);
			}
			var now = new HashSet<(Component, Component, string)>();
			Touch(parts.Where(c => c is Collider && Live(c)).Select(c => new Shape((Collider)c)).ToList(), "", now);
			Touch(parts.Where(c => c is Collider2D && Live(c)).Select(c => new Shape((Collider2D)c)).ToList(), "2D", now);
			HashSet<(Component, Component, string)> before = touching;
			touching = now;
			foreach (var pair in now) Send(pair, before.Contains(pair) ? "Stay" : "Enter");
			// A collider that was destroyed, disabled or deactivated ends its pairs without a message.
			foreach (var pair in before)
				if (!now.Contains(pair) && Live(pair.Item1) && Live(pair.Item2)) Send(pair, "Exit");
		}

		sealed class Shape
		{
			public Component collider, body;
			public Bounds box;
			public bool trigger, moving;
			public Shape(Collider c)
			{
				collider = c;
				box = c.bounds;
				trigger = c.isTrigger;
				Rigidbody rb = c.attachedRigidbody;
				body = rb;
				moving = rb != null && !rb.isKinematic;
			}
			public Shape(Collider2D c)
			{
				collider = c;
				box = c.Box;
				trigger = c.isTrigger;
				body = c.Body;
				moving = body != null;
			}
		}

		// Overlapping pairs where one side has a body (not both the same body); a collision needs a moving body.
		static void Touch(List<Shape> shapes, string suffix, HashSet<(Component, Component, string)> now)
		{
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++)
				{
					Shape a = shapes[i], b = shapes[j];
					if (a.body == null && b.body == null || a.body != null && a.body == b.body) continue;
					bool trigger = a.trigger || b.trigger;
					if (!trigger && !a.moving && !b.moving) continue;
					if (!a.box.Intersects(b.box)) continue;
					now.Add((a.collider, b.collider, (trigger ? "Trigger" : "Collision") + suffix));
				}
		}

		static void Send((Component, Component, string) pair, string phase)
		{
			string kind = pair.Item3;
			string message = "On" + kind.Replace("2D", "") + phase + (kind.EndsWith("2D") ? "2D" : "");
			Deliver(pair.Item1, pair.Item2, kind, message);
			Deliver(pair.Item2, pair.Item1, kind, message);
		}

		// To the collider's object and its body's object, with the other collider (or a Collision with it).
		static void Deliver(Component self, Component other, string kind, string message)
		{
			if (self.destroyed || other.destroyed) return;
			object arg = other;
			if (kind == "Collision") arg = new Collision((Collider)other);
			else if (kind == "Collision2D") arg = new Collision2D((Collider2D)other);
			Component body = self is Collider c ? c.attachedRigidbody : ((Collider2D)self).Body;
			var targets = new List<GameObject> { self.gameObject };
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (mb) Host.Call(mb, message, arg);
		}
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit[] hits = Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			// Unity returns RaycastAll hits in no guaranteed order; this stub always sorts them
			// nearest first.
			return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			// Measures the distance to the collider's axis-aligned bounds where Unity uses its
			// actual shape, so a rotated or round collider can be reported here when Unity would
			// not report it.
			return PhysicsWorld.Query<Collider>(layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore)
				.Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		// A ray (radius 0) or a swept sphere against each collider's bounds, nearest first. A ray does not
		// report a collider it starts inside; a sphere that overlaps one at the start reports it at distance 0
		// with a zero point, as Unity does.
		static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			var ray = new Ray(origin, direction);
			var hits = new List<RaycastHit>();
			foreach (Collider c in PhysicsWorld.Query<Collider>(layerMask, query != QueryTriggerInteraction.Ignore))
			{
				Bounds b = c.bounds;
				// Growing the box by the radius on every side sweeps a box rather than a sphere,
				// so near corners this reports hits that Unity's sphere cast would miss.
				var grown = new Bounds(b.center, b.size + Vector3.one * (2f * radius));
				float d;
				if (!grown.IntersectRay(ray, out d) || d > maxDistance) continue;
				if (d < 0f)
				{
					if (radius > 0f) hits.Add(new RaycastHit(c, Vector3.zero, -ray.direction, 0f));
					continue;
				}
				Vector3 at = ray.GetPoint(d), p = radius > 0f ? b.ClosestPoint(at) : at;
				hits.Add(new RaycastHit(c, p, radius > 0f ? (at - p).normalized : Face(b, p), d));
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// The outward normal of the box face a point on its surface lies on.
		static Vector3 Face(Bounds b, Vector3 p)
		{
			Vector3 r = p - b.center, e = b.extents;
			float x = e.x > 0f ? Math.Abs(r.x) / e.x : 0f, y = e.y > 0f ? Math.Abs(r.y) / e.y : 0f, z = e.z > 0f ? Math.Abs(r.z) / e.z : 0f;
			if (x >= y && x >= z) return new Vector3(Math.Sign(r.x), 0f, 0f);
			if (y >= z) return new Vector3(0f, Math.Sign(r.y), 0f);
			return new Vector3(0f, 0f, Math.Sign(r.z));
		}
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}
		public Collider collider { get; }
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public float distance { get; }
		/// <summary>
		/// Always the collider's transform; Unity gives the attached Rigidbody's transform when
		/// there is one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collision
	{
		internal Collision(Collider other) { collider = other; }
		public Collider collider { get; }
		public GameObject gameObject { get { Rigidbody rb = collider.attachedRigidbody; return rb != null ? rb.gameObject : collider.gameObject; } }
	}
}
