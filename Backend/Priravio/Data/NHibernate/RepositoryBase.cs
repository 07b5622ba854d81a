using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using NHibernate;
using NHibernate.Linq;

namespace Priravio.Data.NHibernate;

/// <summary>
/// A repository of <typeparamref name="T"/> that is not bound to a DI scope: every operation opens its own session from
/// the session factory and runs in its own transaction (see <see cref="DataAccessBehavior"/>).
/// A filter set with <see cref="ApplyWhere"/> selects the entities the following operations work on.
/// </summary>
/// <typeparam name="T">The mapped entity type.</typeparam>
internal abstract class RepositoryBase<T> where T : class
{
    private readonly ISessionFactory _sessionFactory;
    private readonly DataAccessBehavior _behavior;
    private Expression<System.Func<T, bool>> _where;

    protected RepositoryBase(ISessionFactory sessionFactory, DataAccessBehavior behavior)
    {
        _sessionFactory = sessionFactory ?? throw new System.ArgumentNullException(nameof(sessionFactory));
        _behavior = behavior ?? throw new System.ArgumentNullException(nameof(behavior));
    }

    /// <summary>
    /// Selects the entities that the following operations work on.
    /// </summary>
    protected void ApplyWhere(Expression<System.Func<T, bool>> predicate)
    {
        _where = predicate;
    }

    /// <summary>
    /// Deletes the selected entities (all of them when no filter is applied).
    /// </summary>
    /// <returns>The number of deleted rows.</returns>
    protected async Task<int> DeleteAsync()
    {
        using var session = _sessionFactory.OpenSession();
        using var transaction = session.BeginTransaction(_behavior.IsolationLevel);

        IQueryable<T> query = session.Query<T>();
        if (_where is not null)
            query = query.Where(_where);

        int deleted = await query.DeleteAsync();
        await transaction.CommitAsync();
        return deleted;
    }

    /// <summary>
    /// Saves <paramref name="items"/> as new entities; the applied filter is not used for them.
    /// </summary>
    protected async Task ApplyExcludingAsync(IEnumerable<T> items)
    {
        if (items is null)
            return;

        using var session = _sessionFactory.OpenSession();
        using var transaction = session.BeginTransaction(_behavior.IsolationLevel);

        foreach (T item in items)
            await session.SaveAsync(item);

        await transaction.CommitAsync();
    }
}
