using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Jalmebex.PhonoWriter.Shared.Utils;

namespace Jalmebex.PhonoWriter.Core.Utils
{
    public static class GoogleImageSearchUtil
    {
        /// <summary>
        /// Asks the image search of the configuration for pictures of the word and returns their addresses;
        /// none when the search cannot be reached.
        /// </summary>
        public static List<string> Search(string word)
        {
            // The word is escaped so that spaces, ampersands or question marks in it stay inside
            // the q parameter.
            var url = Shared.App.Current.Configuration.ImageSearchUrl + "?q=" + Uri.EscapeDataString(word);
            string page;

            try
            {
                page = HttpUtil.GetString(url);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // Only network failures and timeouts give an empty list. Any other error still
                // reaches the caller.
                return new List<string>();
            }

            // Each src is resolved against the search address, so relative paths come back
            // absolute. A page without img tags gives an empty list.
            return Regex.Matches(page, "<img[^>]*\\ssrc=\"([^\"]+)\"")
                        .Select(m => new Uri(new Uri(url), m.Groups[1].Value).ToString())
                        .ToList();
        }
    }
}
