/*
 * Result of one operation: its entry, target, any exception and the resulting items.
 */
namespace VeltaZa.Backend.FileSystem;

internal class OperationResult : OperationResultBase
{
    public OperationEntry Entry { get; set; }

    public EntryTarget Target { get; set; }

    public Exception Exception { get; set; }

    public EntryItem[] Items { get; set; }
}
