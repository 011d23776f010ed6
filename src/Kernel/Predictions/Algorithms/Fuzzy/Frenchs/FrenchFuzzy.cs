using System.Text.RegularExpressions;

namespace Jalmebex.PhonoWriter.Shared.Predictions.Algorithms.Fuzzy.Frenchs
{
    /// <summary>
    /// The phonetic key of French words: each sound is written one way whatever its spelling.
    /// </summary>
    public static class FrenchFuzzy
    {
        // Spellings and their sound, in the order they are applied. Upper case letters are sounds already written.
        private static readonly string[,] Rules =
        {
            { "ph", "f" }, { "th", "t" }, { "rh", "r" }, { "ch", "X" }, { "sh", "X" }, { "gn", "N" },
            { "qu", "k" }, { "q", "k" }, { "c(?=[eiy])", "s" }, { "c", "k" }, { "ck", "k" },
            { "gu(?=[eiy])", "G" }, { "g(?=[eiy])", "j" }, { "(?<=.)x$", "" }, { "x", "ks" }, { "w", "v" },
            { "(?<=[aeiouy])s(?=[aeiouy])", "z" }, { "h", "" },
            { "eau", "O" }, { "au", "O" }, { "oi", "W" }, { "ou", "U" },
            { "(ai|ei)n(?![aeiouy])", "I" }, { "(?<=i)en(?![aeiouyn])", "I" }, { "[iy]n(?![aeiouyn])", "I" }, { "[iy]m(?=[bp])", "I" }, { "un(?![aeiouy])", "I" },
            { "[ae]n(?![aeiouyn])", "A" }, { "[ae]m(?=[bp])", "A" }, { "on(?![aeiouyn])", "O" }, { "om(?=[bp])", "O" },
            { "ai|ei", "E" }, { "(?<=.)e[rz]$", "E" }, { "et$", "E" },
            { "(?<=.)[ts]$", "" }, { "(?<=.)e$", "" }, { "(?<=.)[ts]$", "" }, { "[ptdx]$", "" },
            { "y", "i" }, { "o", "O" }, { "e", "E" }, { "(.)\\1+", "$1" }
        };

        public static string Key(string text)
        {
            // An accented e is said, unlike a final e: written "ei", it becomes the sound E.
            string key = Fuzzy.Letters(Regex.Replace(text.ToLowerInvariant(), "[éèêë]", "ei"));

            // Order matters, since each rule works on the output of the ones before. For example,
            // "ch" must run before "c" and "h". Sounds in upper case are not touched again by the
            // lower-case rules.
            for (int i = 0; i < Rules.GetLength(0); i++)
            {
                key = Regex.Replace(key, Rules[i, 0], Rules[i, 1]);
            }

            // Lowered only after every rule has run. "photo" gives "foto". Text must not be null.
            return key.ToLowerInvariant();
        }
    }
}
