// WARNING

// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
using Foundation;
using System.CodeDom.Compiler;

namespace Jalmebex.PhonoWriter.Mac
{
    partial class PredictionsWindowController
    {
        [Outlet]
        AppKit.NSToolbarItem AuditionToolBarItem { get; set; }

        [Outlet]
        AppKit.NSToolbarItem ConfigurationToolBarItem { get; set; }

        [Outlet]
        AppKit.NSToolbarItem DefinitionToolBarItem { get; set; }

        [Outlet]
        AppKit.NSToolbarItem PictureToolBarItem { get; set; }

        [Outlet]
        AppKit.NSToolbarItem ReadingToolBarItem { get; set; }

        [Action ("AuditionToolBarItem_Clicked:")]
        partial void AuditionToolBarItem_Clicked (Foundation.NSObject sender);

        [Action ("ConfigurationToolBarItem_Clicked:")]
        partial void ConfigurationToolBarItem_Clicked (Foundation.NSObject sender);

        [Action ("DefinitionToolBarItem_Clicked:")]
        partial void DefinitionToolBarItem_Clicked (Foundation.NSObject sender);

        [Action ("PictureToolBarItem_Clicked:")]
        partial void PictureToolBarItem_Clicked (Foundation.NSObject sender);

        [Action ("ReadingToolBarItem_Clicked:")]
        partial void ReadingToolBarItem_Clicked (Foundation.NSObject sender);

        void ReleaseDesignerOutlets ()
        {
            if (AuditionToolBarItem != null) {
                AuditionToolBarItem.Dispose ();
                AuditionToolBarItem = null;
            }
            if (ConfigurationToolBarItem != null) {
                ConfigurationToolBarItem.Dispose ();
                ConfigurationToolBarItem = null;
            }
            if (DefinitionToolBarItem != null) {
                DefinitionToolBarItem.Dispose ();
                DefinitionToolBarItem = null;
            }
            if (PictureToolBarItem != null) {
                PictureToolBarItem.Dispose ();
                PictureToolBarItem = null;
            }
            if (ReadingToolBarItem != null) {
                ReadingToolBarItem.Dispose ();
                ReadingToolBarItem = null;
            }
        }
    }
}
