using System.Collections.Generic;
using System.Threading;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Providers
{
    /// <summary>
    /// A source of predictions: this machine or a prediction server.
    /// </summary>
    public abstract class PredictionsProvider
    {
        /// <summary>
        /// Called from parallel workers that share the same request. Implementations must not
        /// change it, and must return a list, not null.
        /// </summary>
        public abstract List<PredictionValue> Predict(PredictionsRequest request, CancellationToken token);
    }
}
