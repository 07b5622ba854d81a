/*
 * Record snapshot of file-system change processing that pairs a processed-file count and a backlog
 * count with scan states keyed by string, and reports whether any scan is still running.
 */
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace Priravio.Www.BlazorApp.Services.State
{
    [DebuggerDisplay("ProcessedCount = {ProcessedCount}")]
    public record FileSystemChangeState
    {
        /// <summary>
        /// 已处理文件数
        /// </summary>
        public int ProcessedCount { get; init; }

        public ImmutableDictionary<string, FileSystemScanState> ChangeScans { get; init; }

        /// <summary>
        /// 待处理文件数 (队列积压)
        /// </summary>
        public int PendingCount { get; set; }

        public bool HasActiveScans()
        {
            // Returns false for an empty dictionary; throws if ChangeScans was never initialised.
            return ChangeScans.Any(x =>
                x.Value.Status is FileSystemChangeDetectStatus.Pending
                    or FileSystemChangeDetectStatus.InProgress);
        }
    }
}
