/*
 * A table view subclass registered under its class name so interface files can create it; it adds
 * no behaviour.
 */
using System;
using Foundation;
using AppKit;
namespace Jalmebex.PhonoWriter.Mac
{
  [Register ("ProvidersTableView")]
  public partial class ProvidersTableView : NSTableView
  {
    public ProvidersTableView (IntPtr handle) : base (handle)
    {
    }

    void ReleaseDesignerOutlets ()
    {
    }
  }
}
