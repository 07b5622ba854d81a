using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file a search found.
/// </summary>
public class SearchResultDto
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? Path { get; set; }

    public string? Directory { get; set; }

    public string? Extension { get; set; }

    public long Size { get; set; }

    public DateTime CreatedAtUtc { get; set; }

    public DateTime LastWriteAtUtc { get; set; }

    public float Score { get; set; }

    /// <summary>The search that found it (Lexical: name, path and content; FileName: name and path).</summary>
    public string? From { get; set; }
}
