/*
 * Holds Mac settings that serialize to XML under the root Configuration in namespace ClientMac,
 * and adds a list of provider names to the shared settings. The path constructor fills fonts and
 * sizes from the system user font and sets voice speed and volume. Verify puts that font back into
 * any font name that is blank.
 */
using AppKit;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Jalmebex.PhonoWriter.Mac
{
  [XmlRoot("Configuration", Namespace = "ClientMac")]
  public class Configuration : Shared.Configuration, Shared.IConfiguration
  {
    public List<string> Providers { get; set; } = new List<string>();

    /// <summary>
    /// XmlSerializer needs a parameterless constructor to create the object, and this one sets no
    /// font defaults, so blank names are filled later by Verify.
    /// </summary>
    public Configuration()
    {

    }

    public Configuration(string path) : base(path)
    {
      Font = NSFont.UserFontOfSize(NSFont.SystemFontSize).FontName;
      FontSize = (int)NSFont.SystemFontSize;
      DefinitionsFont = NSFont.UserFontOfSize(NSFont.SystemFontSize).FontName;
      DefinitionsFontSize = (int)NSFont.SystemFontSize;
      PredictionsFont = NSFont.UserFontOfSize(NSFont.SystemFontSize).FontName;
      PredictionsFontSize = (int)NSFont.SystemFontSize;
      VoiceSpeed = 200;
      VoiceVolume = 0.5f;
    }

    /// <summary>
    /// Only font names are checked here, for null, empty or whitespace; sizes and voice values are
    /// left as they are.
    /// </summary>
    public override void Verify()
    {
      string defaultFont = NSFont.UserFontOfSize(NSFont.SystemFontSize).FontName;

      if (string.IsNullOrWhiteSpace(Font)) Font = defaultFont;
      if (string.IsNullOrWhiteSpace(DefinitionsFont)) DefinitionsFont = defaultFont;
      if (string.IsNullOrWhiteSpace(PredictionsFont)) PredictionsFont = defaultFont;
    }
  }
}
