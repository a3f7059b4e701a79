/*
 * Registers the .mchelp extension under the type name B3.DotNetHelpSystem.
 */
namespace B3.InstallHelpViewerKit
{
	public static class HelpViewerFileExtensions
	{
		public static void Install()
		{
			B3.AppKit.Application.Shared.RegisterFileExtension("mchelp", "B3.DotNetHelpSystem", "DotNetHelp");
		}
	}
}
