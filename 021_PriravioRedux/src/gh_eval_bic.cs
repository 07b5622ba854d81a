internal struct IndexedValue<T>
{
    public readonly T Value;

    public readonly int Index;

    public IndexedValue(T value, int index)
    {
        this.Value = value;
        this.Index = index;
    }
}
