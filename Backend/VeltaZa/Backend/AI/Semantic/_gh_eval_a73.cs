/*
 * Removes stored embedding rows through NHibernate bulk HQL deletes, matched by entity id, source
 * id or knowledge id, and can run a full PostgreSQL vacuum. Each public method takes its own
 * session from the session provider and issues one statement. The HQL names the entity by its full
 * type name, so TEntity must be mapped under that name.
 */
using NHibernate;
using Pgvector;

namespace VeltaZa.Backend.AI.Semantic;

internal class EmbeddingRepository<TId, TEntity> where TEntity : gh_eval_a9l, gh_eval_a9k<TId>, gh_eval_a9m
{
    private readonly gh_eval_bbt _sessionProvider;
    private Microsoft.Extensions.Logging.ILogger _logger;
    public EmbeddingRepository(gh_eval_bbt sessionProvider, Microsoft.Extensions.Logging.ILogger logger)
    {
        _sessionProvider = sessionProvider;
        _logger = logger;
    }
    public async Task VacuumAsync()
    {
        using (ISession session = _sessionProvider.eval_b())
        {
            // PostgreSQL does not allow VACUUM inside a transaction block. Random.Next excludes
            // the upper bound, so the timeout is 60 to 179 seconds.
            await session.CreateSQLQuery("VACUUM FULL FREEZE VERBOSE ANALYZE;")
                .SetTimeout(Random.Shared.Next(60, 180)).ExecuteUpdateAsync();
        }
    }
    public async Task DeleteByKnowledgeIdAsync(string knowledgeId)
    {
        using (IStatelessSession session = _sessionProvider.eval_a())
        {
            // The affected row count is discarded.
            await session.CreateQuery("delete from " + typeof(TEntity).FullName + " where " + "KnowledgeId" + " = ?")
                .SetParameter(0, knowledgeId).ExecuteUpdateAsync();
        }
    }
    private async Task PersistAsync(ICollection<TEntity> entities, ISession session)
    {
        foreach (var entity in entities)
        {
            session.Persist(entity);
        }
        // Flushing sends the inserts for the whole batch now rather than at the session's next
        // flush.
        await session.FlushAsync();
    }
    /// <summary>
    /// Detached entities are no longer tracked, so later flushes on this session ignore them.
    /// </summary>
    private void Evict(ICollection<TEntity> entities, ISession session)
    {
        foreach (var entity in entities)
        {
            session.Evict(entity);
        }
    }
    public Task<int> DeleteAsync(TEntity entity)
    {
        return _sessionProvider.eval_c()
            .CreateQuery("delete from " + typeof(TEntity).FullName + " where " + "Id" + " = ?").SetParameter(0, entity.Id)
            .ExecuteUpdateAsync();
    }
    public Task<int> DeleteBySourceIdAsync(string sourceId)
    {
        return _sessionProvider.eval_c()
            .CreateQuery("delete from " + typeof(TEntity).FullName + " where " + "SourceId" + " = ?").SetParameter(0, sourceId)
            .ExecuteUpdateAsync();
    }
    public Task<int> DeleteByKnowledgeAsync(gh_eval_gk knowledge)
    {
        return _sessionProvider.eval_c()
            .CreateQuery("delete from " + typeof(TEntity).FullName + " where " + "KnowledgeId" + " = ?")
            .SetParameter(0, knowledge.Id).ExecuteUpdateAsync();
    }
    /// <summary>
    /// SetParameterList expands the ids into the IN list.
    /// </summary>
    public Task<int> DeleteByKnowledgeIdsAsync(params IEnumerable<string> knowledgeIds)
    {
        return _sessionProvider.eval_c()
            .CreateQuery("delete from " + typeof(TEntity).FullName + " where " + "KnowledgeId" + " in (:ids)")
            .SetParameterList("ids", knowledgeIds).ExecuteUpdateAsync();
    }
}
