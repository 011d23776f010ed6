/*
 * Exposes the progression view through the shared IProgressionWindow interface. Message, Value and
 * Update pass straight through to the content view controller. ShowDialog shows the window exactly
 * as Show does, with no modal session, so the caller keeps running while progress updates arrive.
 */
using System;

using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Shared.Windows;
using ObjCRuntime;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("ProgressionWindowController")]
    public partial class ProgressionWindowController : NSWindowController, IProgressionWindow
    {
        #region Properties

        /// <summary>
        /// Is null unless the window's content view controller is a ProgressionViewController,
        /// which every forwarding member below requires.
        /// </summary>
        private ProgressionViewController View
        {
            get
            {
                return ContentViewController as ProgressionViewController;
            }
        }

        public string Message
        {
            get
            {
                return View.Message;
            }
            set
            {
                View.Message = value;
            }
        }

        public double Value
        {
            get
            {
                return View.Value;
            }
            set
            {
                View.Value = value;
            }
        }

        #endregion Properties

        #region Constructors

        public ProgressionWindowController(IntPtr handle) : base(handle)
        {
        }

        #endregion Constructors

        #region Public Methods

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
            this.ShowWindow(this);
        }

        public void Update(double progression, string message)
        {
            View.Update(progression, message);
        }

        #endregion Public Methods
    }
}
