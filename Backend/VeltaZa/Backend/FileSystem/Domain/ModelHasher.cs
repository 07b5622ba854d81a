using System;

namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// The hash of a source model that its filter rules are kept under (tz_FileSystemIgnore.SourceId): its id, in hex.
/// </summary>
internal readonly struct ModelHasher(Guid id)
{
    public string ToHexHash() => id.ToString("N");
}
