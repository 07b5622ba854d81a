/// <summary>
/// A repository of entities by key: how many it holds.
/// </summary>
internal interface IKeyedRepository<TKey, TEntity>
{
    int Count();
}
