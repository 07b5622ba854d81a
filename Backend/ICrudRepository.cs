/// <summary>
/// Declares untyped create, read, update, delete and multi-row operations on plain objects and
/// keyed lookups; the parameterless Obsolete attribute makes the compiler warn wherever the
/// interface is used.
/// </summary>
[global::System.Obsolete()]
internal interface ICrudRepository
{
    /// <summary>
    /// CRUD
    /// </summary>
    void Create(object item);
    void Delete(object item);
    object Read(object key);
    /// <summary>
    /// Update takes the new item and its original, while another overload takes only the item.
    /// </summary>
    void Update(object item, object original);
    object ReadInto(object key, object target);
    object Insert(object item);
    object Save(object item);
    object Refresh(object item);
    void SetKey(object item, object key);

    /// <summary>
    /// Multi-Row methods
    /// </summary>
    void CreateRange(global::System.Collections.IEnumerable items);
    object Find(object key);
    void Update(object item);
    void DeleteRange(global::System.Collections.IEnumerable items);
    void Detach(object item);
    void UpdateRange(global::System.Collections.IEnumerable items);
}
