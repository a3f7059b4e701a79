/*
 * Sets up a desktop help-viewer application, forwarding start-up requests to a viewer that is
 * already open when one accepts them. The overridden properties supply fixed branding, registry
 * and release settings, and the constructor sets splash, localization and icon defaults. Main
 * reads the cshid and search arguments, and when either is given it needs a file argument naming
 * an existing help system. It then offers that help system to existing windows through registered
 * window messages, with the payload held in shared registry keys. If no window accepts, a new
 * viewer is started with the context id.
 */
using System;
using B3.WpfKit;
using B3.CoreKit;
using B3.AppKit;
using B3.HelpViewerKit;
using B3.InstallHelpViewerKit;

namespace App.HelpViewer
{
    /// <summary>
    /// The HelpViewerApplication class initializes all application resources for the TorbeTra Help Viewer.
    /// </summary>
    public class HelpViewerApplication : WpfApplication
    {
        public override string RegistryRoot
        {
            get { return "Help Viewer"; }
        }

        public override string Title
        {
            get { return "TorbeTra Help Viewer V6.3"; }
        }

        public override string AboutImageFile
        {
            get { return "resources:Images/HelpViewerSplash.png"; }
        }

        public override string SplashImageFile
        {
            get { return "resources:Images/HelpViewerSplash.png"; }
        }

        public override ReleaseStatus ReleaseStatus
        {
            get { return ReleaseStatus.Release; }
        }

        public override bool WpfHosted
        {
            get { return false; }
        }

        public HelpViewerApplication()
        {
            RunSplash = true;                     // Run a splash form at start-up per default.
            DisableSplashOnArguments = true;      // Per default it is disabled when there is an argument to honor.
            SupportsLocalization = true;
            SupportsLocalizationEditor = false;
            SupportsHiddenLocalizationOnly = false;
            SupportedLanguages = new StringList("en", "fr", "de", "ja");
            Icon = ApplicationResources.Shared.GetSharedIcon(typeof(B3.HelpViewerKit.Resources), "HelpViewer.Icon");
            B3.CoreKit.Branding.Name = Brand.TorbeTraHelpViewer;
        }

        /// <summary>
        /// Register the extensions that are unique for this application.
        /// </summary>
        protected override void RegisterFileExtensions()
        {
            HelpViewerFileExtensions.Install();
        }

        #region Init

        /// <summary>
        /// Calls the base first so its shared setup runs before the forum address and release date
        /// are set.
        /// </summary>
        protected override void InitShared()
        {
            base.InitShared();
            UserForumsUrl = new Url("http://forums.example/");
            GlobalVariables.ApplicationReleaseDate = Value.GetDateTimeValue("February 16, 2014", DateTime.MinValue);
        }

        #endregion

        [STAThread]
        static void Main()
        {
            HelpViewerApplication application = new HelpViewerApplication();

            string startUpCSHID = application.GetStringArgument("cshid", null); // Format: cshid=4400
            string startUpSearchWord = application.GetStringArgument("search", null); // Format: search=Word

            // Replaces the constructor's default, so the splash is skipped only when a non-empty
            // cshid or search value was given; for example, cshid=4400 disables it.
            application.DisableSplashOnArguments = !string.IsNullOrEmpty(startUpCSHID) || !string.IsNullOrEmpty(startUpSearchWord);
            application.StartUpShared();

            // Checks for null rather than empty, so an argument given with an empty value still
            // goes into the forwarding path.
            if (startUpCSHID != null || startUpSearchWord != null)
            {
                string argument = B3.AppKit.Application.Shared.GetStringArgument("file", null); // Format: file=Helpfile
                if (argument == null)
                {
                    UserAssistent assistent = new UserAssistent();
                    assistent.Format("No -file <helpsystem>");
                    assistent.ReportException();
                    return;
                }
                // Relative or malformed paths are checked through the Url, and a missing file is
                // reported with its file-system path before anything is sent.
                Url url = new Url(argument);
                if (!url.DoesFileExist())
                {
                    UserAssistent assistent = new UserAssistent();
                    assistent.Format("Helpsystem {0} does not exist", url.ToFileSystemPath());
                    assistent.ReportException();
                    return;
                }
                WindowProxyCollection windows = new WindowProxyCollection(true, true);
                // Registering the same message names in each process yields matching message ids,
                // so both sides agree on them without hard-coded numbers.
                uint b3ApiWillOpen = Win32.RegisterWindowMessage("b3-api-will-open");
                uint b3ApiMessage = Win32.RegisterWindowMessage("b3-api-message");
                // Stored before the will-open query, so a window asked whether it will open can
                // read which help system is meant.
                B3.CoreKit.Registry.SharedTorbeTra.Set("API/Argument", url.ToString());
                foreach (WindowProxy properties in windows)
                {
                    // Only the first window that replies with 123 gets the requests; windows
                    // giving any other reply are passed over.
                    if (Win32Wrapper.SendMessageInt(properties.hWnd, b3ApiWillOpen, 0, 0) == 123)
                    {
                        B3.AppKit.Application.Shared.CloseSplashForm();
                        // Each request writes its message name and argument to the registry before
                        // the synchronous send, because the receiver reads those keys while
                        // handling the message. A cshid request is sent before a search request.
                        if (startUpCSHID != null)
                        {
                            B3.CoreKit.Registry.SharedTorbeTra.Set("API/Message", "cshid");
                            B3.CoreKit.Registry.SharedTorbeTra.Set("API/Argument", startUpCSHID);
                            Win32Wrapper.SendMessageInt(properties.hWnd, b3ApiMessage, 0, 0);
                        }
                        if (startUpSearchWord != null)
                        {
                            B3.CoreKit.Registry.SharedTorbeTra.Set("API/Message", "search");
                            B3.CoreKit.Registry.SharedTorbeTra.Set("API/Argument", startUpSearchWord);
                            Win32Wrapper.SendMessageInt(properties.hWnd, b3ApiMessage, 0, 0);
                        }
                        // Leaves without starting a second viewer, since the running one has taken
                        // the requests.
                        return; // Application is already running
                    }
                }
            }
            // Reached when there were no start-up requests or no window accepted them.
            B3.HelpViewerKit.HelpViewer helpViewer = new B3.HelpViewerKit.HelpViewer();
            helpViewer.StartUpCSHID = startUpCSHID;
            WpfApplication.Shared.RunEditor(helpViewer);
        }
    }
}
