// Stand-in for the Unity engine: ScriptableObject - a plain data Object; CreateInstance sends Awake and OnEnable like Unity.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}
}
