using UnityEngine;
using System.Collections;

// once installed in the scene, this script will be invoked upon a crash
// either in the Debug.Error or Debug.Assert class methods.
public class CrashUploaderExample : MonoBehaviour
{
  void Awake()
  {
    // This counts pending uploads. It is reset per instance, so each scene copy keeps its own
    // count.
    mUploadCount = 0;
    useGUILayout = false;
    
    // Both events share one handler, so assertion failures and exceptions produce the same form
    // fields.
    Debug.OnException       += UploadDebugEvent;	
		Debug.OnAssertionFail   += UploadDebugEvent;
  }

  void OnDestroy()
  {
    // Unsubscribing keeps the static Debug events from calling into a destroyed component.
    Debug.OnException       -= UploadDebugEvent;	
		Debug.OnAssertionFail   -= UploadDebugEvent;
	}

	void OnGUI()
  {
    if( 0 < mUploadCount )
    {
      GUI.Label( new Rect( 0, Screen.height - 50, 150, 50 ), "Uploading..." );
    }
  }

	// debug handling
	void UploadDebugEvent( object sender, DebugEventArgs eventArgs )
	{
    // skip this crash while too many uploads are still pending
    if( 3 < mUploadCount )
    {
      return;
    }

    // get final log contents
    string logContents = DebugLogger.instance.GetDebugLogContents();
    // Only recent entries are sent, which keeps the form body small.
    logContents = TrimLog( logContents );

    WWWForm form = new WWWForm();
    form.AddField( "device",         SystemInfo.deviceModel );

//应用二进制版本比如1.1.0.02，该信息一般在游戏内可获得，也可写死
    Ire.GameCore core = FindObjectOfType<Ire.GameCore>();
    // Without a GameCore in the scene, the version is sent as "unknown" rather than left out.
    if(core != null)
    {
      form.AddField( "version",        core.bundleversion );
    }
    else
    {
      form.AddField( "version", "unknown" );
    }

    form.AddField( "graphic_memory", SystemInfo.graphicsMemorySize );
    form.AddField( "device_memory",  SystemInfo.systemMemorySize );
    form.AddField( "platform",       Application.platform.ToString() );
    form.AddField( "message",        eventArgs.Message );
		// Context may be null, so an empty string is sent to keep the field present.
		form.AddField( "context",        ( null != eventArgs.Context ) ? eventArgs.Context.ToString() : string.Empty );
    form.AddField( "callStack",      eventArgs.CallStack );
    form.AddField( "logFile",        logContents );

    WWW request = new WWW( kHTTPEchoServerURL, form );
    StartCoroutine( PerformUpload( request ) );
  }

  // utility function that keeps the most recent 'LOG: ' entries of a string, newest first
  private string TrimLog( string text )
  {
    // The check runs after appending, so the loop stops one entry past this count.
    int cLogLinesSent = 30;
    string trimmedLogText = string.Empty;
    string[] splitPattern = new string[] { "LOG: " };
    // Splitting on "LOG: " removes the prefix from each entry. The prefix is added back when
    // rebuilding, and text before the first prefix counts as an entry.
    System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>( text.Split( splitPattern, System.StringSplitOptions.RemoveEmptyEntries ) );
    // Reversing puts the newest entries first, so the cut-off drops the oldest ones.
    lines.Reverse();

    int index = 0;

    foreach( string token in lines )
    {
      trimmedLogText = trimmedLogText + "LOG: " + token;
      ++index;

      if( index > cLogLinesSent )
      {
        break;
      }
    }

    return trimmedLogText;
  }

  // ref https://developer.mozilla.org/en-US/docs/Web/HTTP/Access_control_CORS#Simple_requests
  IEnumerator PerformUpload( WWW request )
  {
    // The counter is raised only once the coroutine starts, so handler calls in the same frame all
    // see the old count.
    ++mUploadCount;
    yield return request;
    
    if( request.isDone )
    {
      if( string.IsNullOrEmpty( request.error ) )
      {
        Debug.Log( string.Format( "Crash upload result= {0}", request.text ) );
      }
      else
      {
        Debug.LogWarning( string.Format( "Error uploading crash report: {0}", request.error ) );
      }

      // The count drops only inside the isDone branch, so the limit of 3 pending applies until a
      // request completes.
      --mUploadCount;
    }
  }

  //--------------------------------------------------------------------------------------------------
	// this URL points to the server script that receives crash uploads
	const string kHTTPEchoServerURL = "http://crashreports.example/Assert/AssertReportReg";

  // how many uploads are currently pending? if the same condition exists that led to a crash, it can lead to plenty of uploads.
  // track them and limit pending uploads.
  int mUploadCount;
}
