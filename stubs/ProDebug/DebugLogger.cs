// Stand-in for ProDebug's DebugLogger: keeps every line the global Debug logged ("LOG: ", "WARNING: ", "ERROR: ", "ASSERT: ", "EXCEPTION: " entries, one per line) for crash reports.
using System.Text;

public class DebugLogger
{
	static readonly DebugLogger logger = new DebugLogger();

	readonly StringBuilder contents = new StringBuilder();

	public static DebugLogger instance
	{
		get { return logger; }
	}

	internal void Append(string kind, object message)
	{
		lock (contents)
			contents.Append(kind).Append(message).Append('\n');
	}

	public string GetDebugLogContents()
	{
		lock (contents)
			return contents.ToString();
	}
}
