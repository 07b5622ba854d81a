/*
 * Persists one update that combines an immutable array of source links into one target link, with
 * its progress held in State.
 */
using System.Collections.Immutable;

using Priravio.Ddd.Domain;

using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem.Entities;

public class FileUpdateRecord : Entity<long>
{
    public required ImmutableArray<FileLink> Sources { get; set; }

    public required FileLink Target { get; set; }

    public string? Description { get; set; }

    public UpdateRecordState State { get; set; }
}
