/*
 * Owns the configuration window. It shows the window normally or modally, and when the window
 * closes it saves the view controller's settings and ends the modal session. The close handler is
 * attached in WindowDidLoad and detached in Dispose.
 */
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Shared.Windows;
using System;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("ConfigurationWindowController")]
    public class ConfigurationWindowController : NSWindowController, IWindow
    {
        public ConfigurationViewController View => ContentViewController as ConfigurationViewController;

        /*
		 * Constructors
		 */

        public ConfigurationWindowController(IntPtr handle) : base(handle)
        {
        }

        /*
		 * Destructor
		 */

        protected override void Dispose(bool disposing)
        {
            Window.WillClose -= Window_WillClose;
            ReleaseDesignerOutlets();
            base.Dispose(disposing);
        }

        /*
		 * Public
		 */

        public void Hide() => Window.OrderOut(this);

        public void Show() => ShowWindow(this);

        public void ShowDialog()
        {
            // Blocks the caller until StopModal is called from Window_WillClose.
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        /*
		 * Overrides
		 */

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            Window.WillClose += Window_WillClose;
        }

        /*
		 * Events
		 */

        private void Window_WillClose(object sender, EventArgs e)
        {
            // Settings are saved on every close, before the modal session is stopped.
            View.Save();
            NSApplication.SharedApplication.StopModal();
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
