using UnityEngine;
using System.Collections;

/// <summary>
/// Performs initialization required for capturing debug logs and notifying debug listeners.
/// Also manages an un-extended crash reporter UI form.
/// </summary>
public class DebugManager : MonoBehaviour
{
  /// <summary>
  /// Data accessible to crash event handlers
  /// </summary>
  public class CrashEventArgs : System.EventArgs
  {
    public string message;
    public string stackTrace;

    public CrashEventArgs( string inMessage, string inStackTrace )
    {
      message = inMessage; stackTrace = inStackTrace;
    }
  }

  /// <summary>
  /// Raised when a the crash reporter UI is made visible.
  /// </summary>
  public event System.EventHandler CrashReporterUIShown;

  /// <summary>
  /// Raised when the crash reporter UI is dismissed.
  /// </summary>
  public event System.EventHandler CrashReporterUIDismissed;

  /// <summary>
  /// Returns singleton instance of the debug pre-initializer
  /// </summary>
  public static DebugManager Instance
  {
    get
    {
      // return, or create and return, singleton instance
      if( null == mInstance )
      {
        // attempt to find an existing instance of the singleton
        GameObject go = GameObject.Find( kName );
        // GetComponent can still return null if an object with this name exists but has no
        // DebugManager, so a new object is created below in that case.
        DebugManager dbg = ( null != go ) ? go.GetComponent<DebugManager>() : null;

        // if an existing instance was not found above, we only need to attach
        // a script to a new generic game object to create an instance.
        mInstance = ( null != dbg ) ? dbg : new GameObject( kName ).AddComponent<DebugManager>();
      }

      // Every later call returns the cached instance without searching the scene again.
      return mInstance;
    }
  }

  // Called when the script initializes.
  void Awake()
  {
    // The flag is static, so Debug.Initialize runs only once per process, even if a second
    // DebugManager wakes later.
    if( false == mDebugInitialized )
    {
      Debug.Initialize( DebugClassPreset );
      mDebugInitialized = true;
    }

    // The queue is created here, so crashes reported before Awake are dropped by
    // NotifyCrashReporter's null check.
    mCrashQueue = new System.Collections.Queue();

    // by default, disable the useGUILayout feature on components that don't
    // draw UI, since actual UI doesn't need to be drawn or any UI events handled
    useGUILayout = false;
    
    // modify the name of the game object to enable singleton instance discovery via GameObject.Find()
    name = kName;
    
    // indicate that the instance of the singleton shall not be destroyed, 
    // which will likely ensure that there is only one instance of the singleton,
    // since all operational instances will be marked accordingly
    DontDestroyOnLoad( this );
  }

  // called before instance is destroyed
  void OnDestroy()
  {
    // Clearing the queue makes any later NotifyCrashReporter call a no-op and stops OnGUI from
    // drawing.
    mCrashQueue = null;
  }

  // called to draw UI
  void OnGUI()
  {
    // this UI is active only if we've queued at least one crash to report
    if( null != mCrashQueue && 0 < mCrashQueue.Count )
    {
      // peek the next crash we wish to report
      CrashEventArgs crashInfo = (CrashEventArgs)mCrashQueue.Peek();
      // format crash info
      string crashDescription = string.Format( "{0}{1}{2}", crashInfo.message, System.Environment.NewLine, crashInfo.stackTrace );


      // apply skin as needed
      if( null != crashReporterSkin )
      {
        // The skin is set on the global GUI state, so it also applies to any OnGUI code that runs
        // after this in the same frame.
        GUI.skin = crashReporterSkin;
      }

      // lay out UI rectangles
      Rect crashRect    = new  Rect( crashReporterElementInset, crashReporterElementInset,
                                     Screen.width - ( 2.0f  * crashReporterElementInset ),
                                     Screen.height - crashReporterButtonHeight - ( 3.0f  * crashReporterElementInset ) );
      // The count label and dismiss button share the row below the crash box. With inset 10 and
      // height 60 on a 1080 pixel screen, the box is 990 tall and the row starts at y 1010.
      Rect countRect    = new  Rect( crashReporterElementInset,
                                     crashRect.y + crashRect.height + crashReporterElementInset,
                                     crashReporterButtonWidth,
                                     crashReporterButtonHeight );
      // The right edge sits one button width plus one inset in from the box's right edge. With
      // width 100, inset 10 and a 1920 pixel screen, x is 1910 - 200 - 10 = 1700.
      Rect dismissRect  = new  Rect( crashRect.x + crashRect.width - ( crashReporterButtonWidth * 2.0f ) - crashReporterElementInset,
                                     crashRect.y + crashRect.height + crashReporterElementInset,
                                     crashReporterButtonWidth,
                                     crashReporterButtonHeight );

      // count label, far left
      GUI.Label( countRect, string.Format( "1/{0}", mCrashQueue.Count ) );

      // crash description box, center
      GUI.Box( crashRect, crashDescription );

      // dismiss button, to far right
      if( GUI.Button( dismissRect, crashReporterDismissButtonLabel ) )
      {
        // Only the front crash is removed, so the next queued crash shows on the following GUI
        // pass.
        mCrashQueue.Dequeue();

        // if this was the last crash to report, send a notification
        // letting the world know that the crash reporting UI is no longer needed...
        if( 0 == mCrashQueue.Count && null != CrashReporterUIDismissed )
        {
          // The event args are null here, unlike the Shown event, which passes a CrashEventArgs.
          CrashReporterUIDismissed.Invoke( this, null );
        }
      }
    }
  }

  /// <summary>
  /// Semi-generic system method of informing the DebugManager of a crash that should be noted and displayed.
  /// </summary>
  /// <param name="message">crash message</param>
  /// <param name="stackTrace">crash stack trace</param>
  public void  NotifyCrashReporter( string message, string stackTrace )
  {
    if( null != mCrashQueue )
    {
      CrashEventArgs crashInfo = new  CrashEventArgs( message, stackTrace );

      // Shown fires only when the queue goes from empty to non-empty, so it must be checked before
      // the enqueue below.
      if( 0 == mCrashQueue.Count && null != CrashReporterUIShown )
      {
        CrashReporterUIShown.Invoke( this, crashInfo );
      }

      mCrashQueue.Enqueue( crashInfo );
    }
  }

  // utility function which ensures no characters that would break a URI are present in output string
  private string URIEncodeString( string inString )
  {
    // Whitespace and line breaks are swapped for escapes before EscapeURL runs. EscapeURL then
    // escapes the '%' signs those escapes introduced.
    return WWW.EscapeURL( inString.Replace( " ", "%20" )
                                  .Replace( "\t", "%09" )
                                  .Replace( "\n", "%0A" )
                                  .Replace( "\r", "%0D" ) );
  }

  //--------------------------------------------------------------------------------------------------
  /// <summary>
  /// Next crash message we wish to report
  /// </summary>
  private System.Collections.Queue mCrashQueue;

  // custom UI skin, if set
  [SerializeField]
  private GUISkin crashReporterSkin;


  private static DebugManager       mInstance = null;

  [SerializeField]
  private static bool               mDebugInitialized = false;

  // this static const string the DebugManager's base GameObject name, used for singleton creation and discovery
  private const string kName = "ProDebug.DebugManager";

  // set the debug initializer to use, if you have edited the preset classes for some reason
  [SerializeField]
  private Debug.eDebugPreset DebugClassPreset = Debug.eDebugPreset.ProDebug;

  // space between the crash reporter UI and the edges of the screen
  [SerializeField]
  private float crashReporterElementInset = 10.0f;

  // width of buttons on the bottom row of the crash reporter UI
  [SerializeField]
  private float crashReporterButtonWidth = 100.0f;

  // height of buttons on the bottom row of the crash reporter UI
  [SerializeField]
  private float crashReporterButtonHeight = 60.0f;

  // dismiss button label
  [SerializeField]
  private string crashReporterDismissButtonLabel = "Dismiss";
};
