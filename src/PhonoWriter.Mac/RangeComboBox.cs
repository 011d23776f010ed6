/*
 * A combo box subclass registered so interface files can create it; it adds no behaviour.
 */
using System;
using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
  [Register("RangeComboBox")]
  public partial class RangeComboBox : NSComboBox
  {
    public RangeComboBox (IntPtr handle) : base (handle)
    {
    }

    void ReleaseDesignerOutlets ()
    {
    }
  }
}
