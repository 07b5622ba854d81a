/*
 * Turns raw composite embeddings into the query vectors for a feature type, using the handler
 * chosen by FeatureHandlerFactory. It falls back to Hybrid when the classifier has no feature map
 * entries. It also offers a linear rescaling of per-vector weights into a target range.
 */
using System;
using System.Collections.Generic;
using VeltaZa.Backend.AI.Onnx.Contract;
using VeltaZa.Backend.AI.Onnx;
using VeltaZa.Backend.AI.Semantic.Feature.FeatureHandlers;
using Microsoft.Extensions.Logging;
using static VeltaZa.Backend.AI.Onnx.Contract.FileSummaryVectorType;

namespace VeltaZa.Backend.AI.Semantic.Feature;

/// <summary>
///     语义组合编码器 V2 - 支持 MCC 扩展 Feature_Map
/// </summary>
public class SemanticCompositeEncoder(VectorClassifier vClassifier, ILogger<SemanticCompositeEncoder> logger = null)
{
    /// <summary>
    /// 是否启用了 Index Model
    /// </summary>
    public bool IsIndexUpdated = true;

    /// <summary>
    ///     组装特征向量（按需选择维度）
    /// </summary>
    /// <param name="raw">原始编码结果</param>
    /// <param name="customWeight">自定义权重（可选）</param>
    /// <param name="featureType">特征类型</param>
    /// <returns>特征组装结果</returns>
    public FeatureAssemblyResult AssembleFeatureVector(
        SemanticCompositeResult raw,
        float? customWeight,
        FeatureType featureType)
    {
        // With an empty feature map, the requested type is ignored and every request is built as
        // Hybrid.
        if (IsFeatureMapEmpty()) featureType = FeatureType.Hybrid;
        
        // 1. 通过工厂获取策略
        var handler = FeatureHandlerFactory.GetHandler(featureType);

        // 2. 执行策略
        var result = handler.Assemble(raw, customWeight);

        return result;
    }

    private bool IsFeatureMapEmpty() => vClassifier.GetFeatureMapCount() == 0;

    /// <summary>
    ///     通用加权归一化算法（原地修改，极其高效）
    /// </summary>
    public void ApplyCustomVectorWeights<T>(
        List<(float[] vector, VectorWeight weight)> indexedItems,
        List<T> finalTargets,
        double targetMin,
        double targetMax)
    {
        // An empty list returns at once and leaves the list untouched.
        var n = indexedItems.Count;
        if (n == 0)
            return;

        // 映射系数计算：将原始权重 [根据实际情况约0.05-0.3] 映射至用户要求的 [min, max]
        // 使得最小的系数（1.0）产生最小的相似度收缩（0.25），最大的系数产生最高的相似度（接近1.0）
        var k = (targetMax - targetMin) / (VectorClassifier.GetGlobalMaxCoefficient() - 1.0);
        var b = targetMin - k;

        // 直接修改原文件编码列表中的权重值
        for (var i = 0; i < n; i++)
            indexedItems[i] = indexedItems[i] with
            {
                weight = (float)(indexedItems[i].weight * k + b)
            };
    }
}
