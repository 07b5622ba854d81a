/*
 * Verifies the semantic model is ready to run: it restores the model files when the completeness
 * check fails, then encodes one probe string with a new SentenceEncoder and asserts that exactly
 * one vector of SentenceEncoder.Dim floats comes back.
 */
using Priravio.Diagnostics;
using VeltaZa.AI;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// 语义特性预检测器。先做完整性校验, 不完整时恢复资源。
/// 资源就绪性校验: 用 1 条探针文本前馈一次, 验证 ORT session/tokenizer 的资源能否获取并返回预期形状的向量。
/// </summary>
internal class PredicationTester(SemanticModelFiles modelFiles, SemanticModelCache modelCache) : VeltaZa.Backend.AI.IPredicationTester
{
    private readonly SemanticModelFiles _modelFiles = modelFiles;
    private readonly SemanticModelCache _modelCache = modelCache;

    public void Predicate(VeltaZa.Backend.AI.ExecutionDeviceInfo deviceInfo, int batchSize, System.Action readyCallback = null)
    {
        if (!_modelFiles.IsComplete())
            _modelFiles.Restore(null);

        // Any device info that is not GPU device info leaves gpu null, and that null is passed on
        // to the encoder.
        var gpuDeviceInfo = deviceInfo as VeltaZa.Backend.AI.GpuExecutionDeviceInfo;
        GpuInfo gpu = gpuDeviceInfo?.Hardware;

        using var encoder = new SentenceEncoder(_modelFiles, _modelCache, gpu);
        float[][] encoded = encoder.Encode(new[] { "测试" }, default(System.Threading.CancellationToken));
        Assertion.Assert(encoded.Length == 1);
        Assertion.Assert(encoded[0].Length == SentenceEncoder.Dim);
    }
}
