namespace Priravio.Data.NHibernate;

/// <summary>A <see cref="IDataContextBinder" /> whose data object is a <typeparamref name="T" />.</summary>
interface IDataContextBinder<T> : IDataContextBinder
{
}
