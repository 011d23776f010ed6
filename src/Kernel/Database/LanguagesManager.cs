using System.Collections.Generic;
using System.Linq;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Core.Database
{
    /// <summary>
    /// The dictionaries, one a language.
    /// </summary>
    public class LanguagesManager
    {
        /// <summary>
        /// The languages in the order of their ids.
        /// </summary>
        public List<Language> Languages { get; private set; }

        /// <summary>
        /// The language of the configuration's dictionary.
        /// </summary>
        public Language CurrentLanguage
        {
            // Reads App.Current, so an App must already exist.
            get { return GetLanguage(Shared.App.Current.Configuration.Dictionary); }
        }

        public LanguagesManager(DatabaseController database)
        {
            // Read once, so languages added later are not seen.
            Languages = database.Query("SELECT id, iso, label FROM languages ORDER BY id",
                                       r => new Language(database) { Id = r.GetInt32(0), Iso = r.GetString(1), Label = r.GetString(2) });
        }

        public Language GetLanguage(int id)
        {
            // null for an unknown id.
            return Languages.FirstOrDefault(l => l.Id == id);
        }
    }
}
