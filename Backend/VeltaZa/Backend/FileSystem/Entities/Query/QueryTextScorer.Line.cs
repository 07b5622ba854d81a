using System;

namespace VeltaZa.Backend.FileSystem.Entities.Query
{
    /// <summary>
    /// The line matching of the clause scorer (QueryTextScorer) that the fuzzy branch of <c>LineMatchScorer</c> calls: where the
    /// pattern stands in a line of the volume index, and the score of that match.
    /// </summary>
    internal partial class QueryTextScorer
    {
        /// <summary>The match of the pattern in the line as the mode asks (anywhere, at its start or its end); none when it is not there.</summary>
        public static LineMatch MatchLine(in LinePattern pattern, in ReadOnlySpan<char> line, in LineMatchFrame context, PatternMatchMode mode)
        {
            var text = pattern.Text.AsSpan();
            int at;
            if ((mode & PatternMatchMode.Prefix) != 0)
                at = line.StartsWith(text) ? 0 : -1;
            else if ((mode & PatternMatchMode.Suffix) != 0)
                at = line.EndsWith(text) ? line.Length - text.Length : -1;
            else
                at = line.IndexOf(text);
            if (at < 0 || text.Length == 0)
                return default;

            var score = 0f;
            var matched = text.Length;
            var end = at + text.Length;
            var count = context.PatternLength;
            return new LineMatch(line.Length, ref score, ref matched, ref end, ref count);
        }

        /// <summary>The weighted share of the line the match covers, doubled when the line starts with it.</summary>
        public static float ScoreMatch(in float weight, in LineMatch stats, in LineMatchFrame context, in LinePattern pattern)
        {
            if (stats.LineLength == 0)
                return 0f;

            var share = weight * stats.MatchedCount / stats.LineLength;
            return stats.End == stats.MatchedCount ? share * 2f : share;
        }
    }
}
