/*
 * Suggests completions from the shared macOS spell checker, not from the database. It first checks
 * that the input occurs in the last two space-separated words of the context and caps the count at
 * five. It measures the trailing word and asks the spell checker on the main thread for
 * completions of that range. Results are returned in reversed order with a fixed weight of 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Shared.Predictions;
using Jalmebex.PhonoWriter.Shared.Predictions.Predictors;

namespace Jalmebex.PhonoWriter.Mac {
    public class MacRelationshipPredictor : IPredictor {

		NSSpellChecker _spellChecker;
        public MacRelationshipPredictor() {
       

			_spellChecker = NSSpellChecker.SharedSpellChecker;
        }

        public List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions) {
            List<PredictionValue> results = new List<PredictionValue>();

            int currentWordLength = 0;

            var contextWords = context.Split(" ");

            var lastWords = string.Join(" ", contextWords.TakeLast(2));
            // For example, context "the big ca" with input "ca" gives "big ca", which contains the
            // input; otherwise nothing is suggested.
            if (lastWords.LastIndexOf(input) < 0) return results;



            //Limit the number of predictions to 5
            numberOfPredictions = (numberOfPredictions > 5) ? 5 : numberOfPredictions;


            // When the context ends in whitespace, currentWordLength stays 0 and the completion
            // range is empty at the end of the text.
            if (context.Length > 0 && !string.IsNullOrWhiteSpace(context.Substring(context.Length - 1))) {
				currentWordLength = context.Split(" ").Last().Length;
			}


            if (context.Length == 0) {
				return results;
			}

            // InvokeOnMainThread waits for the block to finish, so results are filled before the
            // return below.
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {

                // For example, context "the ca" gives length 6 and a trailing word length 2, so
                // the range starts at 4 with length 2.
                var contextRange = new NSRange(context.Length - currentWordLength, currentWordLength);

                string[] words = _spellChecker.CompletionsForPartialWordRange(contextRange, context, language.Iso, 0);

                // The first entries are kept and then reversed, so the checker's order is flipped
                // in the result.
                words = words.Take(numberOfPredictions).Reverse().ToArray();

				foreach (String word in words)
				{
					results.Add(new PredictionValue(word, 2, PredictionType.Dictionnary));
				}
            });

       

            return results;
        }
    }
}
