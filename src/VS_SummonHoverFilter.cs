/*
 * Strips hover-text lines that, after leading spaces or tabs, begin with Follows or
 * $hud_tame_followers (ASCII case-insensitive), and rejoins the remaining lines with \n. For
 * example, "  follows: you\r\nHP 10" becomes "HP 10".
 */
using System.Text;

namespace Vikings_Summoner
{
    internal static class VS_SummonHoverFilter
    {
        internal static string FilterHoverLines_NoSplit(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;

            var sb = new StringBuilder(text.Length);
            bool first = true;
            int i = 0, n = text.Length;
            while (i < n)
            {
                int lineStart = i;
                int lineEnd = i;
                // Scan [i, lineEnd) to the next \n or \r.
                while (lineEnd < n && text[lineEnd] != '\n' && text[lineEnd] != '\r') lineEnd++;

                // Find first non-whitespace inside this segment for the Follows check.
                int fs = lineStart;
                while (fs < lineEnd && (text[fs] == ' ' || text[fs] == '\t')) fs++;
                // Both checks use the length left after the indent, so a line shorter than a
                // prefix is kept.
                bool skip = StartsWithIgnoreCase(text, fs, lineEnd - fs, "Follows")
                         || StartsWithIgnoreCase(text, fs, lineEnd - fs, "$hud_tame_followers");

                if (!skip)
                {
                    // Blank lines are kept, but a trailing break is dropped because the loop ends
                    // at n without starting another line; \r\n and a lone \r both become \n.
                    if (!first) sb.Append('\n');
                    sb.Append(text, lineStart, lineEnd - lineStart);
                    first = false;
                }

                // Advance past the line break, treating \r\n as a single break.
                int j = lineEnd;
                if (j < n && text[j] == '\r') j++;
                if (j < n && text[j] == '\n') j++;
                i = j;
            }
            return sb.ToString();
        }

        private static bool StartsWithIgnoreCase(string s, int start, int availableLen, string prefix)
        {
            // Only A to Z are folded, so non-ASCII letters must match exactly; this length check
            // keeps s[start + k] inside the line.
            if (availableLen < prefix.Length) return false;
            for (int k = 0; k < prefix.Length; k++)
            {
                char c = s[start + k];
                char p = prefix[k];
                if (c != p)
                {
                    // Fast ASCII-only case-insensitive fold — prefixes are ASCII constants.
                    if (c >= 'A' && c <= 'Z') c = (char)(c + 32);
                    if (p >= 'A' && p <= 'Z') p = (char)(p + 32);
                    if (c != p) return false;
                }
            }
            return true;
        }
    }
}
