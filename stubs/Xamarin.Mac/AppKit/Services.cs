// Stand-in of Xamarin.Mac's system services: speech synthesis (printed, or written to a file), spelling
// completions from Debian's word lists, the workspace (opening a file is printed).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
    public class NSSpeechSynthesizer : NSObject
    {
        private const string PREFIX = "com.apple.speech.synthesis.voice.";

        // A voice a language at least: name and language, as the macOS voices the engine looks for.
        private static readonly (string Name, string Language)[] Voices =
        {
            ("Thomas", "fr-FR"), ("Amelie", "fr-CA"), ("Anna", "de-DE"), ("Daniel", "en-GB"),
            ("Samantha", "en-US"), ("Paulina", "es-MX"), ("Monica", "es-ES"), ("Alice", "it-IT"),
        };

        public static string[] AvailableVoices => Voices.Select(v => PREFIX + v.Name.ToLowerInvariant()).ToArray();

        public static string DefaultVoice => PREFIX + "samantha";

        public static NSDictionary AttributesForVoice(string voice)
        {
            var found = Voices.First(v => PREFIX + v.Name.ToLowerInvariant() == voice);
            return NSDictionary.FromObjectsAndKeys(new NSObject[] { new NSString(found.Name), new NSString(found.Language) },
                                                   new NSObject[] { new NSString("VoiceName"), new NSString("VoiceLanguage") });
        }

        public string Voice { get; set; } = DefaultVoice;

        public float Rate { get; set; } = 175;

        public float Volume { get; set; } = 1;

        public bool IsSpeaking => false;

        public bool StartSpeakingString(string text)
        {
            Driver.Print($"--- Speaking ({AttributesForVoice(Voice)["VoiceName"]}, rate {Rate}, volume {Volume}): {text}");
            return true;
        }

        /// <summary>
        /// The sound file holds the text it would say.
        /// </summary>
        public bool StartSpeakingStringtoURL(string text, NSUrl url)
        {
            File.WriteAllText(url.Path, text);
            return true;
        }

        public void StopSpeaking() { }
    }

    public class NSSpellChecker : NSObject
    {
        private static readonly Dictionary<string, string> Lists = new Dictionary<string, string>
        {
            { "fr", "french" }, { "de", "ngerman" }, { "en", "american-english" }, { "es", "spanish" }, { "it", "italian" },
        };
        private static readonly ConcurrentDictionary<string, string[]> Words = new ConcurrentDictionary<string, string[]>();

        public static NSSpellChecker SharedSpellChecker { get; } = new NSSpellChecker();

        /// <summary>
        /// The words of the language's list in /usr/share/dict that complete the partial word of the range.
        /// </summary>
        public string[] CompletionsForPartialWordRange(NSRange range, string text, string language, nint documentTag)
        {
            string partial = text.Substring((int)range.Location, (int)range.Length);
            if (partial.Length == 0 || !Lists.TryGetValue(language ?? "", out var list)) return new string[0];

            var words = Words.GetOrAdd(list, l => File.Exists("/usr/share/dict/" + l) ? File.ReadAllLines("/usr/share/dict/" + l) : new string[0]);
            return words.Where(w => w.Length > partial.Length && w.StartsWith(partial, StringComparison.Ordinal) && !w.Contains('\'')).ToArray();
        }
    }

    public class NSRunningApplication : NSObject
    {
        public int ProcessIdentifier { get; internal set; }

        public string LocalizedName { get; internal set; }
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        /// <summary>
        /// No other application runs here: the frontmost one is this one.
        /// </summary>
        public NSRunningApplication FrontmostApplication => new NSRunningApplication { ProcessIdentifier = Environment.ProcessId, LocalizedName = "PhonoWriter" };

        public bool OpenFile(string fullPath)
        {
            Driver.Print($"--- Opening {fullPath}");
            return File.Exists(fullPath);
        }
    }
}
