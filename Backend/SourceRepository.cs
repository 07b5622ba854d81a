using VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// The sources' state over the source registry: every source that is not being removed.
/// </summary>
internal class SourceRepository : ISourceRepository
{
    private readonly IFileSystemSourceRegistry _registry;

    public SourceRepository(IFileSystemSourceRegistry registry)
    {
        _registry = registry;
    }

    public SourceState GetState()
    {
        return new SourceState(_registry.GetSources());
    }
}
