using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Providers
{
    /// <summary>
    /// The providers by name; asks them all and merges what they predict.
    /// </summary>
    public class PredictionsProvidersManager
    {
        private int _lastRequest;
        private CancellationTokenSource _cancellation = new CancellationTokenSource();

        public Dictionary<string, PredictionsProvider> Providers { get; } = new Dictionary<string, PredictionsProvider>();

        /// <summary>
        /// Raised off the UI thread with the merged predictions of the newest request.
        /// </summary>
        public event EventHandler<List<PredictionValue>> PredictionsFound;

        public void AddProvider(string name, PredictionsProvider provider)
        {
            Providers[name] = provider;
        }

        public void RemoveProvider(string name)
        {
            Providers.Remove(name);
        }

        /// <summary>
        /// Asks every provider off the UI thread; a request overtaken by a newer one is dropped.
        /// </summary>
        public Task Predict(PredictionsRequest request)
        {
            // Only the request holding the newest id may raise PredictionsFound.
            int id = Interlocked.Increment(ref _lastRequest);
            var cancellation = new CancellationTokenSource();
            // Swapping and cancelling in one step cancels exactly the source of the previous
            // request.
            Interlocked.Exchange(ref _cancellation, cancellation).Cancel();
            // A copy, so providers added or removed later apply only to the next request.
            var providers = Providers.Values.ToList();

            return Task.Run(() =>
            {
                var results = new List<PredictionValue>[providers.Count];
                try
                {
                    Parallel.For(0, providers.Count, new ParallelOptions { CancellationToken = cancellation.Token },
                                 i => results[i] = providers[i].Predict(request, cancellation.Token));
                }
                catch (OperationCanceledException)
                {
                    // A cancelled request ends without raising the event. Other provider
                    // exceptions fault the returned task as an AggregateException.
                    return;
                }

                // A newer request or Cancel may have run in the meantime; the results are then
                // dropped.
                if (id == _lastRequest)
                {
                    PredictionsFound?.Invoke(this, Merge(results));
                }
            });
        }

        /// <summary>
        /// Drops the requests under way.
        /// </summary>
        public void Cancel()
        {
            // Raising the id also drops a request that finishes before it notices the
            // cancellation.
            Interlocked.Increment(ref _lastRequest);
            _cancellation.Cancel();
        }

        /// <summary>
        /// One prediction a word: the words given most often first, then the most frequent.
        /// </summary>
        public static List<PredictionValue> Merge(IEnumerable<List<PredictionValue>> predictions)
        {
            // Providers giving [Chat 5] and [chat 9, chien 20] yield "Chat" first, given twice and
            // taken from the first list, then "chien".
            return predictions.SelectMany(p => p)
                              .GroupBy(p => p.Text, StringComparer.OrdinalIgnoreCase)
                              .OrderByDescending(g => g.Count())
                              .ThenByDescending(g => g.Max(p => p.Occurrence))
                              .Select(g => g.First())
                              .ToList();
        }
    }
}
