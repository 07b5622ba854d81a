// Aliases of part 003 (file system) for change detection (the watcher SourceFolderWatcher, its ignore rules and filters, the change queue).
global using FileSystemChangeType = VeltaZa.FileSystem.FileChange.FileSystemChangeType;
global using FileChangeType = VeltaZa.FileSystem.FileChange.FileSystemChangeType;
global using FileSystemChange = VeltaZa.Backend.FileSystem.FileSystemChange;
global using FilePath = VeltaZa.Backend.FileSystem.FileSystemSource;
// The change scan manager's names: the sources it scans, and the source store as its source lookup.
global using FileSystemChangeSource = VeltaZa.Backend.FileSystem.FileSystemSource;
global using IFileSystemFileChangeService = VeltaZa.Backend.FileSystem.Contracts.IFileSystemSourceRegistry;
// The filter rules (tz_FileSystemIgnore) as the filter rule store FileSystemFilterStore evaluates them.
global using RangeCondition = FileSizeRange;
