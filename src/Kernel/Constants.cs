using System.IO;

namespace Jalmebex.PhonoWriter.Shared
{
    /// <summary>
    /// The paths of the program, given by each platform.
    /// </summary>
    public abstract class Constants
    {
        public abstract string COMMON_APP_PATH { get; }

        public abstract string ENGINES_DIRECTORY_PATH { get; }

        public abstract string IMAGES_PATH { get; }

        public abstract string RESOURCES_PATH { get; }

        public abstract string DATABSE_FILE_NAME { get; }

        public abstract string DATABASE_FILE { get; }

        /// <summary>
        /// Both derived paths sit under COMMON_APP_PATH and are built again at each read.
        /// </summary>
        public string CONFIGURATION_FILE
        {
            get { return Path.Combine(COMMON_APP_PATH, "Configuration.xml"); }
        }

        /// <summary>
        /// The pictures the user gave to words.
        /// </summary>
        public string IMAGES_CUSTOM_PATH
        {
            get { return Path.Combine(COMMON_APP_PATH, "Images"); }
        }
    }
}
