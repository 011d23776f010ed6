/*
 * A view that is the content of each search-result cell. Both native construction paths call an
 * empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("GoogleSearchItem")]
    public class GoogleSearchItem : NSView
    {
        public GoogleSearchItem (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        /// <summary>
        /// Lets the view be created when it is decoded from a nib.
        /// </summary>
        [Export ("initWithCoder:")]
        public GoogleSearchItem (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }
    }
}
