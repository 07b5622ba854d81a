namespace VeltaZa.FileSystem;

internal class ContentResolveTestInput
{
    public string Path { get; set; }
}
