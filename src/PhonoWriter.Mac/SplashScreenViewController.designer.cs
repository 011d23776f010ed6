using Foundation;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
  public partial class SplashScreenViewController : NSViewController
  {
    [Outlet]
    private NSTextField StatusTextField { get; set; }

    void ReleaseDesignerOutlets ()
    {
      if (StatusTextField != null) {
        StatusTextField.Dispose ();
        StatusTextField = null;
      }
    }
  }
}
