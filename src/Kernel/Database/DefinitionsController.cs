/*
 * Creates and reads definition rows through DatabaseController, which opens a new connection for
 * each call.
 */
using System.Linq;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Core.Database
{
    public class DefinitionsController
    {
        private readonly DatabaseController _database;

        internal DefinitionsController(DatabaseController database)
        {
            _database = database;
        }

        /// <summary>
        /// Creates a definition and returns its id.
        /// </summary>
        /// <param name="source">Who wrote it: 0 the dictionary, 1 the user.</param>
        public int Create(string text, int source)
        {
            // The id returned is last_insert_rowid, read on the same connection right after the
            // insert.
            return _database.Execute("INSERT INTO definitions (text, source) VALUES ($0, $1)", text, source);
        }

        public Definition Get(int id)
        {
            // Returns null when no definition has that id.
            return _database.Query("SELECT id, text FROM definitions WHERE id = $0",
                                   r => new Definition { Id = r.GetInt32(0), Text = r.GetString(1) }, id).FirstOrDefault();
        }
    }
}
