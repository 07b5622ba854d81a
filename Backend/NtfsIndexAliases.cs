// Aliases of part 003 (file system) for the NTFS volume index: the obfuscated names of its files.
global using LastModifierHistory = VeltaZa.Backend.FileSystem.Entities.NtfsDatabaseInfo;
