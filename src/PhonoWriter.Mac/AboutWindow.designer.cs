using System.CodeDom.Compiler;
using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
	partial class AboutWindow
	{
		[Outlet]
		NSTextField VersionTextField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (VersionTextField != null)
			{
				VersionTextField.Dispose ();
				VersionTextField = null;
			}
		}
	}
}
