// Stand-in for Unity's navigation, UnityEngine.AI (the engine is not available here): the whole world is
// walkable, and an agent goes straight to its destination at its speed, driven by the physics step.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		Vector3 target;
		public float speed { get; set; } = 3.5f;
		public bool isStopped { get; set; }
		public bool hasPath { get; private set; }
		public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }
		public Vector3 destination { get { return target; } set { SetDestination(value); } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			return true;
		}
		public void ResetPath() { hasPath = false; }
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			hasPath = false;
			return true;
		}

		// One step toward the destination, facing the way it goes; the path ends on arrival.
		internal void Move(float dt)
		{
			if (!hasPath || isStopped) return;
			Vector3 to = target - transform.position;
			float step = speed * dt;
			if (to.magnitude <= step)
			{
				transform.position = target;
				hasPath = false;
				return;
			}
			transform.position += to.normalized * step;
			var flat = new Vector3(to.x, 0f, to.z);
			if (flat != Vector3.zero) transform.rotation = Quaternion.LookRotation(flat);
		}

		internal override void OnAdded() { PhysicsWorld.Add(this); }
		internal override void OnRemoved() { PhysicsWorld.Remove(this); }
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public static class NavMesh
	{
		// Everywhere is on the mesh: the nearest point is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}
}
