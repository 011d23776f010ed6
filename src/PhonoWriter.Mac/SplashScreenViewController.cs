/*
 * A splash screen view controller registered for interface files; its status field outlet is
 * declared in the designer part.
 */
using System;
using Foundation;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
  [Register ("SplashScreenViewController")]
  public partial class SplashScreenViewController : NSViewController
  {
    public SplashScreenViewController (IntPtr handle) : base (handle)
    {
    }
  }
}
