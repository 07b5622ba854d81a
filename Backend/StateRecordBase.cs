/// <summary>
/// The base of the file system's small state records (IntTripleState, EmptyState, NullableIntTripleState, BatchNumberState).
/// </summary>
internal abstract class StateRecordBase
{
}
