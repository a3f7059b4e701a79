// Stand-in for the maker's B3.AppKit library: the application base, its arguments, splash and main window, on Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using B3.CoreKit;

namespace B3.AppKit
{
	public abstract class Application
	{
		public static Application Shared;
		public string[] Arguments = Environment.GetCommandLineArgs();
		public bool RunSplash, DisableSplashOnArguments, SupportsLocalization, SupportsLocalizationEditor, SupportsHiddenLocalizationOnly;
		public StringList SupportedLanguages;
		public Icon Icon;
		public Url UserForumsUrl;
		Form splashForm;

		public abstract string RegistryRoot { get; }
		public abstract string Title { get; }
		public abstract string AboutImageFile { get; }
		public abstract string SplashImageFile { get; }
		public abstract ReleaseStatus ReleaseStatus { get; }

		protected Application() { Shared = this; }

		protected virtual void InitShared()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
		}

		protected abstract void RegisterFileExtensions();

		public string GetStringArgument(string name, string defaultValue)
		{
			foreach (string argument in Arguments)
			{
				if (argument.StartsWith(name + "=")) return argument.Substring(name.Length + 1);
			}
			return defaultValue;
		}

		public void RegisterFileExtension(string extension, string typeName, string description)
		{
			using (RegistryKey classes = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Classes"))
			{
				using (RegistryKey key = classes.CreateSubKey("." + extension)) key.SetValue("", typeName);
				using (RegistryKey key = classes.CreateSubKey(typeName)) key.SetValue("", description);
				using (RegistryKey key = classes.CreateSubKey(typeName + @"\shell\open\command")) key.SetValue("", "\"" + typeof(Application).Assembly.Location + "\" \"file=%1\"");
			}
		}

		public void StartUpShared()
		{
			InitShared();
			RegisterFileExtensions();
			if (RunSplash && !(DisableSplashOnArguments && Arguments.Length > 1))
			{
				Image image = Image.FromFile(new Url(SplashImageFile).ToFileSystemPath());
				splashForm = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.CenterScreen, BackgroundImage = image, ClientSize = image.Size };
				splashForm.Show();
				splashForm.Refresh();
			}
		}

		public void CloseSplashForm()
		{
			if (splashForm != null) splashForm.Close();
		}

		// Once the main window shows, the splash closes and it takes window messages.
		public void RunEditor(Form editor)
		{
			editor.Shown += delegate { CloseSplashForm(); WindowProxy.Listen(editor); };
			System.Windows.Forms.Application.Run(editor);
		}
	}

	public class ApplicationResources
	{
		public static ApplicationResources Shared = new ApplicationResources();

		public Icon GetSharedIcon(Type type, string name) { return new Icon(type.Assembly.GetManifestResourceStream(type, name)); }
	}
}
