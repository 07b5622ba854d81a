/*
 * Ties a value to a role, a boost and a record id; only Value can change after construction.
 */
namespace VeltaZa.Backend;

internal class WeightedValue<TRole, TValue>(TRole role, TValue value, float boost, string recordId)
{
    public readonly string RecordId = recordId;

    public readonly TRole Role = role;

    private TValue currentValue = value;

    public readonly float Boost = boost;

    public TValue Value
    {
        get => currentValue;
        set => currentValue = value;
    }
}
