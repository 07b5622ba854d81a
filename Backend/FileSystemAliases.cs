// Aliases of part 003 (file system): obfuscated names its callers use for the readable classes.
global using Volume = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo;
// The index maintenance tasks (IndexMaintenanceJobs): a task source of the program's task runner.
global using JobProviderBase = global::IEntrySource;
global using JobHost = IServiceScopeContext;
global using JobOptions = VeltaZa.BackgroundTaskOwner;
global using JobDefinition = ITaskOperation;
// The startup check of the index (FileSystemStartup): its items are the startup-check results, the index versions those of the sources.
global using IndexInfoDto = VeltaZa.Backend.FileSystem.FileSystemSource;
// Rows of tz_FileSystem and the folder browse (gh_eval_ax4 = FileSystemBrowseAppService).
