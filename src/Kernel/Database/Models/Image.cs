namespace Jalmebex.PhonoWriter.Core.Database.Models
{
    /// <summary>
    /// A picture of a word, read from the images table.
    /// </summary>
    public class Image
    {
        public int Id { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// True for a picture the user gave, kept in Constants.IMAGES_CUSTOM_PATH.
        /// </summary>
        public bool IsUpdated { get; set; }
    }
}
