using Priravio.Modularity;

namespace VeltaZa.Backend.Embedding;

/// <summary>
/// The embeddings: the ONNX side of the AI modules, whose predictors register themselves.
/// </summary>
[DependsOn(typeof(VeltaZa.Backend.AI.Onnx.AIOnnxModule))]
internal class EmbeddingModule : PriravioModule
{
}
