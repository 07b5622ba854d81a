namespace VeltaZa.FileSystem;

internal class SimpleFileSearchTestResult
{
    public long ElapsedMilliseconds { get; set; }

    public string Result { get; set; }
}
