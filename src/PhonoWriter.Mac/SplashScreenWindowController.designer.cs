using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
  public partial class SplashScreenWindowController
  {
    void ReleaseDesignerOutlets ()
    {
    }
  }
}
