using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A row of tz_FileSystem (<c>Entity</c>): the id, the row's version for optimistic locking, the file's version and
/// latest version, its creation and setup times; the path is the entity's own (see <see cref="EntityFileSystem"/>).
/// </summary>
internal abstract class Entity
{
    public string Id { get; set; }

    public int RowVersion { get; set; }

    public int Version { get; set; }

    public int LatestVersion { get; set; }

    public DateTime CreatedAtUtc { get; set; }

    public DateTime SetupAtUtc { get; set; }

    public abstract string Path { get; set; }
}
