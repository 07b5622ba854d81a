/*
 * Runs filtered vector similarity searches over text span embeddings stored in PostgreSQL with
 * pgvector. Query items are first split into include and exclude groups. Attribute filters go into
 * a condition builder with positional parameters, while LIKE patterns and vectors go into a
 * dictionary of named parameters. Distance thresholds go into clause lists. ComputeNpgsqlCommand
 * turns all of this into a two-level SQL statement, run once as a count when a total is requested
 * and once for the rows, which are streamed back and scored in memory. The distance method comes
 * from a static property shared by every instance.
 */
using System.Diagnostics;
using System.Globalization;
using Microsoft.Extensions.Logging;
using Npgsql;
using Pgvector;
using Priravio.Diagnostics;
using Priravio.ErrorHandling;

namespace VeltaZa.Backend.AI.Semantic.TextSpan;

internal class TextSpanSimilarityQueryManager : ITextSpanSimilarityQueryManager, IDisposable
{
    private readonly TZBackendTextSpanEmbeddingGroupRepository m_TZAIEmbeddingRepository;
    private readonly NHibernate.ISession m_TZAISession;
    /// <summary>
    /// Converts user text into LIKE patterns for content, names, paths, directories and files;
    /// every LIKE parameter in the SQL is produced by it.
    /// </summary>
    private TextSpanPathManager m_textSpanPathManager;
    private readonly IFileAccess m_fileAccess;

    /// <summary>
    /// Probability used for exclude vector clauses; with cosine distance it becomes a threshold of
    /// 1 - 0.4 = 0.6, and with inner product a threshold of 0.4.
    /// </summary>
    private const float DEFAULT_VECTOR_OCCUR_PROBABILITIES = 0.4f;
    private const float DEFAULT_TZAI_EXCLUDE_VECTOR_OCCUR_PROBABILITIES = 0.2f;
    /// <summary>
    /// Used as the probability of the aggregate include clause and as the lower bound for required
    /// include items.
    /// </summary>
    private const float DEFAULT_TZAI_INCLUDE_VECTOR_OCCUR_PROBABILITIES = 0.2f;
    /// <summary>
    /// Position the aggregate include clause must take in the include clause list, asserted just
    /// before it is added.
    /// </summary>
    private const int AggregateVectorOpIndex = 0;

    public TextSpanSimilarityQueryManager(TZBackendTextSpanEmbeddingGroupRepository embeeditemRepository, TextSpanPathManager textSpanPathManager, IFileAccess fileAccess)
    {
        this.m_TZAIEmbeddingRepository = embeeditemRepository;
        this.m_textSpanPathManager = textSpanPathManager;
        this.m_fileAccess = fileAccess;
        // The session is only used for its connection string; each query opens its own
        // pgvector-enabled connection from it.
        m_TZAISession = embeeditemRepository.GetSession();
    }

    /// <summary>
    /// Static, so one setting applies to every instance; each query copies it once so that its
    /// count and row commands use the same method.
    /// </summary>
    public static TextSpanVectorDistanceMethodType DistanceMethodType { get; set; }

    public virtual async Task<TextSpanScoredResult<TextSpanSimilarityQueryContract>[]> SimilaritySearch(TextSpanSimilarityFilterContract filter, ValueReference<int> totalCount)
    {
        var paging = filter.Query.Paging;
        // The default of 20 only decides whether to return early; when paging is null the SQL
        // applies its own limit of 100.
        var take = paging != null ? paging.TakeCount : 20;
        if (take <= 0)
            return [];

        return (await QuerySimilarity(filter, totalCount)).ToArray();
    }

    public async Task<IList<TextSpanScoredResult<TextSpanSimilarityQueryContract>>> QuerySimilarity(TextSpanSimilarityFilterContract filter, ValueReference<int> totalCount)
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        // Drains the async stream into a list; the count query, if requested, runs before the
        // first row is read.
        var results = await AsyncEnumerableHelper.ToListAsync(QuerySimilarityAsync(filter, totalCount));
        stopwatch.Stop();
        return results;
    }

    public async IAsyncEnumerable<TextSpanScoredResult<TextSpanSimilarityQueryContract>> QuerySimilarityAsync(TextSpanSimilarityFilterContract filter, ValueReference<int> totalCount)
    {
        // Nothing is queried and totalCount is left unset unless at least one item has a non-empty
        // vector that the scorer accepts.
        if (!filter.Group.Items.Any(item => item.Vector is { Length: > 0 } && TextSpanVectorScorer.IsScorable(item)))
            yield break;

        var query = filter.Query;
        var paging = query.Paging;
        var minimumScore = query.MinimumScore;
        var distanceMethodType = DistanceMethodType;
        var includeWhere = new TextSpanConditionBuilder();
        List<Bs> includedVectorClauses = [];

        var scope = query.Scope;
        // A scope of zero applies no sequence filter. Sequence 1 is the name band and 1000 and up
        // the content band, so dropping FileName keeps rows above 1 and dropping Content keeps
        // rows below 1000.
        if (scope != 0)
        {
            if (!scope.HasFlag(TextSpanSearchScope.FileName))
                includeWhere.Add(" \"Sequence\" > 1");

            if (!scope.HasFlag(TextSpanSearchScope.Content))
                includeWhere.Add(" \"Sequence\" < 1000");
        }

        var group = filter.Group;
        // The lookup returns an empty group for a missing key, so either side may be empty without
        // further checks.
        var itemsByOccur = group.Items.ToLookup(item => TextSpanVectorLogicClauseHelper.IsInclude(item.Occur));
        Dictionary<string, object?> items = [];
        var includeItems = itemsByOccur[true].ToArray();

        // Ranking and thresholds are built from include clauses, so a group with only exclude
        // items is rejected here.
        if (includeItems is not { Length: > 0 })
            throw new UserFriendlyException("QueryTextGroup.Items is not valid.", null, null, null, LogLevel.Warning);

        var excludeWhere = new TextSpanConditionBuilder();
        List<Bs> excludeVectorClauses = [];

        // Positional parameters are numbered from the builder's current count, so the order of
        // these AddInCondition and source filter calls decides which @pN name each value receives.
        if (query.KnowledgeIds is { Length: > 0 } knowledgeIds)
            AddInCondition(includeWhere, knowledgeIds, "KnowledgeId");

        var excludeItems = itemsByOccur[false].ToArray();
        if (excludeItems is { Length: > 0 })
            AddExclude(excludeItems, items, excludeWhere, excludeVectorClauses, distanceMethodType);

        // The pattern for path_hi depends on whether the filter names a directory or a single
        // file.
        if (group.PathFilter is { } pathFilter)
        {
            includeWhere.Add(" \"Path\" like @path_hi ");

            if (pathFilter.IsDirectory)
                items.Add("path_hi", m_textSpanPathManager.ToDirectoryPattern(pathFilter.Text));
            else
                items.Add("path_hi", m_textSpanPathManager.ToFilePattern(pathFilter.Text));
        }

        AddInclude(includeItems, items, minimumScore, distanceMethodType, includeWhere, includedVectorClauses);

        if (query.FileSystemExtension?.Values is { Count: > 0 } extensions)
            AddInCondition(includeWhere, extensions, "FileSystem_Extension");

        if (query.SourceIds is { Length: > 0 } sourceIds)
            AddInCondition(includeWhere, sourceIds, "SourceId");

        if (query.SourceFilter is { } sourceFilter)
            AddSourceFilter(includeWhere, sourceFilter);

        // A data source is built per query from the session's connection string so that UseVector
        // can register the pgvector type mapping needed by the Vector parameters and the Vector
        // result column.
        var builder = new NpgsqlDataSourceBuilder(m_TZAISession.Connection.ConnectionString);
        builder.UseVector();

        await using var dataSource = builder.Build();
        using var connection = await dataSource.OpenConnectionAsync();

        // With a total requested, the same filters run first as a COUNT; a null or non-positive
        // count ends the stream before the row command is built.
        if (totalCount != null)
        {
            using var countCommand = ComputeNpgsqlCommand(distanceMethodType, paging, includeWhere, includedVectorClauses, excludeWhere, excludeVectorClauses, connection, items, true);

            var count = (long?)await countCommand.ExecuteScalarAsync();
            totalCount.SetValue((int?)count);

            if (count is not > 0)
                yield break;
        }

        using var command = ComputeNpgsqlCommand(distanceMethodType, paging, includeWhere, includedVectorClauses, excludeWhere, excludeVectorClauses, connection, items, false);

        // Database thresholds only prefilter rows; the returned score is computed in memory
        // against the group's vectors, and a row without a vector scores 0.
        var queryVectors = group.Vectors;

        await foreach (var item in ExecuteQueryAsync(command))
        {
            double score = 0d;
            if (item.Vector != null)
                score = TextSpanVectorScorer.Score(queryVectors, item.Vector);

            yield return new TextSpanScoredResult<TextSpanSimilarityQueryContract>(item, score);
        }
    }

    /// <summary>
    /// Each exclude item adds one OR-group of conditions to excludeWhere, and the SQL places the
    /// whole builder inside NOT. Only MatchMetadata adds a vector clause, keyed vec_exclude_i and
    /// using the 0.4 probability.
    /// </summary>
    private void AddExclude(QueryText[] queryTexts, Dictionary<string, object?> items, TextSpanConditionBuilder excludeWhere, List<Bs> vectorClauses, TextSpanVectorDistanceMethodType distanceMethodType)
    {
        for (int i = 0; i < queryTexts.Length; i++)
        {
            var queryText = queryTexts[i];
            List<string> conditions = [];

            // The metadata branch covers the 100–110 band; its vector clause is checked separately
            // in the outer query.
            if (queryText.MatchMetadata)
            {
                conditions.Add("( \"Sequence\" BETWEEN 100 AND 110 )");

                var vectorClause = CreateVectorClause($"vec_exclude_{i}", distanceMethodType, DEFAULT_VECTOR_OCCUR_PROBABILITIES, queryText.Occur);
                items.Add(vectorClause.Key, new Vector(queryText.Vector));
                vectorClauses.Add(vectorClause);
            }

            if (queryText.MatchContent)
            {
                // Keys take their suffix from items.Count, which grows with every Add: with
                // vec_exclude_0 already present the key is content_1, and a following name key
                // becomes name_2.
                var contentKey = $"content_{items.Count}";
                items.Add(contentKey, m_textSpanPathManager.ToLikePattern(queryText.Text));
                conditions.Add($"( \"Sequence\" >= 1000 AND \"Text\" like @{contentKey} )");
            }

            if (queryText.MatchName)
            {
                var nameKey = $"name_{items.Count}";
                items.Add(nameKey, m_textSpanPathManager.ToLikePattern(queryText.Text));
                conditions.Add($"( \"Sequence\" = 1 AND \"Text\" like @{nameKey} )");
            }

            // Path exclusions also depend on the global PathMatching switch.
            if (queryText.MatchPath && TextSpanSimilarityQueryContract.PathMatching)
            {
                var pathKey = $"path_{items.Count}";
                items.Add(pathKey, m_textSpanPathManager.ToLikePattern(queryText.Text));
                conditions.Add("( \"Path\" like @" + pathKey + " )");
            }

            if (conditions.Count > 0)
                excludeWhere.Add("(" + string.Join(" OR ", conditions) + ")");
        }
    }

    /// <summary>
    /// Builds the include vector clauses and their sequence-band conditions. With several include
    /// items, an aggregate clause over the average of their vectors goes first, using AggregateAny
    /// and the 0.2 probability; its alias is thresholded and summed into the ordering like any
    /// other include clause.
    /// </summary>
    private void AddInclude(QueryText[] queryTexts, Dictionary<string, object?> items, float minimumScore, TextSpanVectorDistanceMethodType distanceMethodType, TextSpanConditionBuilder includeWhere, List<Bs> vectorClauses)
    {
        if (queryTexts.Length > 1)
        {
            // The aggregate must land at AggregateVectorOpIndex, so the clause list has to be
            // empty on entry.
            Assertion.Assert(vectorClauses.Count == AggregateVectorOpIndex, null);

            var aggregateVectorClause = CreateVectorClause("vec_include_agg", distanceMethodType, DEFAULT_TZAI_INCLUDE_VECTOR_OCCUR_PROBABILITIES, TextSpanVectorLogicClause.AggregateAny);
            var averageVector = VectorMath.Average(queryTexts.Select(item => item.Vector).ToArray());
            items.Add(aggregateVectorClause.Key, new Vector(averageVector));
            vectorClauses.Add(aggregateVectorClause);
        }

        for (int i = 0; i < queryTexts.Length; i++)
        {
            var queryText = queryTexts[i];

            // Required items get at least 0.2, others use minimumScore as is: minimumScore 0.1
            // gives 0.2 for a required item and 0.1 otherwise. With inner product, a probability
            // of 0 yields threshold 0, which ComputeNpgsqlCommand leaves uncompared.
            var probability = TextSpanVectorLogicClauseHelper.IsRequired(queryText.Occur)
                ? Math.Max(DEFAULT_TZAI_INCLUDE_VECTOR_OCCUR_PROBABILITIES, minimumScore)
                : minimumScore;

            var vectorClause = CreateVectorClause($"vec_include_{i}", distanceMethodType, probability, queryText.Occur);
            // The vector parameter is bound even when the item ends up without a vector clause.
            items.Add(vectorClause.Key, new Vector(queryText.Vector));

            List<string> conditions = [];
            bool hasCondition = false;

            if (queryText.MatchMetadata)
            {
                conditions.Add("\"Sequence\" BETWEEN 100 AND 110");
                hasCondition = true;
            }

            if (queryText.MatchContent)
            {
                conditions.Add("\"Sequence\" >= 1000");
                hasCondition = true;
            }

            if (queryText.MatchName)
            {
                conditions.Add("\"Sequence\" = 1");
                hasCondition = true;
            }

            // Path patterns are added when the item's Occur is Any, or for other Occur values when
            // PathMatching is on. A path-only item adds a LIKE condition but, since hasCondition
            // stays false, no vector clause.
            if (queryText.MatchPath && (queryText.Occur == TextSpanVectorLogicClause.Any || TextSpanSimilarityQueryContract.PathMatching))
            {
                var pathKey = $"path_{items.Count}";
                items.Add(pathKey, m_textSpanPathManager.ToLikePattern(queryText.Text));
                conditions.Add(" \"Path\" LIKE @" + pathKey);
            }

            if (conditions.Count > 0)
                includeWhere.Add("(" + string.Join(" OR ", conditions) + ")");

            // Only items with a sequence band get a vector clause, so only those distances are
            // selected, thresholded and summed into the ORDER BY.
            if (hasCondition)
                vectorClauses.Add(vectorClause);
        }
    }

    private static Bs CreateVectorClause(string keySearcher, TextSpanVectorDistanceMethodType methodType, float vectorOccurProbability, TextSpanVectorLogicClause occur)
    {
        var clause = AddClause(methodType, vectorOccurProbability);
        return new Bs(keySearcher, clause, occur);
    }

    /// <summary>
    /// Turns a probability into a comparison for the chosen distance. Inner product must exceed the
    /// probability itself, since 1 - (1 - p) is p: 0.2 gives &gt; 0.2, ranked descending. Cosine
    /// distance must stay below 1 - p: 0.4 gives &lt; 0.6, ranked ascending. Any other method
    /// throws.
    /// </summary>
    private static VectorClause AddClause(TextSpanVectorDistanceMethodType methodType, float vectorOccurProbability)
    {
        if (methodType == TextSpanVectorDistanceMethodType.InnerProduct)
            return new VectorClause(ClauseFlags.GreaterThan | ClauseFlags.Descending, 1f - (1f - vectorOccurProbability));

        if (methodType == TextSpanVectorDistanceMethodType.Cosine)
            return new VectorClause(ClauseFlags.LessThan, 1f - vectorOccurProbability);

        throw new ArgumentOutOfRangeException("method");
    }

    /// <summary>
    /// The inner query computes one distance column per clause, aliased by its key, and applies the
    /// attribute filters plus NOT of the exclude conditions. The outer query requires every valid
    /// include threshold and removes rows that pass all valid exclude thresholds. Clauses with
    /// threshold 0 are still selected, and include ones still ordered by, but never compared.
    /// </summary>
    private static NpgsqlCommand ComputeNpgsqlCommand(TextSpanVectorDistanceMethodType distanceMethodType, TextSpanPaging? paging,
      TextSpanConditionBuilder includeWhere,
      List<Bs> includeClauses,
      TextSpanConditionBuilder excludeWhere,
      List<Bs> excludeClauses,
      NpgsqlConnection connection,
      Dictionary<string, object?> items,
      bool count = false)
    {
        var functionName = GetFunctionName(distanceMethodType);

        var validIncludeClauses = includeClauses.Where(bs => bs.Threshold != 0f).ToArray();
        var validExcludeClauses = excludeClauses.Where(bs => bs.Threshold != 0f).ToArray();

        var command = connection.CreateCommand();
        try
        {
            var skip = paging == null ? 0 : paging.SkipCount;
            var take = paging == null ? 100 : paging.TakeCount;

            // Distances are selected for every clause, including zero-threshold ones, because the
            // ORDER BY sums every include alias.
            var includeVectorSelect = string.Join(',', includeClauses.Select(bs => $"{functionName}(\"Vector\",@{bs.Key}) AS {bs.Alias}"));
            var excludeVectorSelect = string.Join(',', excludeClauses.Select(bs => $"{functionName}(\"Vector\",@{bs.Key}) AS {bs.Alias}"));
            var excludeVectorSeparator = excludeVectorSelect.Length > 0 ? "," : "";
            var includeVectorSeparator = includeVectorSelect.Length > 0 ? "," : "";

            var queryWhereSql = includeWhere.Count() > 0 ? includeWhere.Condition() : "1=1";
            var queryExcludeSql = excludeWhere.Count() > 0 ? " AND NOT (" + excludeWhere.Condition() + ")" : "";

            // Thresholds are formatted with the invariant culture so the decimal separator in the
            // SQL text is a dot regardless of the current culture.
            var includeSql = validIncludeClauses.Length != 0
              ? "(" + string.Join(" AND ", validIncludeClauses.Select(bs => $"{bs.Alias} {bs.Signal(false)} {bs.Threshold.ToString(CultureInfo.InvariantCulture)}")) + ")"
              : "1=1";

            // Exclude thresholds are joined with AND inside NOT: with two exclude vectors, a row
            // is removed only when its distances pass both.
            var excludeSql = validExcludeClauses.Length != 0
              ? "AND NOT(" + string.Join(" AND ", validExcludeClauses.Select(bs => $"{bs.Alias} {bs.Signal(false)} {bs.Threshold.ToString(CultureInfo.InvariantCulture)}")) + ")"
              : "";

            var sql = $@"SELECT
    ""Id"",""KnowledgeId"",""Path"",""SourceId"",""Sequence"",""Text"",""Vector"",""FileSystem_Extension""
    FROM (
       select {includeVectorSelect}{includeVectorSeparator}
              {excludeVectorSelect}{excludeVectorSeparator}
               ""Id"",
               ""KnowledgeId"",
               ""Path"",
               ""SourceId"",
               ""Sequence"",
               ""Text"",
               ""Vector"",
               ""FileSystem_Extension""
       FROM  ""tz_AI_TextSpanEmbedding""
       WHERE 
       {queryWhereSql}
       {queryExcludeSql}
 ) as query
 WHERE
 {includeSql}
 {excludeSql}".Trim();

            string commandText;
            if (count)
            {
                // The count wraps the filtered query without ordering or paging, so it gives the
                // total across all pages.
                commandText = "SELECT COUNT(*) FROM (" + sql + ") AS a1";
            }
            else
            {
                var first = includeClauses.FirstOrDefault();
                var orderBy = string.Join('+', includeClauses.Select(bs => bs.Alias));
                // Prefixes a session setting for pgvector's HNSW iterative index scan before the
                // SELECT; the count command does not carry it.
                commandText = "SET hnsw.iterative_scan = strict_order;";
                // Rows are ordered by the sum of all include distances, descending when the first
                // clause is an inner product clause; first is only read when the list is
                // non-empty. Skip and take are integers placed directly into the text.
                commandText += includeClauses.Count == 0
                    ? $"{sql} LIMIT {take} OFFSET {skip}"
                    : $"{sql} ORDER BY ({orderBy}) {(first.Descending ? "DESC" : "")} LIMIT {take} OFFSET {skip}";
            }

            command.CommandTimeout = 60;
            command.CommandText = commandText;
            // Named parameters come from items. AddExclude puts its patterns into items, so
            // excludeWhere holds no positional values and only includeWhere's list is bound as p0,
            // p1 and so on.
            foreach (var item in items)
                command.Parameters.AddWithValue(item.Key, item.Value);

            AddPositionalParameters(includeWhere, command);
            return command;
        }
        catch
        {
            // The command is disposed only when building it fails; on success the caller owns it.
            command?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Names the pgvector SQL function for the method; it must match the comparison direction
    /// AddClause picks for the same method.
    /// </summary>
    private static string GetFunctionName(TextSpanVectorDistanceMethodType methodType)
    {
        if (methodType == TextSpanVectorDistanceMethodType.InnerProduct)
            return "inner_product";

        if (methodType == TextSpanVectorDistanceMethodType.Cosine)
            return "cosine_distance";

        throw new ArgumentOutOfRangeException("methodType");
    }

    /// <summary>
    /// Joins the include condition with NOT of the exclude condition, returns only the NOT part
    /// when there is no include condition, and returns null when both are empty.
    /// </summary>
    private static string? CombineWhere(TextSpanConditionBuilder includeWhere, TextSpanConditionBuilder excludeWhere)
    {
        var where = includeWhere.Condition();

        if (excludeWhere.Count() > 0)
        {
            if (includeWhere.Count() != 0)
                return where + " AND NOT( " + excludeWhere.Condition() + " )";

            return " NOT( " + excludeWhere.Condition() + " )";
        }

        if (string.IsNullOrEmpty(where))
            return null;

        return where;
    }

    private static void AddInCondition<T>(TextSpanConditionBuilder builder, ICollection<T> values, string column)
    {
        int index = builder.GetParameters().Count;
        var parameterNames = string.Join(",", values.Select(_ => $"@p{index++}"));
        builder.Add($" \"{column}\" IN ({parameterNames})");
        builder.AddParameters(values.Select(value => (object)value!));
    }

    /// <summary>
    /// Excludes and includes each become one parenthesized condition added to the builder.
    /// </summary>
    private void AddSourceFilter(TextSpanConditionBuilder builder, TextSpanSourceFilter sourceFilter)
    {
        var excludes = sourceFilter.Excludes;
        if (excludes is { Length: > 0 })
            builder.Add("(" + this.ComputeSourceFilter(builder, excludes, false) + ")");

        var includes = sourceFilter.Includes;
        if (includes is { Length: > 0 })
            builder.Add("(" + this.ComputeSourceFilter(builder, includes, true) + ")");
    }

    /// <summary>
    /// Each source matches rows under its directory, narrowed to one SourceId when one is given; a
    /// blank SourceId matches any source. Include conditions are ORed, while exclude conditions are
    /// negated and ANDed, so a row must avoid every excluded source. Each parameter name is taken
    /// from the builder's count just before its value is added.
    /// </summary>
    private string ComputeSourceFilter(TextSpanConditionBuilder builder, TextSpanSourceFilterItem[] sources, bool include)
    {
        List<string> conditions = new(sources.Length);

        foreach (var source in sources)
        {
            var pathParameter = $"@p{builder.GetParameters().Count}";
            builder.AddParameters(new object[] { m_textSpanPathManager.ToDirectoryPattern(source.Directory) });
            var condition = "\"Path\" Like " + pathParameter;

            if (!string.IsNullOrWhiteSpace(source.SourceId))
            {
                var sourceIdParameter = $"@p{builder.GetParameters().Count}";
                builder.AddParameters(new object[] { source.SourceId });
                condition = $"({condition} AND \"SourceId\" = {sourceIdParameter})";
            }

            conditions.Add(include ? condition : "NOT (" + condition + ")");
        }

        return string.Join(include ? " OR " : " AND ", conditions);
    }

    private static void AddPositionalParameters(TextSpanConditionBuilder builder, NpgsqlCommand command)
    {
        var parameters = builder?.GetParameters();
        if (parameters == null)
            return;

        for (int i = 0; i < parameters.Count; i++)
            command.Parameters.AddWithValue($"p{i}", parameters[i]);
    }

    /// <summary>
    /// Columns are read by ordinal in the order of the outer SELECT list, so that list and these
    /// reads must change together.
    /// </summary>
    private static async IAsyncEnumerable<TextSpanSimilarityQueryContract> ExecuteQueryAsync(NpgsqlCommand command)
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        await using (var reader = await command.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
            {
                int itemIndex = 0;

                var id = reader.GetString(itemIndex++);
                var knowledge = reader.GetString(itemIndex++);
                var path = reader.GetString(itemIndex++);
                var source = reader.GetString(itemIndex++);
                int sequences = reader.GetInt32(itemIndex++);
                var name = reader.GetString(itemIndex++);
                var vectorData = (Vector)reader.GetValue(itemIndex++);
                // The extension column goes through ReadStrings so that a NULL or non-text value
                // becomes null instead of throwing.
                var extension = ReadStrings(reader, itemIndex++);

                yield return new TextSpanSimilarityQueryContract(id, path, sequences, knowledge, source, name, vectorData != null ? vectorData.ToArray() : null, extension);
            }
        }

        if (stopwatch.IsRunning)
            stopwatch.Stop();
    }

    /// <summary>
    /// Returns null for DBNull or a value that is not a string; any other exception from the reader
    /// still propagates.
    /// </summary>
    private static string? ReadStrings(NpgsqlDataReader reader, int i)
    {
        try
        {
            var text = reader.GetValue(i);
            if (text == null || text == DBNull.Value)
                return null;

            return (string)text;
        }
        catch (InvalidCastException)
        {
            return null;
        }
    }

    /// <summary>
    /// Holds nothing to release, since the data source, connection and commands are created and
    /// disposed within each query.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Pairs a parameter key, which also serves as the SQL alias of its distance column, with the
    /// comparison and threshold applied to that column.
    /// </summary>
    private struct Bs
    {
        public TextSpanVectorLogicClause Occur;
        public VectorClause Clause;
        public string Key;
        public string Alias;

        public float Threshold => Clause.Threshold;

        /// <summary>
        /// Gives the SQL operator for the threshold: &gt; for greater-than clauses and &lt;
        /// otherwise; negate flips the result.
        /// </summary>
        public string Signal(bool negate)
        {
            if (negate)
                return Clause.Flags.HasFlag(ClauseFlags.GreaterThan) ? "<" : ">";

            return Clause.Flags.HasFlag(ClauseFlags.GreaterThan) ? ">" : "<";
        }

        public bool Descending => Clause.Flags.HasFlag(ClauseFlags.Descending);

        public Bs(string key, VectorClause clause, TextSpanVectorLogicClause occur) : this(key, key, clause, occur)
        {
        }

        public Bs(string key, string alias, VectorClause clause, TextSpanVectorLogicClause occur)
        {
            Occur = occur;
            Clause = clause;
            Key = key;
            Alias = alias;
        }
    }

    private struct VectorClause
    {
        public ClauseFlags Flags;
        public float Threshold;

        public VectorClause(ClauseFlags flags, float threshold)
        {
            Flags = flags;
            Threshold = threshold;
        }
    }

    /// <summary>
    /// Distinct bit values let GreaterThan and Descending be combined on inner product clauses.
    /// </summary>
    [Flags]
    private enum ClauseFlags : int
    {
        LessThan = 2,
        GreaterThan = 4,
        Descending = 16,
    }
}
