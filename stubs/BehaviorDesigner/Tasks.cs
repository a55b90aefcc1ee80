// Stand-in for Behavior Designer (Opsive): the behaviour-reference task base type and the task attributes; no tree is executed.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
	public abstract class BehaviorReference
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class HelpURLAttribute : Attribute
	{
		public HelpURLAttribute(string url)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskIconAttribute : Attribute
	{
		public TaskIconAttribute(string iconPath)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TaskDescriptionAttribute : Attribute
	{
		public TaskDescriptionAttribute(string description)
		{
		}
	}
}
