using Onnx = VeltaZa.Backend.AI.Onnx;

namespace VeltaZa.Backend.AI.Semantic.Dtos
{
    /// <summary>
    ///     统一的文件搜索结果 DTO
    ///     同时支持 XML 序列化（用于前端 API）和 JSON 缓存（用于 Redis）
    /// </summary>
    public class FileSearchResultDto
    {
        /// <summary>
        ///     文件夹/文件名路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        ///     相似度分数（0-1，越高越相似，基于 1 - 欧氏距离归一化）
        /// </summary>
        /// <remarks>
        ///     使用 <see cref="SummarySimilarityCalculator.CalculateSimilarity(float)" /> 计算相似度：
        ///     ● 欧氏距离 0   相似度 1.0（完全相同）
        ///     ● 欧氏距离 ≈ 0.85   相似度 ≈ 0.5（阈值点）
        ///     ● 欧氏距离 ≈ SqrtTwo (~1.414)   相似度 0.0（完全不相似）
        /// </remarks>
        public uint Rank { get; set; }

        /// <summary>
        ///     文件来源 ID（如：7.1、8.2）
        /// </summary>
        public string SourceId { get; set; }

        /// <summary>
        ///     文件标注
        /// </summary>
        public string Annotation { get; set; }

        /// <summary>
        ///     文件扩展属性（标记）
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        ///     文件定位容器
        /// </summary>
        public int Pin { get; set; }

        /// <summary>
        ///     文件创建时间
        /// </summary>
        public string CreatedTime { get; set; }

        /// <summary>
        ///     文件修改时间
        /// </summary>
        public string ModifiedTime { get; set; }

        /// <summary>
        ///     文件访问时间
        /// </summary>
        public string AccessTime { get; set; }

        /// <summary>
        ///     文件大小（字节，64 位无符号整数）
        /// </summary>
        public ulong Size { get; set; }

        /// <summary>
        ///     文件类型
        /// </summary>
        public string Kind { get; set; }

        /// <summary>
        ///     文件名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     文件扩展名
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        ///     索引创建时间
        /// </summary>
        public string IndexAppend { get; set; }

        /// <summary>
        ///     索引内部空间区
        /// </summary>
        public string IndexSpace { get; set; }

        /// <summary>
        ///     摘要向量类型
        /// </summary>
        /// <remarks>
        ///     表示搜索使用的向量类型（Summary, Template, Negative, Centroid）
        ///     可用于区分搜索模式或进行相似度排序
        /// </remarks>
        public Onnx.Contract.FileSummaryVectorType SummaryType { get; set; } =
            Onnx.Contract.FileSummaryVectorType.Any;

        /// <summary>
        ///     标签数组（用于多标签索引文件）
        /// </summary>
        public string[] Tags { get; set; }

        /// <summary>
        ///     摘要向量类型（文本说明）
        /// </summary>
        public string SummaryTypeType { get; set; }
    }
}
