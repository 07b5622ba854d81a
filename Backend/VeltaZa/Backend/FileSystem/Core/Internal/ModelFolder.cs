/*
 * Holds one stored-file metadata record as a plain mutable property bag, with a debugger view that
 * shows its Id, FileId, Path and FileType.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.FileSystem.Core.Internal
{

    /// <summary>
    /// 物理文件元数据模型。
    /// </summary>
    [DebuggerDisplay("Id={Id},FileId={FileId},Path={Path},FileType={FileType}")]
    internal class ModelFolder
    {
        public long Id { get; set; }

        /// <summary>
        /// Nullable text kept separate from the FileType enum; nothing here links the two values.
        /// </summary>
        public string? Type { get; set; }

        /// <summary>
        /// 物理文件Id。
        /// </summary>
        public string? FileId { get; set; }

        /// <summary>
        /// No range is enforced here; it defaults to zero and is left out of the debugger view.
        /// </summary>
        public int FileVersion { get; set; }

        /// <summary>
        /// 物理路径。
        /// </summary>
        public string? Path { get; set; }

        /// <summary>
        /// 文件类型。
        /// </summary>
        public eFileType FileType { get; set; }

        /// <summary>
        /// 记录创建时间（UTC）。
        /// </summary>
        public DateTime CreatedAtUtc { get; set; }
    }
}
