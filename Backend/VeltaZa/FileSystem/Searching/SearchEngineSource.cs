using System;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// The engines a search asks (SearchEngineSource).
/// </summary>
[Flags]
internal enum SearchEngineSource
{
    Default = 0,
    Lexical = 1,

    /// <summary>The file-name search: names and paths, not the content.</summary>
    FileName = 2,

    /// <summary>The image tags of the pictures (RecognitionTags).</summary>
    RecognitionTag = 4,

    /// <summary>The semantic search over the text's embeddings.</summary>
    Semantic = 8
}
