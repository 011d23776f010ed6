/*
 * Tests the prediction layer against a dictionary database opened from Paths.NewDictionary. The
 * Predict helper turns one input, context and prediction type into a PredictionsRequest and
 * flattens the service's answer to plain texts. The tests check classic, fuzzy and relationship
 * results, the relationship predictor override, the merging of several result lists, the dropping
 * of an overtaken request and the sentence and word helpers of StringUtil. xUnit builds a new
 * instance of the class for every test, so the field initializer and the constructor run again
 * each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Core.Database;
using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy;
using Jalmebex.PhonoWriter.Shared.Predictions.Predictors;
using Jalmebex.PhonoWriter.Shared.Predictions.Providers;
using Jalmebex.PhonoWriter.Shared.Utils;

namespace Jalmebex.PhonoWriter.Tests
{
    public class PredictionTests
    {
        /// <summary>
        /// The relationship test takes its Language object from this manager and hands it back to
        /// the service, so both must share the same manager.
        /// </summary>
        private readonly LanguagesManager _languages = new LanguagesManager(Paths.Open(Paths.NewDictionary()));
        private readonly PredictionsService _service;

        public PredictionTests()
        {
            // Set in the constructor rather than in a field initializer because it needs
            // _languages, and C# field initializers cannot read other instance fields.
            _service = new PredictionsService(_languages, null);
        }

        /// <summary>
        /// With no context given, the input also serves as the context, so a plain prefix such as
        /// "hel" is both the word being typed and the whole sentence. MinimumLength defaults to 1,
        /// which lets short words through unless a test raises it.
        /// </summary>
        private List<string> Predict(LanguagesEnum language, PredictionType type, string input, string context = null, int minimumLength = 1)
        {
            var request = new PredictionsRequest { Input = input, Context = context ?? input, Language = (int)language, MinimumLength = minimumLength };
            // Only the requested type gets a count. Three is the most any assertion below expects,
            // as in hello, help, hell for "hel".
            request.Numbers[type] = 3;
            return _service.Predict(request, CancellationToken.None).Select(p => p.Text).ToList();
        }

        [Fact]
        public void ClassicPredictionsStartWithTheInputMostFrequentFirstAndNoShorterThanTheMinimum()
        {
            // "ca" uses the default minimum of 1: cat comes before car because the list is ordered
            // by frequency.
            Assert.Equal(new[] { "cat", "car" }, Predict(LanguagesEnum.English, PredictionType.Classic, "ca"));
            // With a minimum length of 3, only words of at least three letters that start with "a"
            // are expected.
            Assert.Equal(new[] { "and", "apple" }, Predict(LanguagesEnum.English, PredictionType.Classic, "a", minimumLength: 3));
            Assert.Equal(new[] { "hello", "help", "hell" }, Predict(LanguagesEnum.English, PredictionType.Classic, "hel"));
        }

        [Fact]
        public void FuzzyPredictionsAreTheWordsThatSoundLikeAMisspelling()
        {
            // None of these misspellings is a prefix of the expected word. They must match through
            // the fuzzy sound key, and Contains is used because other words may come back too.
            Assert.Contains("photo", Predict(LanguagesEnum.French, PredictionType.Fuzzy, "fotto"));
            Assert.Contains("mangé", Predict(LanguagesEnum.French, PredictionType.Fuzzy, "manjer"));
            Assert.Contains("photograph", Predict(LanguagesEnum.English, PredictionType.Fuzzy, "fotograf"));
        }

        [Theory]
        [InlineData(LanguagesEnum.French, "bateau", "bato")]
        [InlineData(LanguagesEnum.French, "maison", "mèzon")]
        [InlineData(LanguagesEnum.French, "chats", "chat")]
        [InlineData(LanguagesEnum.French, "guerre", "gaire")]
        [InlineData(LanguagesEnum.English, "cat", "kat")]
        public void WordsThatSoundAlikeShareTheirKey(LanguagesEnum language, string word, string alike)
        {
            // Both spellings must give the same key from Fuzzy.Current, and "dog" must give a
            // different key, so the key cannot be the same for every input.
            Assert.Equal(Fuzzy.Current(word, language), Fuzzy.Current(alike, language));
            Assert.NotEqual(Fuzzy.Current(word, language), Fuzzy.Current("dog", language));
        }

        [Fact]
        public void RelationshipPredictionsAreThePairsLearntAfterThePreviousWord()
        {
            var english = _languages.GetLanguage((int)LanguagesEnum.English);
            // Learning green → apple twice and green → car once makes apple the more frequent
            // follower, which is why apple comes before car below.
            _service.UpdateRelationship(english, "green", "apple");
            _service.UpdateRelationship(english, "green", "apple");
            _service.UpdateRelationship(english, "green", "car");

            // The previous word is taken from the context. After "green " both learnt followers
            // come back, and the prefix "c" keeps only car. After "green. " the period ends the
            // sentence, so nothing is predicted.
            Assert.Equal(new[] { "apple", "car" }, Predict(LanguagesEnum.English, PredictionType.Relationship, "", "I like green "));
            Assert.Equal(new[] { "car" }, Predict(LanguagesEnum.English, PredictionType.Relationship, "c", "I like green c"));
            Assert.Empty(Predict(LanguagesEnum.English, PredictionType.Relationship, "", "It is green. "));
        }

        /// <summary>
        /// A fake predictor that answers any input with the input plus "ness". It shows that a
        /// Relationship request is answered by whichever predictor has been installed.
        /// </summary>
        private class Completions : IPredictor
        {
            public List<PredictionValue> Predict(string input, string context, int numberOfPredictions, Language language, ParallelOptions parallelOptions)
            {
                return new List<PredictionValue> { new PredictionValue(input + "ness", 2, PredictionType.Dictionnary) };
            }
        }

        [Fact]
        public void AnOverridingPredictorTakesTheRelationshipPredictorsPlace()
        {
            // Once overridden, a Relationship request for "dark" returns darkness from the fake
            // and no learnt pairs.
            _service.OverrideRelationshipPredictor(new Completions());

            Assert.Equal(new[] { "darkness" }, Predict(LanguagesEnum.English, PredictionType.Relationship, "dark", "the dark"));
        }

        [Fact]
        public void MergingGivesEachWordOnceThoseGivenMostOftenFirstThenTheMostFrequent()
        {
            // "car" and "Car" count as one word given by two lists, so it leads and keeps the
            // spelling of the first list. The words given once follow by frequency: cut 300, cat
            // 110, cab 5.
            var merged = PredictionsProvidersManager.Merge(new[]
            {
                new List<PredictionValue> { new PredictionValue("cat", 110, PredictionType.Classic), new PredictionValue("car", 70, PredictionType.Classic) },
                new List<PredictionValue> { new PredictionValue("Car", 70, PredictionType.Fuzzy), new PredictionValue("cab", 5, PredictionType.Fuzzy) },
                new List<PredictionValue> { new PredictionValue("cut", 300, PredictionType.Relationship) },
            });

            Assert.Equal(new[] { "car", "cut", "cat", "cab" }, merged.Select(p => p.Text));
        }

        /// <summary>
        /// For the input "first", the answer blocks until Release is set or ten seconds pass, which
        /// lets a later request finish first.
        /// </summary>
        private class SlowProvider : PredictionsProvider
        {
            public readonly ManualResetEventSlim Release = new ManualResetEventSlim();

            public override List<PredictionValue> Predict(PredictionsRequest request, CancellationToken token)
            {
                if (request.Input == "first") Release.Wait(TimeSpan.FromSeconds(10));
                return new List<PredictionValue> { new PredictionValue(request.Input, 1, PredictionType.Classic) };
            }
        }

        [Fact]
        public async Task ARequestOvertakenByANewerOneIsDropped()
        {
            var provider = new SlowProvider();
            var manager = new PredictionsProvidersManager();
            manager.AddProvider("slow", provider);
            var found = new List<string>();
            // The list is locked because the two requests may raise the event from different
            // threads.
            manager.PredictionsFound += (sender, e) => { lock (found) found.AddRange(e.Select(p => p.Text)); };

            // This call is not awaited, so the first request stays blocked while the second one
            // completes. Releasing it afterwards lets it finish, and since only "second" is
            // expected, the overtaken result must never be raised.
            var first = manager.Predict(new PredictionsRequest { Input = "first" });
            await manager.Predict(new PredictionsRequest { Input = "second" });
            provider.Release.Set();
            await first;

            Assert.Equal(new[] { "second" }, found);
        }

        [Fact]
        public void TheCurrentSentenceRunsFromTheLastSentenceEndToThePosition()
        {
            // "Hi there. " is 10 characters, so position 19 is the end of "Hello wor". At 22 the
            // final period stays inside the sentence. GetLastWord skips the trailing period and
            // space.
            Assert.Equal("Hello wor", StringUtil.GetCurrentSentence("Hi there. Hello wor", 19));
            Assert.Equal("Hello world.", StringUtil.GetCurrentSentence("Hi there. Hello world.", 22));
            Assert.Equal("world", StringUtil.GetLastWord("Hello world. "));
        }
    }
}
