namespace Priravio.Data.NHibernate;

/// <summary>Holds a value that is produced elsewhere (and may have failed to be produced); untyped access.</summary>
internal interface IValueHolder
{
    object GetValue();

    void SetValue(object value);

    bool HasError { get; }

    Exception Error { get; }
}
