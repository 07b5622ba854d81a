using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// One operation of the quarantine.
/// </summary>
public class QuarantineAuditLogDto
{
    public DateTime TimeUtc { get; set; }

    /// <summary>QuarantineFile, RestoreFile, PurgeFile, RestoreSearchSource, PurgeSearchSource.</summary>
    public string Operation { get; set; }

    /// <summary>The file's path or the source's folder.</summary>
    public string Target { get; set; }

    public string? Detail { get; set; }
}
