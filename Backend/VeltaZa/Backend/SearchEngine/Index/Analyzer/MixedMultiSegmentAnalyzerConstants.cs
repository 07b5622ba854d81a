/*
 * Holds shared constant values for index analysis: two string labels, two integers, and a file
 * index name with its float version.
 */
namespace VeltaZa.Backend.SearchEngine.Index.Analyzer;

internal class MixedMultiSegmentAnalyzerConstants
{
    public const string Raw = "raw";
    public const string Word = "word";
    public const int Post = 4;
    public const int Content = 5;
    public const string FileIndex = "FileIndex";
    public const float FileIndexVersion = 3f;
}
