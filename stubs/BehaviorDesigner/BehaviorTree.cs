// Stand-in for Behavior Designer's BehaviorTree (the asset is not available here). The trees' tasks are editor
// data that is not here, so a tree keeps only whether it runs: from when it is enabled until it is disabled
// or paused (DisableBehavior), and again after EnableBehavior.
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
	public class BehaviorTree : MonoBehaviour
	{
		public TaskStatus ExecutionStatus { get; private set; }

		void OnEnable() { EnableBehavior(); }
		void OnDisable() { DisableBehavior(); }

		public void EnableBehavior() { ExecutionStatus = TaskStatus.Running; }

		// A paused tree would resume its tasks where they were; without tasks both stop it alike.
		public void DisableBehavior(bool pause = false) { ExecutionStatus = TaskStatus.Inactive; }
	}

	public abstract class SharedVariable<T>
	{
		protected T mValue;
		public T Value { get { return mValue; } set { mValue = value; } }
	}
}
