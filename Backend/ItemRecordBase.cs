/// <summary>
/// The base of the file system's item records (ValuePairItem).
/// </summary>
internal abstract class ItemRecordBase
{
}
