// Stand-in for ProDebug's global Debug class: every call is kept by DebugLogger and printed through UnityEngine.Debug; a failed assert or a logged exception raises OnAssertionFail/OnException and, once Initialize ran, is queued on the scene's DebugManager crash reporter.
using System;
using System.Reflection;

public class DebugEventArgs : EventArgs
{
	public string Message { get; private set; }
	public object Context { get; private set; }
	public string CallStack { get; private set; }

	public DebugEventArgs(string message, object context, string callStack)
	{
		Message = message;
		Context = context;
		CallStack = callStack;
	}
}

public class Debug
{
	public enum eDebugPreset
	{
		ProDebug,
		UnityDebug
	}

	public static event EventHandler<DebugEventArgs> OnException;
	public static event EventHandler<DebugEventArgs> OnAssertionFail;

	static bool initialized;
	static eDebugPreset preset;

	public static void Initialize(eDebugPreset debugPreset)
	{
		preset = debugPreset;
		initialized = true;
	}

	public static void Log(object message)
	{
		DebugLogger.instance.Append("LOG: ", message);
		UnityEngine.Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		DebugLogger.instance.Append("WARNING: ", message);
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		DebugLogger.instance.Append("ERROR: ", message);
		UnityEngine.Debug.LogError(message);
	}

	public static void LogException(Exception exception)
	{
		string message = exception.GetType().Name + ": " + exception.Message;
		DebugLogger.instance.Append("EXCEPTION: ", message);
		UnityEngine.Debug.LogError(message);
		Report(OnException, new DebugEventArgs(message, null, exception.StackTrace ?? string.Empty));
	}

	public static void Assert(bool condition)
	{
		if (!condition)
			AssertionFailed("Assertion failed");
	}

	public static void Assert(bool condition, string message)
	{
		if (!condition)
			AssertionFailed(message);
	}

	static void AssertionFailed(string message)
	{
		DebugLogger.instance.Append("ASSERT: ", message);
		UnityEngine.Debug.LogError("Assertion failed: " + message);
		Report(OnAssertionFail, new DebugEventArgs(message, null, new System.Diagnostics.StackTrace(2, true).ToString()));
	}

	static void Report(EventHandler<DebugEventArgs> handlers, DebugEventArgs args)
	{
		if (handlers != null)
			handlers(null, args);
		if (initialized && preset == eDebugPreset.ProDebug)
			NotifyCrashReporter(args.Message, args.CallStack);
	}

	// DebugManager is a scene script outside this library; it is reached by name, the way ProDebug's own class calls DebugManager.Instance.
	static void NotifyCrashReporter(string message, string callStack)
	{
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type manager = assembly.GetType("DebugManager");
			if (manager == null)
				continue;
			object instance = manager.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
			manager.GetMethod("NotifyCrashReporter").Invoke(instance, new object[] { message, callStack });
			return;
		}
	}
}
