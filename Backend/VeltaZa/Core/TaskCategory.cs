namespace VeltaZa.Core;

/// <summary>
/// 任务分类常量（跨模块通用）。
/// 新增模块类型时只需追加常量。
/// </summary>
internal class TaskCategory
{
    /// <summary>安全问题</summary>
    public const string SecurityIssue = "SecurityIssue";

    /// <summary>超能查询</summary>
    public const string UltraQuery = "UltraQuery";

    /// <summary>
    /// Embedding 查询的 Query 解析
    /// </summary>
    public const string EmbeddingQueryParse = "EmbeddingQueryParse";

    /// <summary>
    /// Embedding 查询的关键词聚合
    /// </summary>
    public const string EmbeddingQueryKeywordAggregate = "EmbeddingQueryKeywordAggregate";

    /// <summary>
    /// 标签比转换
    /// </summary>
    public const string TagRatioConvert = "TagRatioConvert";

    /// <summary>
    /// Lucene 相似度查询
    /// </summary>
    public const string LuceneSimilarityQuery = "LuceneSimilarityQuery";

    /// <summary>
    /// 查询催化剂
    /// </summary>
    public const string QueryCatalyzer = "QueryCatalyzer";

    /// <summary>
    /// 自定义评分器
    /// </summary>
    public const string CustomScorer = nameof(CustomScorer);

    /// <summary>
    /// 词载
    /// </summary>
    public const string TermPayload = nameof(TermPayload);

    /// <summary>
    /// 获取词向量
    /// </summary>
    public const string GetTermVector = nameof(GetTermVector);

    /// <summary>
    /// 获取确切词项
    /// </summary>
    public const string GetExactTerm = nameof(GetExactTerm);

    /// <summary>
    /// 识别标签查询
    /// </summary>
    public const string RecognitionTagQuery = nameof(RecognitionTagQuery);

    /// <summary>
    /// 字段搜索类型构建
    /// </summary>
    public const string FieldSearchTypeBuild = nameof(FieldSearchTypeBuild);

    /// <summary>
    /// 搜索引擎选择
    /// </summary>
    public const string SearchEngineSelect = nameof(SearchEngineSelect);

    /// <summary>
    /// 搜索树动态搜索的搜索引擎源列表
    /// </summary>
    public const string SearchTreeDynamicSearchEngineSources = nameof(SearchTreeDynamicSearchEngineSources);

    /// <summary>
    /// 语义查询相似性评分阈值
    /// </summary>
    public const string SemanticQuerySimilarityMinRelevanceScore = nameof(SemanticQuerySimilarityMinRelevanceScore);

    /// <summary>
    /// 改变索引进度
    /// </summary>
    public const string ChangeIndexProcess = nameof(ChangeIndexProcess);

    /// <summary>
    /// 索引批次——正向索引
    /// </summary>
    public const string IndexingBatchPositiveIndex = nameof(IndexingBatchPositiveIndex);

    /// <summary>
    /// 索引调度器——批编排计时重置
    /// </summary>
    public const string IndexingSchedulerBatchPlanTimeReset = nameof(IndexingSchedulerBatchPlanTimeReset);

    /// <summary>
    /// 面容观察赋值
    /// </summary>
    public const string FaceObservationAssignment = nameof(FaceObservationAssignment);

    /// <summary>
    /// 通过嵌入向量查询相似人脸
    /// </summary>
    public const string QuerySimilarFacesByEmbedding = nameof(QuerySimilarFacesByEmbedding);

    /// <summary>
    /// 词载（复杂）
    /// </summary>
    public const string TermPayloadComplex = nameof(TermPayloadComplex);

    /// <summary>
    /// 前端
    /// </summary>
    public const string Frontend = nameof(Frontend);
}
