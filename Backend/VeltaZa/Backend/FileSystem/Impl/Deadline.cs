using System;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A point in time after which work stops; none when not given.</summary>
internal readonly struct Deadline
{
    private readonly DateTime? _at;

    private Deadline(DateTime? at)
    {
        _at = at;
    }

    public static Deadline From(DateTime? at) => new(at);

    public bool IsPassed => _at.HasValue && DateTime.UtcNow >= _at.Value;
}
