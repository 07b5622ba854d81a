using System;

/// <summary>
/// A stack of slots in one array: <see cref="Reserve(int, out int)"/> takes <c>count</c> slots from the top (the array may
/// grow, keeping what it holds), <see cref="Release(int)"/> gives the top <c>count</c> back.
/// </summary>
internal sealed class SlotStack<T> : IDisposable
{
    private T[] _items = new T[64];
    private int _top;

    public T[] Reserve(int count, out int offset)
    {
        if (_top + count > _items.Length)
        {
            Array.Resize(ref _items, Math.Max(_items.Length * 2, _top + count));
        }
        offset = _top;
        _top += count;
        return _items;
    }

    public void Release(int count)
    {
        _top = Math.Max(0, _top - count);
    }

    public void Dispose()
    {
        _items = Array.Empty<T>();
        _top = 0;
    }
}
