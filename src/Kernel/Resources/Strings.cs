/*
 * Fixed English texts of the kernel; Version is a composite format string whose {0} receives the
 * version.
 */
namespace Jalmebex.PhonoWriter.Shared.Resources
{
    /// <summary>
    /// The kernel's texts.
    /// </summary>
    public static class Strings
    {
        public const string AlreadyRunning = "PhonoWriter is already running.";

        public const string Downloading = "Downloading the update...";

        public const string Reinstall = "The dictionary cannot be opened. Please reinstall PhonoWriter.";

        public const string Version = "Version {0}";
    }
}
