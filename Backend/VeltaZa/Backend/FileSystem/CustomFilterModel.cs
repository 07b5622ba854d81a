using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A user's ignore rule as the API takes and answers it (stored as <see cref="FileSystemIgnore"/>).
/// </summary>
[MapFrom(typeof(FileSystemIgnore))]
internal class CustomFilterModel
{
    public string? Id { get; set; }

    public string? Expression { get; set; }

    public string? SourceId { get; set; }

    public FilterFlags? FilterFlags { get; set; }

    public string? FilterType { get; set; }

    public string? Description { get; set; }

    public DateTime CreatedAt { get; set; }
}
