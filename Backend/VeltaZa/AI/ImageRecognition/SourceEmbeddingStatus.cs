namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Values rise with each stage, so numeric comparisons follow the processing order.
/// </summary>
enum SourceEmbeddingStatus
{
    /// <summary>
    /// No embedding has been processed for this source yet.
    /// </summary>
    None = 0,

    /// <summary>
    /// Initial processing has started (embedding in progress).
    /// </summary>
    Processing = 40,

    /// <summary>
    /// Processing finished successfully.
    /// </summary>
    Completed = 100,
}
