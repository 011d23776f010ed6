using System;
using System.Collections.Generic;
using System.Linq;
using Jalmebex.PhonoWriter.Shared.Classes;
using Jalmebex.PhonoWriter.Shared.Utils;

namespace Jalmebex.PhonoWriter.Shared.Services.SpyService
{
    /// <summary>
    /// Watches the text typed in other applications and finds the word to predict, as the editor does.
    /// </summary>
    public abstract class SpyService : IDisposable
    {
        private readonly Processes.Default _defaultConverter;
        private string _lastText;
        /// <summary>
        /// -1, so the first call is never taken as unchanged.
        /// </summary>
        private int _lastPosition = -1;
        private int _lastLength;

        public event EventHandler<TextFoundArgs> TextFound;

        public event EventHandler<SeparatorFoundArgs> SeparatorFound;

        /// <summary>
        /// The converters of the processes that need one, by process name.
        /// </summary>
        protected Dictionary<string, Processes.Default> Converters { get; } = new Dictionary<string, Processes.Default>();

        /// <summary>
        /// The sentence before the position, up to it.
        /// </summary>
        public string CurrentSentence { get; private set; } = string.Empty;

        /// <summary>
        /// The range of the word to replace.
        /// </summary>
        public int WordLocation { get; private set; }

        public int WordLength { get; private set; }

        /// <summary>
        /// The default converter is used for every process without its own, so Analyse calls it; it
        /// must not be null.
        /// </summary>
        protected SpyService(Processes.Default defaultConverter)
        {
            _defaultConverter = defaultConverter;
        }

        public Processes.Default GetConverter(string process)
        {
            // A null process name is looked up as the empty name, because a Dictionary key cannot
            // be null.
            return Converters.TryGetValue(process ?? string.Empty, out var converter) ? converter : _defaultConverter;
        }

        /// <summary>
        /// Finds the word at the selection of a process's text and raises TextFound with it, or SeparatorFound
        /// with the previous word when the selection follows a separator; nothing when nothing changed.
        /// </summary>
        public void Analyse(string process, string text, int location, int length)
        {
            // Converted first, so clamping and the change check both use the converted text.
            text = GetConverter(process).Convert(text);
            // Clamped so that a selection out of range cannot make Substring throw. Location 12
            // and length 5 in a text of 10 give 10 and 0.
            location = Math.Max(0, Math.Min(location, text.Length));
            length = Math.Max(0, Math.Min(length, text.Length - location));
            // A repeated report of the same text and selection raises nothing.
            if (text == _lastText && location == _lastPosition && length == _lastLength) return;
            _lastText = text;
            _lastPosition = location;
            _lastLength = length;

            int start = location;
            int end = location + length;
            // With a selection, the selection itself is the word. With a caret, the word widens
            // both ways over word characters: in "le chat", caret 5 gives start 3, length 4,
            // "chat".
            if (length == 0)
            {
                while (start > 0 && IsWordChar(text[start - 1])) start--;
                while (end < text.Length && IsWordChar(text[end])) end++;
            }

            WordLocation = start;
            WordLength = end - start;
            CurrentSentence = StringUtil.GetCurrentSentence(text, end);
            string word = text.Substring(start, end - start);
            string previous = StringUtil.GetLastWord(text.Substring(0, start));

            // An empty word after a previous word means a word was just ended. At the start of the
            // text, TextFound is still raised with an empty word.
            if (word.Length == 0 && previous.Length > 0)
            {
                SeparatorFound?.Invoke(this, new SeparatorFoundArgs(previous));
            }
            else
            {
                TextFound?.Invoke(this, new TextFoundArgs(word, FetchTypeEnum.Normal));
            }
        }

        /// <summary>
        /// Replaces the word found last by the prediction.
        /// </summary>
        public abstract void Apply(string prediction);

        public virtual void Dispose()
        {
        }

        private static bool IsWordChar(char c)
        {
            // Apostrophes and hyphens are punctuation, so "l'eau" splits into two words.
            return !(char.IsWhiteSpace(c) || char.IsSeparator(c) || char.IsPunctuation(c));
        }
    }
}
