/*
 * Transfer form of the change state: a processed-file count and scan-state DTOs.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Priravio.Www.Dtos.Configuration.State
{
    [DebuggerDisplay("ProcessedCount = {ProcessedCount}")]
    public record FileSystemChangeStateDto
    {
        /// <summary>
        /// 已处理文件数
        /// </summary>
        public int ProcessedCount { get; init; }

        /// <summary>
        /// A mutable dictionary here, unlike the immutable one in FileSystemChangeState.
        /// </summary>
        public Dictionary<string, FileSystemScanStateDto> ChangeScans { get; init; }


    }
}
