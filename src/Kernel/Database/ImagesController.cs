/*
 * Creates and reads image rows through DatabaseController, which opens a new connection for each
 * call.
 */
using System.Linq;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Core.Database
{
    public class ImagesController
    {
        private readonly DatabaseController _database;

        internal ImagesController(DatabaseController database)
        {
            _database = database;
        }

        /// <summary>
        /// Creates an image and returns its id.
        /// </summary>
        public int Create(Image image)
        {
            // The id returned is last_insert_rowid, read on the same connection right after the
            // insert.
            return _database.Execute("INSERT INTO images (file_name, is_updated) VALUES ($0, $1)", image.FileName, image.IsUpdated);
        }

        public Image Get(int id)
        {
            // Returns null when no image has that id.
            return _database.Query("SELECT id, file_name, is_updated FROM images WHERE id = $0",
                                   r => new Image { Id = r.GetInt32(0), FileName = r.GetString(1), IsUpdated = r.GetBoolean(2) }, id).FirstOrDefault();
        }
    }
}
