namespace App.HelpViewer {

	using System;
	
	public class HelpViewerApplication : B3.AppKit.Application {
	
		public override String 	RegistryRoot	{ get {return "Help Viewer";} }
		public override String 	Title			{ get {return "TorbeTra Help Viewer";} }
		public override String 	AboutImageFile	{ get {return "resources:Images/About.bmp";} }
		public override String	SplashImageFile	{ get {return "resources:Images/About.bmp";} }

		public override B3.CoreKit.ReleaseStatus ReleaseStatus {
			get { return B3.CoreKit.ReleaseStatus.Beta; }
		}

		public HelpViewerApplication() {
			// Turns the startup splash on; it reuses the about bitmap.
			this.RunSplash	= true;
		}

		/// <summary>
		/// Associates the "mchelp" extension with this application so those files open in the
		/// viewer; the extra two arguments are passed through exactly as given.
		/// </summary>
		protected override void RegisterFileExtensions() {
			this.RegisterFileExtension("mchelp", "B3.DotNetHelpSystem", "DotNetHelp");
		}
	}
}
