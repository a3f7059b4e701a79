namespace B3.HelpViewerKit
{
	// Names the namespace of the viewer kit's embedded resources, such as "HelpViewer.Icon".
	public class Resources { }
}
