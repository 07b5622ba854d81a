// Aliases of part 003 (file system) for the sources (indexed folders): obfuscated and renamed names their callers use.
global using FileSystemSourceStatus = VeltaZa.FileSystem.FileSystemSourceStatus;
global using FileSystemSourceHealth = VeltaZa.FileSystem.FileSystemSourceHealth;
global using IHasCreationTime = VeltaZa.Data.IHasCreationTime;
global using VolumeKind = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeType;
global using DocumentConfiguration = Priravio.Ddd.AppService.ContentResolveOptions;
global using TextLengthFilter = VeltaZa.Backend.SkipTruncateRange;
global using FileSizeFilter = VeltaZa.Backend.SkipRange;
global using FaceRecognition = VeltaZa.Backend.Startup.Options.FaceRecognitionOptions;
global using FileSemantic = VeltaZa.Backend.Startup.Options.FileSemanticOptions;
global using FaceModelType = Priravio.Ddd.AppService.ImageClassificationType;
global using ImageClassificationType = Priravio.Ddd.AppService.ImageClassificationType;
global using ImageClassificationTypeJsonConverter = Priravio.Ddd.AppService.ImageClassificationTypeJsonConverter;
global using Credential = Study.Backend.FileSystem.FileSystem.Source.NetworkShareCredential;
// The folder service gh_eval_a0l (folder move, child list): its task pair, the network share connector and its credential.
global using NetworkShareCredential = Study.Backend.FileSystem.FileSystem.Source.NetworkShareCredential;
// The sources' store actions the hub notifications FileSystemSourceHubEffects listen to.
// The source contracts (003 FileSystemSourceContracts.cs): the source API's interface and its models.
global using DataDirectorySizeDto = VeltaZa.Backend.FileSystem.Models.StatsResult;
// The sources' loader (FileSystemSourceStateLoader): the sources with their volumes, and the volumes' state.
global using FileSystemSourceDirectoryState = VeltaZa.Backend.FileSystem.FileSystemSource;
global using FileSystemSourceStates = VeltaZa.FileSystem.FileSystemSourceStatus;
global using FileSystemTopologyState = VeltaZa.Backend.FileSystem.VolumeState;
global using FileVolumeState = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeInfo;
global using FileVolumeStatus = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeStatus;
global using PlatformHelper = Priravio.Core.PlatformHelper;
// The volume helper (041 VolumeHelper.cs): drive ids, NTFS and elevation checks, the volume device, network volumes.
global using VolumeHelper = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeHelper;
