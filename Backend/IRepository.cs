/// <summary>
/// Non-generic view of a repository. EntityType lets callers find the entity type without knowing
/// T.
/// </summary>
internal interface IRepository : IResettable
{
    /// <summary>
    /// get a value from the database as an integer.
    /// </summary>
    /// <param name="scalarObject"></param>
    /// <returns></returns>
    int GetInt(object scalarObject);

    /// <summary>
    /// Returns the number of rows effected by the execution of the query
    /// </summary>
    int Execute(global::System.Collections.IEnumerable items);

    /// <summary>
    /// Type of the entity
    /// </summary>
    global::System.Type EntityType { get; }
}
