using Priravio.Modularity;

namespace VeltaZa.Backend.AI.Onnx;

/// <summary>
/// The ONNX side of the AI modules (the predictors register themselves; this module adds nothing).
/// </summary>
internal class AIOnnxModule : PriravioModule
{
}
