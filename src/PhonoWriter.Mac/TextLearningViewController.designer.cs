using System;
using System.CodeDom.Compiler;
using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
    partial class TextLearningViewController
    {
        [Outlet]
        private NSButton Button { get; set; }

        [Outlet]
        private NSProgressIndicator Spinner { get; set; }

        [Outlet]
        private NSTextField StatsTextField { get; set; }

        [Outlet]
        private NSTextView TextView { get; set; }

        [Action("Button_Clicked:")]
        partial void Button_Clicked(AppKit.NSButton sender);

        private void ReleaseDesignerOutlets()
        {
            if (Button != null)
            {
                Button.Dispose();
                Button = null;
            }

            if (TextView != null)
            {
                TextView.Dispose();
                TextView = null;
            }

            if (StatsTextField != null)
            {
                StatsTextField.Dispose();
                StatsTextField = null;
            }

            if (Spinner != null)
            {
                Spinner.Dispose();
                Spinner = null;
            }
        }
    }
}
