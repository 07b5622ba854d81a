/*
 * Pairs a value of type T with a ClauseJoinOperator in a struct. Value and State return the same
 * value, and Handler and Operator return the same operator.
 */
namespace Lucene.Net.QueryParsers.Classic;

internal struct HandlerBinding<T>
{
    private readonly ClauseJoinOperator _handler;

    private readonly T _state;

    public HandlerBinding(T state, ClauseJoinOperator handler)
        : this()
    {
        _state = state;
        _handler = handler;
    }

    public readonly ClauseJoinOperator Handler => _handler;

    public readonly T State => _state;

    public readonly T Value => _state;

    public readonly ClauseJoinOperator Operator => _handler;
}
