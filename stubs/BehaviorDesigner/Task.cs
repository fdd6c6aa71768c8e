// Stand-in for Behavior Designer's tasks (the asset is not available here): Task and Action with the virtuals a
// tree calls, the owner tree's components, TaskStatus and the task attributes.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	public enum TaskStatus { Inactive, Failure, Success, Running }

	public abstract class Task
	{
		public BehaviorTree Owner { get; set; }

		public virtual void OnAwake() { }
		public virtual void OnStart() { }
		public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
		public virtual void OnReset() { }

		protected T GetComponent<T>() { return Owner.GetComponent<T>(); }
	}

	public abstract class Action : Task { }

	[AttributeUsage(AttributeTargets.Class)] public sealed class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RequiredFieldAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
