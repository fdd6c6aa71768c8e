// Stand-in for Unity's 3D colliders and Rigidbody (the engine is not available here): each collider is its
// world bounds; a body moves by its velocity each fixed step unless kinematic.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		// Empty when the collider is disabled or its object inactive, as in Unity.
		public Bounds bounds { get { return PhysicsWorld.Live(this) ? WorldBounds() : new Bounds(); } }
		internal abstract Bounds WorldBounds();

		internal override void OnAdded() { PhysicsWorld.Add(this); }
		internal override void OnRemoved() { PhysicsWorld.Remove(this); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() { return PhysicsWorld.Box(transform, center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		// Nothing here turns a body, so this is only kept.
		public bool freezeRotation { get; set; }

		internal void Move(float dt)
		{
			if (!isKinematic && velocity != Vector3.zero) transform.position += velocity * dt;
		}

		internal override void OnAdded() { PhysicsWorld.Add(this); }
		internal override void OnRemoved() { PhysicsWorld.Remove(this); }
	}
}
