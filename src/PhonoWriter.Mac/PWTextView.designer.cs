using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
  partial class PWTextView
  {
    void ReleaseDesignerOutlets ()
    {
    }
  }
}
