// Stand-in of Xamarin.Mac's NSBundle: the .app folder around the running assemblies (Contents/MonoBundle).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Foundation
{
    public class NSBundle : NSObject
    {
        private static NSBundle _main;
        private NSDictionary _info;
        private NSDictionary _strings;

        public static NSBundle MainBundle => _main ?? (_main = new NSBundle());

        public string BundlePath { get; } = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", ".."));

        public string ResourcePath => Path.Combine(BundlePath, "Contents", "Resources");

        /// <summary>
        /// The string values of Contents/Info.plist.
        /// </summary>
        public NSDictionary InfoDictionary
        {
            get
            {
                if (_info != null) return _info;
                _info = new NSDictionary();
                var file = Path.Combine(BundlePath, "Contents", "Info.plist");
                if (File.Exists(file))
                {
                    var dict = XDocument.Load(file).Root.Element("dict").Elements().ToList();
                    // Every value becomes an NSString here; the real dictionary keeps numbers,
                    // booleans and arrays as their own types.
                    for (int i = 0; i + 1 < dict.Count; i += 2) _info.Items[dict[i].Value] = new NSString(dict[i + 1].Value);
                }
                return _info;
            }
        }

        /// <summary>
        /// The text of the key in Resources/Localizable.strings, or the key itself.
        /// </summary>
        public string GetLocalizedString(string key, string value = null, string table = null)
        {
            if (_strings == null)
            {
                _strings = new NSDictionary();
                var file = Path.Combine(ResourcePath, "Localizable.strings");
                if (File.Exists(file))
                {
                    foreach (Match m in Regex.Matches(File.ReadAllText(file), "\"((?:[^\"\\\\]|\\\\.)*)\"\\s*=\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*;"))
                    {
                        _strings.Items[Regex.Unescape(m.Groups[1].Value)] = new NSString(Regex.Unescape(m.Groups[2].Value));
                    }
                }
            }
            // The table argument is ignored: only Localizable.strings is read, unlike NSBundle,
            // which reads the named table.
            return _strings[key]?.ToString() ?? value ?? key;
        }
    }
}
