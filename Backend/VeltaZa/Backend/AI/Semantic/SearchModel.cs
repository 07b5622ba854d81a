/*
 * Groups result blocks under a knowledge or known id, as records and an array-backed DTO, each
 * printing its id and blocks through ToString.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace VeltaZa.Backend.AI.Semantic;

[DebuggerDisplay("KnowledgeId = {KnowledgeId}, Blocks = {Blocks}")]
internal record KnowledgeBlocksResult(string KnowledgeId, IEnumerable<KnowledgeBlockResult> Blocks)
{
    public override string ToString() => $"{{ Id = {KnowledgeId}, Blocks = {Blocks} }}";
}

[MapFrom(typeof(KnowledgeBlocksResult))]
[DebuggerDisplay("KnowledgeId = {KnowledgeId}, Blocks = {Blocks}")]
internal class KnowledgeBlocksDto
{
    /// <summary>
    /// Keeps a reference to the passed array as Blocks rather than copying it.
    /// </summary>
    public KnowledgeBlocksDto(string knowledgeId, KnowledgeBlockDto[] blocks)
    {
        KnowledgeId = knowledgeId;
        Blocks = blocks;
    }

    /// <summary>
    /// Blocks is an array, so it prints as the array's type name, not its elements.
    /// </summary>
    public override string ToString() => $"{{ Id = {KnowledgeId}, Blocks = {Blocks} }}";

    public string KnowledgeId { get; init; }

    public KnowledgeBlockDto[] Blocks { get; init; }
}

internal record KnownBlocksResult(string KnownId, IEnumerable<KnownBlockResult> Blocks)
{
    public override string ToString() => $"{{ Id = {KnownId}, Blocks = {Blocks} }}";
}
