namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>One hit of the NTFS file name search.</summary>
internal class NtfsSearchResult
{
    public string Name { get; set; } = "";

    public string Path { get; set; } = "";

    public float Score { get; set; }
}
