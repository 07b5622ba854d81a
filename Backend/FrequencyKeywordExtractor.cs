using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;

/// <summary>
/// Keywords by frequency (FrequencyKeywordExtractor): the text is cut into words as the index cuts the content field, and the words it
/// holds most often (two letters or more, not numbers) are its keywords.
/// </summary>
internal class FrequencyKeywordExtractor : KeywordExtractor
{
    private readonly Func<Analyzer> _analyzer;

    public FrequencyKeywordExtractor(Func<Analyzer> analyzer)
    {
        _analyzer = analyzer;
    }

    public override IEnumerable<string> ExtractKeywords(string text, int count, IEnumerable<string> excluded)
    {
        var skip = new HashSet<string>(excluded ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
        var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        using var analyzer = _analyzer();
        using var stream = analyzer.GetTokenStream("Content", text ?? string.Empty);
        var term = stream.AddAttribute<ICharTermAttribute>();
        stream.Reset();
        while (stream.IncrementToken())
        {
            var word = term.ToString();
            if (word.Length < 2 || word.All(char.IsDigit) || skip.Contains(word))
            {
                continue;
            }

            counts[word] = counts.TryGetValue(word, out var n) ? n + 1 : 1;
        }

        stream.End();
        return counts.OrderByDescending(pair => pair.Value).ThenBy(pair => pair.Key, StringComparer.Ordinal)
            .Take(count).Select(pair => pair.Key).ToArray();
    }
}
