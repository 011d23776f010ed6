using System;
using System.IO;
using System.Net.Http;

namespace Jalmebex.PhonoWriter.Shared.Utils
{
    /// <summary>
    /// Blocking HTTP requests, for the calls made off the UI thread.
    /// </summary>
    internal static class HttpUtil
    {
        /// <summary>
        /// One client serves every call. A request running past ten seconds is cancelled with a
        /// TaskCanceledException, which the image search catches.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public static Stream Get(string url, out long length)
        {
            var response = Client.Send(new HttpRequestMessage(HttpMethod.Get, url), HttpCompletionOption.ResponseHeadersRead);
            // The caller never receives a failed response, so it is disposed here before
            // EnsureSuccessStatusCode throws.
            if (!response.IsSuccessStatusCode) response.Dispose();
            response.EnsureSuccessStatusCode();
            // -1 marks an unknown length, as for a response sent without Content-Length.
            length = response.Content.Headers.ContentLength ?? -1;
            return response.Content.ReadAsStream();
        }

        public static string GetString(string url)
        {
            using (var reader = new StreamReader(Get(url, out _)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Downloads the url into the file, telling the progression from 0 to 100.
        /// </summary>
        public static void Download(string url, string file, Action<double> progress)
        {
            using (var input = Get(url, out long length))
            using (var output = File.Create(file))
            {
                var buffer = new byte[65536];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    // Progress is a percentage after each chunk of up to 64 KiB. For example,
                    // 32768 of 131072 bytes gives 25. With an unknown length it stays 0.
                    progress(length > 0 ? 100.0 * output.Length / length : 0);
                }
            }
        }
    }
}
