/*
 * Wraps a native recognizer for one language. The constructor turns a two-letter code into a
 * locale, creates the recognizer and asks for permission. Process converts each entry recognized
 * from an audio file into a Result holding its text and its value as a float.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.SpeechEngines.MacNative;

namespace Jalmebex.PhonoWriter.SpeechEngines.Mac
{
    public class NativeSpeechRecognizer : IDisposable
    {
        private NSLocale _locale;

        private MacNativeRecognizer _customRecognizer;

        /// <summary>
        /// Codes other than fr, de, en, es and it fall back to French; en maps to British English.
        /// </summary>
        public NativeSpeechRecognizer(String lang)
        {
            switch ( lang )
            {
                case "fr":
                    _locale = new NSLocale( "fr-FR" );
                    break;
                case "de":
                    _locale = new NSLocale( "de-DE" );
                    break;
                case "en":
                    _locale = new NSLocale( "en-GB" );
                    break;
                case "es":
                    _locale = new NSLocale( "es-ES" );
                    break;
                case "it":
                    _locale = new NSLocale( "it-IT" );
                    break;
                default:
                    _locale = new NSLocale( "fr-FR" );
                    break;
            }

            _customRecognizer = new MacNativeRecognizer( _locale );

            // The permission request happens at construction, so RecognizersManager.Initialize
            // triggers it for all five languages.
            _customRecognizer.PromptPermissionIfNecessary();
        }

        public void Dispose()
        {
            _customRecognizer.Dispose();
        }

        public List<Result> Process(NSUrl fileUrl, ParallelOptions parallelOptions)
        {
            var results = new List<Result>();
            foreach ( var result in _customRecognizer.RecognizeFromFile( fileUrl ) )
            {
                results.Add( new Result {text = result.Text, value = result.Value.FloatValue} );
            }
            return results;
        }
    }
}
