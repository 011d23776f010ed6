/*
 * Hands the input to the current speech engine's recognizer with the language's ISO code and the
 * current voice. It keeps up to the requested number of non-blank results and gives each the
 * occurrence of the dictionary word with the same text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.SpeechEngines;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Predictors
{
    /// <summary>
    /// What the speech engine recognizes when the input is spoken.
    /// </summary>
    public class PhoneticPredictor : IPredictor
    {
        private readonly SpeechEnginesManager _speechEngines;

        public PhoneticPredictor(SpeechEnginesManager speechEngines)
        {
            _speechEngines = speechEngines;
        }

        public List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions)
        {
            // With no manager or no engine, no phonetic predictions are made.
            var engine = _speechEngines?.CurrentEngine;
            if (engine == null || input.Length == 0) return new List<PredictionValue>();

            // A recognized text that is not in the dictionary gets occurrence 0 from
            // FirstOrDefault; each kept result costs one dictionary query.
            return engine.Recognize(input, language.Iso, _speechEngines.CurrentVoice, parallelOptions)
                         .Where(r => !string.IsNullOrWhiteSpace(r.text))
                         .Take(numberOfPredictions)
                         .Select(r => new PredictionValue(r.text, language.FindWords("text = $1", r.text).Select(w => w.Occurrence).FirstOrDefault(), PredictionType.Phonetic))
                         .ToList();
        }
    }
}
