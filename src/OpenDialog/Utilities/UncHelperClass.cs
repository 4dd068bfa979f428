/*
 * Classifies a path string as a URI or network path and pulls the host name from it. IsUri returns
 * true for any absolute URI, such as "C:\x" read as a file URI, except that a UNC path must also
 * contain a segment matching the pattern. ExtractServerName returns the URI's host, or an empty
 * string when the path does not parse.
 */
using System;
using System.Text.RegularExpressions;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities
{
    public class UncHelperClass
    {
        /// <summary>
        /// Matches an optional leading "\\", then a run of letters, digits, hyphens or spaces
        /// ending in a backslash; in "\\server\share" it matches "\\server\".
        /// </summary>
        private const string RegexNetworkPath = @"(\\\\)?((?<Folder>[a-zA-Z0-9- ]+)(\\))";

        internal static bool IsUri(string path)
        {
            Uri uri;
            bool checkUri = Uri.TryCreate(path, UriKind.Absolute, out uri);

            if (uri != null && uri.IsUnc)
            {
                int matchCount = Regex.Matches(path, RegexNetworkPath).Count;
                return matchCount > 0;
            }
            // A path that is not UNC counts when it parsed as an absolute URI at all.
            return checkUri;
        }

        internal static string ExtractServerName(string path)
        {
            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri))
            {
                // For "\\server\share" this is "server"; a local file URI such as "C:\x" has no
                // host and gives an empty string.
                return uri.DnsSafeHost;
            }

            return string.Empty;
        }
    }
}
