/*
 * Receives Cocoa launch, menu and quit events through exported selectors and passes each one to a
 * single App object. That object is built in the constructor, so it exists before any of these
 * callbacks arrive. Launch runs the App and then sets the Aqua appearance, and termination calls
 * App.Exit.
 */
using Foundation;
using AppKit;

namespace Jalmebex.PhonoWriter.Mac
{
  [Register ("AppDelegate")]
  public partial class AppDelegate : NSApplicationDelegate {

    public App App { get; private set; }

    public AppDelegate() {
      App = new App();
    }

    #region AppEvents
    [Export ("applicationDidFinishLaunching:")]
    public override void DidFinishLaunching(Foundation.NSNotification notification)
    {
      App.Run();
      // This runs after App.Run and replaces the system appearance, such as dark mode, with the
      // light Aqua look for the whole application.
      NSApplication.SharedApplication.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
    }

    [Export("showAboutWindow:")]
    public void ShowAboutWindow(NSObject sender)
    {
      App.ShowAbout();
    }

    [Export("showConfiguration:")]
    public void ShowConfiguration(NSObject sender)
    {
      App.ShowConfiguration();
    }

    [Export("showTextLearner:")]
    public void ShowTextLearner(NSObject sender)
    {
      App.ShowTextLearning();
    }

    [Export("showWordsManager:")]
    public void ShowWordsManager(NSObject sender)
    {
      App.ShowWordsManagement();
    }

    [Export("update:")]
    public void Update(NSObject sender)
    {
      App.CheckForUpdateAsync(true);
    }

    public override void WillTerminate(NSNotification notification)
    {
      App.Exit();
    }
    #endregion
  }
}
