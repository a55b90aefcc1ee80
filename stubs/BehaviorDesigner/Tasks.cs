// Stand-in for Behavior Designer (Opsive): the task base type, the behaviour-reference task that keeps the external trees it runs, and the task attributes; no tree is executed.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	public class ExternalBehavior : ScriptableObject
	{
	}
}

namespace BehaviorDesigner.Runtime.Tasks
{
	public abstract class Task
	{
	}

	public abstract class BehaviorReference : Task
	{
		public ExternalBehavior[] externalBehaviors;

		public virtual ExternalBehavior[] GetExternalBehaviors()
		{
			return externalBehaviors;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class HelpURLAttribute : Attribute
	{
		public readonly string URL;

		public HelpURLAttribute(string url)
		{
			URL = url;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskIconAttribute : Attribute
	{
		public readonly string IconPath;

		public TaskIconAttribute(string iconPath)
		{
			IconPath = iconPath;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskDescriptionAttribute : Attribute
	{
		public readonly string Description;

		public TaskDescriptionAttribute(string description)
		{
			Description = description;
		}
	}
}
