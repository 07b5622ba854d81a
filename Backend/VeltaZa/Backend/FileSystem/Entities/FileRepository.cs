/*
 * Entity for a file repository: its name, visibility, read-only flag, class, required base path,
 * optional parameters, creation time, sync state and owning catalog.
 */
using Priravio.Ddd.Domain;
using Priravio.Ddd.Domain.Auditing;

using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem.Entities;

public class FileRepository : Entity<long>, Priravio.Ddd.Domain.Auditing.IHasCreationTime
{
    public required string Name { get; set; }

    public string? Description { get; set; }

    public bool IsPublic { get; set; }

    public bool Readonly { get; set; }

    public FileRepositoryClass Class { get; set; }

    /// <summary>
    /// Required, so every object initializer must set a base path.
    /// </summary>
    public required string BasePath { get; set; }

    public string? Parameters { get; set; }

    public DateTime CreationTime { get; set; }

    public bool IsSynchronized { get; set; }

    public string? TempId { get; set; }

    /// <summary>
    /// Both the catalog reference and CatalogId are nullable, so a repository may exist without a
    /// catalog.
    /// </summary>
    public FileCatalog? Catalog { get; set; }

    public long? CatalogId { get; set; }
}
