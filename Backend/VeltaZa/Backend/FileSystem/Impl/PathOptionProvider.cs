namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The folders of the index.</summary>
internal class PathOptionProvider
{
    public PathOptionProvider(string indexDirectory)
    {
        IndexDirectory = indexDirectory;
    }

    public string IndexDirectory { get; }
}
