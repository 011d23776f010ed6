using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions.Predictors;
using Jalmebex.PhonoWriter.SpeechEngines;

namespace Jalmebex.PhonoWriter.Shared.Predictions
{
    /// <summary>
    /// The predictors of this machine over its dictionary.
    /// </summary>
    public class PredictionsService
    {
        private readonly LanguagesManager _languages;
        private readonly IPredictor _fuzzyPredictor = new FuzzyPredictor();
        private readonly IPredictor _phoneticPredictor;
        /// <summary>
        /// Not readonly, so that OverrideRelationshipPredictor can replace it. A Predict call
        /// already under way keeps the instance it read.
        /// </summary>
        private IPredictor _relationshipPredictor = new RelationshipPredictor();

        /// <param name="speechEngines">The engines of the phonetic predictions; none without them.</param>
        public PredictionsService(LanguagesManager languages, SpeechEnginesManager speechEngines)
        {
            _languages = languages;
            _phoneticPredictor = new PhoneticPredictor(speechEngines);
        }

        /// <summary>
        /// Puts another predictor in the place of the relationship predictor.
        /// </summary>
        public void OverrideRelationshipPredictor(IPredictor predictor)
        {
            _relationshipPredictor = predictor;
        }

        /// <summary>
        /// Records that the word next followed the word first, or counts it once more.
        /// </summary>
        public void UpdateRelationship(Language language, string first, string next)
        {
            // Both words are created first, because the relationship stores their ids. Their keys
            // use the language's algorithm so the fuzzy predictor can find them.
            int firstId = language.Create(new Word(language.Id, first, Algorithms.Fuzzy.Fuzzy.Current(first, (LanguagesEnum)language.Id))).Id;
            int nextId = language.Create(new Word(language.Id, next, Algorithms.Fuzzy.Fuzzy.Current(next, (LanguagesEnum)language.Id))).Id;

            // ON CONFLICT needs a unique constraint on (first, next). The first call stores 1, and
            // each later call adds 1.
            language.Database.Execute("INSERT INTO relationships (first, next, occurrence) VALUES ($0, $1, 1) "
                                      + "ON CONFLICT (first, next) DO UPDATE SET occurrence = occurrence + 1", firstId, nextId);
        }

        /// <summary>
        /// Asks each predictor for its number of predictions, all at once.
        /// </summary>
        public List<PredictionValue> Predict(PredictionsRequest request, CancellationToken token)
        {
            var language = _languages.GetLanguage(request.Language);
            // The classic predictor is built for each request because its minimum length comes
            // with the request. The others are shared between concurrent calls. A count of 0 or an
            // unknown language leaves a predictor out, so an unknown language gives an empty list.
            var predictors = new Dictionary<PredictionType, IPredictor>
            {
                { PredictionType.Classic, new ClassicPredictor(request.MinimumLength) },
                { PredictionType.Fuzzy, _fuzzyPredictor },
                { PredictionType.Phonetic, _phoneticPredictor },
                { PredictionType.Relationship, _relationshipPredictor },
            }.Where(p => request.Number(p.Key) > 0 && language != null).ToList();
            // One slot per predictor, so the parallel bodies write without locking.
            var results = new List<PredictionValue>[predictors.Count];
            var options = new ParallelOptions { CancellationToken = token };

            // A cancelled token makes Parallel.For throw OperationCanceledException to the caller.
            // An exception from a predictor comes out as an AggregateException.
            Parallel.For(0, predictors.Count, options, i =>
            {
                results[i] = predictors[i].Value.Predict(request.Input, request.Context, request.Number(predictors[i].Key), language, options);
            });

            // Each predictor must return a list, not null, for the flattening to work.
            return results.SelectMany(r => r).ToList();
        }
    }
}
