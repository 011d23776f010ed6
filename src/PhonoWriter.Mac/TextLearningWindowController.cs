/*
 * Hosts the text-learning view behind the shared IWindow interface. WindowDidLoad captures the
 * content view controller and subscribes to WillClose. Closing the window clears the typed text
 * through Reset and ends any modal session that ShowDialog started.
 */
using System;

using AppKit;
using Foundation;
using System.Diagnostics.CodeAnalysis;
using Jalmebex.PhonoWriter.Shared.Windows;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("TextLearnerWindowController")]
    public partial class TextLearningWindowController : NSWindowController, IWindow
    {
        #region Properties

        public TextLearningViewController View { get; private set; }

        #endregion Properties

        #region Constructors

        public TextLearningWindowController(IntPtr handle) : base(handle)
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
            // Stays null until the window has loaded, or if the content controller is another
            // type; Window_WillClose needs it set.
            View = ContentViewController as TextLearningViewController;
            Window.WillClose += Window_WillClose;
        }

        private void Window_WillClose(object sender, EventArgs e)
        {
            View.Reset();
            NSApplication.SharedApplication.StopModal();
        }

        #endregion Overriden Methods
    }
}
