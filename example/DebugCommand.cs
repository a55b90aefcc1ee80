// `debug [COMMAND]`: the ProDebug sample scene (DebugManager, CrashUploaderExample, GUIDebugMenu with DebugMenuExample,
// a teapot and a light) built in code; the menu is printed and its entries picked like a user would, ending with the
// crash test, whose report goes to a crash server started here (WWW.HostMap sends "crashreports.example" to it).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class DebugCommand
{
	/// <summary>
	/// This is one 30 fps frame, and every EngineLoop.Step in this class advances by it.
	/// </summary>
	public const float Frame = 1f / 30f;
	/// <summary>
	/// The command ends with ';', which CommandStringTerminated checks for before the command is
	/// picked.
	/// </summary>
	public const string DefaultCommand = "Ire:DebugMenuExample.TestMethod hello 1.5 7;";

	/// <summary>
	/// Keeps the objects that the menu entries act on, so Run can read their state back after each
	/// pick.
	/// </summary>
	public class Scene
	{
		public DebugManager Manager;
		public CrashUploaderExample Uploader;
		public GUIDebugMenu Menu;
		public GameObject Teapot;
		public Light Light;
	}

	// The sample scene; one frame runs so that DebugMenuExample.Start builds the menu.
	public static Scene BuildScene()
	{
		Scene scene = new Scene();
		scene.Manager = DebugManager.Instance;
		scene.Uploader = new GameObject("CrashUploader").AddComponent<CrashUploaderExample>();
		GameObject menu = new GameObject("DebugMenu");
		scene.Menu = menu.AddComponent<GUIDebugMenu>();
		menu.AddComponent<DebugMenuExample>();
		scene.Teapot = new GameObject("teapot");
		scene.Teapot.AddComponent<Animation>();
		scene.Light = new GameObject("scene_light").AddComponent<Light>();
		EngineLoop.Step(Frame);
		return scene;
	}

	public static int PendingUploads(CrashUploaderExample uploader)
	{
		// The field mUploadCount is private, so it is read by reflection. The field must exist and
		// hold an int, or this call throws.
		return (int)typeof(CrashUploaderExample).GetField("mUploadCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(uploader);
	}

	// Runs frames until no upload is pending (or the time is up).
	public static void WaitForUploads(CrashUploaderExample uploader, int timeoutMs = 10000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// Sleeping gives the thread-pool answers time to arrive, while each frame lets the
		// uploader take them in. On timeout the method returns quietly, so callers read
		// PendingUploads again afterwards, as Run does.
		while (PendingUploads(uploader) > 0 && watch.ElapsedMilliseconds < timeoutMs)
		{
			Thread.Sleep(5);
			EngineLoop.Step(Frame);
		}
	}

	public static void Run(string[] args)
	{
		// Arguments are joined with single spaces, so "Ire:A.B" and "x;" become "Ire:A.B x;".
		string command = (args.Length > 0) ? string.Join(" ", args) : DefaultCommand;
		// EngineLoop is reset before and after, so frames and objects from an earlier command do
		// not carry into this one or out of it.
		EngineLoop.Reset();
		// The using block disposes the server even when a pick throws, which removes the host
		// mapping and closes the listener.
		using (CrashServer server = new CrashServer())
		{
			Console.WriteLine("crash server on " + server.Address + " (crashreports.example)");
			Scene scene = BuildScene();
			// The event args are cast to DebugManager.CrashEventArgs, and args of any other type
			// would throw InvalidCastException.
			scene.Manager.CrashReporterUIShown += (sender, e) => Console.WriteLine("== crash reporter shown: " + ((DebugManager.CrashEventArgs)e).message);
			scene.Manager.CrashReporterUIDismissed += (sender, e) => Console.WriteLine("== crash reporter dismissed");
			GUIDebugMenu menu = scene.Menu;
			Console.WriteLine("== debug menu");
			Console.Write(menu.Dump());

			Console.WriteLine("== C# console");
			// The entry is picked once without a value and then again with the command text.
			Pick(menu, "C# Console/Method Exec", null);
			if (!DebugCommandExecutor.CommandStringTerminated(command))
				Console.WriteLine("(the command does not end with ';': the menu keeps it and runs nothing)");
			Pick(menu, "C# Console/Method Exec", command);

			Console.WriteLine("== debug");
			Pick(menu, "Debug/Debug.Log", null);
			Pick(menu, "Debug/Debug.LogWarning", null);
			Pick(menu, "Debug/Debug.LogError", null);
			// Both picks are read back on the next line through MenuToggleButton and Location.
			Pick(menu, "Debug/Show Toggle", true);
			Pick(menu, "Debug/Menu Location", GUIDebugMenu.eMenuLocation.Right);
			Console.WriteLine("menu: toggle " + menu.MenuToggleButton + ", location " + menu.Location);

			Console.WriteLine("== teapot");
			Pick(menu, "Teapot/Animation Enabled", false);
			Pick(menu, "Teapot/Rotation", new Vector3(0f, 90f, 400f));
			Pick(menu, "Teapot/Light Color", Color.red);
			Console.WriteLine("teapot: animation enabled " + scene.Teapot.GetComponent<Animation>().enabled + ", rotation " + scene.Teapot.transform.localEulerAngles + "; light " + scene.Light.color);

			Console.WriteLine("== base types");
			Pick(menu, "Base Types/int[0]", 42);
			Pick(menu, "Base Types/int[1]", 500);
			GUIDebugMenuEntry enumeration = menu.Find("Base Types/testEnumeration");
			// The enum type is taken from the entry's current value, and Enum.ToObject accepts 3
			// even if it is not a named member.
			Pick(menu, "Base Types/testEnumeration", Enum.ToObject(enumeration.Value.GetType(), 3));

			Console.WriteLine("== deep menus");
			Pick(menu, "Deep/Deep Menu 1/Deep Menu 1.1/Delete this item", null);
			// The children are listed after each delete, so the removal shows in the output.
			PrintChildren(menu, "Deep/Deep Menu 1/Deep Menu 1.1");
			Pick(menu, "Deep/Deep Menu 1/Deep Menu 1.1/Delete this submenu", null);
			PrintChildren(menu, "Deep/Deep Menu 1");

			Console.WriteLine("== crash test");
			Pick(menu, "Debug/Crash Test/Assert Test", null);
			Pick(menu, "Debug/Crash Test/Dereference null", null);
			// The count is printed before and after WaitForUploads, and a nonzero count afterwards
			// means the timeout ran out.
			Console.WriteLine("pending uploads: " + PendingUploads(scene.Uploader));
			WaitForUploads(scene.Uploader);
			Console.WriteLine("crash server answered: " + string.Join(" | ", server.Answers));
			Console.WriteLine("pending uploads: " + PendingUploads(scene.Uploader));
			// Dismiss is pressed twice, and each press is followed by a frame so the GUI handles
			// it.
			for (int i = 0; i < 2; ++i)
			{
				GUI.PressButton("Dismiss");
				EngineLoop.Step(Frame);
			}
		}
		EngineLoop.Reset();
	}

	static void Pick(GUIDebugMenu menu, string path, object value)
	{
		// A null value means the entry is picked without a value, and no " <- " part is printed.
		Console.WriteLine("> " + path + ((value != null) ? " <- " + value : string.Empty));
		GUIDebugMenuEntry entry = menu.Find(path);
		object shown = (value != null) ? menu.Select(entry, value) : menu.Select(entry);
		if (shown != null)
			Console.WriteLine("  = " + shown);
	}

	static void PrintChildren(GUIDebugMenu menu, string path)
	{
		// The cast throws InvalidCastException if the entry at path is not a submenu.
		GUIDebugMenuEntrySubmenu submenu = (GUIDebugMenuEntrySubmenu)menu.Find(path);
		List<string> names = new List<string>();
		foreach (GUIDebugMenuEntry entry in submenu.Entries)
			names.Add(entry.Name);
		Console.WriteLine(path + ": " + string.Join(", ", names));
	}

	// The crash server stand-in: records each posted form and answers with a line computed from it. While Hold is
	// reset, answers wait (the request is recorded at once).
	public sealed class CrashServer : IDisposable
	{
		const string Host = "crashreports.example";
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// Reports and Answers are written from thread-pool threads, and both are guarded by lock
		/// (Reports).
		/// </summary>
		public readonly List<Dictionary<string, string>> Reports = new List<Dictionary<string, string>>();
		public readonly List<string> Answers = new List<string>();
		/// <summary>
		/// The event starts set, so answers go out at once; after Reset, every new answer waits
		/// until Set.
		/// </summary>
		public readonly ManualResetEventSlim Hold = new ManualResetEventSlim(true);
		public readonly string Address;

		public CrashServer()
		{
			// Binding to port 0 lets the system pick a free port. The probe is stopped so
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://" + Address + "/");
			listener.Start();
			// A background thread does not keep the process alive after Run ends.
			new Thread(Serve) { IsBackground = true }.Start();
			WWW.HostMap[Host] = Address;
		}

		public int Count
		{
			get { lock (Reports) return Reports.Count; }
		}

		/// <summary>
		/// Each request goes to the thread pool, so a held answer never stops new requests from
		/// being accepted. The loop ends when Close makes GetContext throw.
		/// </summary>
		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			using (StreamReader reader = new StreamReader(context.Request.InputStream))
			{
				// The body is read as a URL-encoded form, and each pair splits on its first '='.
				// For example, "a=1&b&a=2" gives a = "2", because later keys win, and b = "".
				foreach (string pair in reader.ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					form[WebUtility.UrlDecode(kv[0])] = (kv.Length > 1) ? WebUtility.UrlDecode(kv[1]) : string.Empty;
				}
			}
			int number;
			lock (Reports)
			{
				Reports.Add(form);
				// The number is taken inside the lock, so reports are numbered 1, 2, 3 in the
				// order they are recorded.
				number = Reports.Count;
			}
			// The wait comes after recording, so Count already includes a report that is being
			// held.
			Hold.Wait();
			string message, log;
			form.TryGetValue("message", out message);
			form.TryGetValue("logFile", out log);
			// Log entries are the pieces after each "LOG: ", so "LOG: x LOG: y" splits into three
			// parts and counts as 2. A missing message counts as 0 bytes.
			string answer = string.Format("stored report #{0} ({1} bytes of message, {2} log entries)", number, System.Text.Encoding.UTF8.GetByteCount(message ?? string.Empty), (log ?? string.Empty).Split("LOG: ").Length - 1);
			lock (Reports)
				Answers.Add(answer);
			byte[] body = System.Text.Encoding.UTF8.GetBytes(answer);
			// The write fails if the client has gone or the listener is closed, but the answer is
			// kept in Answers either way.
			try
			{
				context.Response.ContentType = "text/plain";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
			{
			}
		}

		public void Dispose()
		{
			// Hold is set before Close so that held workers finish instead of waiting forever, and
			// Close then ends Serve.
			WWW.HostMap.Remove(Host);
			Hold.Set();
			listener.Close();
		}
	}
}
