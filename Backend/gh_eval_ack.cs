/// <summary>
/// Combines the untyped IRepository, IResettable and the typed reads of IReadRepository&lt;T&gt;
/// into one contract for entity type T. It adds typed writes: updating, deleting by item, key or
/// predicate, inserting, upserting, saving, refreshing, attaching and tracking. Most writes have
/// Task-returning async counterparts.
/// </summary>
internal interface IRepository<T> : IRepository, IResettable, IReadRepository<T>
where T: class
{
    /// <summary>
    /// Takes both the current item and its original, unlike the single-argument Update below.
    /// </summary>
    void Update(T item, T original);
    void DeleteRange(global::System.Collections.Generic.IEnumerable<T> items);
    void Delete(T item);
    /// <summary>
    /// Unlike the other Delete overloads, the predicate form returns an int.
    /// </summary>
    int Delete(global::System.Linq.Expressions.Expression<global::System.Func<T, bool>> whereClause);
    void Attach(T item);
    void DeleteAll();
    T DeleteByKey(object key);
    T UpdateByKey(object key, T values);

    T Save(T item);
    T Refresh(T item);
    /// <summary>
    /// Returns object rather than T, which is also how InsertAsync types its result.
    /// </summary>
    object Insert(T item);
    void SetKey(T item, object key);
    void InsertRange(global::System.Collections.Generic.IEnumerable<T> items);

    object Upsert(T item);
    void Update(T item);
    void UpdateRange(global::System.Collections.Generic.IEnumerable<T> items);
    void Track(T item);

    global::System.Threading.Tasks.Task DeleteAllAsync();
    global::System.Threading.Tasks.Task<T> DeleteByKeyAsync(object key);

    global::System.Threading.Tasks.Task<T> UpdateByKeyAsync(object key, T values);
    void MarkDeleted(T item);

    global::System.Threading.Tasks.Task DeleteRangeAsync(global::System.Collections.Generic.IEnumerable<T> items);

    global::System.Threading.Tasks.Task<object> InsertAsync(T item);
    global::System.Threading.Tasks.Task InsertRangeAsync(global::System.Collections.Generic.IEnumerable<T> items);

    global::System.Threading.Tasks.Task UpdateAsync(T item);
    global::System.Threading.Tasks.Task DeleteAsync(T item);
    /// <summary>
    /// Returns a plain Task, whereas the synchronous Save returns T.
    /// </summary>
    global::System.Threading.Tasks.Task SaveAsync(T item);
    global::System.Threading.Tasks.Task UpdateRangeAsync(global::System.Collections.Generic.IEnumerable<T> items);
}
