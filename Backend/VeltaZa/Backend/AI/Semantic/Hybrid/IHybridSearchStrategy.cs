using System.Threading.Tasks;
using VeltaZa.Backend.AI.Semantic.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
///     混合搜索策略接口
/// </summary>
public interface IHybridSearchStrategy
{
    /// <summary>
    ///     执行混合搜索
    /// </summary>
    /// <param name="requests">搜索请求列表</param>
    /// <param name="options">混合搜索选项</param>
    /// <param name="classifier">向量分类器</param>
    /// <param name="candidateIds">可选的候选资源 ID 列表（用于预筛选）</param>
    /// <returns>排序后的搜索结果</returns>
    Task<HybridSearchResult[]> SearchAsync(
        HybridSearchRequest[] requests,
        HybridSearchOptions options,
        VectorClassifier classifier,
        string[] candidateIds = null);
}
