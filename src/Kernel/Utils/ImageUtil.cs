using System.IO;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Core.Utils
{
    public static class ImageUtil
    {
        /// <summary>
        /// Copies the picture into the folder under the image's file name.
        /// </summary>
        public static void Upload(string folder, string file, Image image)
        {
            // Creates the folder when it is absent. A picture already there under the same name is
            // overwritten.
            Directory.CreateDirectory(folder);
            File.Copy(file, Path.Combine(folder, image.FileName), true);
        }
    }
}
