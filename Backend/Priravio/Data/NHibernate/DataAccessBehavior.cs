using System.Data;

namespace Priravio.Data.NHibernate;

/// <summary>
/// How repositories that open their own sessions (<see cref="RepositoryBase{T}"/>) run an operation: each operation is one
/// transaction of this isolation level.
/// </summary>
internal class DataAccessBehavior
{
    public IsolationLevel IsolationLevel { get; set; } = IsolationLevel.ReadCommitted;
}
