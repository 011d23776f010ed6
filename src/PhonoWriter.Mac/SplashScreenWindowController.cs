/*
 * Fits the splash window to the shared IWindow interface. Show makes it the key window and brings
 * it to the front, Hide takes it off screen, and ShowDialog only calls Show, with no modal
 * session.
 */
using Foundation;
using System;
using AppKit;
using Jalmebex.PhonoWriter.Shared.Windows;

namespace Jalmebex.PhonoWriter.Mac
{
  [Register ("SplashScreenWindowController")]
  public partial class SplashScreenWindowController : NSWindowController, IWindow
  {
    public SplashScreenWindowController(IntPtr handle) : base(handle)
    {}

    public void Hide()
    {
      Window.OrderOut(this);	
    }

    public void Show()
    {
      Window.MakeKeyAndOrderFront(this);
    }

    public void ShowDialog()
    {
      Show();
    }
  }
}
