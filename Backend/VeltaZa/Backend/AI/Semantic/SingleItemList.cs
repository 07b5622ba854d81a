using System;
using System.Collections;
using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// A read-only list of one item.
/// </summary>
internal sealed class SingleItemList<T>(T item) : IReadOnlyList<T>
{
    public T this[int index] => index == 0 ? item : throw new ArgumentOutOfRangeException(nameof(index));

    public int Count => 1;

    public IEnumerator<T> GetEnumerator()
    {
        yield return item;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
