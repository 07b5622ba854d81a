/*
 * Defines the argument and result DTOs that WebLoader operations pass through the file-system
 * client pipeline, each extending a shared FileSystem DTO base.
 */
using System.Collections.Immutable;

namespace VeltaZa.Backend.FileSystem.Areas.WebLoader.Model;

internal class WebLoaderClientArgumentDto : FileSystemClientArgumentDto
{
    public int? IntArgument { get; set; }
}

/// <summary>
/// Carries the inputs of one fetch: the target URL, its options, the history query and whether it
/// is a refresh.
/// </summary>
internal class WebLoaderFileSystemClientFileSystemClientIoArgumentDto : FileSystemClientFileSystemClientIoArgumentDto
{
    public FetchHistoryQuery Query { get; set; }

    public string Url { get; set; }

    public WebLoaderOptions Options { get; set; }

    public bool IsRefresh { get; set; }
}

internal class WebLoaderFileSystemClientFileSystemClientIoResultDto : FileSystemClientArgumentDto
{
    public FileSystemClient Client;

    /// <summary>
    /// Hands the result and message to the base constructor and keeps the client they belong to.
    /// </summary>
    public WebLoaderFileSystemClientFileSystemClientIoResultDto(
        FileSystemClient client,
        FileSystemClientIoResult result,
        string message
    ) : base(result, message)
    {
        Client = client;
    }
}
