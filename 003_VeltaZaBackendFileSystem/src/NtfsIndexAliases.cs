// Aliases of part 003 (file system) for the NTFS volume index: the obfuscated names of its files.
global using gh_eval_azd = Azi2_Backend_v2_ExternalDependencies.MetaBlockFile;
global using gh_eval_azn = VeltaZa.Backend.FileSystem.Entities.NtfsVolumeHandle;
global using gh_eval_azs = VeltaZa.Backend.FileSystem.Entities.NtfsEntryStore;
global using gh_eval_azr = VeltaZa.Backend.FileSystem.Entities.NtfsDatabaseState;
global using gh_eval_j = VeltaZa.Backend.FileSystem.Implementations.Ntfs.RecordAttributes;
global using gh_eval_azo = VeltaZa.Backend.FileSystem.Entities.NtfsDatabaseStateHolder;
global using gh_eval_a17 = VeltaZa.Backend.FileSystem.gh_eval_a17;
global using gh_eval_az1 = VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.LastModifierStore;
global using gh_eval_az0 = VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifierTask;
global using gh_eval_azx = VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models.LastModifierVolumeState;
global using LastModifierHistory = VeltaZa.Backend.FileSystem.Entities.NtfsDatabaseInfo;
global using gh_eval_azw = VeltaZa.Backend.FileSystem.Services.gh_eval_azw;
global using gh_eval_a2c = DordeTo.gh_eval_a2c;
global using gh_eval_a2l = VeltaZa.Backend.FileSystem.Entities.Query.QueryTextScorer;
global using gh_eval_a2g = VeltaZa.Backend.FileSystem.gh_eval_a2g;
