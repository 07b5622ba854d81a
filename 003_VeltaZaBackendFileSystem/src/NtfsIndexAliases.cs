// Aliases of part 003 (file system) for the NTFS volume index: the obfuscated names of its files.
global using gh_eval_a17 = VeltaZa.Backend.FileSystem.gh_eval_a17;
global using LastModifierHistory = VeltaZa.Backend.FileSystem.Entities.NtfsDatabaseInfo;
global using gh_eval_azw = VeltaZa.Backend.FileSystem.Services.gh_eval_azw;
global using gh_eval_a2c = DordeTo.gh_eval_a2c;
global using gh_eval_a2g = VeltaZa.Backend.FileSystem.gh_eval_a2g;
