namespace VeltaZa.Backend.AI.Semantic.Feature;

/// <summary>
///     特征组装结果
/// </summary>
public class FeatureAssemblyResult
{
    /// <summary>
    ///     正面特征向量
    /// </summary>
    public float[][] PositiveVectors { get; set; }

    /// <summary>
    ///     负面特征向量（可为 null）
    /// </summary>
    public float[][] NegativeVectors { get; set; }
}
