// Aliases of part 003 (file system): obfuscated names its callers use for the readable classes.
global using gh_eval_oi = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo;
global using Volume = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo;
global using gh_eval_a1l = VeltaZa.Backend.FileSystem.VolumeState;
global using gh_eval_a1m = VeltaZa.Backend.FileSystem.OsVolumeStore;
global using gh_eval_a1n = VeltaZa.Backend.FileSystem.Actions.VolumeChanged;
global using gh_eval_a1o = VeltaZa.Backend.FileSystem.Actions.VolumeChangeKind;
global using gh_eval_a1g = VeltaZa.Backend.FileSystem.Contracts.IVolumeService;
global using gh_eval_v4 = VeltaZa.Backend.FileSystem.Unit;
global using gh_eval_p6 = VeltaZa.Backend.FileSystem.ResultControllerBase;
global using gh_eval_og = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeStatus;
global using gh_eval_oh = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeType;
// The index maintenance tasks (IndexMaintenanceJobs): a task source of the program's task runner.
global using JobProviderBase = global::IEntrySource;
global using JobHost = gh_eval_abb;
global using JobOptions = VeltaZa.BackgroundTaskOwner;
global using JobDefinition = gh_eval_be8;
// The startup check of the index (FileSystemStartup): its items are the startup-check results, the index versions those of the sources.
global using StartupCheckItem = gh_eval_bgo;
global using IndexInfoDto = VeltaZa.Backend.FileSystem.FileSystemSource;
// Rows of tz_FileSystem and the folder browse (gh_eval_ax4 = FileSystemBrowseAppService).
global using gh_eval_gl = VeltaZa.Backend.FileSystem.Entity;
global using EntityFileSystem = VeltaZa.Backend.FileSystem.gh_eval_awk;
global using gh_eval_awk = VeltaZa.Backend.FileSystem.gh_eval_awk;
global using gh_eval_gk = VeltaZa.FileSystem.Contracts.IIdentifiable;
global using gh_eval_on = VeltaZa.FileSystem.Contracts.ISourceBound;
global using gh_eval_awx = VeltaZa.Backend.FileSystem.FileEntryStatus;
global using gh_eval_a3u = VeltaZa.Backend.FileSystem.FileEntryReference;
global using gh_eval_a3c = VeltaZa.Backend.FileSystem.PathHasher;
global using gh_eval_ax3 = VeltaZa.Backend.FileSystem.FileSystemBrowseQuery;
global using gh_eval_ayj = VeltaZa.Backend.FileSystem.IFileSystemBrowseAppService;
global using gh_eval_awn = VeltaZa.Backend.FileSystem.FileCrud.Repositories.FileEntryQueries;
global using gh_eval_aww = VeltaZa.Backend.FileSystem.Setup.FileSystemEntryStore;
