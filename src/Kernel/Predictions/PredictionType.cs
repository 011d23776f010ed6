namespace Jalmebex.PhonoWriter.Shared.Predictions
{
    /// <summary>
    /// The predictor a prediction comes from.
    /// </summary>
    public enum PredictionType
    {
        /// <summary>
        /// The member names are sent as text in queries and read back from server answers, so
        /// renaming one changes what is exchanged.
        /// </summary>
        Classic,
        Fuzzy,
        Phonetic,
        Relationship,
        Dictionnary
    }
}
