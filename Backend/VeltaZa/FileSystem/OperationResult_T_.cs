namespace VeltaZa.FileSystem;

/// <summary>
/// The outcome of a source's removal with its value (<see cref="IFileSystemSourceSetupService.Remove"/>). Nothing in the
/// program implements that contract: the type has no member its callers use.
/// </summary>
internal class OperationResult<T>
{
}
