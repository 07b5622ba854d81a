/*
 * Pairs a term's text with its frequency count; both stay settable after construction.
 */
namespace VeltaZa.Backend;

internal class TermFrequency(string text, int freqCount)
{
    public string Text { get; set; } = text;

    public int FreqCount { get; set; } = freqCount;
}
