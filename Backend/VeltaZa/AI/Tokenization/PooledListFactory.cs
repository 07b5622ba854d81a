using Collections.Pooled;

namespace VeltaZa.AI.Tokenization;

internal static class PooledListFactory
{
    public static PooledList<T> Create<T>(int capacity) => new(capacity);
}
