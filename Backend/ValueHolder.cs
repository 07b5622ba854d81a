/// <summary>
/// Holds one readable and writable TValue; TTag is never stored, so each tag type gives a separate
/// holder type.
/// </summary>
internal class ValueHolder<TTag, TValue>
{
    private TValue _value;

    public ValueHolder()
    {
    }

    public ValueHolder(TValue value)
    {
        this.Value = value;
    }

    public TValue Value
    {
        get
        {
            return this._value;
        }
        set
        {
            this._value = value;
        }
    }
}
