namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// An item whose text spans are embedded and stored (a file of the file table): the spans' KnowledgeId.
/// </summary>
internal interface IKnowledge
{
    string Id { get; }
}
