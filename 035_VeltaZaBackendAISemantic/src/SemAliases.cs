// Aliases of the semantic part (helper wai).

// SemanticIndexSettings' indexing options are the file index's IndexingOptions (041).
global using IndexingOptions = VeltaZa.FileSystem.SearchEngine.Index.IndexingOptions;
