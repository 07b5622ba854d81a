namespace VeltaZa;

/// <summary>
/// A searched document: its name, folder and path (IFileDocument).
/// </summary>
internal interface IFileDocument
{
    string Name { get; }

    string Directory { get; }

    string Path { get; }
}
