namespace VeltaZa.Backend.FileSearch.Semantic;

/// <summary>
/// An item whose text is cut into vectorized chunks; its id names the chunks (IndexNameHelper.GetName).
/// </summary>
public interface IItem
{
    string Id { get; }
}
