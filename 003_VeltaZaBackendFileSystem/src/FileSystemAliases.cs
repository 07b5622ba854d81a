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
