// Debug tools (X1-X3) through the ProDebug sample scene of `debug`.
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("World")]
public class DebugTests
{
	/// <summary>
	/// Menu path of the entry that raises a forced assert. Most tests use it to queue a crash
	/// report.
	/// </summary>
	const string AssertTest = "Debug/Crash Test/Assert Test";

	/// <summary>
	/// Builds the sample debug scene on a reset loop and counts the crash reporter's events in a
	/// two-slot array: index 0 counts shows and index 1 counts dismissals. The handlers capture the
	/// array, so later events keep updating the copy handed back through shownDismissed.
	/// </summary>
	static DebugCommand.Scene Scene(out int[] shownDismissed)
	{
		EngineLoop.Reset();
		DebugCommand.Scene scene = DebugCommand.BuildScene();
		int[] counts = new int[2];
		scene.Manager.CrashReporterUIShown += (sender, e) => counts[0]++;
		scene.Manager.CrashReporterUIDismissed += (sender, e) => counts[1]++;
		shownDismissed = counts;
		return scene;
	}

	static void Pick(DebugCommand.Scene scene, string path, object value = null)
	{
		GUIDebugMenuEntry entry = scene.Menu.Find(path);
		// Without a value the entry is selected as it is. With one, the value goes to Select, the
		// way Method Exec receives its command string.
		if (value == null)
			scene.Menu.Select(entry);
		else
			scene.Menu.Select(entry, value);
	}

	static void Dismiss()
	{
		GUI.PressButton("Dismiss");
		// One frame is stepped after the press, so the GUI handles it before the caller checks the
		// dismissed count.
		EngineLoop.Step(DebugCommand.Frame);
	}

	[Fact]
	public void X1_ForcedAssertIsQueuedShownAndDismissed()
	{
		// The uploads are awaited inside the using block, so none is still posting when
		// CrashServer is disposed.
		using (new DebugCommand.CrashServer())
		{
			DebugCommand.Scene scene = Scene(out int[] counts);
			string shownMessage = null;
			// This second handler records the message carried by the shown event.
			scene.Manager.CrashReporterUIShown += (sender, e) => shownMessage = ((DebugManager.CrashEventArgs)e).message;
			Pick(scene, AssertTest);
			Assert.Equal("Forced Assert failure triggered!", shownMessage);
			Assert.Equal(0, counts[1]);
			Dismiss();
			Assert.Equal(1, counts[1]);
			DebugCommand.WaitForUploads(scene.Uploader);
		}
	}

	[Fact]
	public void X2_CrashReportIsPostedToTheLocalServer()
	{
		using (DebugCommand.CrashServer server = new DebugCommand.CrashServer())
		{
			DebugCommand.Scene scene = Scene(out _);
			Pick(scene, AssertTest);
			// The report is pending right after the assert and drops to zero only once the
			// uploader finishes. At that point the server holds exactly one report.
			Assert.Equal(1, DebugCommand.PendingUploads(scene.Uploader));
			DebugCommand.WaitForUploads(scene.Uploader);
			Assert.Equal(0, DebugCommand.PendingUploads(scene.Uploader));
			Assert.Equal(1, server.Count);
			// Report fields are read by name from the server: message, version, callStack and
			// logFile.
			Assert.Equal("Forced Assert failure triggered!", server.Reports[0]["message"]);
			Assert.Equal("unknown", server.Reports[0]["version"]);
			Assert.Contains("DebugMenuExample", server.Reports[0]["callStack"]);
			// The logger records the server's answer once the upload completes.
			Assert.Contains("Crash upload result= " + server.Answers[0], DebugLogger.instance.GetDebugLogContents());
		}
	}

	[Fact]
	public void X3_MenuRunsTestMethodThroughTheCommandStringAndDeletesItems()
	{
		DebugCommand.Scene scene = Scene(out _);
		// The command string names the method followed by its three arguments and closes with a
		// semicolon. The logger then shows the arguments as they were passed.
		Pick(scene, "C# Console/Method Exec", "Ire:DebugMenuExample.TestMethod x3 2.5 9;");
		Assert.Contains("LOG: TestMethod(x3, 2.5, 9) was invoked from the command console", DebugLogger.instance.GetDebugLogContents());
		Pick(scene, "Deep/Deep Menu 2/Deep Menu 2.1/Delete this item");
		Assert.Null(scene.Menu.Find("Deep/Deep Menu 2/Deep Menu 2.1/Delete this item"));
		// Deleting one item leaves four entries in Deep Menu 2.1. Deleting the submenu itself
		// removes the whole path, while its sibling 2.2 stays.
		Assert.Equal(4, ((GUIDebugMenuEntrySubmenu)scene.Menu.Find("Deep/Deep Menu 2/Deep Menu 2.1")).Entries.Count);
		Pick(scene, "Deep/Deep Menu 2/Deep Menu 2.1/Delete this submenu");
		Assert.Null(scene.Menu.Find("Deep/Deep Menu 2/Deep Menu 2.1"));
		Assert.NotNull(scene.Menu.Find("Deep/Deep Menu 2/Deep Menu 2.2"));
	}

	[Fact]
	public void ShownOnlyForTheFirstQueuedCrashAndDismissedWithTheLast()
	{
		using (DebugCommand.CrashServer server = new DebugCommand.CrashServer())
		{
			DebugCommand.Scene scene = Scene(out int[] counts);
			Pick(scene, AssertTest);
			Pick(scene, "Debug/Crash Test/Dereference null");
			Pick(scene, AssertTest);
			// Three crashes are queued, but the shown event fires only for the first. Two
			// dismissals still leave one crash queued, and only the third raises the dismissed
			// event. All three reports are still uploaded.
			Assert.Equal(1, counts[0]);
			Dismiss();
			Dismiss();
			Assert.Equal(0, counts[1]);
			Dismiss();
			Assert.Equal(1, counts[1]);
			Assert.Equal(1, counts[0]);
			DebugCommand.WaitForUploads(scene.Uploader);
			Assert.Equal(3, server.Count);
		}
	}

	[Fact]
	public void MoreThanThreePendingUploadsAreSkipped()
	{
		using (DebugCommand.CrashServer server = new DebugCommand.CrashServer())
		{
			DebugCommand.Scene scene = Scene(out _);
			// Resetting Hold holds back the server's answers, so uploads stay pending. A new
			// upload is skipped once more than three are pending. Six asserts therefore give 1, 2,
			// 3, 4 pending, and the fifth and sixth are dropped.
			server.Hold.Reset();
			for (int i = 0; i < 6; ++i)
				Pick(scene, AssertTest);
			Assert.Equal(4, DebugCommand.PendingUploads(scene.Uploader));
			Stopwatch watch = Stopwatch.StartNew();
			// Waits up to five seconds for the four requests to arrive. The extra 200 ms gives any
			// further request time to show up before the count is checked.
			while (server.Count < 4 && watch.ElapsedMilliseconds < 5000)
				Thread.Sleep(10);
			Thread.Sleep(200);
			Assert.Equal(4, server.Count);
			// Setting Hold releases the held answers. Once the queue is empty, a new assert is
			// accepted again, making five reports in all.
			server.Hold.Set();
			DebugCommand.WaitForUploads(scene.Uploader);
			Assert.Equal(0, DebugCommand.PendingUploads(scene.Uploader));
			Pick(scene, AssertTest);
			DebugCommand.WaitForUploads(scene.Uploader);
			Assert.Equal(5, server.Count);
		}
	}

	[Fact]
	public void UploadedLogKeepsTheNewest31Entries()
	{
		using (DebugCommand.CrashServer server = new DebugCommand.CrashServer())
		{
			DebugCommand.Scene scene = Scene(out _);
			for (int i = 0; i < 40; ++i)
				Debug.Log("trim [" + i.ToString("00") + "]");
			Pick(scene, AssertTest);
			DebugCommand.WaitForUploads(scene.Uploader);
			string log = server.Reports[0]["logFile"];
			// Splitting on the LOG prefix gives one more piece than there are entries.
			Assert.Equal(31, log.Split("LOG: ").Length - 1);
			Assert.StartsWith("LOG: trim [39]\nASSERT: Forced Assert failure triggered!\nLOG: trim [38]", log);
			Assert.Contains("trim [09]", log);
			Assert.DoesNotContain("trim [08]", log);
		}
	}

	[Fact]
	public void CommandStringWithoutSemicolonIsNotExecuted()
	{
		DebugCommand.Scene scene = Scene(out _);
		Pick(scene, "C# Console/Method Exec", "Ire:DebugMenuExample.TestMethod nosemi 1 2");
		// Without a closing semicolon the command string stays in the entry's Value, and
		// TestMethod is never invoked.
		Assert.Equal("Ire:DebugMenuExample.TestMethod nosemi 1 2", scene.Menu.Find("C# Console/Method Exec").Value);
		Assert.DoesNotContain("TestMethod(nosemi", DebugLogger.instance.GetDebugLogContents());
	}
}
