/*
 * Presents the About window through the shared IWindow interface, so shared code can hide it, show
 * it, or show it modally. The parameterless constructor loads the window from the "AboutWindow"
 * nib. ShowDialog starts an application modal session, and the WillClose handler ends it, so
 * closing the window returns control to the ShowDialog caller.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Shared.Windows;
using ObjCRuntime;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("AboutWindowController")]
    public partial class AboutWindowController : NSWindowController, IWindow
    {
        #region Properties

        /// <summary>
        /// Hides the base Window property with the concrete window type; the cast throws if the
        /// loaded window is not an AboutWindow.
        /// </summary>
        public new AboutWindow Window
        {
            get
            {
                return (AboutWindow)base.Window;
            }
        }

        #endregion Properties

        #region Constructors

        [Export("initWithCoder:")]
        public AboutWindowController(NSCoder coder) : base(coder)
        {
        }

        public AboutWindowController(IntPtr handle) : base(handle)
        {
        }

        public AboutWindowController() : base("AboutWindow")
        {
        }

        #endregion Constructors

        #region Overriden Methods

        protected override void Dispose(bool disposing)
        {
            ReleaseDesignerOutlets();
            base.Dispose(disposing);
        }

        public void Hide()
        {
            Window.OrderOut(this);
        }

        public void Show()
        {
            this.ShowWindow(this);
        }

        public void ShowDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Window.WillClose += Window_WillClose;
        }

        private void Window_WillClose(object sender, EventArgs e)
        {
            NSApplication.SharedApplication.StopModal();
        }

        #endregion Overriden Methods
    }
}
