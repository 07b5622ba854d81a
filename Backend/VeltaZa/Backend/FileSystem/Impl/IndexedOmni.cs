using Lucene.Net.Documents;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>An entry found in the index.</summary>
internal class IndexedOmni
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Path { get; set; }

    public bool IsDirectory { get; set; }

    public float Score { get; set; }

    public static IndexedOmni From(Document document, float score) => new()
    {
        Id = document.Get("Id"),
        Name = document.Get("Name"),
        Path = document.Get("Path"),
        IsDirectory = document.Get("Type") == "Directory",
        Score = score
    };
}
