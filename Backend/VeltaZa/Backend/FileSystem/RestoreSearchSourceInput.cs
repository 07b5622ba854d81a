namespace VeltaZa.Backend.FileSystem;

public class RestoreSearchSourceInput
{
    public string Id { get; set; }
}
