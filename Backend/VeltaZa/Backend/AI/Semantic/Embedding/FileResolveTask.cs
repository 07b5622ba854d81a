using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// A changed file's content to resolve for its source (ResolveTaskMapper): its path, the source, and the order of resolving
/// (the lower first).
/// </summary>
internal sealed record FileResolveTask(string Path, FileSystemSourceDescriptor Source, int Priority);
