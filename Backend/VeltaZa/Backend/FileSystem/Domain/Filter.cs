namespace VeltaZa.Backend.FileSystem.Domain;

/// <summary>
/// A source's own file filter: the extensions (".txt") its files are taken with or left out by.
/// </summary>
internal class Filter
{
    public string[] IncludeExtensions { get; set; }

    public string[] ExcludeExtensions { get; set; }
}
