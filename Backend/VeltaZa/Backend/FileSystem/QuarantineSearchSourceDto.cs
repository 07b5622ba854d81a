using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A removed search source kept in the quarantine.
/// </summary>
public class QuarantineSearchSourceDto
{
    public string Id { get; set; }

    public string Path { get; set; }

    public string StatusText { get; set; }

    /// <summary>When the source was removed (UTC).</summary>
    public DateTime QuarantinedAtUtc { get; set; }

    /// <summary>From when a purge deletes it (UTC).</summary>
    public DateTime ExpiresAtUtc { get; set; }
}
