/*
 * Hosts the words manager view and implements IWindow through Hide, Show and ShowDialog. When the
 * window loads, it passes its window to the view and subscribes to its closing. On close, it saves
 * pending edits, resets the view and ends the modal session that ShowDialog started.
 */
using System;
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Core;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Core.Utils;
using Jalmebex.PhonoWriter.Shared;
using Jalmebex.PhonoWriter.Shared.Windows;
using Jalmebex.PhonoWriter.Shared.Utils;
using Image = Jalmebex.PhonoWriter.Core.Database.Models.Image;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("WordsManagerWindowController")]
    public partial class WordsManagerWindowController : NSWindowController, IWindow
    {
        /// <summary>
        /// Set in WindowDidLoad; it stays null if the content controller is of another type.
        /// </summary>
        WordsManagerViewController view;

        #region Constructors

        public WordsManagerWindowController(IntPtr handle) : base(handle)
        {
        }

        #endregion Constructors

        #region Methods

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
            ShowWindow(this);
        }

        /// <summary>
        /// Blocks until StopModal is called in Window_WillClose.
        /// </summary>
        public void ShowDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(Window);
        }

        public override void WindowDidLoad()
        {
            try
            {
                // If the cast yields null, the next line throws, the catch only logs it, and no
                // close handler is attached.
                view = ContentViewController as WordsManagerViewController;
                view.Window = Window;

                Window.WillClose += Window_WillClose;

            } catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Save must run before Reset, because Reset discards the queued edits.
        /// </summary>
        void Window_WillClose(object sender, EventArgs e)
        {
            view.Save();
            view.Reset();
            NSApplication.SharedApplication.StopModal();
        }
    }
    #endregion Methods
}
