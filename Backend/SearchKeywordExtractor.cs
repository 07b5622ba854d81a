using VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The search controller's keyword extractor (SearchKeywordExtractor): keywords by frequency, with the words cut as the index cuts
/// them (the engine's segmenter).
/// </summary>
internal class SearchKeywordExtractor : FrequencyKeywordExtractor
{
    public SearchKeywordExtractor(SearchEngineCore engine)
        : base(() => new DictionaryAnalyzer(engine.Segmenter))
    {
    }
}
