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
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class HelpURLAttribute : Attribute
	{
		public string URL { get; }
		public HelpURLAttribute(string url) { URL = url; }
	}
}

namespace UnityEngine.Assertions
{
	// The scripts only import this namespace.
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed. " + message); }
	}
}
