/// <summary>
/// The sources (indexed folders) as a state store.
/// </summary>
internal interface ISourceRepository : IStateStore<SourceState>
{
}
