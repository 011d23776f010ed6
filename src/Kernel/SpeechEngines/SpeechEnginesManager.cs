using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace Jalmebex.PhonoWriter.SpeechEngines
{
    /// <summary>
    /// Loads the speech engines exported (MEF) by the assemblies of a folder and speaks with the current one.
    /// </summary>
    public class SpeechEnginesManager : IDisposable
    {
        private string _currentVoice;

        /// <summary>
        /// Filled by ComposeParts in the constructor with one instance per export.
        /// </summary>
        [ImportMany(typeof(SpeechEngine))]
        public List<SpeechEngine> Engines { get; set; }

        public SpeechEngine CurrentEngine { get; set; }

        /// <summary>
        /// The name of the voice of the current engine, as in its AvailableVoices.
        /// </summary>
        public string CurrentVoice
        {
            get { return _currentVoice; }
            set
            {
                _currentVoice = value;
                // Only the engine current at that moment receives the voice. A null value is
                // stored but not passed on.
                if (value != null) CurrentEngine?.SetVoiceToUse(value);
            }
        }

        public float CurrentVoiceSpeed { get; set; }

        public float CurrentVoiceVolume { get; set; }

        public SpeechEnginesManager(string enginesDirectory)
        {
            using (var catalog = new DirectoryCatalog(enginesDirectory, "*.dll"))
            {
                // The container is left undisposed: it would dispose the engines, which Dispose does.
                new CompositionContainer(catalog).ComposeParts(this);
            }
            // Null when the folder exports no engine; Speak then does nothing and there are no
            // phonetic predictions.
            CurrentEngine = Engines.FirstOrDefault();
        }

        /// <param name="lang">The iso code of the language.</param>
        public void Speak(string text, string lang)
        {
            CurrentEngine?.Speak(text, lang, CurrentVoiceVolume, CurrentVoiceSpeed);
        }

        public void Dispose()
        {
            // Every loaded engine is disposed, not only the current one. Engines stay in the list,
            // so a second call disposes them again.
            Engines.ForEach(e => e.Dispose());
        }
    }
}
