namespace Priravio.Data.NHibernate;

/// <summary>Reads or replaces the data object (session) a scope holds, without knowing its type.</summary>
interface IDataContextBinder
{
	object? Object { get; set; }
}
