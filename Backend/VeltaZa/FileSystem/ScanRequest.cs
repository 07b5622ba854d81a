/*
 * Describes one scan request: a source id, a directory, whether that directory is included or
 * excluded, and an index type. The attribute links it to ScanRequestOld, the older shape that
 * ScanRequestList converts from.
 */
using System.Diagnostics;
using System.Text.Json.Serialization;
using VeltaZa.FileSystem.Interface;


namespace VeltaZa.FileSystem
{
    /// <summary>
    /// 扫描请求
    /// </summary>
    [DebuggerDisplay("SourceId = {SourceId}, Directory = {Directory}, FilterType = {FilterType}")]
    [BlogContractFrom(typeof(ScanRequestOld))]
    class ScanRequest
    {

        public ScanRequest() { }
        public ScanRequest(string sourceId, string directory, ScanFilterType filterType)
        {
            SourceId = sourceId;
            Directory = directory;
            FilterType = filterType;
        }

        public string SourceId { get; set; }

        public string Directory { get; set; }

        /// <summary>
        /// 过滤类型，包含还是排除
        /// </summary>
        public ScanFilterType FilterType { get; set; }

        public IndexType IndexType { get; set; }

        /// <summary>
        /// Copies only Directory, so SourceId is null and FilterType and IndexType keep their enum
        /// defaults.
        /// </summary>
        public ScanRequest CloneDirectory()
        {
            return new ScanRequest { Directory = Directory };
        }
    }
}
