// Stand-in for SA.Common.Pattern.Singleton<T> (Stan's Assets): Instance makes one GameObject carrying T and keeps it until the world is cleared.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}

		public static bool HasInstance
		{
			get { return instance != null; }
		}
	}
}
