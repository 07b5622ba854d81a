// Aliases of part 010 for searching files: the searcher SearchAppService runs.
global using SearchTreeQueryInput = VeltaZa.Backend.Search.Contracts.Models.SearchRequest;
