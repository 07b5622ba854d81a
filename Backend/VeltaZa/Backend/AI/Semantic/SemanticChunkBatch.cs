/*
 * Holds one numbered batch of text fragments, plus a function that turns float-array lists into
 * embed payloads.
 */
using System;
using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic;

internal sealed class SemanticChunkBatch {
    public required int Index { get; init; }
    public required IReadOnlyList<SemanticTextFragment> Fragments { get; init; }
    /// <summary>
    /// Takes one float array per list item and returns the resulting payloads.
    /// </summary>
    public required Func<IReadOnlyList<float[]>, IReadOnlyList<SemanticEmbedPayload>> CreateResults { get; init; }
}
