using System.Text;

namespace Priravio.Text
{
    /// <summary>
    /// Normalizes the white space of text taken from documents (HTML inner text and the like).
    /// </summary>
    internal static class TextNormalizer
    {
        /// <summary>
        /// Line breaks become "\n"; runs of spaces, tabs and no-break spaces inside a line become one space;
        /// lines are trimmed; runs of empty lines become one empty line; the result is trimmed.
        /// </summary>
        public static string Normalize(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            var builder = new StringBuilder(text.Length);
            var emptyLines = 0;
            foreach (var line in lines)
            {
                var normalized = CollapseSpaces(line);
                if (normalized.Length == 0)
                {
                    emptyLines++;
                    continue;
                }

                if (builder.Length > 0)
                {
                    builder.Append(emptyLines > 0 ? "\n\n" : "\n");
                }

                builder.Append(normalized);
                emptyLines = 0;
            }

            return builder.ToString();
        }

        private static string CollapseSpaces(string line)
        {
            var builder = new StringBuilder(line.Length);
            var pendingSpace = false;
            foreach (var c in line)
            {
                if (c == ' ' || c == '\t' || c == '\u00A0' || c == '\f' || c == '\v')
                {
                    pendingSpace = builder.Length > 0;
                    continue;
                }

                if (pendingSpace)
                {
                    builder.Append(' ');
                    pendingSpace = false;
                }

                builder.Append(c);
            }

            return builder.ToString();
        }
    }
}
