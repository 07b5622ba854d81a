namespace VeltaZa.Indexing.Contracts {
	/// <summary>
	/// Options of a resolved indexing resource profile.
	/// </summary>
	internal sealed class IndexingResourceProfileOptions {
	}
}
