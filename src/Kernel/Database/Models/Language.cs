using System.Collections.Generic;
using System.Linq;

namespace Jalmebex.PhonoWriter.Core.Database.Models
{
    /// <summary>
    /// A language and its dictionary: its words and their alternatives.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The database this language was read from. All its queries go there.
        /// </summary>
        internal readonly DatabaseController Database;

        public int Id { get; set; }

        public string Iso { get; set; }

        /// <summary>
        /// The language's name in itself.
        /// </summary>
        public string Label { get; set; }

        public List<Word> Words
        {
            // Runs a new query at each read. The condition "1" is always true, so only the
            // ordering remains.
            get { return FindWords("1 ORDER BY text"); }
        }

        public List<Alternative> Alternatives
        {
            get
            {
                // The join keeps only the alternatives of this language's words.
                return Database.Query("SELECT a.id, a.word, a.text FROM alternatives a JOIN words w ON w.id = a.word WHERE w.language = $0 ORDER BY a.id",
                                      r => new Alternative { Id = r.GetInt32(0), Word = r.GetInt32(1), Text = r.GetString(2) }, Id);
            }
        }

        internal Language(DatabaseController database)
        {
            Database = database;
        }

        /// <summary>
        /// Finds the words of this language that meet a condition on the words' columns, whose parameters are $1, $2...
        /// </summary>
        internal List<Word> FindWords(string condition, params object[] parameters)
        {
            // $0 holds the language id, so the caller's values start at $1. For example,
            // FindWords("text = $1", "cat") sends [Id, "cat"]. The condition is pasted into the
            // SQL as text, so values must go through parameters.
            return Database.Query($"SELECT {Word.COLUMNS} FROM words WHERE language = $0 AND {condition}",
                                  r => Word.Read(r, Database), new object[] { Id }.Concat(parameters).ToArray());
        }

        /// <summary>
        /// Creates the word, or returns the word of the same text.
        /// </summary>
        public Word Create(Word word)
        {
            // When the insert is ignored, the existing word keeps its own values and is the one
            // returned.
            Database.Execute("INSERT OR IGNORE INTO words (language, text, occurrence, fuzzy, definition, image) VALUES ($0, $1, $2, $3, $4, $5)",
                             Id, word.Text, word.Occurrence, word.Fuzzy, word.Definition, word.Image);
            // Looked up by text rather than by the returned id, because an ignored insert sets no
            // new id. First throws if no word of that text exists.
            return FindWords("text = $1", word.Text).First();
        }

        public Alternative Create(Alternative alternative)
        {
            // The new id is written into the given object, which is then returned.
            alternative.Id = Database.Execute("INSERT INTO alternatives (word, text) VALUES ($0, $1)", alternative.Word, alternative.Text);
            return alternative;
        }

        public void Update(Word word)
        {
            // Here $0 is the word's id, not the language's.
            Database.Execute("UPDATE words SET text = $1, occurrence = $2, fuzzy = $3, definition = $4, image = $5 WHERE id = $0",
                             word.Id, word.Text, word.Occurrence, word.Fuzzy, word.Definition, word.Image);
        }

        public void Update(Alternative alternative)
        {
            Database.Execute("UPDATE alternatives SET text = $1 WHERE id = $0", alternative.Id, alternative.Text);
        }

        /// <summary>
        /// Deletes the word with its alternatives and the pairs it belongs to.
        /// </summary>
        public void Delete(Word word)
        {
            // Three statements in one call. The alternatives and pairs go before the word, so none
            // is left pointing at a deleted word.
            Database.Execute("DELETE FROM alternatives WHERE word = $0; DELETE FROM relationships WHERE first = $0 OR next = $0; DELETE FROM words WHERE id = $0", word.Id);
        }

        public void Delete(Alternative alternative)
        {
            Database.Execute("DELETE FROM alternatives WHERE id = $0", alternative.Id);
        }
    }
}
