using System.Collections.Generic;

/// <summary>
/// A keyword extractor (KeywordExtractor): the words that stand for a text, most telling first.
/// </summary>
internal abstract class KeywordExtractor
{
    public abstract IEnumerable<string> ExtractKeywords(string text, int count, IEnumerable<string> excluded);
}
