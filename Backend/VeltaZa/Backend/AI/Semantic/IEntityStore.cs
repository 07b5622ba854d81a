using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// A table of entities: rows deleted by key, and the table optimized after many writes.
/// </summary>
internal interface IEntityStore<TKey, TEntity>
{
    Task<int> DeleteAsync(IEnumerable<TKey> ids);

    Task OptimizeAsync();
}
