using System.Data.Common;
using NHibernate;
using Pgvector;
using VeltaZa.Backend.FileSearch.Semantic.Search;
using VeltaZa.Backend.Indexing.Core;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Search;

/// <summary>
/// Finds the stored text spans (<c>tz_AI_TextSpanEmbedding</c>) nearest to a query by cosine similarity in SQL (pgvector's
/// <c>&lt;=&gt;</c> distance): the spans at least as similar as the query's minimum score, of the files (knowledge items) of
/// the filter if it names some, holding one of the keywords in <see cref="QueryMode.Hybrid"/> mode; the files are ranked
/// by their best span and paged.
/// </summary>
internal class TextSpanQueryManager(ISessionFactory sessionFactory) : ISemanticQueryManager
{
    public async Task<(List<ScoredElement> Spans, int TotalCount)> QueryAsync(SemanticSearchQuery query)
    {
        var spans = new List<ScoredElement>();
        var total = 0;
        using var session = sessionFactory.OpenStatelessSession();
        await using var command = session.Connection.CreateCommand();
        var where = new List<string> { "\"Vector\" is not null" };
        Add(command, "v", new Vector(query.Condition.Vector));
        Add(command, "min", (double)query.MinimumScore);
        Add(command, "skip", query.Paging.SkipCount);
        Add(command, "take", query.Paging.MaxResultCount);
        if (query.Filter.ElementIds is { Length: > 0 } ids)
        {
            where.Add("\"KnowledgeId\" = any(@ids)");
            Add(command, "ids", ids);
        }

        if (query.Mode == QueryMode.Hybrid)
        {
            where.Add("\"Text\" ilike any(@patterns)");
            Add(command, "patterns", query.Condition.Keywords.Keywords.Select(ToLikePattern).ToArray());
        }

        var found = $"""
            with scored as (
                select "Id", "Path", "Sequence", "KnowledgeId", "SourceId", "Text", "FileSystem_Extension",
                       1 - ("Vector" <=> @v) as "Score"
                from "tz_AI_TextSpanEmbedding"
                where {string.Join(" and ", where)}),
            found as (select * from scored where "Score" >= @min),
            files as (select "KnowledgeId", max("Score") as "Best" from found group by "KnowledgeId")
            """;
        command.CommandText = found + """
            , page as (select "KnowledgeId", "Best" from files order by "Best" desc, "KnowledgeId" offset @skip limit @take)
            select f."Id", f."Path", f."Sequence", f."KnowledgeId", f."SourceId", f."Text", f."FileSystem_Extension", f."Score",
                   (select count(*) from files) as "Total"
            from found f join page p on p."KnowledgeId" = f."KnowledgeId"
            order by p."Best" desc, f."KnowledgeId", f."Score" desc
            """;
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            spans.Add(new ScoredElement(new ElementEmbedding
            {
                Id = reader.GetString(0),
                Path = reader.IsDBNull(1) ? null : reader.GetString(1),
                Sequence = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                KnowledgeId = reader.IsDBNull(3) ? null : reader.GetString(3),
                SourceId = reader.IsDBNull(4) ? null : reader.GetString(4),
                Text = reader.IsDBNull(5) ? null : reader.GetString(5),
                FileSystemExtension = reader.IsDBNull(6) ? null : reader.GetString(6)
            }, reader.GetDouble(7)));
            total = (int)reader.GetInt64(8);
        }

        if (spans.Count == 0 && query.Paging.SkipCount > 0)
        {
            // The page lies beyond the last file: count the files alone.
            await reader.CloseAsync();
            command.CommandText = found + " select count(*) from files";
            total = (int)(long)(await command.ExecuteScalarAsync())!;
        }

        return (spans, total);
    }

    public async Task<List<ScoredElement>> QuerySimilarAsync(string file, int maxResultCount)
    {
        var spans = new List<ScoredElement>();
        using var session = sessionFactory.OpenStatelessSession();
        await using var command = session.Connection.CreateCommand();
        Add(command, "file", file);
        Add(command, "take", maxResultCount);
        command.CommandText = """
            select bool_or("Sequence" >= 1000) from "tz_AI_TextSpanEmbedding"
            where ("KnowledgeId" = @file or "Path" = @file) and "Vector" is not null
            """;
        if (await command.ExecuteScalarAsync() is not bool content)
        {
            return spans;
        }

        Add(command, "content", content);
        command.CommandText = """
            with own as (
                select "KnowledgeId", "Vector" from "tz_AI_TextSpanEmbedding"
                where ("KnowledgeId" = @file or "Path" = @file) and "Vector" is not null and ("Sequence" >= 1000) = @content),
            scored as (
                select o."Id", o."Path", o."Sequence", o."KnowledgeId", o."SourceId", o."Text", o."FileSystem_Extension",
                       1 - (o."Vector" <=> s."Vector") as "Score"
                from "tz_AI_TextSpanEmbedding" o cross join own s
                where o."Vector" is not null and (o."Sequence" >= 1000) = @content
                  and o."KnowledgeId" not in (select "KnowledgeId" from own)),
            best as (select distinct on ("KnowledgeId") * from scored order by "KnowledgeId", "Score" desc)
            select * from best order by "Score" desc, "KnowledgeId" limit @take
            """;
        await using var reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            spans.Add(new ScoredElement(new ElementEmbedding
            {
                Id = reader.GetString(0),
                Path = reader.IsDBNull(1) ? null : reader.GetString(1),
                Sequence = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                KnowledgeId = reader.IsDBNull(3) ? null : reader.GetString(3),
                SourceId = reader.IsDBNull(4) ? null : reader.GetString(4),
                Text = reader.IsDBNull(5) ? null : reader.GetString(5),
                FileSystemExtension = reader.IsDBNull(6) ? null : reader.GetString(6)
            }, reader.GetDouble(7)));
        }

        return spans;
    }

    /// <summary>A LIKE pattern finding <paramref name="text"/> anywhere (its wildcards taken literally).</summary>
    internal static string ToLikePattern(string text) =>
        "%" + text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";

    private static void Add(DbCommand command, string name, object value)
    {
        var parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        command.Parameters.Add(parameter);
    }
}
