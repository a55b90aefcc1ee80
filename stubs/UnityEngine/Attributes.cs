// Stand-in for the Unity engine: the inspector/serialization attributes the scripts carry (markers only; JsonUtility reads SerializeField).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class HelpURLAttribute : Attribute
	{
		public HelpURLAttribute(string url) { }
	}
}

namespace UnityEngine.Assertions
{
	// The scripts only import this namespace.
	public static class Assert
	{
	}
}
