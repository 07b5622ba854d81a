// Names 006's callers use for the start settings (zaldetro gh-eval.src.cs).
global using gh_eval_bc7 = VeltaZa.Backend.Startup.StartupOption;
// The database boot (gh_eval_bdb) names these classes by their obfuscated names.
global using gh_eval_acz = VeltaZa.Backend.Application.Startup.DirectoryPath;
global using gh_eval_adf = Priravio.Startup.StartupException;
global using gh_eval_bcy = SocketErrorHelper;
global using gh_eval_bct = DatabaseInitializer;
global using gh_eval_bcu = DatabasePaths;
global using gh_eval_bdg = VeltaZa.Backend.Startup.Database.DatabaseBaseInfo;
global using gh_eval_bdh = VeltaZa.Backend.Startup.Database.DatabaseInfo;
global using gh_eval_bdi = VeltaZa.Backend.Startup.Database.DatabaseRunInfo;
global using gh_eval_bdj = VeltaZa.Backend.Startup.Database.DatabaseRunMode;
global using gh_eval_bdm = VeltaZa.Backend.Startup.Database.DatabaseEvalResult;
global using gh_eval_bdl = VeltaZa.Backend.Startup.Database.DatabaseConfigurator;
global using gh_eval_bdp = StartupPreparation;
global using gh_eval_bdq = ProcessExtensions;
global using gh_eval_bds = PostgreSqlOutputLogger;
global using gh_eval_bdt = StartupResult;
// DatabaseInfo names its process controller DatabaseEvaluator.
global using DatabaseEvaluator = DatabaseProcessController;
global using gh_eval_bdk = VeltaZa.Backend.Startup.DatabaseSchemaNotExistException;
