namespace VeltaZa.Indexing.Contracts {
	/// <summary>
	/// The resources an indexing task of type <typeparamref name="TTask"/> uses for a source, in a context <typeparamref name="TContext"/>.
	/// </summary>
	internal interface IIndexingResourceProfile<TTask, TContext> {
	}
}
