using VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The search controller's keyword extractor (gh_eval_aaw): keywords by frequency, with the words cut as the index cuts
/// them (the engine's segmenter).
/// </summary>
internal class gh_eval_aaw : gh_eval_ae5
{
    public gh_eval_aaw(SearchEngineCore engine)
        : base(() => new DictionaryAnalyzer(engine.Segmenter))
    {
    }
}
