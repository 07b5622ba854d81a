using System.Collections.Generic;
using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// StatsResult
/// </summary>
internal class StatsResult
{
    /// <summary>
    /// Storage total space
    /// </summary>
    public long TotalSize { set; get; }

    /// <summary>
    /// Easy search directory size
    /// </summary>
    public long SimpleIndexSize { set; get; }

    /// <summary>
    /// Intelligent search index directory size
    /// </summary>
    public long SmartIndexSize { set; get; }

    /// <summary>
    /// Log directory size
    /// </summary>
    public long LogSize { set; get; }

    /// <summary>
    /// Extension directory size
    /// </summary>
    public long UserExtensionSize { set; get; }

    /// <summary>
    /// Whether optimization and cleaning are in progress
    /// </summary>
    public bool isCleaningOrOptimizing { set; get; }
}

/// <summary>
/// OptimizeCleanInput
/// </summary>
internal class OptimizeCleanInput
{
    /// <summary>
    /// Whether to clear the logs after cleaning
    /// </summary>
    public bool ClearLog { get; set; }
}

/// <summary>
/// OptimizeCleanResult
/// </summary>
internal class OptimizeCleanResult
{
    /// <summary>
    /// Space before optimization
    /// </summary>
    public StatsResult BeforeSize { get; set; }

    /// <summary>
    /// Space after optimization
    /// </summary>
    public StatsResult AfterSize { get; set; }
}

/// <summary>
/// Search for pagination results
/// </summary>
internal class SearchFileResult : PaginatedResult<FileSystemInfoWrapper>
{
    /// <summary>
    /// Search for pagination results
    /// </summary>
    /// <param name="source"></param>
    public SearchFileResult(IPaginated<FileSystemInfoWrapper> source)
        : base(source)
    {
    }

    /// <summary>
    /// Each file group of search keywords
    /// </summary>
    public Dictionary<string, string[]> FieldWords { get; set; }
}
