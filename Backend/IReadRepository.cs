/// <summary>
/// Every read repository also exposes Reset through IResettable. A null literal passed to Exists
/// binds to the Expression overload, because it is more specific than object. A string passed to
/// ReadAllAsync binds to the key-collection overload, because a string is itself an IEnumerable.
/// The where-clause ReadAllAsync returns a concrete List, while the other two return IList.
/// </summary>
internal interface IReadRepository<T> : IResettable
where T: class
{
    /// <summary>
    /// Does a value exist using primary key of the table
    /// </summary>
    bool Exists(object scalarKeyValue);

    /// <summary>
    /// How many rows match the expression
    /// </summary>
    int Count(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);

    /// <summary>
    /// Does a value exist using expression
    /// </summary>
    bool Exists(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);
    T FirstOrDefault(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);
    global::System.Threading.Tasks.Task<T> FirstOrDefaultAsync(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);

    /// <summary>
    /// Read a single item using primary key of the table
    /// </summary>
    global::System.Threading.Tasks.Task<T> GetAsync(object key);

    /// <summary>
    /// Read a single item using an expression
    /// </summary>
    global::System.Threading.Tasks.Task<T> SingleOrDefaultAsync(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);

    /// <summary>
    /// Read a single item using primary key of the table
    /// </summary>
    global::System.Threading.Tasks.Task<T> FindAsync(object key);
    T Find(object key);

    /// <summary>
    /// Read All Items in Table as IList of items where Expression is true
    /// </summary>
    global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<T>> ReadAllAsync(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);
    /// <summary>
    /// Read All Items in Table as IList of items where Primary Key IN scalarKeyValues
    /// </summary>
    global::System.Threading.Tasks.Task<global::System.Collections.Generic.IList<T>> ReadAllAsync(global::System.Collections.IEnumerable scalarKeyValues);

    /// <summary>
    /// Read All Items in Table as IList of items
    /// </summary>
    global::System.Threading.Tasks.Task<global::System.Collections.Generic.IList<T>> ReadAllAsync();

    /// <summary>
    /// Read All Items in Table as a query
    /// </summary>
    global::System.Linq.IQueryable<T> All();
    global::System.Linq.IQueryable<T> Query();

    /// <summary>
    /// Read All Items in Table as a query where Expression is true
    /// </summary>
    global::System.Linq.IQueryable<T> Where(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);
}
