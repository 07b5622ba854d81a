using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using Priravio.Extensions.Abstractions;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// ONNX模型包装
/// </summary>
public class OnnxModelWrapper : IDisposable
{
    String _modelPath;
    InferenceSession _session;
    private readonly string _inputName;

    /// <summary>
    /// 实例化
    /// </summary>
    /// <param name="modelPath"></param>
    public OnnxModelWrapper(String modelPath)
    {
        _modelPath = modelPath;

        var options = new SessionOptions();

        // 启用 DML 提供者
        // index 通常 0 是显卡
        options.AppendExecutionProvider_DML(0);

        _session = new InferenceSession(_modelPath, options);

        // Only the first input is checked; in NHWC layout index 3 is the channel count.
        var meta = _session.InputMetadata.Values.First();
        var dimensions = meta.Dimensions;
        // wd 14 的模型输入 NHWC
        if (dimensions[0] != -1 && dimensions[3] != 3)
        {
            throw new ArgumentException("ONNX模型文件使用错误");
        }

        // Every tensor passed to RunInference is bound to this one name, so other model inputs are
        // never fed.
        _inputName = _session.InputMetadata.Keys.First();
    }

    /// <summary>
    /// 推参
    /// </summary>
    /// <param name="inputTensor">image tensor</param>
    /// <returns>Dense tensor</returns>
    public DenseTensor<float> RunInference(DenseTensor<float> inputTensor)
    {
        // 3. 创建输入 - 仍然使用 DenseTensor，但转换为 Tensor<float>
        var inputs = new List<NamedOnnxValue>
        {
            NamedOnnxValue.CreateFromTensor(_inputName, inputTensor)
        };

        // 4. 运行推理
        var results = _session.Run(inputs);

        // 5. 获取结果
        var result = results.First();
        // Only the first output is returned, as a float DenseTensor.
        return (DenseTensor<float>)result.Value;
    }

    /// <summary>
    /// Releases the session; RunInference cannot be called afterwards.
    /// </summary>
    public void Dispose() => _session.Dispose();
}
