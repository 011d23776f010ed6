/*
 * A window controller created from a native handle that adds nothing beyond the base window
 * controller.
 */
using System;

using Foundation;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("GoogleImageSearchWindow")]
    public class GoogleImageSearchWindow : NSWindowController
    {
        public GoogleImageSearchWindow (IntPtr handle) : base (handle)
        {
            
        }

        void ReleaseDesignerOutlets ()
        {
        }
    }
}
