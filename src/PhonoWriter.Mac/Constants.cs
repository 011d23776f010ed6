/*
 * Gives the macOS paths for the shared constants. The common folder is fixed under /Users/Shared,
 * while engines, resources, images and the dictionary database are found inside the running
 * bundle's Contents folder. Each path is worked out again on every access.
 */
using System.IO;
using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
  public class Constants : Shared.Constants
  {
    public override string COMMON_APP_PATH
    {
      get
      {
        return "/Users/Shared/PhonoWriter";
      }
    }

    public override string ENGINES_DIRECTORY_PATH
    {
      get
      {
        return Path.Combine(NSBundle.MainBundle.BundlePath, 
                            "Contents", 
                            "MonoBundle");
      }
    }

    public override string IMAGES_PATH
    {
      get
      {
        return Path.Combine(RESOURCES_PATH, "Images");
      }
    }

    public override string RESOURCES_PATH
    {
      get
      {
        return Path.Combine(NSBundle.MainBundle.BundlePath,
                            "Contents", 
                            "Resources");
      }
    }

    public override string DATABSE_FILE_NAME
    {
      get
      {
        return @"dictionaries_v2.db";
      }
    }

    public override string DATABASE_FILE
    {
      get
      {
        // For example, a bundle at /Applications/PhonoWriter.app gives
        // /Applications/PhonoWriter.app/Contents/Resources/dictionaries_v2.db.
        return Path.Combine(RESOURCES_PATH, DATABSE_FILE_NAME);
      }
    }

    /// <summary>
    /// This is an instance field, not an override, so only code holding the Mac type can reach it.
    /// </summary>
    public NSColor COLOR = NSColor.FromRgb(21, 101, 192);

  }
}
