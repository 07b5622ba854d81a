// Aliases of part 003 (file system) for its API: the data directory's size and clean, and their models.
global using CleanDataDirectoryInput = VeltaZa.Backend.FileSystem.Models.OptimizeCleanInput;
global using CleanDataDirectoryOutput = VeltaZa.Backend.FileSystem.Models.OptimizeCleanResult;
global using DataDirectorySize = VeltaZa.Backend.FileSystem.Models.StatsResult;
global using IndexOperation = VeltaZa.eval.IndexWriteRequest;
global using IMetadataSession = NHibernate.ISession;
