using System.Collections.Generic;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Mac
{
    /// <summary>
    /// The word whose picture is searched and the addresses of the pictures found.
    /// </summary>
    public class GoogleImageSearchModel
    {
        public Word SelectedWord { get; set; }

        /// <summary>
        /// Copied into the search controller's collection when assigned to its Model, so it must
        /// not be null there.
        /// </summary>
        public List<string> PicturesUrls { get; set; }
    }

    /// <summary>
    /// One picture found.
    /// </summary>
    public class GoogleSearchModel
    {
        public string imgUrl { get; set; }
    }
}
