/*
 * Shared constant names: one string serves as both property and table name, plus two model file
 * names.
 */
namespace VeltaZa.Backend.AI.Semantic;

internal class SemanticConstants
{
    public const string Property = "SemanticFeature";
    public const string Table = "SemanticFeature";
    public const string ModelFileName = "model.onnx";
    public const string BigModelFileName = "model-big.onnx";
}
