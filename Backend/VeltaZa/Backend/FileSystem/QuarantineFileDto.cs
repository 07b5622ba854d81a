using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file kept in the quarantine: where it was, why it was moved, when it expires.
/// </summary>
public class QuarantineFileDto
{
    public string Id { get; set; }

    public string OriginalPath { get; set; }

    public long Size { get; set; }

    public string Reason { get; set; }

    public DateTime QuarantinedAtUtc { get; set; }

    public DateTime ExpiresAtUtc { get; set; }
}
