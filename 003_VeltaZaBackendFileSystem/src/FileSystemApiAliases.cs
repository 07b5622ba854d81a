// Aliases of part 003 (file system) for its API (helper fsapi): the data directory's size and clean, and their models.
global using gh_eval_ava = DataDirectoryCleanAppService;
global using gh_eval_a50 = VeltaZa.Backend.FileSystem.Models.OptimizeCleanInput;
global using gh_eval_a51 = VeltaZa.Backend.FileSystem.Models.OptimizeCleanResult;
global using gh_eval_a52 = VeltaZa.Backend.FileSystem.Models.StatsResult;
global using CleanDataDirectoryInput = VeltaZa.Backend.FileSystem.Models.OptimizeCleanInput;
global using CleanDataDirectoryOutput = VeltaZa.Backend.FileSystem.Models.OptimizeCleanResult;
global using DataDirectorySize = VeltaZa.Backend.FileSystem.Models.StatsResult;
global using IndexOperation = VeltaZa.eval.IndexWriteRequest;
global using IMetadataSession = NHibernate.ISession;
