/*
 * Each class pairs a target with the exception raised for it, one as an error and one as a
 * warning.
 */
namespace VeltaZa.Backend.FileSystem;

internal class TargetError
{
    public EntryTarget Target { get; init; }

    public Exception Exception { get; set; }
}

internal class TargetWarning
{
    public EntryTarget Target { get; init; }

    public Exception Exception { get; set; }
}
