// w041: obfuscated names of 041 whose readable declarations are built.
global using gh_eval_iw = VeltaZa.FileSystem.SearchEngine.Query.SortDirection;
