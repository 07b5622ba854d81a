using VeltaZa.Backend;

namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// One file prepared for the resolve providers: the file, the artifact they resolve into, and whether a provider changed
/// the artifact.
/// </summary>
internal sealed class FileResolvePreparedResult<TData, TPath>
{
    public FileResolvePreparedResult(TData data, FileResolveArtifact artifact)
    {
        Data = data;
        Artifact = artifact;
    }

    public TData Data { get; }

    public FileResolveArtifact Artifact { get; }

    public bool Changed { get; private set; }

    public FileResolveStatus Status { get; set; }

    public string? StatusText { get; set; }

    /// <summary>A provider changed the artifact's metadata (it was at <paramref name="version"/> before).</summary>
    public void MarkChanged(int version)
    {
        Changed = Changed || Artifact.Metadata.GetVersion() != version;
    }
}
