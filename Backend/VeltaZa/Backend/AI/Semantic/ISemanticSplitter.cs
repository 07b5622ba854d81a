using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Cuts an indexed file into the text fragments to embed, in batches (FileNameSemanticSplitter: its name;
/// FileContentSemanticSplitter: its text); the splitters run by priority.
/// </summary>
internal interface ISemanticSplitter
{
    int Priority { get; }

    SemanticSplitResult Split(SemanticSplitOptions options, FileResolveArtifact artifact, IndexedFileItem item, FileSystemSourceDescriptor source);
}
