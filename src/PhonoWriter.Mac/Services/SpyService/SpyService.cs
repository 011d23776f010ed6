using System;
using System.Threading;
using Foundation;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac.Services.SpyService
{
    /// <summary>
    /// Watches the focused text element of the frontmost other application through the accessibility API,
    /// and replaces its word when a prediction is applied.
    /// </summary>
    public class SpyService : Shared.Services.SpyService.SpyService
    {
        private readonly Timer _timer;
        private IntPtr _element;

        public SpyService() : base(new Default())
        {
            try
            {
                // Without accessibility trust no timer is created, so Watch never runs and
                // _element stays unset.
                if (AXAPI.IsProcessTrustedWithOptions())
                    _timer = new Timer(e => Watch(), null, 500, 500);
            }
            catch (Exception)
            {
                // The accessibility API is not there: nothing is watched.
            }
        }

        private void Watch()
        {
            try
            {
                var application = NSWorkspace.SharedWorkspace.FrontmostApplication;
                // This process is skipped so the application's own windows are never analysed.
                if (application == null || application.ProcessIdentifier == Environment.ProcessId)
                    return;

                var element = AXAPI.GetAttributePtr(AXAPI.AXUIElementCreateApplication(application.ProcessIdentifier), (string)AXAPI.AXAttributes.AXFocusedUIElement);
                if (element == IntPtr.Zero)
                    return;

                var range = AXAPI.GetRangeAttribute(element, (string)AXAPI.AXAttributes.AXSelectedTextRange);
                // _element is replaced only when a focused element was found, so Apply writes to
                // the last element seen.
                _element = element;
                Analyse(application.LocalizedName, AXAPI.GetStringAttribute(element, (string)AXAPI.AXAttributes.AXValue), (int)range.Location, (int)range.Length);
            }
            catch (Exception)
            {
            }
        }

        public override void Apply(string prediction)
        {
            // The current word is selected first so that setting the selected text replaces the
            // word instead of inserting at the caret.
            AXAPI.SetRangeAttribute(_element, (string)AXAPI.AXAttributes.AXSelectedTextRange, new NSRange(WordLocation, WordLength));
            AXAPI.SetStringAttribute(_element, (string)AXAPI.AXAttributes.AXSelectedText, prediction);
        }

        public override void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
