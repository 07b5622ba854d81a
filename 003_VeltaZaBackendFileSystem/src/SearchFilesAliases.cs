// Aliases of part 003 (file system) for searching files: the obfuscated names of the search arguments and results.
global using gh_eval_ka = VeltaZa.FileSystem.Searching.SearchScope;
global using gh_eval_axu = VeltaZa.FileSystem.Searching.DirectoryFilter;
global using gh_eval_ix = global::SortField;
global using gh_eval_aca = Priravio.Collections.Pagination.Pagination;
