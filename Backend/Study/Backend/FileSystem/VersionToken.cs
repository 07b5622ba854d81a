namespace Study.Backend.FileSystem;

/// <summary>
/// Version token of a file system entry: the latest version handed out.
/// </summary>
public class VersionToken
{
    public int LatestVersion { get; set; }
}
