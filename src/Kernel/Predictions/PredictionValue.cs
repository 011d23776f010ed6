/*
 * An immutable prediction made of the word, its occurrence count and the predictor it came from;
 * PredictionsProvidersManager.Merge groups these by text, ignoring case.
 */
namespace Jalmebex.PhonoWriter.Shared.Predictions
{
    public class PredictionValue
    {
        public string Text { get; private set; }

        /// <summary>
        /// How often the word is used.
        /// </summary>
        public int Occurrence { get; private set; }

        public PredictionType Type { get; private set; }

        public PredictionValue(string text, int occurrence, PredictionType type)
        {
            Text = text;
            Occurrence = occurrence;
            Type = type;
        }
    }
}
