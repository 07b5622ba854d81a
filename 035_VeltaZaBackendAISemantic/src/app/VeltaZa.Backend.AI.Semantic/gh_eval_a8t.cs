using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Cuts an indexed file into the text fragments to embed, in batches (FileNameSemanticSplitter: its name;
/// FileContentSemanticSplitter: its text); the splitters run by priority.
/// </summary>
internal interface gh_eval_a8t
{
    int Priority { get; }

    gh_eval_a8s Split(gh_eval_a8o options, FileResolveArtifact artifact, IndexedFileItem item, FileSystemSourceDescriptor source);
}
