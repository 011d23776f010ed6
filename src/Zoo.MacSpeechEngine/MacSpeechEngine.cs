/*
 * Provides a macOS speech engine that speaks text through one AppKit synthesizer and recognizes
 * text through a second one. For recognition, the second synthesizer renders the text to an AIFF
 * file, and a per-language recognizer then processes that file. The constructor lists the
 * installed voices, fills the voice and language collections, and creates the recognizers through
 * RecognizersManager. Every AppKit call is marshalled to the main thread.
 */
using Foundation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Jalmebex.PhonoWriter.SpeechEngines.MacNative;

namespace Jalmebex.PhonoWriter.SpeechEngines.Mac
{
    /// <summary>
    /// Exported through MEF so the host can discover it as a SpeechEngine.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(SpeechEngine))]
    public class MacSpeechEngine : SpeechEngine
    {
        private RecognizersManager _recognizersManager;
        private NSSpeechSynthesizer _synthesizer;
        private NSSpeechSynthesizer _recogSynthesizer;
        /// <summary>
        /// Set to a voice identifier in the constructor and to a two-letter language code by
        /// Recognize, which compares it with the requested code to decide whether to search for a
        /// voice again.
        /// </summary>
        private string _lastUsedVoice;

        /// <summary>
        /// Maps a voice display name to its identifier; filled by the constructor and read by
        /// SetVoiceToUse.
        /// </summary>
        private Dictionary<string, string> _voices;

        public override bool IsPlaying
        {
            // Reports only the playback synthesizer; the clip rendered by Recognize does not
            // count.
            get { return _synthesizer.IsSpeaking; }
        }

        public MacSpeechEngine()
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                _voices = new Dictionary<string, string>();

                _synthesizer = new NSSpeechSynthesizer();

                _recognizersManager = new RecognizersManager();
                _recognizersManager.Initialize();
                AvailableCultures = new List<string>();
                AvailableLanguages = new List<string>();
                AvailableVoices = new List<string>();

                var langs = new HashSet<string>();

                foreach ( var voice in NSSpeechSynthesizer.AvailableVoices )
                {
                    string name = NSSpeechSynthesizer.AttributesForVoice( voice )["VoiceName"].ToString();
                    string lang = NSSpeechSynthesizer.AttributesForVoice( voice )["VoiceLanguage"].ToString();

                    // Display entries put the first two letters of the voice language in
                    // parentheses, e.g. name Thomas with language fr-FR gives Thomas (fr);
                    // SetVoiceToUse strips this suffix again. Dictionary.Add throws if two voices
                    // share a name.
                    AvailableVoices.Add( $"{name} ({(lang.Length > 1 ? lang.Substring( 0, 2 ) : "")})" );
                    _voices.Add( name, voice );
                    langs.Add( lang );
                }

                AvailableLanguages = langs.ToList();

                // A separate synthesizer renders recognition audio so the playback settings stay
                // untouched; it starts on the first voice whose identifier contains thomas,
                // matched case-sensitively, at rate 160.
                _recogSynthesizer = new NSSpeechSynthesizer();
                foreach ( var voice in NSSpeechSynthesizer.AvailableVoices )
                {
                    if ( voice.Contains( "thomas" ) )
                    {
                        _lastUsedVoice = voice;
                        _recogSynthesizer.Voice = voice;
                        _recogSynthesizer.Rate = 160f;
                        break;
                    }
                }
            } );
        }

        public override string ShortName
        {
            get { return "MacSpeechEngine"; }
        }

        public override string FullName
        {
            get { return "Speech Synthesis in macOS"; }
        }

        public override void Dispose()
        {
            _recognizersManager.Dispose();
        }

        public override void Speak(string text, string lang, float volume, float speed)
        {
            NSApplication.SharedApplication.InvokeOnMainThread( () =>
            {
                _synthesizer.Rate = speed;
                _synthesizer.Volume = volume;
                _synthesizer.StartSpeakingString( text );
            } );
        }
        
        public override List<Result> Recognize(string text, string lang, string voice, ParallelOptions parallelOptions)
        {
            // Needs at least two characters; fr-FR becomes fr.
            lang = lang.Substring( 0, 2 );
            var idealVoice = "";
            switch ( lang )
            {
                case "fr":
                    idealVoice = "thomas";
                    break;
                case "de":
                    idealVoice = "(de)";
                    break;
                case "en":
                    idealVoice = "daniel";
                    break;
                case "es":
                    idealVoice = "paulina";
                    break;
                case "it":
                    idealVoice = "(it)";
                    break;
                default:
                    idealVoice = "-this-should-not-work";
                    break;
            }

            if ( lang != _lastUsedVoice )
            {
                NSApplication.SharedApplication.InvokeOnMainThread(() =>
                {
                    var found = false;
                    foreach ( var voice_ in NSSpeechSynthesizer.AvailableVoices )
                    {
                        string name = NSSpeechSynthesizer.AttributesForVoice( voice_ )["VoiceName"].ToString();
                        string voiceLang = NSSpeechSynthesizer.AttributesForVoice( voice_ )["VoiceLanguage"].ToString().Substring( 0, 2 );

                        var fullName = $"{name} ({(voiceLang.Length > 1 ? voiceLang : "")})"; 

                        // A voice matches when its language prefix equals the code and its lowered
                        // display name contains the pattern; for de the pattern (de) fits every
                        // German voice, so the first one listed wins.
                        if ( voiceLang == lang && fullName.ToLower().Contains( idealVoice.ToLower() ) )
                        {
                            _recogSynthesizer.Voice = voice_;
                            _lastUsedVoice = lang;
                            _recogSynthesizer.Rate = 160f;
                            found = true;
                            break;
                        }
                    }

                    // Si aucune voix trouvée, met celle par défaut à la langue en cours.
                    if ( !found )
                        _recogSynthesizer.Voice = _synthesizer.Voice;
                } );
            }


            // Keeps only letters, digits, whitespace and hyphens, e.g. l'été ! becomes lété
            // followed by a space; the hash of the result names the temp file, so equal text maps
            // to the same path within a run.
            text = new string( text.Where( c => char.IsLetterOrDigit( c ) || char.IsWhiteSpace( c ) || c == '-' ).ToArray() );
            var key = text.GetHashCode().ToString();

            var url = new NSUrl( Path.Combine( Path.GetTempPath(), key + ".aiff" ), false );

            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                _recogSynthesizer.StartSpeakingStringtoURL( text, url );
                // Rendering runs for 300 milliseconds and is then stopped, so the file holds only
                // what was written in that time.
                Thread.Sleep( 300 );
                _recogSynthesizer.StopSpeaking();
            } );
            if ( !File.Exists( url.Path ) )
            {
                return new List<Result>();
            }

            FileInfo info = new FileInfo(url.Path);
            // Errors while reading the length are ignored and processing continues.
            try
            {                
                if ( info.Length <= 0 )
                    return new List<Result>();
            }
            catch (Exception) { }
            var token = parallelOptions.CancellationToken;
            if ( token.IsCancellationRequested )
                return new List<Result>();
            if ( !_recognizersManager.HasRecognizer( lang ) )
                return new List<Result>();
            // At most twenty results are returned, in the recognizer's order.
            return _recognizersManager.GetRecognizer( lang ).Process( url, parallelOptions ).Take( 20 ).ToList();
        }

        public override void SetVoiceToUse(string voiceName)
        {
            NSApplication.SharedApplication.InvokeOnMainThread( () =>
            {
                var name = voiceName;
                // Removes the suffix added by the constructor: for Thomas (fr) the last
                // parenthesis is at index 7, giving Thomas; names not in the map fall back to the
                // system default voice.
                var lang = voiceName.LastIndexOf('(');
                if (lang > 0) name = voiceName.Substring(0, lang - 1);
                _synthesizer.Voice = _voices.ContainsKey(name) ? _voices[name] : NSSpeechSynthesizer.DefaultVoice;
            } );
        }
    }
}
