namespace VeltaZa.Backend.AI;

/// <summary>
/// A setting stored in place of another: the one stored before (a new, default one when none was) and the one stored now.
/// </summary>
internal class SettingChange<T>
{
    public SettingChange(T oldValue, T newValue)
    {
        OldValue = oldValue;
        NewValue = newValue;
    }

    public T OldValue { get; }

    public T NewValue { get; }
}
