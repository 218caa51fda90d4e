/*
 * Rewrites carriage returns and line feeds as the two-character sequences backslash-r and
 * backslash-n, so a multi-line value fits on one line.
 */
using System.Text;

namespace ObnoZa.Lib.Core.Utils
{
    public static class Escaper
    {
        /// <summary>
        /// Walks the string once; a null value throws on enumeration, and an empty one returns an
        /// empty string.
        /// </summary>
        public static string EscapeString(string value)
        {
            StringBuilder escapedString = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\r':
                        escapedString.Append("\\r");
                        break;
                    case '\n':
                        escapedString.Append("\\n");
                        break;
                    // Every other character, including an existing backslash, is copied unchanged,
                    // so the output cannot be reversed without ambiguity.
                    default:
                        escapedString.Append(c);
                        break;
                }
            }

            return escapedString.ToString();
        }
    }
}
