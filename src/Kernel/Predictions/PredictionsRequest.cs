using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalmebex.PhonoWriter.Shared.Predictions
{
    /// <summary>
    /// What the providers are asked: the word being typed, the sentence before it, the language's id,
    /// how many predictions of each kind (0 for none) and the classic predictions' minimum length.
    /// </summary>
    public class PredictionsRequest
    {
        public string Input { get; set; } = string.Empty;

        public string Context { get; set; } = string.Empty;

        public int Language { get; set; }

        public Dictionary<PredictionType, int> Numbers { get; set; } = new Dictionary<PredictionType, int>();

        public int MinimumLength { get; set; }

        public int Number(PredictionType type)
        {
            // A type absent from Numbers counts as 0, which PredictionsService treats as not asked
            // for.
            return Numbers.TryGetValue(type, out int number) ? number : 0;
        }

        /// <summary>
        /// The request as the query of a URL.
        /// </summary>
        public string ToQuery()
        {
            // Only Input and Context need escaping. Counts are written under their enum names,
            // which FromQuery reads back. Numbers {Classic: 3} adds "&Classic=3".
            return $"input={Uri.EscapeDataString(Input)}&context={Uri.EscapeDataString(Context)}&language={Language}&minimumLength={MinimumLength}"
                   + string.Concat(Numbers.Select(n => $"&{n.Key}={n.Value}"));
        }

        /// <summary>
        /// parameter returns null for an absent name. "language" is required: int.Parse throws on
        /// null or on a non-number. minimumLength defaults to 0. A count that does not parse is
        /// skipped, so it counts as 0.
        /// </summary>
        public static PredictionsRequest FromQuery(Func<string, string> parameter)
        {
            var request = new PredictionsRequest
            {
                Input = parameter("input") ?? string.Empty,
                Context = parameter("context") ?? string.Empty,
                Language = int.Parse(parameter("language")),
                MinimumLength = int.Parse(parameter("minimumLength") ?? "0"),
            };
            foreach (PredictionType type in Enum.GetValues(typeof(PredictionType)))
            {
                if (int.TryParse(parameter(type.ToString()), out int number)) request.Numbers[type] = number;
            }
            return request;
        }
    }
}
