/*
 * Describes a stored index and its runtime state, plus a separate base shape that carries the
 * settings needed to start indexing a directory. IndexInfo combines persisted fields (id, volume,
 * versions, status) with runtime-only ones: RuntimeState, which starts as NoRun, and a cached sort
 * analyzer.
 */
using Collections.Pooled;
using Priravio.Core;
using Priravio.Data.Entity.Identity;
using System.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using static Priravio.Core.Business.CoreTypes;

namespace VeltaZa.Backend.FileSystem
{
    [DebuggerDisplay("Id={Id}, Directory={Directory}, IndexVersion={IndexVersion}, IndexType={IndexType}, Status={Status}, IndexingOptions={IndexingOptions}, ContentResolveOptions={ContentResolveOptions}")]
    class IndexInfo : IIndexInfo, IIndex
    {
        public string? Id { get; set; }

        public VolumeName? Volume { get; set; }

        public string? Directory { get; set; }

        public IndexingOptions IndexingOptions { get; set; }
        public ContentResolveOptions ContentResolveOptions { get; set; }

        public IndexType IndexType { get; set; }

        public int IndexVersion { get; set; }

        public int SemanticIndexVersion { get; set; }

        public IndexStatus Status { get; set; }

        /// <summary>
        /// 索引状态文本
        /// </summary>
        public string? StatusText { get; set; }

        /// <summary>
        /// 是否为网络驱动器
        /// </summary>
        public bool IsNetworkDrive { get; set; }

        /// <summary>
        /// 运行时索引状态
        /// </summary>
        public IndexState RuntimeState { get; set; } = IndexState.NoRun;

        /// <summary>
        /// 网络凭据（网络路径索引时使用）
        /// </summary>
        public NetworkCredential? Credential { get; set; }

        /// <summary>
        /// 运行时排序词法分析器（懒初始化）
        /// </summary>
        private SortQueryAnalyzer? SortQueryAnalyzerField ;
        public SortQueryAnalyzer SortQueryAnalyzer
        {
            get
            {
                // The analyzer is built once, on first read, from IndexVersion and IndexingOptions
                // as they are at that moment. Changing either property later does not rebuild it,
                // so set them before the first access.
                SortQueryAnalyzerField ??= new SortQueryAnalyzer(IndexVersion, IndexingOptions);
                return SortQueryAnalyzerField;
            }
        }
    }

    /// <summary>
    /// 索引启动信息
    /// </summary>
    [DebuggerDisplay("Directory={Directory}, IndexType={IndexType}, IndexingOptions={IndexingOptions}, ContentResolveOptions={ContentResolveOptions}")]
    class IndexInfoBase
    {
        /// <summary>
        /// Startup settings with no identity, version or status; IndexStartInfo adds those fields
        /// on top of this class.
        /// </summary>
        public string? Directory { get; set; }

        public IndexType IndexType { get; set; }

        public IndexingOptions IndexingOptions { get; set; }
        public ContentResolveOptions ContentResolveOptions { get; set; }
        public NetworkCredential? Credential { get; set; }
        public bool IsNetworkDrive { get; set; }
    }
}
