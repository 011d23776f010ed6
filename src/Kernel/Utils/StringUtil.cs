using System.Linq;

namespace Jalmebex.PhonoWriter.Shared.Utils
{
    public static class StringUtil
    {
        private static readonly char[] SentenceEnds = { '.', '!', '?' };

        /// <summary>
        /// Returns the last word of the text, without the punctuation around it.
        /// </summary>
        public static string GetLastWord(string text)
        {
            // A null separator splits on any whitespace. Dropping empty entries keeps trailing
            // spaces from giving an empty last word.
            var words = text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            // Apostrophes and hyphens are kept, so "l'arbre," gives "l'arbre". Other punctuation
            // inside the word goes too: "a.b" gives "ab".
            return words.Length == 0 ? string.Empty : new string(words.Last().Where(c => !char.IsPunctuation(c) || c == '\'' || c == '-').ToArray());
        }

        /// <summary>
        /// Returns the sentence that the position is in or ends, from its start to the position.
        /// </summary>
        public static string GetCurrentSentence(string text, int position)
        {
            // A position past the end is clamped. The position must not be negative.
            position = System.Math.Min(position, text.Length);
            int start = position - 1;

            // First step back over the spaces and marks that close the sentence just typed. Then
            // find the previous mark. With "Hi. Yo." and position 7, this gives "Yo.".
            while (start >= 0 && (char.IsWhiteSpace(text[start]) || SentenceEnds.Contains(text[start])))
            {
                start--;
            }
            while (start >= 0 && !SentenceEnds.Contains(text[start]))
            {
                start--;
            }

            // Empty when the position is 0.
            return text.Substring(start + 1, position - start - 1).TrimStart();
        }

        /// <summary>
        /// True when the text ends a sentence.
        /// </summary>
        public static bool EndsSentence(string text)
        {
            return text.Length > 0 && SentenceEnds.Contains(text[text.Length - 1]);
        }
    }
}
