/*
 * Tests the file helpers, the queued log tool, the logger and the message centre. File tests work
 * in a unique temporary folder made in the constructor and deleted in Dispose. Log tests send
 * Console.Out and Console.Error to one StringWriter and read from it, and Dispose restores the old
 * writers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// The log tools and the message centre are static singletons run by frames, and the tests read the console.
	[CollectionDefinition(ToolsTests.Serial, DisableParallelization = true)]
	public class ToolsAndDataSerial { }

	[Collection(Serial)]
	public class ToolsTests : IDisposable
	{
		/// <summary>
		/// One name links the collection definition to this class's Collection attribute.
		/// </summary>
		public const string Serial = "ToolsTests and DataTests, alone";
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own folder.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "zofiletools-" + Guid.NewGuid().ToString("N"));
		readonly StringWriter console = new StringWriter();
		/// <summary>
		/// The writers are captured at construction, before the redirect, so Dispose can put the
		/// real ones back.
		/// </summary>
		readonly TextWriter oldOut = Console.Out, oldErr = Console.Error;

		public ToolsTests()
		{
			Directory.CreateDirectory(dir);
			Console.SetOut(console);
			Console.SetError(console);
		}

		public void Dispose()
		{
			Console.SetOut(oldOut);
			Console.SetError(oldErr);
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Twenty frames is the allowance for queued work to show up.
		/// </summary>
		static bool FramesUntil(Func<bool> done) { return EngineLoop.RunUntil(done, 20); }

		[Fact]
		public void WrittenTextIsReadBack()
		{
			string path = Path.Combine(dir, "save.txt");
			// Non-ASCII text round-trips, so the write and the read use matching encodings.
			Assert.True(ZoFileTools.WriteStringToFile(path, "{\"name\":\"勇者\"}", false));
			Assert.Equal("{\"name\":\"勇者\"}", ZoFileTools.ReadStringFromFile(path));
		}

		[Fact]
		public void AppendAddsAtTheEndAndWriteWithoutAppendReplaces()
		{
			string path = Path.Combine(dir, "log.bin");
			// Appending adds to the end, and byte and string writes mix into "abcdef". A write
			// without append replaces the whole content.
			Assert.True(ZoFileTools.WriteBytesToFile(path, "ab", true));
			Assert.True(ZoFileTools.WriteBytesToFile(path, "cd", true));
			Assert.True(ZoFileTools.WriteStringToFile(path, "ef", true));
			Assert.Equal("abcdef", Encoding.UTF8.GetString(ZoFileTools.ReadBytesFromFile(path)));

			Assert.True(ZoFileTools.WriteBytesToFile(path, "g", false));
			Assert.Equal("g", ZoFileTools.ReadStringFromFile(path));
			Assert.True(ZoFileTools.WriteStringToFile(path, "h", false));
			Assert.Equal("h", ZoFileTools.ReadStringFromFile(path));
		}

		[Fact]
		public void MissingFileReadsAsNullAndMissingFolderFailsTheWrite()
		{
			string path = Path.Combine(dir, "none.txt");
			// A missing file reads as null and delete returns false, with no exception. A write
			// into a missing folder returns false, so the helpers do not create folders.
			Assert.Null(ZoFileTools.ReadStringFromFile(path));
			Assert.Null(ZoFileTools.ReadBytesFromFile(path));
			Assert.False(ZoFileTools.DeleteFile(path));
			Assert.False(ZoFileTools.WriteStringToFile(Path.Combine(dir, "no", "a.txt"), "x", false));
			Assert.False(ZoFileTools.WriteBytesToFile(Path.Combine(dir, "no", "a.txt"), "x", false));
		}

		[Fact]
		public void LogToolPrintsItsQueueOneMessageAFrameWhileDebugIsOn()
		{
			string id = Guid.NewGuid().ToString("N");
			ZoLogTool.Init();
			ZoLogTool.Echo("first " + id);
			ZoLogTool.EchoError("second " + id, new InvalidOperationException("boom"));
			// Messages print one per frame, so the second is still queued when the first appears.
			// An error prints its text, a newline and then the exception.
			Assert.True(FramesUntil(() => console.ToString().Contains("first " + id)));
			Assert.DoesNotContain("second " + id, console.ToString());
			EngineLoop.RunFrame();
			Assert.Contains("second " + id + Environment.NewLine + "System.InvalidOperationException: boom", console.ToString());

			// With debug off nothing is queued: the next message queued is the next printed.
			ZoLogTool.IsDebug = false;
			ZoLogTool.EchoWarning("third " + id);
			ZoLogTool.IsDebug = true;
			ZoLogTool.Echo("fourth " + id);
			Assert.True(FramesUntil(() => console.ToString().Contains("fourth " + id)));
			Assert.DoesNotContain("third " + id, console.ToString());
		}

		[Fact]
		public void LoggerPrintsOnlyWhenShown()
		{
			// ifShow is static, so it is saved here and restored in finally.
			bool was = ZoLogger.ifShow;
			try
			{
				ZoLogger.ifShow = false;
				ZoLogger.Echo("hidden");
				ZoLogger.EchoError("hidden error", null);
				Assert.Equal("", console.ToString());

				ZoLogger.ifShow = true;
				ZoLogger.EchoWarning("shown");
				try { throw new InvalidOperationException("boom"); }
				catch (Exception e) { ZoLogger.EchoError("failed: ", e); }
				string text = console.ToString();
				Assert.Contains("shown", text);
				// The error line joins the prefix, the exception message and " ---- Target:" with
				// the method that threw, here this test.
				Assert.Contains("failed: boom ---- Target:Void " + nameof(LoggerPrintsOnlyWhenShown) + "()", text);
			}
			finally
			{
				ZoLogger.ifShow = was;
			}
		}

		[Fact]
		public void MessageCentreDeliversToItsListenerUntilRemoved()
		{
			// Unique names stop listeners from other tests matching these messages.
			string name = "Note" + Guid.NewGuid().ToString("N"), end = name + "End";
			object owner = new object();
			var got = new List<object>();
			bool ended = false;
			ZoLogTool.Init(); // the centre logs each observer it adds
			// The centre checks itself by reference, so one destroyed by another test's EngineLoop.Reset would stay:
			// a new one takes its place, as its constructor does.
			new GameObject("Notification Center").AddComponent<ZoMSGTool>();
			ZoMSGTool.AddObserver(owner, p => got.Add(p), name);
			ZoMSGTool.AddObserver(owner, p => ended = true, end);

			// Delivery happens on frames, so the test waits for the listener.
			ZoMSGTool.PostMessage(name, 7);
			Assert.True(FramesUntil(() => got.Count > 0));
			Assert.Equal(new object[] { 7 }, got);

			ZoMSGTool.RemoveObserver(owner, name);
			ZoMSGTool.PostMessage(name, 8);
			// The test relies on posts being handled in order: once the end listener runs, the 8
			// has been handled, so a list still holding only 7 proves the removal.
			ZoMSGTool.PostMessage(end, null);
			Assert.True(FramesUntil(() => ended));
			Assert.Equal(new object[] { 7 }, got);
			// The second listener is removed too, so the static centre keeps nothing from this
			// test.
			ZoMSGTool.RemoveObserver(owner, end);
		}
	}
}
