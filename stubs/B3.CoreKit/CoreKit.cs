// Stand-in for the maker's B3.CoreKit library. For window messages, which Mono lacks between programs, a main window
// listens on a loopback port, its hWnd, listed as a file "port.process" in a temp folder while open.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace B3.CoreKit
{
	public enum ReleaseStatus { Beta, Release }

	public enum Brand { TorbeTraHelpViewer }

	public static class Branding { public static Brand Name; }

	public static class GlobalVariables { public static DateTime ApplicationReleaseDate; }

	public class StringList : List<string> { public StringList(params string[] items) : base(items) { } }

	public static class Value
	{
		public static DateTime GetDateTimeValue(string text, DateTime defaultValue)
		{
			DateTime result;
			return DateTime.TryParse(text, out result) ? result : defaultValue;
		}
	}

	// A file path, or "resources:path" for a file in Resources/ beside the program.
	public class Url
	{
		string path;

		public Url(string text)
		{
			string folder = Path.GetDirectoryName(typeof(Url).Assembly.Location);
			path = Path.GetFullPath(text.StartsWith("resources:") ? Path.Combine(folder, "Resources", text.Substring(10)) : text);
		}

		public string ToFileSystemPath() { return path; }
		public bool DoesFileExist() { return File.Exists(path); }
		public override string ToString() { return path; }
	}

	public class UserAssistent
	{
		string message;

		public void Format(string format, params object[] args) { message = string.Format(format, args); }
		public void ReportException() { Console.Error.WriteLine(message); }
	}

	// "API/Argument" is value Argument of HKEY_CURRENT_USER\Software\TorbeTra\API; Mono reads a key anew only when opened.
	public class Registry
	{
		public static Registry SharedTorbeTra = new Registry();

		RegistryKey Open(string name) { return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TorbeTra\" + Path.GetDirectoryName(name)); }

		public void Set(string name, string value) { using (RegistryKey key = Open(name)) key.SetValue(Path.GetFileName(name), value); }
		public string Get(string name) { using (RegistryKey key = Open(name)) return (string)key.GetValue(Path.GetFileName(name)); }
	}

	public static class Win32
	{
		// The same number for the same name in every program, in 0xC000-0xFFFF.
		public static uint RegisterWindowMessage(string name)
		{
			uint hash = 0;
			foreach (char c in name) hash = hash * 31 + c;
			return 0xC000 + hash % 0x4000;
		}
	}

	public static class Win32Wrapper
	{
		// Returns the result of the window listening on port hWnd, or 0 where nothing answers.
		public static int SendMessageInt(int hWnd, uint msg, int wParam, int lParam)
		{
			try
			{
				using (TcpClient client = new TcpClient("localhost", hWnd))
				{
					BinaryWriter writer = new BinaryWriter(client.GetStream());
					writer.Write(msg);
					writer.Write(wParam);
					writer.Write(lParam);
					return new BinaryReader(client.GetStream()).ReadInt32();
				}
			}
			catch (Exception)
			{
				return 0;
			}
		}
	}

	public class WindowProxy
	{
		public int hWnd;

		// Lists the window while it is open, and runs its WndProc on its UI thread for each message sent to it.
		public static void Listen(Form window)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string file = Path.Combine(Directory.CreateDirectory(WindowProxyCollection.Folder).FullName, ((IPEndPoint)listener.LocalEndpoint).Port + "." + Process.GetCurrentProcess().Id);
			File.WriteAllText(file, "");
			window.FormClosed += delegate { listener.Stop(); File.Delete(file); };
			MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
			new Thread(delegate()
			{
				try
				{
					while (true)
					{
						using (TcpClient client = listener.AcceptTcpClient())
						{
							BinaryReader reader = new BinaryReader(client.GetStream());
							object[] args = { Message.Create(IntPtr.Zero, (int)reader.ReadUInt32(), (IntPtr)reader.ReadInt32(), (IntPtr)reader.ReadInt32()) };
							window.Invoke((MethodInvoker)delegate { wndProc.Invoke(window, args); });
							new BinaryWriter(client.GetStream()).Write(((Message)args[0]).Result.ToInt32());
						}
					}
				}
				catch (Exception)
				{
					// The listener stopped when the window closed.
				}
			}) { IsBackground = true }.Start();
		}
	}

	// The listed windows whose process still runs.
	public class WindowProxyCollection : List<WindowProxy>
	{
		public static readonly string Folder = Path.Combine(Path.GetTempPath(), "B3.Windows");

		public WindowProxyCollection(bool visibleOnly, bool topLevelOnly)
		{
			foreach (FileInfo file in Directory.CreateDirectory(Folder).GetFiles())
			{
				string[] parts = file.Name.Split('.');
				try
				{
					Process.GetProcessById(int.Parse(parts[1]));
					Add(new WindowProxy { hWnd = int.Parse(parts[0]) });
				}
				catch (ArgumentException)
				{
					// Its process has ended.
				}
			}
		}
	}
}
