/*
 * Parses a URI's query into a name-to-value dictionary.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace RenleVio.Helpers
{
    public static class UriExtensions
    {

        /// <summary>
        /// Names are word characters or dots; values run to the next ?, &amp;, | or ^ and must be
        /// non-empty, so "?x=&amp;y=2" yields only y→2.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"[?|&]([\w\.]+)=([^?|^&]+)");

        public static IReadOnlyDictionary<string,string> ParseQueryString(this Uri uri)
        {
            var match = Regex.Match(uri.PathAndQuery);

            var paramaters = new Dictionary<string,string>();

            while (match.Success)
            {
                // Values stay URL-encoded, and a repeated name makes Add throw.
                paramaters.Add(match.Groups[1].Value, match.Groups[2].Value);
                match = match.NextMatch();
            }

            return paramaters;
        }
    }
}
