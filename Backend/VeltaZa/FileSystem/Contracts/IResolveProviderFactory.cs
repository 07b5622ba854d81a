namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// The provider hook of the index setup and change processor: the resolve provider a feature runs on the files of a
/// source, none where the source does not ask for the feature.
/// </summary>
internal interface IResolveProviderFactory
{
    ResolveProviderBase<IndexedFile, string>? Create(FileSystemSourceDescriptor source);
}
