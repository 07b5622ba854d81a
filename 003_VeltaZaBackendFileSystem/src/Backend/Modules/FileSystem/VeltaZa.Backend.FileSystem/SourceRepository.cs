/// <summary>
/// The sources' state over the source registry: every source that is not being removed.
/// </summary>
internal class SourceRepository : ISourceRepository
{
    private readonly gh_eval_a1c _registry;

    public SourceRepository(gh_eval_a1c registry)
    {
        _registry = registry;
    }

    public SourceState GetState()
    {
        return new SourceState(_registry.eval_h());
    }
}
