/*
 * Tests the help viewer both in process and as separate runs of its program. RunViewer starts a
 * viewer through RunEditor on its own thread and waits for it to show. It then reads the selected
 * title through Invoke and closes the viewer even if a check fails. Start runs the program with
 * arguments and returns its error output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using App.HelpViewer;
using B3.HelpViewerKit;
using Xunit;

namespace Tests
{
	public class HelpViewerTests
	{
		static readonly string Exe = typeof(HelpViewerApplication).Assembly.Location;

		// Returns the error stream of HelpViewer.exe once it has ended.
		static string Start(string arguments)
		{
			Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardError = true });
			bool ended = process.WaitForExit(20000);
			// A run that outlasts 20 seconds is killed before the assertion fails, so no process
			// is left behind.
			if (!ended) process.Kill();
			Assert.True(ended);
			return process.StandardError.ReadToEnd();
		}

		// Runs a viewer as Main does, checks it once it shows, and closes it.
		static void RunViewer(string startUpCSHID, string[] arguments, Action<Func<string>> check)
		{
			HelpViewerApplication application = new HelpViewerApplication();
			// Gives the application these arguments in place of the test runner's own.
			application.Arguments = arguments;
			HelpViewer viewer = new HelpViewer { StartUpCSHID = startUpCSHID };
			ManualResetEvent shown = new ManualResetEvent(false);
			viewer.Shown += delegate { shown.Set(); };
			// The viewer's message loop runs on this other thread, so the checks reach its
			// controls only through Invoke.
			new Thread(() => application.RunEditor(viewer)).Start();
			Assert.True(shown.WaitOne(20000));
			try
			{
				check(() => (string)viewer.Invoke((Func<string>)(() => viewer.Controls.OfType<ListBox>().Single().Text)));
			}
			finally
			{
				viewer.Invoke((MethodInvoker)viewer.Close);
			}
		}

		[Fact]
		public void ANewViewerChoosesItsStartUpTopic()
		{
			RunViewer("4410", new[] { "HelpViewer.exe", "file=Sample.mchelp" }, chosenTitle => Assert.Equal("Topics", chosenTitle()));
		}

		[Fact]
		public void AStartHandsItsTopicAndSearchWordToARunningViewer()
		{
			RunViewer(null, new[] { "HelpViewer.exe" }, chosenTitle =>
			{
				// The started program must pass its cshid to the viewer already running here; the
				// title is read after that program has ended.
				Start("file=Sample.mchelp cshid=4400");
				Assert.Equal("Getting started", chosenTitle());
				Start("file=Sample.mchelp search=WORD");
				Assert.Equal("Searching", chosenTitle());
			});
		}

		[Fact]
		public void AStartReportsAnAbsentOrMissingHelpSystem()
		{
			Assert.Contains("No -file <helpsystem>", Start("cshid=4400"));
			// The message names the file by its full path, resolved against the current folder.
			Assert.Contains("Helpsystem " + Path.GetFullPath("missing.mchelp") + " does not exist", Start("cshid=4400 file=missing.mchelp"));
		}

		[Fact]
		public void EveryStartRegistersTheMchelpExtension()
		{
			// Deleting the keys first, with no error when they are absent, shows that the start
			// itself writes them.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\.mchelp", false);
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\B3.DotNetHelpSystem", false);
			Start("cshid=4400");
			RegistryKey classes = Registry.CurrentUser.OpenSubKey(@"Software\Classes");
			Assert.Equal("B3.DotNetHelpSystem", classes.OpenSubKey(".mchelp").GetValue(""));
			Assert.Equal("DotNetHelp", classes.OpenSubKey("B3.DotNetHelpSystem").GetValue(""));
			// The open command passes the file as a quoted file= argument, which is the form
			// OnLoad reads.
			Assert.Equal("\"" + Exe + "\" \"file=%1\"", classes.OpenSubKey(@"B3.DotNetHelpSystem\shell\open\command").GetValue(""));
		}
	}
}
