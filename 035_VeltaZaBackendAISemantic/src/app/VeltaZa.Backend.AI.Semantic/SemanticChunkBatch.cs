using System;
using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic;

internal sealed class SemanticChunkBatch {
    public required int Index { get; init; }
    public required IReadOnlyList<gh_eval_a8p> Fragments { get; init; }
    public required Func<IReadOnlyList<float[]>, IReadOnlyList<SemanticEmbedPayload>> CreateResults { get; init; }
}
