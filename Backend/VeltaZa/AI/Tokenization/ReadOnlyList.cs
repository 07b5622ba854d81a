using System.Collections;

namespace VeltaZa.AI.Tokenization;

/// <summary>
/// A fixed list of the given items.
/// </summary>
internal sealed class ReadOnlyList<T>(params T[] items) : IReadOnlyList<T>
{
    public T this[int index] => items[index];

    public int Count => items.Length;

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
