/// <summary>
/// Holds one directory path, null until set despite its non-nullable type.
/// </summary>
internal class DirectoryInput
{
    public string Directory { get; set; } = null!;
}
