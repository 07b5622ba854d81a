namespace VeltaZa.Backend.AI.Semantic.Feature;

/// <summary>
///     特征处理接口
/// </summary>
public interface IFeatureHandler
{
    /// <summary>
    ///     是否能处理该类型
    /// </summary>
    bool CanHandle(FeatureType featureType);

    /// <summary>
    ///     执行特征组装
    /// </summary>
    FeatureAssemblyResult Assemble(SemanticCompositeResult raw, float? customWeight);
}
