/*
 * Declares the user settings the kernel reads: prediction counts and switches, fonts and sizes,
 * language and dictionary ids, voice settings, and the update and image-search addresses.
 * Implementations hold the values, and Save persists them.
 */
using System.Collections.Generic;

namespace Jalmebex.PhonoWriter.Shared
{
    public interface IConfiguration
    {
        int ClassicPredictionsMinCharNumber { get; set; }

        int ClassicPredictionsNumber { get; set; }

        bool ClassicPredictionActivated { get; set; }

        string DefinitionsFont { get; set; }

        int DefinitionsFontSize { get; set; }

        int Dictionary { get; set; }

        string Font { get; set; }

        int FontSize { get; set; }

        int FuzzyPredictionNumber { get; set; }

        bool FuzzyPredictionActivated { get; set; }

        /// <summary>
        /// GoogleImageSearchUtil appends "?q=" and the escaped word to this address, so the address
        /// must not carry a query of its own.
        /// </summary>
        string ImageSearchUrl { get; set; }

        int Language { get; set; }

        int PhoneticPredictionNumber { get; set; }

        bool PhoneticPredictionActivated { get; set; }

        bool PictographicHidePictureless { get; set; }

        bool PictographicPrediction { get; set; }

        bool PredictionsAudition { get; set; }

        string PredictionsFont { get; set; }

        int PredictionsFontSize { get; set; }

        List<string> Providers { get; set; }

        bool Reading { get; set; }

        string UpdateUrl { get; set; }

        bool UseArrowKeys { get; set; }

        bool UseFunctionButtons { get; set; }

        bool UseReturnButton { get; set; }

        string VoiceName { get; set; }

        int VoiceSpeed { get; set; }

        float VoiceVolume { get; set; }

        void Save();
    }
}
