// The app services the root's explicit list (AppServiceConventionRegistration) names and no first-commit file declares,
// written from that list: only the actions it names, each handing its job to the built service that does it.
// The services the list names that are built under other names are joined by aliases, as are the contracts the root's
// contract list (AppServiceContractRegistration) names that are declared in other namespaces (the file content service is
// the built file text service); the ones declared nowhere are written as the interfaces of their classes.
global using ExternalSearchAppService = SearchAppService;
global using SelfTestAppService = VeltaZa.Backend.Services.SelfTestAppService;
global using FileSystemBrowseAppService = VeltaZa.Backend.FileSystem.FileSystemBrowseAppService;
global using IFileSystemSourceAppService = VeltaZa.FileSystem.IFileSystemSourceAppService;
global using FileSystemSourceAppService = VeltaZa.FileSystem.FileSystemSourceAppService;
global using IFilePreviewAppService = VeltaZa.FileSystem.IFilePreviewAppService;
global using FilePreviewAppService = VeltaZa.FileSystem.FilePreviewAppService;
global using IFileSystemBrowseAppService = VeltaZa.Backend.FileSystem.IFileSystemBrowseAppService;
global using IFileContentAppService = VeltaZa.Backend.FileSystem.IFileTextAppService;
global using FileContentAppService = FileTextAppService;
global using IFileIndexAppService = VeltaZa.FileSystem.IFileIndexAppService;
global using FileIndexAppService = VeltaZa.FileSystem.FileIndexAppService;
