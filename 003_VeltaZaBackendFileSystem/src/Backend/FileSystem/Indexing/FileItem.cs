using System;

namespace VeltaZa;

/// <summary>
/// A file or folder read from the disk, with its times and size (gh_eval_oo).
/// </summary>
internal class FileItem : gh_eval_ol
{
    /// <summary>
    /// Gets or sets the id of the item's entry, or null when it has none.
    /// </summary>
    public string Id { get; set; }

    public string Name { get; set; }

    public string Extension { get; set; }

    public string Directory { get; set; }

    public gh_eval_ok FileType { get; set; }

    public long Size { get; set; }

    public DateTime CreatedAtUtc { get; set; }

    public DateTime LastWriteAtUtc { get; set; }

    public DateTime LastAccessAtUtc { get; set; }
}
