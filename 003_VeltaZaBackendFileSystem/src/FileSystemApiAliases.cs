// Aliases of part 003 (file system) for its API (helper fsapi): the data directory's size and clean, and their models.
global using gh_eval_ava = DataDirectoryCleanAppService;
global using gh_eval_a50 = CleanDataDirectoryInput;
global using gh_eval_a51 = CleanDataDirectoryOutput;
global using gh_eval_a52 = DataDirectorySize;
global using IndexOperation = VeltaZa.eval.IndexWriteRequest;
global using IMetadataSession = NHibernate.ISession;
