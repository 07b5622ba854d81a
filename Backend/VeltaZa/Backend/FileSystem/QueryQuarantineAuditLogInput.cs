using System;

namespace VeltaZa.Backend.FileSystem;

public class QueryQuarantineAuditLogInput
{
    public DateTime? FromUtc { get; set; }

    public DateTime? ToUtc { get; set; }

    public string? Operation { get; set; }

    /// <summary>Part of the target (any case).</summary>
    public string? Keyword { get; set; }

    /// <summary>At most this many entries, newest first (default 100).</summary>
    public int MaxCount { get; set; } = 100;
}
