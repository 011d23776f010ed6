using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalmebex.PhonoWriter.Core.Database;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalmebex.PhonoWriter.Tests
{
    internal static class Paths
    {
        /// <summary>
        /// Climbs from the test binaries' folder to the first parent holding PhonoWriter.sln; the
        /// other paths are built from it.
        /// </summary>
        public static readonly string Root = Up(AppContext.BaseDirectory);

        // tests/bin/<Configuration>/net10.0/
        public static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;

        public static string Sql => Path.Combine(Root, "src/PhonoWriter.Mac/Resources/dictionaries_v2.sql");

        public static string Temporary()
        {
            // A new GUID per call gives every caller a folder of its own under one shared parent.
            var folder = Path.Combine(Path.GetTempPath(), "phonowriter-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A fresh dictionary made from the program's SQL, as its build makes it.
        /// </summary>
        public static string NewDictionary(string file = null)
        {
            // Without a file a new temporary folder is used; a given file is deleted first so
            // sqlite3 does not run the SQL on top of old tables.
            file ??= Path.Combine(Temporary(), "dictionaries_v2.db");
            File.Delete(file);
            Run("sh", "-c", $"sqlite3 '{file}' < '{Sql}'");
            return file;
        }

        public static DatabaseController Open(string file) => new DatabaseController(file);

        public static string Run(string program, params string[] arguments)
        {
            var info = new ProcessStartInfo(program) { RedirectStandardOutput = true };
            arguments.ToList().ForEach(info.ArgumentList.Add);
            using var process = Process.Start(info);
            // Output is read to its end before waiting, so the child cannot block on a full pipe.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The trailing slash is trimmed so GetDirectoryName climbs a level: for "/a/b/" it gives
        /// "/a", not "/a/b".
        /// </summary>
        private static string Up(string folder) => File.Exists(Path.Combine(folder, "PhonoWriter.sln")) ? folder : Up(Path.GetDirectoryName(folder.TrimEnd('/')));
    }

    /// <summary>
    /// The built program, started as the README says, on a copy of its bundle with a fresh dictionary and pictures,
    /// and a configuration written beforehand (English dictionary unless the test says otherwise).
    /// </summary>
    internal sealed class TestProgram : IDisposable
    {
        private readonly string _folder = Paths.Temporary();

        public string Bundle => Path.Combine(_folder, "PhonoWriter.app");

        public string Database => Path.Combine(Bundle, "Contents/Resources/dictionaries_v2.db");

        public static string ConfigurationFile => new Mac.Constants().CONFIGURATION_FILE;

        public TestProgram(Action<Mac.Configuration> configure = null)
        {
            Paths.Run("cp", "-r", Path.Combine(Paths.Root, "src/PhonoWriter.Mac/bin", Paths.Configuration, "PhonoWriter.app"), _folder);
            Paths.NewDictionary(Database);
            Paths.Run("cp", "-r", Path.Combine(Paths.Root, "src/PhonoWriter.Mac/Resources/Images"), Path.Combine(Bundle, "Contents/Resources"));
            var common = Path.GetDirectoryName(ConfigurationFile);
            // The whole folder of the configuration file is removed so no earlier run's settings
            // remain.
            if (Directory.Exists(common)) Directory.Delete(common, true);

            // configure runs after these two values are set, so a test overrides them, and Save
            // writes the file before the program starts.
            var configuration = new Mac.Configuration(ConfigurationFile) { Dictionary = 3, Language = 3 };
            configure?.Invoke(configuration);
            configuration.Save();
        }

        public Process Start()
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Path.Combine(Bundle, "Contents/MonoBundle/PhonoWriter.Mac.dll"));
            return Process.Start(info);
        }

        /// <summary>
        /// Types the lines, ends the input and returns what the program printed.
        /// </summary>
        public string Run(params string[] lines)
        {
            using var process = Start();
            // Standard error is read from the start, so the program cannot block on it while input
            // is still written.
            var error = process.StandardError.ReadToEndAsync();
            foreach (var line in lines) process.StandardInput.WriteLine(line);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            // After two minutes the process tree is killed and what was printed so far is
            // returned.
            if (!process.WaitForExit(120000)) process.Kill(true);
            return output.Result + error.Result;
        }

        /// <summary>
        /// What the program printed for the input line: from its echo to the next one.
        /// </summary>
        public static string After(string output, string line)
        {
            // Takes the last echo of the line; for output "> add\nok\n> list\n" and the line add
            // it returns "> add\nok".
            int start = output.LastIndexOf("> " + line + "\n", StringComparison.Ordinal);
            Assert.True(start >= 0, $"no line {line} in:\n{output}");
            int end = output.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
        }

        public static Mac.Configuration SavedConfiguration()
        {
            return (Mac.Configuration)Shared.Configuration.Open<Mac.Configuration>(ConfigurationFile);
        }

        public void Dispose() => Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The stand-in of the online services on a free port of 127.0.0.1, serving the files of a folder.
    /// </summary>
    internal sealed class OnlineServices : IDisposable
    {
        private readonly Process _process;

        public int Port { get; } = Paths.FreePort();

        public string Url => $"http://127.0.0.1:{Port}/";

        public OnlineServices(string root = null)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(Paths.Root, "stubs/OnlineServices/bin", Paths.Configuration, "net10.0/OnlineServices.dll"));
            info.ArgumentList.Add(Port.ToString());
            if (root != null) info.ArgumentList.Add(root);
            _process = Process.Start(info);
            Assert.StartsWith("Listening", _process.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            _process.Kill(true);
            _process.WaitForExit();
        }
    }
}
