using System.Diagnostics;
using System.Runtime.CompilerServices;

using Priravio.Redux.Core;

namespace VeltaZa.Backend.FileSystem.Foundation;

/// <summary>
/// Defines the persistent state for a file system root, including its last processed file and the date of the last
/// fetch operation.
/// </summary>
/// <remarks>The FileSystemRootState struct is used to track progress and persist information about the
/// most recent file processed and when the last fetch occurred.</remarks>
#pragma warning disable IDE0018
#pragma warning disable CA2252
#pragma warning disable S2360
#pragma warning disable S1858
[DebuggerDisplay("LastFile = {LastFile}, LastFetchAtUtc = {LastFetchAtUtc}")]
internal struct FileSystemRootState
{
    /// <summary>
    /// Gets or sets the file system entry associated with the current root state, if available.
    /// </summary>
    /// <remarks>Use this property to access or set the file system entry representing the root
    /// state. The value is null if no file system entry has been assigned.</remarks>
    public FileSystemEntry? LastFile { get; set; }

    /// <summary>
    /// The time at which the entry was last fetched from the data store.
    /// </summary>
    public DateTime LastFetchAtUtc { get; set; }

    /// <summary>
    /// default(FileSystemRootState) skips this constructor, leaving LastFile null and
    /// LastFetchAtUtc at DateTime.MinValue. Because this is a struct, each copy holds its own
    /// values, so setting a property on a copy leaves the original unchanged.
    /// </summary>
    public FileSystemRootState(FileSystemEntry? lastFile, DateTime lastFetchAtUtc)
    {
        LastFile = lastFile;
        // Stored as given; the value is not converted to UTC here.
        LastFetchAtUtc = lastFetchAtUtc;
    }
}
#pragma warning restore CA2252
#pragma warning restore IDE0018
#pragma warning restore S1858
#pragma warning restore S2360
