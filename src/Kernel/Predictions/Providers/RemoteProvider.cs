using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Shared.Utils;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Providers
{
    /// <summary>
    /// The predictions of a prediction server, asked over HTTP: GET /predict with the request as query,
    /// answered with a line a prediction: text, occurrence and type separated by tabs.
    /// </summary>
    public class RemoteProvider : PredictionsProvider
    {
        private readonly string _url;

        public RemoteProvider(string address, int port)
        {
            // Ends with "?" so that ToQuery's output can be appended directly.
            _url = $"http://{address}:{port}/predict?";
        }

        /// <summary>
        /// No predictions when the server cannot be reached.
        /// </summary>
        public override List<PredictionValue> Predict(PredictionsRequest request, CancellationToken token)
        {
            try
            {
                // Each line must have three tab-separated fields. A non-integer occurrence or a
                // type name unknown here throws, and that exception is not caught below.
                return HttpUtil.GetString(_url + request.ToQuery())
                               .Split('\n', StringSplitOptions.RemoveEmptyEntries)
                               .Select(line => line.Split('\t'))
                               .Select(f => new PredictionValue(f[0], int.Parse(f[1]), Enum.Parse<PredictionType>(f[2])))
                               .ToList();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // Only an unreachable server or a timeout gives an empty list. A malformed answer
                // throws to the manager.
                return new List<PredictionValue>();
            }
        }
    }
}
