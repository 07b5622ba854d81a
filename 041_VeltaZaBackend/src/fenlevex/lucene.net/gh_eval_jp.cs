namespace Lucene.Net.QueryParsers.Classic;

internal struct HandlerBinding<T>
{
    private readonly gh_eval_jq _handler;

    private readonly T _state;

    public HandlerBinding(T state, gh_eval_jq handler)
        : this()
    {
        _state = state;
        _handler = handler;
    }

    public readonly gh_eval_jq Handler => _handler;

    public readonly T State => _state;

    public readonly T b => _state;

    public readonly gh_eval_jq eval_a => _handler;
}
