namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// An item known by its id.
/// </summary>
public interface IIdentifiable
{
    string Id { get; }
}
