// Aliases of part 003 (file system) for the file text service (helper ftext): its reader, searcher, request and contract.
global using gh_eval_av4 = VeltaZa.Backend.FileSystem.FileTextReader;
global using gh_eval_az9 = VeltaZa.Backend.FileSystem.FileTextSearcher;
global using gh_eval_az5 = VeltaZa.FileSystem.FileLinesRequest;
global using gh_eval_avp = VeltaZa.Backend.FileSystem.IFileTextAppService;
global using gh_eval_a0d = VeltaZa.Backend.FileSystem.Search.Argument.PathArgument;
global using gh_eval_a0f = VeltaZa.Backend.FileSystem.Search.Argument.CustomQueryArgument;
global using gh_eval_a0g = VeltaZa.Backend.FileSystem.Search.Argument.PagedQueryArgument;
