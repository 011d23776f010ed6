/*
 * Keeps one NativeSpeechRecognizer per two-letter language code. Initialize must be called once to
 * create the five supported recognizers before any lookup, and Dispose releases them all.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Jalmebex.PhonoWriter.SpeechEngines.MacNative;

namespace Jalmebex.PhonoWriter.SpeechEngines.Mac
{
    public class RecognizersManager : IDisposable
    {
        private Dictionary<string, NativeSpeechRecognizer> _recognizers;

        public RecognizersManager()
        {
            _recognizers = new Dictionary<string, NativeSpeechRecognizer>();
        }

        private void CreateRecognizer(string lang)
        {
            // Dictionary.Add throws on a repeated code, so a second Initialize call fails.
            _recognizers.Add(lang, new NativeSpeechRecognizer(lang));
        }

        public void Dispose()
        {
            foreach ( var recognizer in _recognizers.Values )
                recognizer.Dispose();
        }

        public NativeSpeechRecognizer GetRecognizer(String lang)
        {
            // Throws for unknown codes; callers check HasRecognizer first.
            return _recognizers[lang];
        }

        public bool HasRecognizer(String lang)
        {
            return _recognizers.ContainsKey(lang);
        }

        public void Initialize()
        {
            CreateRecognizer( "fr" );
            CreateRecognizer( "de" );
            CreateRecognizer( "en" );
            CreateRecognizer( "es" );
            CreateRecognizer( "it" );
        }
    }
}
