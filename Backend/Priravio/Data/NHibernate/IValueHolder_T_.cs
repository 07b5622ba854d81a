namespace Priravio.Data.NHibernate;

/// <summary>Holds a <typeparamref name="T" /> that is produced elsewhere.</summary>
internal interface IValueHolder<T> : IValueHolder
{
    new T GetValue();

    void SetValue(T value);
}
