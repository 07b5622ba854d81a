/*
 * Contract pairing an identifier with an IndexingOptionSet. Both properties are settable, so
 * implementers hold mutable hint state that callers fill in.
 */
using VeltaZa.FileSystem.SearchEngine.Analysis;
using VeltaZa.FileSystem.SearchEngine.Document;
using VeltaZa.FileSystem.SearchEngine.Query;
using VeltaZa.FileSystem.SearchEngine.Query.Judgers;
using VeltaZa.QueryLanguage.VeltaZa;

namespace VeltaZa.FileSystem.SearchEngine.Options;

interface IIndexingOptionsHint
{
	string Id { get; set; }

	IndexingOptionSet IndexingOptions { get; set; }
}
