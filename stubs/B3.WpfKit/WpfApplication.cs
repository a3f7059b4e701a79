// Stand-in for the maker's B3.WpfKit library: WPF is not hosted here, so the application runs on Windows Forms.
namespace B3.WpfKit
{
	public abstract class WpfApplication : B3.AppKit.Application
	{
		public abstract bool WpfHosted { get; }
	}
}
