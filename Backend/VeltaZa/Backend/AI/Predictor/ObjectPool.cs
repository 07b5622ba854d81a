namespace VeltaZa.Backend.AI.Predictor;

/// <summary>One object per worker slot, made when a slot is first needed.</summary>
internal sealed class ObjectPool<T>
{
    private readonly Func<T> _factory;
    private readonly List<T> _slots = new();
    private readonly Lock _locker = new();

    public ObjectPool(Func<T> factory)
    {
        _factory = factory;
    }

    public int SlotCount
    {
        get
        {
            lock (_locker)
            {
                return _slots.Count;
            }
        }
    }

    public void EnsureSlotCount(int count)
    {
        lock (_locker)
        {
            while (_slots.Count < count)
            {
                _slots.Add(_factory());
            }
        }
    }

    public T GetPooledSlot(int index)
    {
        EnsureSlotCount(index + 1);
        lock (_locker)
        {
            return _slots[index];
        }
    }
}
