/*
 * Holds a single persistent GameCore instance along with static graphics and option flags that any
 * script can read or set. It also wraps Unity's Debug logging in overloads that prefix the context
 * object's name. Awake keeps only the first instance and carries it across scene loads. The Send_*
 * calls only write a debug log line.
 */
using UnityEngine;

namespace Ire
{
	// The game's core object: one per run, holds the graphics/option flags the scenes read,
	// and is the single place every script logs and asserts through.
	// No game server is rebuilt, so the Send_* quest events are logged with their values.
	public class GameCore : MonoBehaviour
	{
		public enum GraphicsLevel
		{
			Low,
			Middle,
			High,
		}

		static GameCore instance;
		public static GameCore Instance { get { return instance; } }

		public string bundleversion = "1.0.0";

		public static bool IsInitialized { get; set; }

		public static bool UseLight = true;
		public static bool UseBloom = false;
		public static bool UseFog = false;
		public static bool UseShadow = false;
		public static bool UseDistortion = false;
		public static bool VisibleCape = true;
		public static bool AutoGuide = true;
		public static bool m_bDebugFx1 = false;
		public static bool m_bDebugFx2 = false;
		public static bool m_bDebugFx3 = false;
		public static bool m_bDebugFx4 = false;
		public static GraphicsLevel Graphics_Level = GraphicsLevel.High;

		void Awake()
		{
			// A second GameCore destroys its own object, so the first instance stays.
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}

			instance = this;
			// The object survives scene loads, so Instance stays set.
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			// Only the current instance clears the field, so a destroyed duplicate never blanks
			// the surviving one.
			if (instance == this)
			{
				instance = null;
			}
		}

		static string WithContext(Object context, string message)
		{
			// A null context returns the message unchanged. Otherwise the message is prefixed with
			// the object's name, for example "[Boss] hit".
			return context == null ? message : "[" + context.name + "] " + message;
		}

		/// <summary>
		/// A failed assert only logs an error; execution continues.
		/// </summary>
		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				UnityEngine.Debug.LogError("Assert failed: " + message);
			}
		}

		public static void Assert(Object context, bool condition, string message)
		{
			if (!condition)
			{
				// The context is also passed to Unity, so the log entry is tied to that object.
				UnityEngine.Debug.LogError(WithContext(context, "Assert failed: " + message), context);
			}
		}

		public static void LogDebug(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void LogDebug(Object context, string message)
		{
			UnityEngine.Debug.Log(WithContext(context, message), context);
		}

		public static void LogWarning(string message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void LogWarning(Object context, string message)
		{
			UnityEngine.Debug.LogWarning(WithContext(context, message), context);
		}

		public static void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
		}

		public static void LogError(Object context, string message)
		{
			UnityEngine.Debug.LogError(WithContext(context, message), context);
		}

		public static void Send_StartQuest(int questIndex, int questLevel)
		{
			LogDebug("Send_StartQuest quest=" + questIndex + " level=" + questLevel);
		}

		public static void Send_SuccessQuest(int questIndex, int questLevel, float playTime)
		{
			// Play time is formatted with two decimals, so 3.14159 logs as "3.14".
			LogDebug("Send_SuccessQuest quest=" + questIndex + " level=" + questLevel + " playTime=" + playTime.ToString("0.00"));
		}

		public static void Send_PlayerDie(int questIndex, int questLevel)
		{
			LogDebug("Send_PlayerDie quest=" + questIndex + " level=" + questLevel);
		}

		public static void Send_PlayerRevive(int questIndex, int questLevel)
		{
			LogDebug("Send_PlayerRevive quest=" + questIndex + " level=" + questLevel);
		}
	}
}
