using System.CodeDom.Compiler;
using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
	partial class ProgressionViewController
	{
		[Outlet]
		NSProgressIndicator ProgressIndicator { get; set; }

		[Outlet]
		NSTextField TextField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (TextField != null)
			{
				TextField.Dispose ();
				TextField = null;
			}

			if (ProgressIndicator != null)
			{
				ProgressIndicator.Dispose ();
				ProgressIndicator = null;
			}
		}
	}
}
