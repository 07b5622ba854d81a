using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Makes the splitter of a source, or null when the source's options leave its kind of semantics off.
/// </summary>
internal interface ISemanticSplitterFactory
{
    ISemanticSplitter? Create(FileSystemSourceDescriptor source);
}
