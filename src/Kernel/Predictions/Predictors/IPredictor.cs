using System.Collections.Generic;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Predictors
{
    /// <summary>
    /// PredictionsService calls shared instances in parallel, so implementations must allow
    /// concurrent calls and must return a list, not null.
    /// </summary>
    public interface IPredictor
    {
        /// <summary>
        /// Predicts at most numberOfPredictions words for the input typed at the end of the context.
        /// </summary>
        List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions);
    }
}
