using System;
using System.Collections.Generic;

namespace Jalmebex.PhonoWriter.SpeechEngines
{
    /// <summary>
    /// Each Recognize call returns a list of these. Because this is a struct, reading an item from
    /// the list gives a copy. To change a field, read the item, edit it, and store it back at the
    /// same index. Assigning a field straight through the list indexer does not compile.
    /// </summary>
    public struct Result
    {
        /// <summary>
        /// A default or partly filled Result leaves this null, so code reading results must handle
        /// a null text.
        /// </summary>
        public string text;
        /// <summary>
        /// This is zero when left unset, so an unset score cannot be told apart from a real zero.
        /// Nothing here limits its range or scale; each engine's Recognize decides them, so scores
        /// from different engines may not be comparable.
        /// </summary>
        public float value;
    }

    /// <summary>
    ///  This clas serves as a base class for all the different speech engines used in phonowriter
    ///  
    /// </summary>
    public abstract class SpeechEngine
    {
        #region ABSTRACT PROPERTIES

        /// <summary>
        /// Returns a short name for the current speech engine.
        /// </summary>
        public abstract String ShortName { get; }

        /// <summary>
        /// Returns a full name for the current speech engine.
        /// </summary>
        public abstract String FullName { get; }

        #endregion

        #region PROTECTED PROPERTIES

        /// <summary>
        /// This is true when the current speech engine is capable of playing audio.
        /// </summary>
        public bool CanPlayAudio { get; protected set; }

        /// <summary>
        /// This returns true if the speech engine is playing audio at the time.
        /// This cannot work if the current speech engine cannot play audio.
        /// </summary>
        public virtual bool IsPlaying { get; protected set; }

        /// <summary>
        /// Returns a list of cultures that are available for the current speech engine.
        /// </summary>
        public List<String> AvailableCultures { get; protected set; }
        
        /// <summary>
        /// Returns a list of languages that are available for the current speech engine.
        /// </summary>
        public List<String> AvailableLanguages { get; protected set; }

        /// <summary>
        /// Returns a list of voices that are available for the current speech engine.
        /// </summary>
        public List<String> AvailableVoices { get; protected set; }
        
        #endregion

        #region CLASS CONSTRUCTORS

        /// <summary>
        /// The content of the class constructor. It should generally generate the properties values.
        /// </summary>
        protected SpeechEngine()
        {

        }

        #endregion

        #region ABSTRACT METHODS

        /// <summary>
        /// Recognizes the specified input and returns the texts it may contain.
        /// </summary>
        /// <param name="text">the input to recognize.</param>
        /// <param name="lang">the C# representation of the language the engine should attempt to recognize.</param>
        /// <param name="voice">The voice to be used for recognition. This can be dependent on the language.</param>
        /// <param name="parallelOptions">The options for running the recognition in parallel.</param>
        /// <returns>a list of the recognized texts and how accurate each one of them is.</returns>
        public abstract List<Result> Recognize(String text, String lang, String voice, System.Threading.Tasks.ParallelOptions parallelOptions);

        /// <summary>
        /// Frees and disposes the current speech engine.
        /// </summary>
        public abstract void Dispose();
        
        /// <summary>
        /// Speaks out the given text. this requires that the current speech engine is able to play audio.
        /// </summary>
        /// <param name="text">The text to speak out.</param>
        /// <param name="lang">The C# language representation of the current language.</param>
        /// <param name="volume">the volume.</param>
        /// <param name="speed">The speed of speech. The definition of the speed is relative to each engine and not all engines agree.</param>
        public abstract void Speak(String text, String lang, float volume, float speed);

        /// <summary>
        /// Sets the voice to use on the current speech engine. The engine must know such a voice should it be configured locally. 
        /// This method must also check if the voice exists or not.
        /// </summary>
        /// <param name="voiceName">The known and available name of the voice to use.</param>
        public abstract void SetVoiceToUse(String voiceName); //Should set the voice to use on the speech engine

        #endregion
    }
}
