namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>What an index job is started with: its folders and whether it indexes content.</summary>
internal class IndexStartInfo
{
    private readonly IndexProviderSet _providers;

    public IndexStartInfo(IndexProviderSet providers, bool includeContent)
    {
        _providers = providers;
        IncludeContent = includeContent;
    }

    public bool IncludeContent { get; }

    public IndexProviderSet GetProviderSet() => _providers;
}
