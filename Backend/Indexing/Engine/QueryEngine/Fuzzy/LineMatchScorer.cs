#nullable enable
using System;
using System.Runtime.CompilerServices;
using Azi2_Backend_v2_ExternalDependencies;
using VeltaZa.Backend.FileSystem.Entities.Query;
using VeltaZa.Backend.FileSystem;

namespace Indexing.Engine.QueryEngine.Fuzzy;

/// <summary>
/// Fuzzy scoring helpers.
/// Scores the line entries of a bucket against a query: an exact hit in the
/// leading region or in the remainder of a line, or a fuzzy hit when the query asks for one.
/// </summary>
internal static class LineMatchScorer
{
    private const float WordWeight     = 0.5f;
    private const float CharWeight     = 0.1f;

    /// <summary>
    /// Score every line entry of the bucket and keep the best result.
    /// An exact hit in the leading region is scored by the words it spans;
    /// after that either the fuzzy matcher or an exact hit in the remainder may improve the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe ScoredLineMatch Score<TSource>(in LineMatchQuery query, in ReadOnlySpan<char> line, in LineBucket bucket, in TSource source)
        where TSource : ILineSource
    {
        ReadOnlySpan<char> text = query.Pattern;
        ref readonly var pattern = ref query.LinePattern;
        var patternLength = FuzzyScoreComparison.GetPatternLength(in pattern);
        LineMatch* matches = stackalloc LineMatch[pattern.Length];
        var headerSize    = LineEntryHeader.HeaderSize;
        var offset        = bucket.Offset;
        var best          = default(ScoredLineMatch);
        LineEntryHeader* entry = null;

        // Iterate over all entries of the bucket
        for (var i = 0; i < bucket.Count; i++, offset += entry->GetEntrySize())
        {
            long entryOffset = offset;
            entry = source.eval_b(in entryOffset);

            // The leading region follows the entry header
            uint afterOffset = offset + headerSize;
            var afterLength = entry->PrimaryLength;
            var after = source.eval_b(in afterOffset, in afterLength);

            // The line content follows the leading region
            uint lineOffset = offset + headerSize + entry->GetPrimarySize();
            var lineLength = entry->ayu;
            var lineContent = source.eval_b(in lineOffset, in lineLength);

            var afterMatch = after.IndexOf(text);

            if (afterMatch != -1)
            {
                var (atWordStart, words) = CountWords(lineContent, afterMatch, text);
                float afterScore;
                if (afterMatch == 0)
                {
                    // Query matches at the start: the leading bonus applies
                    afterScore = words * WordWeight + CharWeight;
                }
                else
                {
                    // A hit inside the region only counts when it starts a word
                    if (!atWordStart)
                    {
                        continue;
                    }

                    afterScore = words * WordWeight;
                }

                var afterResult = CreateResult(afterScore, text.Length);
                if (ScoredLineMatch.IsBetter(afterResult, best))
                {
                    best = afterResult;
                }
            }

            if (query.AllowFuzzy)
            {
                // Fuzzy matching of the line content
                var context = new LineMatchFrame(pattern.Length, matches, patternLength);
                var fuzzy = QueryTextScorer.MatchLine(in pattern, in lineContent, in context, PatternMatchMode.Substring);
                if (fuzzy.MatchedCount > 0f)
                {
                    var weight = CharWeight;
                    var fuzzyScore = QueryTextScorer.ScoreMatch(in weight, in fuzzy, in context, in pattern);
                    if (fuzzyScore > best.Score)
                    {
                        best = new ScoredLineMatch(ref fuzzyScore, ref fuzzy);
                    }
                }
            }
            else if (entry->ayv > 0 && text.IndexOf(' ') == -1)
            {
                // Single-word query: look for an exact hit in the remainder
                uint remainderOffset = offset + headerSize + entry->GetPrimarySize() + entry->GetSecondarySize();
                var remainderLength = entry->ayv;
                var remainderMatch = source.eval_b(in remainderOffset, in remainderLength).IndexOf(text);
                if (remainderMatch == -1)
                {
                    continue;
                }

                var (atWordStart, words) = CountWords(lineContent, remainderMatch, text);
                float remainderScore;
                if (remainderMatch == 0)
                {
                    remainderScore = words * WordWeight + CharWeight;
                }
                else
                {
                    if (!atWordStart)
                    {
                        continue;
                    }

                    remainderScore = words * WordWeight;
                }

                var remainderResult = CreateResult(remainderScore, text.Length);
                if (ScoredLineMatch.IsBetter(remainderResult, best))
                {
                    best = remainderResult;
                }
            }
        }

        // Return the best-scoring position, or an empty result if nothing matched
        return best;
    }

    /// <summary>
    /// Checks that a match at <paramref name="matchIndex"/> starts a word and counts
    /// the words the matched span covers. For a match past the start, the spaces before
    /// the match are counted as well; a match that doesn't start a word fails.
    /// </summary>
    private static (bool Matched, int Words) CountWords(ReadOnlySpan<char> text, int matchIndex, ReadOnlySpan<char> query)
    {
        var spaces = 0;

        if (matchIndex > 0)
        {
            var atWordStart = false;
            var column = 1;

            for (var index = 1; index < text.Length && column <= matchIndex; index++)
            {
                if (text[index] == ' ')
                {
                    spaces++;
                }
                else
                {
                    if (column == matchIndex && text[index - 1] == ' ')
                    {
                        atWordStart = true;
                    }

                    column++;
                }
            }

            if (!atWordStart)
            {
                return (false, spaces);
            }
        }

        for (var index = matchIndex; index < text.Length && index < matchIndex + query.Length; index++)
        {
            if (text[index] == ' ')
            {
                spaces++;
            }
        }

        return (true, spaces + 1);
    }

    /// <summary>
    /// Score the first entry of the bucket whose leading region contains the query —
    /// the score grows with the query length, with a bonus for a hit at the start.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe ScoredLineMatch Score(in LineMatchQuery query, in ReadOnlySpan<char> line, in LineBucket bucket, in MetaBlockFile source)
    {
        ReadOnlySpan<char> text = query.Pattern;
        var headerSize    = MetaBlockHeader.HeaderSize;
        var offset        = bucket.Offset;

        for (var i = 0; i < bucket.Count; i++)
        {
            long entryOffset = offset;
            var entry     = source.eval_c(in entryOffset);
            uint afterOffset = offset + headerSize;
            var afterLength = entry->Length;
            var after     = source.GetText(in afterOffset, in afterLength);
            var matches   = after.IndexOf(text);

            if (matches == -1)
            {
                offset += entry->GetEntrySize();
                continue;
            }

            var score = text.Length * CharWeight;
            if (matches == 0)
            {
                score += CharWeight;
            }

            return CreateResult(score, text.Length);
        }

        return default;
    }

    private static ScoredLineMatch CreateResult(float score, int length)
    {
        var start = length;
        var end = length;
        var count = length;
        var match = new LineMatch(length, ref score, ref start, ref end, ref count);
        return new ScoredLineMatch(ref score, ref match);
    }
}
