namespace VeltaZa.Backend.FileSystem.Store;

/// <summary>
/// The store of the states the parts keep on the file system (&lt;data directory&gt;/Store), each under its type's name.
/// </summary>
internal interface IFileSystemStore
{
    /// <summary>Makes sure the state of <typeparamref name="TState"/> exists: an absent one is written as a new state.</summary>
    Task InitializeStateAsync<TState>(string identity, Type initializer) where TState : class, new();
}
