/*
 * Lists the topic titles of a help XML file and shows the selected topic's text. On load it opens
 * the file= argument and selects the topic whose cshid equals StartUpCSHID. Later, two registered
 * window messages read the shared registry and either open another file or select a topic by cshid
 * or by search text.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using B3.CoreKit;

namespace B3.HelpViewerKit
{
	// Lists the topics of a help system and shows the chosen one.
	public class HelpViewer : Form
	{
		public string StartUpCSHID;
		/// <summary>
		/// Stays empty until Open runs, so Choose finds nothing when no file was given.
		/// </summary>
		XmlNodeList nodes = new XmlDocument().ChildNodes;
		ListBox topics = new ListBox { Dock = DockStyle.Left, Width = 200 };
		TextBox text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true };
		uint b3ApiWillOpen = Win32.RegisterWindowMessage("b3-api-will-open");
		uint b3ApiMessage = Win32.RegisterWindowMessage("b3-api-message");

		public HelpViewer()
		{
			Text = B3.AppKit.Application.Shared.Title;
			Icon = B3.AppKit.Application.Shared.Icon;
			// Fill is added before Left so that the list docks first and the text takes the
			// remaining space.
			Controls.Add(text);
			Controls.Add(topics);
			// Item indexes match nodes because Open adds one title per topic, in the same order.
			topics.SelectedIndexChanged += delegate { text.Text = nodes[topics.SelectedIndex].InnerText.Trim(); };
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string file = B3.AppKit.Application.Shared.GetStringArgument("file", null);
			if (file != null) Open(file);
			// A topic with no cshid attribute gives an empty string, so a null StartUpCSHID
			// selects nothing.
			Choose(topic => topic.GetAttribute("cshid") == StartUpCSHID);
		}

		void Open(string file)
		{
			XmlDocument document = new XmlDocument();
			document.Load(new Url(file).ToFileSystemPath());
			nodes = document.SelectNodes("/helpsystem/topic");
			topics.Items.Clear();
			foreach (XmlElement topic in nodes) topics.Items.Add(topic.GetAttribute("title"));
		}

		void Choose(Predicate<XmlElement> match)
		{
			int index = nodes.Cast<XmlElement>().ToList().FindIndex(match);
			if (index >= 0) topics.SelectedIndex = index;
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == (int)b3ApiWillOpen)
			{
				Open(Registry.SharedTorbeTra.Get("API/Argument"));
				m.Result = (IntPtr)123;
			}
			else if (m.Msg == (int)b3ApiMessage)
			{
				string argument = Registry.SharedTorbeTra.Get("API/Argument");
				bool cshid = Registry.SharedTorbeTra.Get("API/Message") == "cshid";
				// Unless the message is cshid, the first topic whose title or text contains the
				// argument, ignoring case, is chosen. The newline keeps a match from spanning the
				// title and the text.
				Choose(topic => cshid ? topic.GetAttribute("cshid") == argument : (topic.GetAttribute("title") + "\n" + topic.InnerText).IndexOf(argument, StringComparison.OrdinalIgnoreCase) >= 0);
			}
			else
			{
				base.WndProc(ref m);
			}
		}
	}
}
