using System;
using System.Text.RegularExpressions;

namespace Lanrovel.Implementations.HelpManager.Tools
{
    /// <summary>
    /// Only a few rtf commands are replaced; all other rtf text passes through unchanged.
    /// </summary>
    static class Converting
    {
        /// <summary>
        /// convert a rtf string to a normal string by removing the rtf commands.
        /// supports: bullets, tabs, newlines, line, superscript 2
        /// </summary>
        /// <param name="rtfText">rtf string including rtf commands.</param>
        /// <returns>normal string without rtf commands.</returns>
        public static string StringFromRtf(string rtfText)
        {
            // Any regex failure yields an empty string rather than an exception.
            try
            {
                if (!String.IsNullOrEmpty(rtfText))
                {
                    rtfText = Regex.Replace(rtfText, @"\\bullet", @"•", RegexOptions.Multiline);

                    rtfText = Regex.Replace(rtfText, @"\\tab", "\t", RegexOptions.Multiline);

                    // Only the whole control word: longer words such as pard pass through.
                    rtfText = Regex.Replace(rtfText, @"\\par\b", Environment.NewLine, RegexOptions.Multiline);

                    // Runs after the par replacement, so a par inside a superscript group is
                    // already turned into a newline by then.
                    rtfText = Regex.Replace(rtfText, @"{\\super\s*2\s*}", @"²", RegexOptions.Multiline);

                    rtfText = Regex.Replace(rtfText, @"\\line", Environment.NewLine, RegexOptions.Multiline);
                }


                // Only trailing line breaks are trimmed, e.g. "Text\r\n\r\n" becomes "Text"; null
                // becomes an empty string.
                return (rtfText == null) ? string.Empty : rtfText.TrimEnd(new char[] { '\n', '\r' });
            }
            catch
            {
                // Just return empty string.
            }

            return string.Empty;
        }
    }
}
