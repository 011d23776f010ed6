/*
 * Suggests words that follow the word before the input in stored word pairs. It strips the input
 * from the end of the context, takes the word before it and stops at sentence ends. The query then
 * matches the input as a prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Predictors
{
    /// <summary>
    /// The words recorded after the previous word, that start with the input, most frequent pair first.
    /// </summary>
    public class RelationshipPredictor : IPredictor
    {
        public List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions)
        {
            string before = context.EndsWith(input) ? context.Substring(0, context.Length - input.Length) : context;
            string previous = Utils.StringUtil.GetLastWord(before);
            // An empty result here means no pair lookup happens. That covers the start of the text
            // and the first word after a sentence ends.
            if (previous.Length == 0 || Utils.StringUtil.EndsSentence(before.TrimEnd())) return new List<PredictionValue>();

            // Candidates are words starting with the input whose id appears as the next word of a
            // pair whose first word matches the previous word case-insensitively. They are ranked
            // by the largest pair occurrence, ties alphabetically, capped at numberOfPredictions.
            // The returned weight is the word's own Occurrence, not the pair count.
            return language.FindWords("text LIKE $1 ESCAPE '\\' AND id IN (SELECT r.next FROM relationships r JOIN words p ON p.id = r.first WHERE p.language = $0 AND p.text = $2 COLLATE NOCASE) "
                                      + "ORDER BY (SELECT max(r.occurrence) FROM relationships r JOIN words p ON p.id = r.first WHERE r.next = words.id AND p.text = $2 COLLATE NOCASE) DESC, text LIMIT $3",
                                      ClassicPredictor.LikePrefix(input), previous, numberOfPredictions)
                           .Select(w => new PredictionValue(w.Text, w.Occurrence, PredictionType.Relationship)).ToList();
        }
    }
}
