namespace VeltaZa.Backend.FileSystem;

/// <summary>A startup item with a name for the logs.</summary>
internal interface INamedStartupItem
{
    string Name { get; }
}
