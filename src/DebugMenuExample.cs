/*
 * Builds a demo tree of debug menu entries on the GUIDebugMenu component attached to the same
 * GameObject, once, when Start runs. InitializeMenuStructure adds six category submenus under the
 * root and hands each one to an Initialize...Menu method. That method fills it with entries built
 * from a label, the owning menu, the parent submenu and a setter/getter lambda pair. The setters
 * write into this component's fields, or into scene objects found by name, and the getters read
 * the same places back, so those fields are the shared state behind the menu. Other callbacks
 * start log-timing coroutines, run command strings, or remove entries from the tree at runtime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591

/// <summary>
/// Needs a GUIDebugMenu on the same GameObject; without one, Start adds nothing and raises no
/// error.
/// </summary>
public class DebugMenuExample : MonoBehaviour
{
	/// <summary>
	/// These are the bounds passed to each int entry, so int[0] to int[2] range from -100 to 100.
	/// kTestIntMax also sets the 100 iterations of DebugLogPerformanceTest.
	/// </summary>
	private const int 		kTestIntMin = -100;
	private const int 		kTestIntMax = 100;
	/// <summary>
	/// Scene objects are looked up by these exact names with GameObject.Find on every get and set.
	/// If the objects are renamed in the scene, the Teapot entries do nothing and the light getter
	/// falls back to white.
	/// </summary>
	private const string	kSceneLightName = "scene_light";
	private const string 	kTeapotObjectName = "teapot";

	/// <summary>
	/// The explicit values 0 to 5 only serve the testEnumeration entry, which is created with
	/// CreateForEnum over this type.
	/// </summary>
	private enum eTestEnumeration
	{
		Apple 		= 0,
		Orange 		= 1,
		Banana 		= 2,
		Pineapple 	= 3,
		Watermelon	= 4,
		Blueberry 	= 5
	}
	/// <summary>
	/// Starts at Apple (0); only the testEnumeration entry reads or writes it.
	/// </summary>
	eTestEnumeration m_testEnumeration = eTestEnumeration.Apple;

	/// <summary>
	/// Has exactly three elements, matched by the three int entries that index 0, 1 and 2 directly;
	/// shrinking the array makes those lambdas throw IndexOutOfRangeException.
	/// </summary>
	int[] 		m_testInts = {1, 2, 3};
	string 		m_testString = "http://www.debugmenu.example/";
	bool 		m_testBool = true;

	Color 		m_testColor = Color.blue;
	/// <summary>
	/// Color.red converts implicitly to Color32 as (255, 0, 0, 255).
	/// </summary>
	Color32 	m_testColor32 = Color.red;

	/// <summary>
	/// Cached rotation that the Rotation getter returns, so the menu shows the last value set even
	/// if the teapot is absent.
	/// </summary>
	Vector3 	m_teapotRotation = Vector3.zero;

	/// <summary>
	/// Each string keeps the last text committed in its entry, and the getter returns it so the
	/// field redisplays it.
	/// </summary>
	string 		m_testDebugLogString 			= "log test string";
	string 		m_testDebugLogWarningString 	= "warning test string";
	string 		m_testDebugLogErrorString 		= "error test string";
	/// <summary>
	/// Initial text of the Method Exec entry; it is only run once the setter receives it and
	/// DebugCommandExecutor.CommandStringTerminated accepts it.
	/// </summary>
	string 		m_testDebugCommandString 		= "UnityEngine:UnityEngine.Application.OpenURL http://www.debugmenu.example;";

	#region Entry Points
	// Start() is called when object becomes active
	void Start()
	{
		// GetComponent returns null when no GUIDebugMenu is attached, and InitializeMenuStructure
		// then does nothing.
		InitializeMenuStructure( GetComponent<GUIDebugMenu>() );
	}

	/// <summary>
	/// Has the same shape as Debug.Log(object), so the performance test can take any log call as a
	/// lambda.
	/// </summary>
	delegate void LogDelegate( object message );

	/// <summary>
	/// Logs its three arguments in order; for example ("a", 1.5f, 3) logs TestMethod(a, 1.5, 3). It
	/// is public and static, so calling it needs no instance.
	/// </summary>
	public static void TestMethod( string arg1, float arg2, int arg3 )
	{
		Debug.Log( string.Format( "TestMethod({0}, {1}, {2}) was invoked from the command console", arg1, arg2, arg3 ) );
	}
	#endregion // Entry Points

	/// <summary>
	/// Expects the menu to already have a root submenu and builds the categories in array order
	/// beneath it.
	/// </summary>
	void InitializeMenuStructure( GUIDebugMenu debugMenu )
	{
		if (null != debugMenu)
		{
			// Index order here must match the switch cases below, because entry i is filled by
			// case i. Inserting or reordering a name without its matching case gives that submenu
			// the wrong contents.
			string[] categories=
			{
				"C# Console",
				"Debug",
				"Teapot",
				"Base Types",
				"Colors",
				"Deep"
			};

			GUIDebugMenuEntrySubmenu rootMenu = debugMenu.GetRootMenu();
			Debug.Assert( null != rootMenu );

			for (int i = 0; i < categories.Length; ++i)
			{
				// Each category submenu is created with rootMenu as its parent and attached before
				// it is filled.
				GUIDebugMenuEntrySubmenu categoryMenu = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( categories[i], debugMenu, rootMenu ) );
				rootMenu.AddEntry( categoryMenu );

				// A category index with no case stays an empty submenu.
				switch (i)
				{
				case 0: InitializeDebugCommandExecutorMenu(			debugMenu, categoryMenu 	); break;
				case 1: InitializeDebugTestingMenu(					debugMenu, categoryMenu		); break;
				case 2: InitializeTeapotMenu(						debugMenu, categoryMenu		); break;
				case 3: InitializeBoxedPrimitiveTypesManipulationMenu(	debugMenu, categoryMenu	); break;
				case 4: InitializeColorManipulationMenu(			debugMenu, categoryMenu		); break;
				case 5: InitializeDeeplyNestedMenu(					debugMenu, categoryMenu		); break;
				}
			}
		}
	}
	
	#region Performance Tests
	/// <summary>
	/// Takes a label and two log delegates. log receives the start line, 100 timed entries and the
	/// completion line, and then finalLog receives the completion line once more.
	/// </summary>
	IEnumerator DebugLogPerformanceTest( string flavor, LogDelegate log, LogDelegate finalLog )
	{
		// UtcNow is sampled once as the baseline, and every message reports the milliseconds
		// elapsed since then.
		var startTime = System.DateTime.UtcNow;

		log( string.Format( "Starting {0}LogPerformanceTest()...", flavor ) );
		// Runs kTestIntMax (100) iterations, labelled 1 to 100 via entry+1, so a run writes 102
		// lines through log and one through finalLog.
		for (int entry = 0; entry < kTestIntMax; ++entry)
		{
			log( string.Format( "{0}LogPerformanceTest: entry= {1}, dt= {2} msec", flavor, entry+1, System.DateTime.UtcNow.Subtract( startTime ).TotalMilliseconds  ) );
		}
		log( string.Format( "{0} PerformanceTest() COMPLETE! {1} msec", flavor, System.DateTime.UtcNow.Subtract( startTime ).TotalMilliseconds ) );
		// The completion line is formatted again here, so its time is re-sampled and can exceed
		// the value logged just before.
		finalLog( string.Format( "{0} PerformanceTest() COMPLETE! {1} msec", flavor, System.DateTime.UtcNow.Subtract( startTime ).TotalMilliseconds ) );
		// No yield comes before the end, so the whole test runs synchronously inside the
		// StartCoroutine call, within one frame.
		yield break;
	}

	/// <summary>
	/// Per-entry messages go through Debug.Log as written here, while the final one goes explicitly
	/// through UnityEngine.Debug.Log.
	/// </summary>
	IEnumerator ProDebugLogPerformanceTest()
	{
		return DebugLogPerformanceTest( "ProDebug",
		                               		( entry ) => { Debug.Log( entry ); }, 
		                               		( finalEntry ) => { UnityEngine.Debug.Log( finalEntry ); }
		                              );
	}

	/// <summary>
	/// Both the entries and the final message use UnityEngine.Debug.Log directly.
	/// </summary>
	IEnumerator UnityDebugLogPerformanceTest()
	{
		return DebugLogPerformanceTest( "UnityEngine.Debug",
		                               		( entry ) => { UnityEngine.Debug.Log( entry ); }, 
		                               		( finalEntry ) => { UnityEngine.Debug.Log( finalEntry ); }
		                              		);
	}
	#endregion // Performance Tests

	#region Menu Definitions
	void InitializeDebugCommandExecutorMenu( GUIDebugMenu debugMenu, GUIDebugMenuEntrySubmenu submenuEntry )
	{
		// A string entry whose setter doubles as an executor: each committed value is stored, and
		// a command runs only once it is terminated.
		submenuEntry.AddEntry( 
		                      new GUIDebugMenuEntryValueType<string>( GUIDebugMenuItemDefinition.CreateForString( "Method Exec", debugMenu, submenuEntry, ( x ) =>
		    {
			    // as string yields null for a non-string value, and that null is then passed to
			    // CommandStringTerminated.
			    m_testDebugCommandString = x as string;
				
			    if ( DebugCommandExecutor.CommandStringTerminated( m_testDebugCommandString ) )
				{
					int resultCode;

					// The returned object and resultCode are used only for the log line below.
					System.Object invocationResult = DebugCommandExecutor.Execute( m_testDebugCommandString, out resultCode );
					
				    // Only a non-zero resultCode is logged, so a run returning 0 produces no
				    // output; a null result prints as the text null.
				    if ((-3 == resultCode) || (0 != resultCode))
				    {
					    Debug.Log( string.Format( "DebugCommandExecutor.Execute( {0} ) returned '{1}' (resultCode= '{2}')", m_testDebugCommandString, (null != invocationResult) ? invocationResult.ToString() : "null" , resultCode ) );
				    }
				}
		    },
		    ( entry ) => { return m_testDebugCommandString; } ) ) );
	}

	void InitializeDebugTestingMenu( GUIDebugMenu debugMenu, GUIDebugMenuEntrySubmenu submenuEntry )
	{
		// Setting Menu-related actions in this way can be dangerous if the referenced GUIDebugMenu is later changed (ex: dynamic levels with a hand-off)

		// Add an option to toggle show/hide entire menu
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<bool>( GUIDebugMenuItemDefinition.CreateForData( "Show Toggle", debugMenu, submenuEntry, ( x )=>
		    {
				// Both the setter and the getter fetch the component again on every call instead
				// of using the captured debugMenu. The trailing false and true go where the int
				// entries pass their min and max.
				GUIDebugMenu debugMenuInner = GetComponent<GUIDebugMenu>();
				if (null != debugMenuInner)
				{
					debugMenuInner.MenuToggleButton = (bool)x;
				}
		    },
		    ( entry ) =>
		    {
				GUIDebugMenu debugMenuInner = GetComponent<GUIDebugMenu>();
				// Reports false when no GUIDebugMenu is attached.
				return (null != debugMenuInner) ? debugMenuInner.MenuToggleButton : false;
		    }
			, false, true ) ) );

		// Add an option to switch the side of the screen the menu is drawn on
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<GUIDebugMenu.eMenuLocation>( GUIDebugMenuItemDefinition.CreateForEnum( "Menu Location", debugMenu, submenuEntry, ( x )=>
		    {
			    // Unlike Show Toggle, this setter and its getter use the debugMenu captured when
			    // the menu was built.
			    debugMenu.Location = (GUIDebugMenu.eMenuLocation) x;
		    },
		    ( entry ) => { return debugMenu.Location; }
			) ) );

		// Add an option to test different log levels/messages
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<string>( GUIDebugMenuItemDefinition.CreateForString( "Debug.Log", debugMenu, submenuEntry, ( x ) =>
		    {
			    // Each commit both stores the text and logs it once, so editing the entry is what
			    // emits the message.
			    m_testDebugLogString = x as string;
			    Debug.Log( m_testDebugLogString );
		    },
		    ( entry ) => { return m_testDebugLogString; } ) ) );

		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<string>( GUIDebugMenuItemDefinition.CreateForString( "Debug.LogWarning", debugMenu, submenuEntry, ( x ) =>
		    {
			    // Uses the same store-then-log pattern at warning level.
			    m_testDebugLogWarningString = x as string;
			    Debug.LogWarning( m_testDebugLogWarningString );
		    },
		    ( entry ) => { return m_testDebugLogWarningString; } ) ) );

		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<string>( GUIDebugMenuItemDefinition.CreateForString( "Debug.LogError", debugMenu, submenuEntry, ( x ) =>
		    {
			    // Uses the same store-then-log pattern at error level.
			    m_testDebugLogErrorString = x as string;
			    Debug.LogError( m_testDebugLogErrorString );
		    },
		    ( entry ) => { return m_testDebugLogErrorString; } ) ) );


		submenuEntry.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "ProDebug Perf Test", debugMenu, submenuEntry, ( x ) =>
		    {
			    // The coroutine finishes inside this call, so selecting the item blocks until all
			    // 103 log lines are written.
			    StartCoroutine( ProDebugLogPerformanceTest() );
		    } ) ) );

		submenuEntry.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Unity Debug Perf Test", debugMenu, submenuEntry, ( x ) =>
		    {
			    // Runs the same test with UnityEngine.Debug.Log for every line.
			    StartCoroutine( UnityDebugLogPerformanceTest() );
		    } ) ) );

		// Built as a child of this Debug submenu, and attached only after both of its items are
		// added.
		GUIDebugMenuEntrySubmenu crashTestSubmenu = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Crash Test", debugMenu, submenuEntry ) );
		crashTestSubmenu.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Assert Test", debugMenu, crashTestSubmenu, ( x ) =>
			{
				// Fails an assertion with this message each time it is selected.
				Debug.Assert(false, "Forced Assert failure triggered!");
			} ) ) );
		crashTestSubmenu.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Dereference null", debugMenu, crashTestSubmenu, ( x ) =>
			{
				// Setting tag on the null reference throws NullReferenceException from inside the
				// menu callback.
				GameObject go = null;
				go.tag = "dereference null";
			} ) ) );

		submenuEntry.AddEntry( crashTestSubmenu );
	}

	void InitializeTeapotMenu( GUIDebugMenu debugMenu, GUIDebugMenuEntrySubmenu submenuEntry )
	{
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<bool>( GUIDebugMenuItemDefinition.CreateForData( "Animation Enabled", debugMenu, submenuEntry, ( x )=>
		    {
				// The teapot and its Animation are looked up on each call; if either is missing,
				// the setter does nothing.
				GameObject teapot = GameObject.Find( kTeapotObjectName );
				if (null != teapot)
				{
					var anim = teapot.GetComponent<Animation>();
					if (null != anim)
					{
						 anim.enabled = (bool)x;
					}
				}
		    },
		    ( entry ) =>
		    {
				GameObject teapot = GameObject.Find( kTeapotObjectName );
				// Defaults to false, so a missing teapot or Animation shows as disabled.
				bool enabled = false;
				if (null != teapot)
				{
					var anim = teapot.GetComponent<Animation>();
					if (null != anim)
					{
						enabled = anim.enabled;
					}
				}
				return enabled;
			}
			, false, true ) ) );

		// The 3 matches the Vector3 the setter casts to, and 0 to 360 spans one full turn of each
		// Euler angle in degrees.
		submenuEntry.AddEntry( GUIDebugMenuEntryVector.Create( "Rotation", debugMenu, submenuEntry, 3, 0, 360,
		                                         ( x ) => {
				GameObject teapot = GameObject.Find( kTeapotObjectName );
				// Stored before the null check, so the getter reflects the value even without a
				// teapot.
				m_teapotRotation = (Vector3)x;

				if (null != teapot)
				{
					// Even if the animation system was temporarily disabled, it will end up overriding whatever we set here
					// (see InitializeTeapotMenu() callback entry above).
					teapot.transform.localEulerAngles = m_teapotRotation;
				}
			},
		    ( entry ) => { return m_teapotRotation; }
			) );

		// Light Color edits the scene light directly and no field caches it, so the getter shows
		// whatever colour the Light currently has.
		submenuEntry.AddEntry( GUIDebugMenuEntryColor.Create( "Light Color", debugMenu, submenuEntry, ( x )=>
		    {
				GameObject light = GameObject.Find( kSceneLightName );
				// A missing object or Light yields null, and the setter then ignores the change.
				Light lightComponent = (null != light) ? light.GetComponent<Light>() : null;
				if (null != lightComponent)
				{
			    	lightComponent.color = (Color)x;
				}
		    },
			( entry ) =>
		    {
				GameObject light = GameObject.Find( kSceneLightName );
				Light lightComponent = (null != light) ? light.GetComponent<Light>() : null;
				// Falls back to white when the light cannot be found.
				return (null != lightComponent) ? lightComponent.color : Color.white;
	    	}
			) );
	}

	void InitializeBoxedPrimitiveTypesManipulationMenu( GUIDebugMenu debugMenu, GUIDebugMenuEntrySubmenu submenuEntry )
	{
		int indexSub = 0;
		// indexSub++ is evaluated as each label is built, giving int[0], int[1] and int[2]. The
		// lambdas index the array by literal, not by indexSub.
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<int>( GUIDebugMenuItemDefinition.CreateForData( string.Format( "int[{0}]", indexSub++ ), debugMenu, submenuEntry, ( x )=>
		    {
			    // Each int entry is bounded by kTestIntMin and kTestIntMax, so from -100 to 100.
			    m_testInts[0] = (int)x;
		    },
		    ( entry ) => { return m_testInts[0]; }
			, kTestIntMin, kTestIntMax ) ) );

		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<int>( GUIDebugMenuItemDefinition.CreateForData( string.Format( "int[{0}]", indexSub++ ), debugMenu, submenuEntry, ( x )=>
		    {
			    m_testInts[1] = (int)x;
		    },
		    ( entry ) => { return m_testInts[1]; }
			, kTestIntMin, kTestIntMax ) ) );

		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<int>( GUIDebugMenuItemDefinition.CreateForData( string.Format( "int[{0}]", indexSub++ ), debugMenu, submenuEntry, ( x )=>
		    {
			    m_testInts[2] = (int)x;
		    },
		    ( entry ) => { return m_testInts[2]; }
			, kTestIntMin, kTestIntMax ) ) );

		// The setter unboxes the value to eTestEnumeration, and the getter returns the field
		// boxed.
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<eTestEnumeration>( GUIDebugMenuItemDefinition.CreateForEnum( "testEnumeration", debugMenu, submenuEntry, ( x )=>
		    {
			    m_testEnumeration = (eTestEnumeration)(x);
		    },
		    ( entry ) => { return m_testEnumeration; }
			) ) );

		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<string>( GUIDebugMenuItemDefinition.CreateForString( "testString", debugMenu, submenuEntry, ( x ) =>
		    {
			    // as string turns a non-string value into null.
			    m_testString = x as string;
		    },
		    ( entry ) => { return m_testString; } ) ) );

		// false and true go where the int entries pass their min and max.
		submenuEntry.AddEntry( new GUIDebugMenuEntryValueType<bool>( GUIDebugMenuItemDefinition.CreateForData( "testBool", debugMenu, submenuEntry, ( x )=>
		    {
			    m_testBool = (bool)x;
		    },
		    ( entry ) => { return m_testBool; }
			, false, true ) ) );

	}

	void InitializeColorManipulationMenu( GUIDebugMenu debugMenu, GUIDebugMenuEntrySubmenu submenuEntry )
	{
		// A float Color entry built with GUIDebugMenuEntryColor.Create instead of a ValueType
		// entry.
		submenuEntry.AddEntry( GUIDebugMenuEntryColor.Create( "testColor", debugMenu, submenuEntry, ( x )=>
		    {
			    m_testColor = (Color)x;
		    },
		    ( entry ) => { return m_testColor; }
			) );

		// The setter casts the boxed value directly to Color32, which throws if it holds any other
		// type.
		submenuEntry.AddEntry( GUIDebugMenuEntryColor32.Create( "testColor32", debugMenu, submenuEntry, ( x )=>
		    {
			    m_testColor32 = (Color32)x;
		    },
		    ( entry ) => { return m_testColor32; }
			) );
	}

	void InitializeDeeplyNestedMenu( GUIDebugMenu debugMenu, GUIDebugMenuEntrySubmenu submenuEntry )
	{
		// Level 1
		GUIDebugMenuEntrySubmenu deepSubmenu1 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 1", debugMenu, submenuEntry ) );
		{
			// Level 1.1
			GUIDebugMenuEntrySubmenu deepSubmenu11 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 1.1", debugMenu, deepSubmenu1 ) );
			// Each item is created with deepSubmenu11 as its parent and then added to it. The
			// delete callbacks below walk up through GetParentMenuItem, so the two must agree.
			deepSubmenu11.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.1.1", debugMenu, deepSubmenu11, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.1.1 selected" );
			    } ) ) );
			deepSubmenu11.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.1.2", debugMenu, deepSubmenu11, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.1.2 selected" );
			    } ) ) );
			deepSubmenu11.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.1.3", debugMenu, deepSubmenu11, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.1.3 selected" );
			    } ) ) );
			deepSubmenu11.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Delete this item", debugMenu, deepSubmenu11, ( x ) =>
			    {
					// Relies on x being the entry itself; a non-entry argument makes the cast null
					// and the next call throw. Removing the entry from its parent takes only this
					// item out of Deep Menu 1.1.
					GUIDebugMenuEntry entry = x as GUIDebugMenuEntry;
					GUIDebugMenuEntrySubmenu entryParent = entry.GetParentMenuItem();
				    entryParent.RemoveEntry( entry );
			    } ) ) );
			deepSubmenu11.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Delete this submenu", debugMenu, deepSubmenu11, ( x ) =>
			    {
					// Walks up two levels, from the entry to Deep Menu 1.1 and then to Deep Menu
					// 1, so the whole 1.1 submenu and all its items are removed.
					GUIDebugMenuEntry entry = x as GUIDebugMenuEntry;
					GUIDebugMenuEntrySubmenu entrySubmenu = entry.GetParentMenuItem();
					GUIDebugMenuEntrySubmenu entrySubmenuParent = entrySubmenu.GetParentMenuItem();
				    entrySubmenuParent.RemoveEntry( entrySubmenu );
			    } ) ) );
			// Deep Menu 1.1 is filled before it is attached, and its children already point at it.
			deepSubmenu1.AddEntry( deepSubmenu11 );

			// Level 1.2
			GUIDebugMenuEntrySubmenu deepSubmenu12 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 1.2", debugMenu, deepSubmenu1 ) );
			deepSubmenu12.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.2.1", debugMenu, deepSubmenu12, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.2.1 selected" );
			    } ) ) );
			deepSubmenu12.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.2.2", debugMenu, deepSubmenu12, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.2.2 selected" );
			    } ) ) );
			deepSubmenu12.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.2.3", debugMenu, deepSubmenu12, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.2.3 selected" );
			    } ) ) );
			deepSubmenu1.AddEntry( deepSubmenu12 );

			// Level 1.3
			GUIDebugMenuEntrySubmenu deepSubmenu13 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 1.3", debugMenu, deepSubmenu1 ) );
			deepSubmenu13.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.3.1", debugMenu, deepSubmenu13, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.3.1 selected" );
			    } ) ) );
			deepSubmenu13.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.3.2", debugMenu, deepSubmenu13, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.3.2 selected" );
			    } ) ) );
			deepSubmenu13.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 1.3.3", debugMenu, deepSubmenu13, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 1.3.3 selected" );
			    } ) ) );
			deepSubmenu1.AddEntry( deepSubmenu13 );
			// Deep Menu 1 is attached to the category only after all three of its submenus are
			// filled.
			submenuEntry.AddEntry( deepSubmenu1 );
		}


		// Level 2
		GUIDebugMenuEntrySubmenu deepSubmenu2 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 2", debugMenu, submenuEntry ) );
		{
			// Level 2.1
			GUIDebugMenuEntrySubmenu deepSubmenu21 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 2.1", debugMenu, deepSubmenu2 ) );
			// Logs a fixed message for each item; these items change no state.
			deepSubmenu21.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.1.1", debugMenu, deepSubmenu21, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.1.1 selected" );
			    } ) ) );
			deepSubmenu21.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.1.2", debugMenu, deepSubmenu21, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.1.2 selected" );
			    } ) ) );
			deepSubmenu21.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.1.3", debugMenu, deepSubmenu21, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.1.3 selected" );
			    } ) ) );
			deepSubmenu21.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Delete this item", debugMenu, deepSubmenu21, ( x ) =>
			    {
					// The same self-removal as in 1.1, applied here to Deep Menu 2.1.
					GUIDebugMenuEntry entry = x as GUIDebugMenuEntry;
					GUIDebugMenuEntrySubmenu entryParent = entry.GetParentMenuItem();
				    entryParent.RemoveEntry( entry );
			    } ) ) );
			deepSubmenu21.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Delete this submenu", debugMenu, deepSubmenu21, ( x ) =>
			    {
					GUIDebugMenuEntry entry = x as GUIDebugMenuEntry;
					// Removes Deep Menu 2.1 from Deep Menu 2, leaving 2.2 and 2.3 in place.
					GUIDebugMenuEntrySubmenu entrySubmenu = entry.GetParentMenuItem();
					GUIDebugMenuEntrySubmenu entrySubmenuParent = entrySubmenu.GetParentMenuItem();
				    entrySubmenuParent.RemoveEntry( entrySubmenu );
			    } ) ) );
			deepSubmenu2.AddEntry( deepSubmenu21 );

			// Level 2.2
			GUIDebugMenuEntrySubmenu deepSubmenu22 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 2.2", debugMenu, deepSubmenu2 ) );
			deepSubmenu22.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.2.1", debugMenu, deepSubmenu22, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.2.1 selected" );
			    } ) ) );
			deepSubmenu22.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.2.2", debugMenu, deepSubmenu22, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.2.2 selected" );
			    } ) ) );
			deepSubmenu22.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.2.3", debugMenu, deepSubmenu22, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.2.3 selected" );
			    } ) ) );
			deepSubmenu2.AddEntry( deepSubmenu22 );

			// Level 2.3
			GUIDebugMenuEntrySubmenu deepSubmenu23 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 2.3", debugMenu, deepSubmenu2 ) );
			deepSubmenu23.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.3.1", debugMenu, deepSubmenu23, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.3.1 selected" );
			    } ) ) );
			deepSubmenu23.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.3.2", debugMenu, deepSubmenu23, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.3.2 selected" );
			    } ) ) );
			deepSubmenu23.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 2.3.3", debugMenu, deepSubmenu23, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 2.3.3 selected" );
			    } ) ) );
			deepSubmenu2.AddEntry( deepSubmenu23 );


			// Attached after Deep Menu 1 and before Deep Menu 3.
			submenuEntry.AddEntry( deepSubmenu2 );
		}

		// Level 3
		GUIDebugMenuEntrySubmenu deepSubmenu3 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 3", debugMenu, submenuEntry ) );
		{
			// Level 3.1
			GUIDebugMenuEntrySubmenu deepSubmenu31 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 3.1", debugMenu, deepSubmenu3 ) );
			deepSubmenu31.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.1.1", debugMenu, deepSubmenu31, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.1.1 selected" );
			    } ) ) );
			deepSubmenu31.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.1.2", debugMenu, deepSubmenu31, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.1.2 selected" );
			    } ) ) );
			deepSubmenu31.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.1.3", debugMenu, deepSubmenu31, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.1.3 selected" );
			    } ) ) );

			// Delete items appear only in the first sub-submenu of each level: 1.1, 2.1 and 3.1.
			deepSubmenu31.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Delete this item", debugMenu, deepSubmenu31, ( x ) =>
			    {
					GUIDebugMenuEntry entry = x as GUIDebugMenuEntry;
					GUIDebugMenuEntrySubmenu entryParent = entry.GetParentMenuItem();
				    entryParent.RemoveEntry( entry );
			    } ) ) );
			deepSubmenu31.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Delete this submenu", debugMenu, deepSubmenu31, ( x ) =>
			    {
					GUIDebugMenuEntry entry = x as GUIDebugMenuEntry;
					GUIDebugMenuEntrySubmenu entrySubmenu = entry.GetParentMenuItem();
					// Removes Deep Menu 3.1 from Deep Menu 3.
					GUIDebugMenuEntrySubmenu entrySubmenuParent = entrySubmenu.GetParentMenuItem();
				    entrySubmenuParent.RemoveEntry( entrySubmenu );
			    } ) ) );
			deepSubmenu3.AddEntry( deepSubmenu31 );

			// Level 3.2
			GUIDebugMenuEntrySubmenu deepSubmenu32 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 3.2", debugMenu, deepSubmenu3 ) );
			deepSubmenu32.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.2.1", debugMenu, deepSubmenu32, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.2.1 selected" );
			    } ) ) );
			deepSubmenu32.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.2.2", debugMenu, deepSubmenu32, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.2.2 selected" );
			    } ) ) );
			deepSubmenu32.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.2.3", debugMenu, deepSubmenu32, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.2.3 selected" );
			    } ) ) );
			deepSubmenu3.AddEntry( deepSubmenu32 );

			// Level 3.3
			GUIDebugMenuEntrySubmenu deepSubmenu33 = new GUIDebugMenuEntrySubmenu( GUIDebugMenuItemDefinition.CreateForSubmenu( "Deep Menu 3.3", debugMenu, deepSubmenu3 ) );
			deepSubmenu33.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.3.1", debugMenu, deepSubmenu33, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.3.1 selected" );
			    } ) ) );
			deepSubmenu33.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.3.2", debugMenu, deepSubmenu33, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.3.2 selected" );
			    } ) ) );
			deepSubmenu33.AddEntry( new GUIDebugMenuItemCallback( GUIDebugMenuItemDefinition.CreateForCallback( "Deep Menu Item 3.3.3", debugMenu, deepSubmenu33, ( x ) =>
			    {
					Debug.Log( "Deep Menu Item 3.3.3 selected" );
			    } ) ) );
			deepSubmenu3.AddEntry( deepSubmenu33 );


			// The last of the three top-level deep submenus; each one holds three submenus with
			// five, three and three items.
			submenuEntry.AddEntry( deepSubmenu3 );
		}
	}
	#endregion // Menu Definitions
}
