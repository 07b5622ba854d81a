namespace VeltaZa.AI.Indexing;

/// <summary>
/// The quantized vectors of the semantic index (a singleton the semantic indexing module registers).
/// </summary>
internal class QuantizedVectors
{
}
