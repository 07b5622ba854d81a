/*
 * Marks where a fetch stopped by storing the last fetched file and its UTC fetch time from a fetch
 * result, along with the progress and a status that defaults to Normal.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem;

[DebuggerDisplay("LastFile = {LastFile}, LastFetchAtUtc = {LastFetchAtUtc}")]
internal class FileFetchCheckpoint
{
    /// <summary>
    /// Set only by the constructor, because Status has no init setter, unlike the other properties.
    /// </summary>
    private readonly FetchStatus _status;

    public FileFetchCheckpoint(FileFetchResult fetchResult, FetchProgress progress,
        FetchStatus status = FetchStatus.Normal)
    {
        LastFile = fetchResult.File;
        LastFetchAtUtc = fetchResult.FetchedAtUtc;
        Progress = progress;
        _status = status;
    }

    public FileEntry LastFile { get; init; }

    public DateTime LastFetchAtUtc { get; init; }

    public FetchProgress Progress { get; init; }

    public FetchStatus Status => _status;

    /// <summary>
    /// Both counts are read live from Progress.
    /// </summary>
    public int ProcessedCount => Progress.ProcessedCount;

    public int TotalCount => Progress.TotalCount;
}
