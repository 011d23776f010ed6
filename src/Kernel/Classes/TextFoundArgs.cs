using System;

namespace Jalmebex.PhonoWriter.Shared.Classes
{
    /// <summary>
    /// The word being typed, found in the editor or in another application.
    /// </summary>
    public class TextFoundArgs : EventArgs
    {
        /// <summary>
        /// The part of the word typed so far. A blank value clears the predictions.
        /// </summary>
        public string Text { get; private set; }

        public FetchTypeEnum FetchType { get; private set; }

        public TextFoundArgs(string text, FetchTypeEnum fetchType)
        {
            Text = text;
            FetchType = fetchType;
        }
    }
}
