/*
 * Holds one row of the words table. Read builds a Word from a reader whose columns come in the
 * order of COLUMNS, and keeps the database controller so that GetDefinition and GetImage can fetch
 * the linked definition and picture when asked. A Word built with either constructor has no
 * controller, so both getters return null until Database is set.
 */
using Microsoft.Data.Sqlite;

namespace Jalmebex.PhonoWriter.Core.Database.Models
{
    public class Word
    {
        /// <summary>
        /// Read takes columns by position, so a query must select them in exactly this order: id 0,
        /// language 1, text 2, occurrence 3, fuzzy 4, definition 5, image 6.
        /// </summary>
        internal const string COLUMNS = "id, language, text, occurrence, fuzzy, definition, image";

        internal DatabaseController Database;

        public int Id { get; set; }

        public int LanguageId { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// How often the word is used, its balancing among the predictions.
        /// </summary>
        public int Occurrence { get; set; }

        /// <summary>
        /// Its phonetic key, as Fuzzy.Current computes it.
        /// </summary>
        public string Fuzzy { get; set; }

        /// <summary>
        /// The id of its definition.
        /// </summary>
        public int? Definition { get; set; }

        /// <summary>
        /// The id of its picture.
        /// </summary>
        public int? Image { get; set; }

        public Word()
        {
        }

        public Word(int languageId, string text, string fuzzy)
        {
            LanguageId = languageId;
            Text = text;
            Fuzzy = fuzzy;
        }

        public Definition GetDefinition()
        {
            return Definition.HasValue && Database != null ? Database.DefinitionsController.Get(Definition.Value) : null;
        }

        public Image GetImage()
        {
            return Image.HasValue && Database != null ? Database.ImagesController.Get(Image.Value) : null;
        }

        internal static Word Read(SqliteDataReader reader, DatabaseController database)
        {
            // Only the definition and image columns are checked for NULL, and a NULL there becomes
            // a null id; the other columns are read without a null check.
            return new Word(reader.GetInt32(1), reader.GetString(2), reader.GetString(4))
            {
                Database = database,
                Id = reader.GetInt32(0),
                Occurrence = reader.GetInt32(3),
                Definition = reader.IsDBNull(5) ? (int?)null : reader.GetInt32(5),
                Image = reader.IsDBNull(6) ? (int?)null : reader.GetInt32(6),
            };
        }
    }
}
