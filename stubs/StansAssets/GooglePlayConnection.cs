// Stand-in for GooglePlayConnection (Stan's Assets): only a connection state; no sign-in service is reached. Connect() is the stand-in's way to sign in.
using SA.Common.Pattern;

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	// Disconnected until Connect() is called; clearing the world drops the connection.
	public static GPConnectionState State
	{
		get { return HasInstance ? Instance.state : GPConnectionState.STATE_DISCONNECTED; }
	}

	public void Connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
	}

	internal static bool Connected
	{
		get { return State == GPConnectionState.STATE_CONNECTED; }
	}
}
