/*
 * Serves this machine's predictions as a provider. Each request goes straight to the
 * PredictionsService with the manager's cancellation token, so a request overtaken by a newer one
 * also stops the local predictors.
 */
using System.Collections.Generic;
using System.Threading;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Providers
{
    /// <summary>
    /// The predictions of this machine, registered as "localhost".
    /// </summary>
    public class LocalProvider : PredictionsProvider
    {
        private readonly PredictionsService _service;

        public LocalProvider(PredictionsService service)
        {
            _service = service;
        }

        public override List<PredictionValue> Predict(PredictionsRequest request, CancellationToken token)
        {
            return _service.Predict(request, token);
        }
    }
}
