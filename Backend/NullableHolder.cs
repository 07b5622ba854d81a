/// <summary>
/// Mutable reference wrapper around an optional struct value, null until set.
/// </summary>
class NullableHolder<T> where T : struct
{
    T? _value;

    public NullableHolder() { }

    public NullableHolder(T value) { Value = value; }

    public T? Value
    {
        get => _value;
        set => _value = value;
    }
}
