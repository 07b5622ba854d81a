/*
 * Tracks one operation's progress: its fixed Target, the Current entry, a Completed flag, and
 * growing lists of steps and messages.
 */
namespace VeltaZa.Backend.FileSystem;

internal class OperationContext
{
    public bool Completed { get; set; }

    public EntryTarget Target { get; init; }

    public EntryTarget Current { get; set; }

    public List<OperationStep> Steps { get; } = new List<OperationStep>();

    public List<OperationMessage> Messages { get; } = new List<OperationMessage>();
}
