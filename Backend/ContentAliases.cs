// The content provider's readable names: FilePreviewController's FileSystemService is the content
// provider of VeltaZa.Backend.FileSystem (the filesystem/FileSystemService.cs half, gh_eval_avz), built from its readable
// half DefaultFileContentProvider.
global using FileSystemService = VeltaZa.Backend.FileSystem.DefaultFileContentProvider;
