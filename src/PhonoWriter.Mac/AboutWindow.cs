/*
 * Styles the About window once its nib has loaded. The background takes the colour from the Mac
 * constants, and the version field shows the localized version format filled with the bundle's
 * CFBundleVersion entry from Info.plist.
 */
using System;

using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Shared;
using Jalmebex.PhonoWriter.Shared.Resources;
using ObjCRuntime;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("AboutWindow")]
    public partial class AboutWindow : NSWindow
    {
        #region Constructors

        public AboutWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AboutWindow(NSCoder coder) : base(coder)
        {
        }

        #endregion Constructors

        #region Overriden Methods

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            BackgroundColor = ((Constants)App.Current.Constants).COLOR;
            // The version format receives the raw Info.plist value as its only argument.
            VersionTextField.Cell.Title = string.Format(Strings.Version, NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleVersion")]);
        }

        #endregion Overriden Methods
    }
}
