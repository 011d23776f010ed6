using System;
using System.IO;
using System.Xml.Serialization;

namespace Jalmebex.PhonoWriter.Shared
{
    /// <summary>
    /// The settings of the program, kept in an XML file.
    /// </summary>
    [XmlType("SharedConfiguration")]
    public abstract class Configuration
    {
        /// <summary>
        /// Not written to the file. Open sets it from the path that was read.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; set; }

        /// <summary>
        /// Sent as the request's MinimumLength.
        /// </summary>
        public int ClassicPredictionsMinCharNumber { get; set; }

        public int ClassicPredictionsNumber { get; set; }

        public bool ClassicPredictionActivated { get; set; }

        public string DefinitionsFont { get; set; }

        public int DefinitionsFontSize { get; set; }

        /// <summary>
        /// The id of the language of the dictionary.
        /// </summary>
        public int Dictionary { get; set; }

        public string Font { get; set; }

        public int FontSize { get; set; }

        public int FuzzyPredictionNumber { get; set; }

        public bool FuzzyPredictionActivated { get; set; }

        /// <summary>
        /// The address of the image search; the word is added as the parameter q.
        /// </summary>
        public string ImageSearchUrl { get; set; }

        /// <summary>
        /// The id of the language of the program.
        /// </summary>
        public int Language { get; set; }

        public int PhoneticPredictionNumber { get; set; }

        public bool PhoneticPredictionActivated { get; set; }

        public bool PictographicHidePictureless { get; set; }

        public bool PictographicPrediction { get; set; }

        public bool PredictionsAudition { get; set; }

        public bool PredictionsDefinition { get; set; }

        public string PredictionsFont { get; set; }

        public int PredictionsFontSize { get; set; }

        public bool Reading { get; set; }

        /// <summary>
        /// The folder of the update server, holding version.txt and PhonoWriter.pkg.
        /// </summary>
        public string UpdateUrl { get; set; }

        public bool UseArrowKeys { get; set; }

        public bool UseFunctionButtons { get; set; }

        public bool UseReturnButton { get; set; }

        public string VoiceName { get; set; }

        public int VoiceSpeed { get; set; }

        public float VoiceVolume { get; set; }

        /// <summary>
        /// Used when deserializing. The defaults below are not applied, and missing elements keep
        /// false, 0 or null, which Verify mends.
        /// </summary>
        protected Configuration()
        {
        }

        /// <summary>
        /// The defaults of a first start. Properties not set here stay false, 0 or null.
        /// </summary>
        protected Configuration(string path)
        {
            FilePath = path;
            ClassicPredictionActivated = true;
            ClassicPredictionsMinCharNumber = 2;
            ClassicPredictionsNumber = 5;
            // If no language has id 1, App falls back to the first language.
            Dictionary = 1;
            FuzzyPredictionActivated = true;
            FuzzyPredictionNumber = 3;
            ImageSearchUrl = "http://localhost:5080/search";
            Language = 1;
            PhoneticPredictionNumber = 3;
            // Ends with a slash, because file names are appended to it directly.
            UpdateUrl = "http://localhost:5080/update/";
            UseArrowKeys = true;
            UseFunctionButtons = true;
            UseReturnButton = true;
        }

        /// <summary>
        /// Reads the configuration file, or makes the default configuration when there is none.
        /// </summary>
        public static Configuration Open<T>(string path) where T : Configuration
        {
            Configuration configuration;

            if (File.Exists(path))
            {
                using (var stream = File.OpenRead(path))
                {
                    // Elements missing from the file keep the values of the parameterless
                    // constructor.
                    configuration = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
                configuration.FilePath = path;
            }
            else
            {
                // T needs a public constructor that takes the path, or Activator throws.
                configuration = (T)Activator.CreateInstance(typeof(T), path);
            }

            // Both ways, read or new, go through Verify.
            configuration.Verify();
            return configuration;
        }

        public void Save()
        {
            // Creates the folder on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(GetType()).Serialize(stream, this);
            }
        }

        /// <summary>
        /// Mends the values that a file left empty.
        /// </summary>
        public abstract void Verify();
    }
}
