// The start: a console program that does the host's part for the game's scripts (builds the scene in code,
// runs the engine stand-in's frame loop, feeds the player's input) and prints what the game's code does.
using System;
using System.Collections.Generic;
using System.Reflection;

public static class Program
{
	// command -> "Class.Method" of the example file that runs it
	static readonly Dictionary<string, string> commands = new Dictionary<string, string>
	{
		{ "quest", "QuestCommand.Run" },
		{ "data", "DataCommand.Run" },
		{ "save", "SaveCommands.Save" },
		{ "cloud", "SaveCommands.Cloud" },
		{ "shop", "SaveCommands.Shop" },
		{ "achievements", "SaveCommands.Achievements" },
		{ "preview", "PreviewCommand.Run" },
		{ "debug", "DebugCommand.Run" },
		{ "ixion", "IxionCommand.Run" },
	};

	public static int Main(string[] args)
	{
		string target;
		if (args.Length == 0 || !commands.TryGetValue(args[0], out target))
		{
			Console.WriteLine("usage: dotnet run --project example -- COMMAND [ARGS]");
			Console.WriteLine("commands: " + string.Join(", ", commands.Keys));
			return 1;
		}
		string[] parts = target.Split('.');
		MethodInfo run = typeof(Program).Assembly.GetType(parts[0]).GetMethod(parts[1]);
		string[] rest = new string[args.Length - 1];
		Array.Copy(args, 1, rest, 0, rest.Length);
		run.Invoke(null, new object[] { rest });
		return 0;
	}
}
