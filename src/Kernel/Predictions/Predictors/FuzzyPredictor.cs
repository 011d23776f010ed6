/*
 * Predicts the words that share the input's phonetic key. The key is computed with the algorithm
 * of the language's id and matched against each word's stored fuzzy column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Predictors
{
    /// <summary>
    /// The words that sound like the input: those of the same fuzzy key.
    /// </summary>
    public class FuzzyPredictor : IPredictor
    {
        public List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions)
        {
            string key = Algorithms.Fuzzy.Fuzzy.Current(input, (LanguagesEnum)language.Id);
            // Input with no letters gives an empty key; without this early return it would match
            // every word whose stored key is also empty.
            if (key.Length == 0) return new List<PredictionValue>();

            return language.FindWords("fuzzy = $1 ORDER BY occurrence DESC, text LIMIT $2", key, numberOfPredictions)
                           .Select(w => new PredictionValue(w.Text, w.Occurrence, PredictionType.Fuzzy)).ToList();
        }
    }
}
