/*
 * Carries a value of any type together with the file entry it belongs to.
 */
namespace VeltaZa.Backend.FileSystem;

internal class FileValueMessage<TValue> : FileMessageBase
{
    public readonly FileEntry File;
    public readonly TValue Value;

    public FileValueMessage(TValue value, FileEntry file)
    {
        File = file;
        Value = value;
    }
}
