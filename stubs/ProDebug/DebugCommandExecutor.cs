// Stand-in for ProDebug's DebugCommandExecutor: runs "Assembly-or-namespace:Namespace.Type.Method arg1 arg2 ...;" by calling that public static method by reflection, arguments converted from the text.
using System;
using System.Globalization;
using System.Reflection;

public static class DebugCommandExecutor
{
	const int kOk = 0;
	const int kMalformed = -1;
	const int kTypeNotFound = -2;
	const int kMethodNotFound = -3;
	const int kBadArguments = -4;
	const int kInvocationFailed = -5;

	public static bool CommandStringTerminated(string command)
	{
		return null != command && command.EndsWith(";");
	}

	// Returns the method's result, or on failure (resultCode < 0) a text saying what went wrong.
	public static object Execute(string command, out int resultCode)
	{
		int colon = CommandStringTerminated(command) ? command.IndexOf(':') : -1;
		if (colon < 0)
		{
			resultCode = kMalformed;
			return "expected 'Assembly:Namespace.Type.Method args;'";
		}
		string prefix = command.Substring(0, colon).Trim();
		string[] words = command.Substring(colon + 1, command.Length - colon - 2).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		int dot = (words.Length > 0) ? words[0].LastIndexOf('.') : -1;
		if (dot <= 0)
		{
			resultCode = kMalformed;
			return "no Type.Method in '" + command + "'";
		}
		string typeName = words[0].Substring(0, dot);
		string methodName = words[0].Substring(dot + 1);
		Type type = FindType(prefix, typeName);
		if (type == null)
		{
			resultCode = kTypeNotFound;
			return "type " + typeName + " not found";
		}
		int argCount = words.Length - 1;
		MethodInfo method = Array.Find(type.GetMethods(BindingFlags.Public | BindingFlags.Static), m => m.Name == methodName && m.GetParameters().Length == argCount);
		if (method == null)
		{
			resultCode = kMethodNotFound;
			return "static method " + typeName + "." + methodName + " with " + argCount + " arguments not found";
		}
		ParameterInfo[] parameters = method.GetParameters();
		object[] args = new object[argCount];
		try
		{
			for (int i = 0; i < argCount; ++i)
			{
				Type p = parameters[i].ParameterType;
				args[i] = p.IsEnum ? Enum.Parse(p, words[i + 1], true) : Convert.ChangeType(words[i + 1], p, CultureInfo.InvariantCulture);
			}
		}
		catch (Exception e)
		{
			resultCode = kBadArguments;
			return e.Message;
		}
		try
		{
			object result = method.Invoke(null, args);
			resultCode = kOk;
			return result;
		}
		catch (TargetInvocationException e)
		{
			resultCode = kInvocationFailed;
			return e.InnerException.GetType().Name + ": " + e.InnerException.Message;
		}
	}

	// The prefix names an assembly or a namespace; when no loaded assembly has that name, all are searched.
	static Type FindType(string prefix, string typeName)
	{
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		foreach (Assembly assembly in assemblies)
		{
			if (assembly.GetName().Name == prefix && assembly.GetType(typeName) != null)
				return assembly.GetType(typeName);
		}
		foreach (Assembly assembly in assemblies)
		{
			Type type = assembly.GetType(typeName);
			if (type != null)
				return type;
		}
		return null;
	}
}
