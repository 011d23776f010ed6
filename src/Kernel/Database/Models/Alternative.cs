namespace Jalmebex.PhonoWriter.Core.Database.Models
{
    /// <summary>
    /// Another way of writing a word.
    /// </summary>
    public class Alternative
    {
        public int Id { get; set; }

        /// <summary>
        /// The id of the word.
        /// </summary>
        public int Word { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Used when rows are read.
        /// </summary>
        public Alternative()
        {
        }

        /// <summary>
        /// Only the word's id is kept. Id stays 0 until Language.Create sets it.
        /// </summary>
        public Alternative(Word word, string text)
        {
            Word = word.Id;
            Text = text;
        }
    }
}
