using System;
using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// What a splitter cut from a file: how many fragments, the length of the text cut and the fragments in batches;
/// <see cref="Empty"/> is the empty split.
/// </summary>
internal sealed class SemanticSplitResult(int fragmentCount, int length, IEnumerable<SemanticChunkBatch> batches)
{
    public static readonly SemanticSplitResult Empty = new(0, 0, Array.Empty<SemanticChunkBatch>());

    public int FragmentCount { get; } = fragmentCount;

    public int Length { get; } = length;

    public IEnumerable<SemanticChunkBatch> Batches { get; } = batches;
}
