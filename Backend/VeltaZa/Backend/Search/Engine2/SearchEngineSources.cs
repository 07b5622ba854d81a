using System;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// The engines a search tree runs on: the Lucene index (Lexical), the simple name search and the semantic search.
/// </summary>
[Flags]
internal enum SearchEngineSources
{
    Lexical = 1,
    Simple = 2,
    Semantic = 4
}
