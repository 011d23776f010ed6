using System;

namespace Jalmebex.PhonoWriter.Shared.Classes
{
    /// <summary>
    /// A separator was typed after a word.
    /// </summary>
    public class SeparatorFoundArgs : EventArgs
    {
        /// <summary>
        /// The word before the separator. App reads the sentence from the source instead.
        /// </summary>
        public string PreviousWord { get; private set; }

        public SeparatorFoundArgs(string previousWord)
        {
            PreviousWord = previousWord;
        }
    }
}
