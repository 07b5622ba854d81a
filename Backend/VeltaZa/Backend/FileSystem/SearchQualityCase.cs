using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A labelled query of the data set: the query text and the files (full paths, or bare file names) it should find.
/// </summary>
internal class SearchQualityCase
{
    public string Query { get; set; }

    public List<string> Expected { get; set; } = new();
}
