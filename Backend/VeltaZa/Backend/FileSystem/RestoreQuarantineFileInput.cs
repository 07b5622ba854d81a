namespace VeltaZa.Backend.FileSystem;

public class RestoreQuarantineFileInput
{
    public string Id { get; set; }
}
