namespace VeltaZa.Indexing.Contracts {
	/// <summary>
	/// Resolves the resource profile of an indexing task of type <typeparamref name="TTask"/> for a source.
	/// </summary>
	internal interface IIndexingResourceProfileResolver<TTask> {
		IIndexingResourceProfile<TTask, TContext>? ResolveForSource<TContext>(VeltaZa.FileSystem.Contracts.FileSystemSourceDescriptor fileSystemSource,
			IndexingResourceProfileOptions? profileOptions = null);
	}
}
