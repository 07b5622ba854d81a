// Aliases of part 003 (file system) for searching files: the obfuscated names of the search arguments and results.
