/*
 * Entry point: sets up AppKit, then hands control to the Cocoa run loop.
 */
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
  static class MainClass
  {
    static void Main(string[] args)
    {
      NSApplication.Init();
      NSApplication.Main(args);
    }
  }
}
