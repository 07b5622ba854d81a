namespace VeltaZa.Backend.FileSearch.Semantic;

/// <summary>How the files of an indexing batch share the predictors.</summary>
internal enum IndexingBatchStrategy
{
    Balanced = 0
}
