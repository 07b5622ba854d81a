namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file to register from a network share.
/// </summary>
public class SubmitNetFileInput
{
}
