/*
 * Carries a file catalog's data as a record class, so two instances with equal property values
 * compare equal. Name is required at creation.
 */
using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem;

public record class FileCatalogDto
{
    public long Id { get; set; }
    public required string Name { get; set; }
    public string? Description { get; set; }
    public bool IsPublic { get; set; }
    public FileCatalogClass Class { get; set; }
    public string? Parameters { get; set; }
    public DateTime CreationTime { get; set; }
    public bool IsSynchronized { get; set; }
    public string? TempId { get; set; }
}
