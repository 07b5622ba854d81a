/*
 * Deletes stored knowledge vector rows by source, by directory pattern or by a list of knowledge
 * ids. Each method opens its own stateless session and returns the row count that its bulk delete
 * queries report. Entity and column names reach the query text through typeof and nameof, so
 * renaming those members changes the queries.
 */
using FileSystemDeleteHandler = VeltaZa.FileSystem.Contracts.IFileSystemDeleteHandler;
internal class KnowledgeIndexDeleteHandler : FileSystemDeleteHandler, IKnowledgeDeleteHandler
{
    private readonly SessionProvider _sessionProvider;
    private readonly PathPatternBuilder _pathPatternBuilder;
    public KnowledgeIndexDeleteHandler(SessionProvider sessionProvider, PathPatternBuilder pathPatternBuilder)
    {
        _sessionProvider = sessionProvider;
        _pathPatternBuilder = pathPatternBuilder;
    }
    public async System.Threading.Tasks.Task<int> HandleBySourceAsync(string sourceId)
    {
        using var session = _sessionProvider.OpenStatelessSession();
        var count = 0;
        var exceptions = new System.Collections.Generic.List<System.Exception>();
        // Vectors reached through the source's knowledge records go first. A failure here is
        // caught so that the second delete still runs.
        try
        {
            count += await session.CreateQuery($"delete from {typeof(KnowledgeVectorEntity).FullName} where {nameof(KnowledgeVectorEntity.KnowledgeId)} IN (\n    SELECT  {nameof(KnowledgeEntity.Id)} from {typeof(KnowledgeEntity).FullName} where {nameof(KnowledgeEntity.SourceId)} = ?\n) ")
                        .SetParameter(0, sourceId)
                        .ExecuteUpdateAsync();
        }
        catch (System.Exception ex)
        {
            exceptions.Add(ex);
        }
        try
        {
            // This also removes vectors that carry the source id directly, even without a matching
            // knowledge record; rows the first query already deleted are not counted again.
            count += await session.CreateQuery($"delete from {typeof(KnowledgeVectorEntity).FullName} where {nameof(KnowledgeVectorEntity.SourceId)} = ? ")
                .SetParameter(0, sourceId)
                .ExecuteUpdateAsync();
        }
        catch (System.Exception ex)
        {
            exceptions.Add(ex);
        }
        // A single failure is rethrown as it is and two are wrapped together; in either case the
        // partial count is lost.
        if (exceptions.Count == 1)
            throw exceptions[0];
        if (exceptions.Count > 0)
            throw new System.AggregateException(exceptions);
        return count;
    }
    public async System.Threading.Tasks.Task<int> HandleByDirectoryAsync(string directory)
    {
        using var session = _sessionProvider.OpenStatelessSession();
        return await session.CreateQuery($"delete from {typeof(KnowledgeVectorEntity).FullName} where {nameof(KnowledgeVectorEntity.KnowledgeId)} IN (\n    SELECT  {nameof(KnowledgeEntity.Id)} from {typeof(KnowledgeEntity).FullName} where {nameof(KnowledgeEntity.Directory)} like ?\n) ")
                            .SetParameter(0, _pathPatternBuilder.BuildDirectoryLikePattern(directory))
                            .ExecuteUpdateAsync();
    }

    public async System.Threading.Tasks.Task<int> HandleByKnowledgeIdsAsync(System.Collections.Generic.IList<string> ids)
    {
        using var session = _sessionProvider.OpenStatelessSession();
        // SetParameterList expands the ids into the IN list.
        return await session.CreateQuery($"delete from {typeof(KnowledgeVectorEntity).FullName} where {nameof(KnowledgeVectorEntity.KnowledgeId)} IN (:ids) ")
                            .SetParameterList("ids", ids)
                            .ExecuteUpdateAsync();
    }
}
