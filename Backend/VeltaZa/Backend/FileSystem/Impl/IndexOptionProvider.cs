namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>How many hits a search of the index answers at most.</summary>
internal class IndexOptionProvider
{
    public int MaxResults { get; set; } = 1000;
}
