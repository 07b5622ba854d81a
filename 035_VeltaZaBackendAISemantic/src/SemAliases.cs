// Aliases of the semantic part (helper wai).

// SemanticIndexSettings' indexing options are the file index's IndexingOptions (041).
global using IndexingOptions = VeltaZa.FileSystem.SearchEngine.Index.IndexingOptions;

// A semantic chunk batch's results (gh_eval_a8q), made by gh_eval_a84.eval_a(index, text, embedding), are the embed payloads
// SemanticEmbedPayloadFactory makes.
global using gh_eval_a8q = VeltaZa.Backend.AI.Semantic.SemanticEmbedPayload;
global using gh_eval_a84 = VeltaZa.Backend.AI.Semantic.SemanticEmbedPayloadFactory;
