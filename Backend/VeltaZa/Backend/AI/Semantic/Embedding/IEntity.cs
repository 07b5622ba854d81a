namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// A row with an id of <typeparamref name="TKey"/>.
/// </summary>
internal interface IEntity<TKey>
{
    TKey Id { get; }
}
