using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Predictors
{
    /// <summary>
    /// The words that start with the input, most frequent first.
    /// </summary>
    public class ClassicPredictor : IPredictor
    {
        private readonly int _minimumLength;

        public ClassicPredictor(int minimumLength)
        {
            _minimumLength = minimumLength;
        }

        public List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions)
        {
            // An empty input would make the pattern a bare "%", which matches every word.
            if (input.Length == 0) return new List<PredictionValue>();

            // Ties in occurrence are ordered by text, so the order is stable. SQLite's LIKE
            // ignores case for ASCII letters only.
            return language.FindWords("text LIKE $1 ESCAPE '\\' AND length(text) >= $2 ORDER BY occurrence DESC, text LIMIT $3",
                                      LikePrefix(input), _minimumLength, numberOfPredictions)
                           .Select(w => new PredictionValue(w.Text, w.Occurrence, PredictionType.Classic)).ToList();
        }

        /// <summary>
        /// The pattern of SQL's LIKE for the texts that start with the input.
        /// </summary>
        internal static string LikePrefix(string input)
        {
            // The backslash is escaped first, so the backslashes added for % and _ are not
            // doubled. "50%_a" becomes 50\%\_a%, matching ESCAPE '\'.
            return input.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
        }
    }
}
