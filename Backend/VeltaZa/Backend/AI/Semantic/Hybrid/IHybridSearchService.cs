using System.Threading.Tasks;
using VeltaZa.Backend.AI.Semantic.Contracts;
using VeltaZa.Backend.AI.Semantic.Dtos;

namespace VeltaZa.Backend.AI.Semantic.Hybrid;

/// <summary>
/// 混合搜索服务接口
/// </summary>
public interface IHybridSearchService
{
    /// <summary>
    ///     切换向量模式（同时管理 VectorClassifier 和 VectorGenerator）
    /// </summary>
    /// <param name="mode">目标向量模式</param>
    void SwitchVectorMode(VectorMode mode);
    
    /// <summary>
    /// 执行混合搜索
    /// </summary>
    /// <param name="request">搜索请求</param>
    /// <returns>搜索结果响应</returns>
    Task<HybridSearchResponse> SearchAsync(HybridSearchServiceRequest request);
}
