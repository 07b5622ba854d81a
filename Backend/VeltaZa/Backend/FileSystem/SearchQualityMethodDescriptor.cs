using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A search method to compare: the fields of the index its query is run over.
/// </summary>
public class SearchQualityMethodDescriptor
{
    public string Id { get; set; }

    public string Name { get; set; }

    /// <summary>The index fields searched; empty: those the program's search uses (name, path, content).</summary>
    public IReadOnlyList<string> Fields { get; set; }
}
