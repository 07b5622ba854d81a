namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>What a change scan found: the files and folders created, modified and deleted since the index saw them.</summary>
internal class FileSystemChangeDetecting
{
    public int NewFile { get; set; }

    public int UpdatedFile { get; set; }

    public int DeleteFile { get; set; }
}
