using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The text span table (<c>tz_AI_TextSpanEmbedding</c>, mapped by <see cref="TextSpanEmbeddingMap"/>) of one kind of
/// item: spans written per item (the item's earlier spans replaced), deleted by span id, item, source or path (a file, or
/// a folder with what lies under it).
/// </summary>
internal class TextSpanEmbeddingStore<TKnowledge>(ISessionFactory sessionFactory) : IEntityStore<string, TextSpanEmbedding>
    where TKnowledge : IKnowledge
{
    public async Task IndexAsync(TextSpanBatch batch)
    {
        using var session = sessionFactory.OpenStatelessSession();
        using var transaction = session.BeginTransaction();
        if (batch.KnowledgeIds.Count > 0)
        {
            await session.CreateSQLQuery("delete from \"tz_AI_TextSpanEmbedding\" where \"KnowledgeId\" in (:ids)")
                .SetParameterList("ids", batch.KnowledgeIds).ExecuteUpdateAsync();
        }

        foreach (var span in batch.GetSpans())
        {
            await session.InsertAsync(span);
        }

        await transaction.CommitAsync();
    }

    public Task DeleteKnowledgeAsync(string knowledgeId) => DeleteAsync("KnowledgeId", [knowledgeId]);

    public Task<int> DeleteSourcesAsync(IEnumerable<string> sourceIds) => DeleteAsync("SourceId", sourceIds);

    /// <summary>Deletes the spans of the files at the paths and under them.</summary>
    public async Task<int> DeletePathsAsync(IEnumerable<string> paths)
    {
        using var session = sessionFactory.OpenStatelessSession();
        var count = 0;
        foreach (var path in paths)
        {
            count += await session.CreateSQLQuery("delete from \"tz_AI_TextSpanEmbedding\" where \"Path\" = :path or starts_with(\"Path\", :prefix)")
                .SetParameter("path", path)
                .SetParameter("prefix", path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)
                .ExecuteUpdateAsync();
        }

        return count;
    }

    Task<int> IEntityStore<string, TextSpanEmbedding>.DeleteAsync(IEnumerable<string> ids) => DeleteAsync("Id", ids);

    async Task IEntityStore<string, TextSpanEmbedding>.OptimizeAsync()
    {
        using var session = sessionFactory.OpenStatelessSession();
        await session.CreateSQLQuery("analyze \"tz_AI_TextSpanEmbedding\"").ExecuteUpdateAsync();
    }

    private async Task<int> DeleteAsync(string column, IEnumerable<string> values)
    {
        var list = values.ToArray();
        if (list.Length == 0)
        {
            return 0;
        }

        using var session = sessionFactory.OpenStatelessSession();
        return await session.CreateSQLQuery($"delete from \"tz_AI_TextSpanEmbedding\" where \"{column}\" in (:values)")
            .SetParameterList("values", list).ExecuteUpdateAsync();
    }
}
