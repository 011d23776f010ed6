using System.Globalization;
using System.Linq;
using System.Text;
using Jalmebex.PhonoWriter.Core.Enumerations;
using Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy.Frenchs;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy
{
    /// <summary>
    /// Phonetic keys: words that sound alike share the same key.
    /// </summary>
    public static class Fuzzy
    {
        // The sound class of each letter a..z; '0' for vowels and silent letters.
        private const string CLASSES = "01230120022455012623010202";

        /// <summary>
        /// Only French has its own rules; any other id gets the Soundex-like key. Keys from the two
        /// algorithms cannot be compared. Changing either one leaves the stored fuzzy column out of
        /// step with new keys.
        /// </summary>
        public static string Current(string text, LanguagesEnum language)
        {
            return language == LanguagesEnum.French ? FrenchFuzzy.Key(text) : Soundex(text);
        }

        /// <summary>
        /// Lower case letters without accents.
        /// </summary>
        internal static string Letters(string text)
        {
            var builder = new StringBuilder();
            // FormD splits an accented letter into its base letter and marks outside a..z, so "é"
            // keeps only "e". Digits, spaces and other scripts are dropped.
            foreach (char c in text.ToLowerInvariant().Normalize(NormalizationForm.FormD))
            {
                if (c == 'ß') builder.Append("ss");
                else if (c >= 'a' && c <= 'z') builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A Soundex-like key over the whole word: 'ph' is 'f', each consonant becomes its sound class,
        /// vowels and h, w, y only separate them, repeated classes count once; a leading vowel is kept as 'a'.
        /// </summary>
        internal static string Soundex(string text)
        {
            string letters = Letters(text).Replace("ph", "f");
            // Vowels leave no other trace, so a leading one is marked by "a". "apple" gives "a14".
            var key = new StringBuilder(letters.Length > 0 && "aeiouy".Contains(letters[0]) ? "a" : "");
            char previous = '0';

            foreach (char c in letters)
            {
                // Letters keeps only a..z, so the index stays within 0..25.
                char sound = CLASSES[c - 'a'];
                if (sound != '0' && sound != previous) key.Append(sound);
                // h and w keep the previous class, so the same class on both sides of them counts
                // once. Vowels and y reset it, so the class counts twice.
                if (c != 'h' && c != 'w') previous = sound;
            }

            return key.ToString();
        }
    }
}
