// Stand-in for SA_StatusBar (Stan's Assets): keeps the status text and prints it to the console.
public class SA_StatusBar
{
	static string current = string.Empty;

	public static string text
	{
		get { return current; }
		set
		{
			current = value;
			UnityEngine.Debug.Log("[StatusBar] " + value);
		}
	}
}
