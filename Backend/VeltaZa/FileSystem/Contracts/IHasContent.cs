namespace VeltaZa.FileSystem.Contracts;

/// <summary>A resolve result that holds a file's text.</summary>
internal interface IHasContent
{
    string Content { get; }
}
