// Aliases of part 003 (file system) for the index setup: names its callers use for readable classes elsewhere.
global using IndexingContext = VeltaZa.Backend.FileSystem.IndexingContext;
