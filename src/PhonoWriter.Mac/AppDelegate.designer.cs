using Foundation;
using System.CodeDom.Compiler;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
  partial class AppDelegate
  {
    [Outlet]
    [GeneratedCode ("iOS Designer", "1.0")]
    private NSFontManager fontManager { get; set; }


    [Outlet]
    [GeneratedCode ("iOS Designer", "1.0")]
    private NSUndoManager UndoManager { get; set; }

    
    void ReleaseDesignerOutlets ()
    {
      if (fontManager != null) {
        fontManager.Dispose ();
        fontManager = null;
      }


      if (UndoManager != null) {
        UndoManager.Dispose ();
        UndoManager = null;
      }
    }
  }
}
