/*
 * Turns an EntryQueryFacade into Lucene queries over indexed file entries, using the fields Path,
 * Directory, Name, Extension and SourceId. GenerateQuery hands off to BuildPaginatedQuery, which
 * requires BuildQuery's result and then adds recycle-bin and extension restrictions, pagination,
 * an optional item filter and a sort. BuildQuery joins the helper's criteria query with a required
 * any-of-the-included-sources clause, the free-text clause and the source and pattern exclusions.
 * Paths are split by the PathTokenizer, and most terms built from them are lowercased with
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Lucene.Net.Util.Automaton;
using VeltaZa.Backend.FileSystem.QueryFacade;
using VeltaZa.Backend.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

internal static class QueryService
{
    public const LuceneVersion LuceneVersion = Lucene.Net.Util.LuceneVersion.LUCENE_48;
    /// <summary>
    /// Default for BuildPrefixQuery's applyCaseFolding parameter, so prefix text is lowercased
    /// unless a caller passes false.
    /// </summary>
    private const bool ApplyCaseFolding = true;

    /// <summary>
    /// Throws ArgumentNullException for a null facade; the context's analyzer is disposed when this
    /// method returns, after the query has been built.
    /// </summary>
    public static PaginationFilterQuery GenerateQuery(this EntryQueryFacade analyzedQuery, QueryContext context)
    {
        if (analyzedQuery == null)
            throw new ArgumentNullException(nameof(analyzedQuery));

        using var analyzer = context.Analyzer;
        return BuildPaginatedQuery(analyzedQuery, context.PathTokenizer, context.ParserSettings, context.Defaults);
    }

    /// <summary>
    /// The query from BuildQuery is added as the first MUST clause, and every later restriction is
    /// added beside it in the same boolean query.
    /// </summary>
    public static PaginationFilterQuery BuildPaginatedQuery(EntryQueryFacade queryFacade, PathTokenizer tokenizer, QueryParserSettings settings, QueryDefaults defaults)
    {
        var query = BuildQuery(queryFacade, tokenizer, settings, defaults);
        var boolQuery = new BooleanQuery();
        boolQuery.Add(query, Occur.MUST);
        var expression = queryFacade.QueryExpression;

        // Only on Windows, and only when the expression asks for it: each distinct drive root of
        // the query roots gets one excluded phrase for its $RECYCLE.BIN folder, so roots C:\a and
        // C:\b produce a single exclusion for C:\.
        if (PlatformInfo.IsWindows() && expression != null && expression.ExcludeRecycleBin && expression.Roots != null)
        {
            var roots = expression.Roots.Select(r => new DirectoryInfo(r.Directory).Root.FullName).Distinct();
            foreach (var root in roots)
            {
                var phraseQuery = CreatePhraseQuery(Path.Combine(root, "$RECYCLE.BIN"), tokenizer);
                boolQuery.Add(phraseQuery, Occur.MUST_NOT);
            }
        }

        // Blank entries are dropped, and the remaining extensions are SHOULD clauses inside one
        // MUST group, so an entry must match at least one of them; ["txt", " ", "md"] becomes
        // Extension:txt OR Extension:md.
        var extensions = expression.Extensions?.Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();

        if (extensions != null && extensions.Length > 0)
        {
            var extensionQuery = new BooleanQuery();
            foreach (var extension in extensions)
            {
                extensionQuery.Add(new TermQuery(new Term("Extension", extension)), Occur.SHOULD);
            }

            boolQuery.Add(extensionQuery, Occur.MUST);
        }

        var pagination = PaginationHelper.GetPagination(expression, "Index");
        // Runs after all clauses are added, so when no restriction was added the main query is
        // returned without the wrapping boolean query.
        var simplifiedQuery = Simplify(boolQuery);

        QueryItemFilter? filter = null;
        // Only valid, enabled items with Or or Optional occurrence feed the filter, which receives
        // the unsimplified boolean query.
        var filterItems = expression.Criteria.Group.Items
            .Where(item => item != null
                           && item.IsValid()
                           && item.IsEnabled
                           && (item.Occur == QueryItemOccur.Or || item.Occur == QueryItemOccur.Optional))
            .ToArray();

        if (filterItems != null && filterItems.Length > 0)
            filter = new QueryItemFilter(filterItems, boolQuery);

        var pfq = new PaginationFilterQuery(simplifiedQuery, pagination, filter);
        var sortExpr = queryFacade.QueryExpression.Sort;

        if (sortExpr != null)
        {
            // The sort field is read as a 64-bit integer and reversed when the direction is
            // Descending.
            var sort = new Sort(new SortField(sortExpr.Name, SortFieldType.INT64, sortExpr.Direction == SortDirection.Descending));
            pfq.ApplySort(sort);
        }

        return pfq;
    }

    public static Query BuildQuery(EntryQueryFacade queryFacade, PathTokenizer tokenizer, QueryParserSettings settings, QueryDefaults defaults)
    {
        var textItem = queryFacade.TextItem;
        var includedSources = GetIncludedSourceQueries(queryFacade, tokenizer).ToArray();
        Query? sourceQuery = null;

        if (includedSources != null && includedSources.Length > 0)
        {
            var container = new BooleanQuery();
            // In Lucene, a boolean query that holds only SHOULD clauses needs at least one of them
            // to match, so the container still requires the entry to lie in one of the included
            // sources.
            var anySource = new BooleanQuery { MinimumNumberShouldMatch = 1 };
            foreach (var source in includedSources)
            {
                anySource.Add(source.Query, Occur.SHOULD);
            }

            container.Add(anySource, Occur.SHOULD);
            sourceQuery = container;
        }

        // Source and text clauses are added to the helper's query, so its own clauses stay in
        // place.
        var query = LuceneQueryHelper.CreateBooleanQuery(queryFacade, defaults);

        if (sourceQuery != null)
            query.Add(sourceQuery, Occur.MUST);

        if (textItem != null)
        {
            // matchName is true here, so the final text segment is matched against the Name field.
            var textQuery = BuildTextQuery(textItem, true);
            query.Add(textQuery, LuceneQueryHelper.ToOccur(textItem.Occur));
        }

        // Exclusions are added last and get the included sources, so a directory exclusion can
        // spare the included sources nested inside it.
        AddSourceExclusions(queryFacade, query, tokenizer, includedSources);
        return query;
    }

    /// <summary>
    /// Returns null for no clauses and the inner query for exactly one clause, dropping that
    /// clause's occur; otherwise it returns the query unchanged.
    /// </summary>
    private static Query? UnwrapSingleClause(BooleanQuery query)
    {
        if (query.Clauses == null || query.Clauses.Count == 0)
            return null;

        return query.Clauses.Count == 1 ? query.Clauses.First().Query : query;
    }

    /// <summary>
    /// Never returns null: an empty boolean query is returned as it is.
    /// </summary>
    private static Query Simplify(BooleanQuery query)
    {
        return UnwrapSingleClause(query) ?? query;
    }

    private static void AddSourceExclusions(EntryQueryFacade queryFacade, BooleanQuery target, PathTokenizer tokenizer, SourceQuery[] includedSources)
    {
        var excludedSources = GetExcludedSourceQueries(queryFacade, tokenizer)?.ToArray();

        if (excludedSources != null)
        {
            foreach (var excluded in excludedSources)
            {
                var definition = excluded.Def;
                var excludedQuery = excluded.Query;

                // A directory-based exclusion (no SourceId) that has included sources beneath it
                // only removes entries that are in the excluded directory and in none of those
                // nested sources; including C:\a\b while excluding C:\a keeps C:\a\b entries and
                // drops the rest of C:\a.
                if (definition.SourceId == null)
                {
                    var nested = NestedIn(includedSources, definition).ToArray();

                    if (nested != null && nested.Length > 0)
                    {
                        var anyNested = new BooleanQuery();
                        foreach (var source in nested)
                        {
                            anyNested.Add(source.Query, Occur.SHOULD);
                        }

                        var clause = new BooleanQuery();
                        clause.Add(excludedQuery, Occur.MUST);
                        clause.Add(anyNested, Occur.MUST_NOT);
                        target.Add(clause, Occur.MUST_NOT);
                        continue;
                    }
                }

                // Exclusions by SourceId, or with nothing nested inside them, remove matching
                // entries outright.
                target.Add(excludedQuery, Occur.MUST_NOT);
            }
        }

        var exclusionQueries = BuildExclusionQueries(queryFacade.QueryExpression, tokenizer);

        if (exclusionQueries == null)
            return;

        foreach (var exclusionQuery in exclusionQueries)
        {
            target.Add(exclusionQuery, Occur.MUST_NOT);
        }
    }

    /// <summary>
    /// Nesting is a plain string-prefix test on Directory, and the parent definition itself is left
    /// out by reference.
    /// </summary>
    private static IEnumerable<SourceQuery> NestedIn(IEnumerable<SourceQuery> sourceQueries, SourceDefinition parent)
    {
        return sourceQueries.Where(s => !ReferenceEquals(s.Def, parent) && s.Def.Directory.StartsWith(parent.Directory));
    }

    /// <summary>
    /// Every term goes into one Add call, which places them as alternatives at a single phrase
    /// position, so a Path containing any one of the root or segment terms matches.
    /// </summary>
    public static MultiPhraseQuery BuildMultiPhraseQuery(TokenizedPath path)
    {
        var terms = new List<Term>();

        if (!string.IsNullOrEmpty(path.Root))
            terms.Add(new Term("Path", ToLower(path.Root)));

        var segments = path.Segments;

        if (segments != null && segments.Length > 0)
        {
            for (var i = 0; i < segments.Length; i++)
            {
                terms.Add(new Term("Path", ToLower(segments[i].Text)));
            }
        }

        var query = new MultiPhraseQuery();
        query.Add(terms.ToArray());
        return query;
    }

    public static Query BuildTextQuery(SearchTextItem item, bool matchName)
    {
        const string field = "Path";
        var occur = item.Occur;
        // For Or or Optional items that have a prefix, only the prefix query is returned and the
        // segments are ignored.
        var isAlternative = occur == QueryItemOccur.Or || occur == QueryItemOccur.Optional;

        if (isAlternative && !string.IsNullOrEmpty(item.Prefix))
            return BuildPrefixQuery(item.Prefix, field);

        var segmentOccur = Occur.SHOULD;
        var termOccur = Occur.SHOULD;
        var query = new BooleanQuery();

        if (!string.IsNullOrEmpty(item.Prefix))
        {
            var prefixQuery = BuildPrefixQuery(item.Prefix, field);
            query.Add(prefixQuery, Occur.MUST);
        }

        var segments = item.Segments;

        // With more than one segment, all but the last are matched against Directory;
        // "docs/report" puts "docs" on Directory and "report" on the field chosen by matchName.
        if (segments != null && segments.Length > 1)
        {
            var directoryQuery = new BooleanQuery();
            var directoryCount = segments.Length - 1;

            for (var i = 0; i < directoryCount; i++)
            {
                foreach (var termQuery in BuildSegmentQueries(segments[i], "Directory"))
                {
                    termQuery.Boost = i + 1;
                    termQuery.Boost = 1f;
                    directoryQuery.Add(termQuery, termOccur);
                }
            }

            query.Add(directoryQuery, segmentOccur);
        }

        // With no segments, the result holds at most the prefix clause.
        if (segments == null || segments.Length <= 0)
            return query;

        var lastSegment = segments[segments.Length - 1];

        // The final segment is matched against Name when matchName is set, otherwise against
        // Directory like the segments before it.
        foreach (var termQuery in BuildSegmentQueries(lastSegment, matchName ? "Name" : "Directory"))
        {
            termQuery.Boost = segments.Length + 1;
            termQuery.Boost = 1f;
            query.Add(termQuery, termOccur);
        }

        return query;
    }

    /// <summary>
    /// A tokenized segment becomes the helper's term queries; a segment without tokens becomes one
    /// term from its whole normalized text.
    /// </summary>
    private static IEnumerable<TermQuery> BuildSegmentQueries(PathSegment segment, string field)
    {
        var tokens = segment.Tokens;

        if (tokens.Count != 0)
            return LuceneQueryHelper.CreateTermQueries(field, tokens.Items, true);

        var termQuery = new TermQuery(new Term(field, LuceneQueryHelper.NormalizeTerm(segment.Text)));
        return new[] { termQuery };
    }

    /// <summary>
    /// Yields lazily, and yields nothing when Exclusions is null. Names, extensions and paths are
    /// lowercased, while regex patterns are used verbatim with RegExpSyntax.NONE, so Lucene's
    /// optional regex operators are off.
    /// </summary>
    private static IEnumerable<Query> BuildExclusionQueries(QueryExpression expression, PathTokenizer tokenizer)
    {
        var names = expression.Exclusions?.Names;
        var extensions = expression.Exclusions?.Extensions;
        var paths = expression.Exclusions?.Paths;
        var namePatterns = expression.Exclusions?.NamePatterns;
        var directoryPatterns = expression.Exclusions?.DirectoryPatterns;
        var pathPatterns = expression.Exclusions?.PathPatterns;

        if (names != null && names.Length > 0)
        {
            foreach (var name in names)
            {
                yield return new TermQuery(new Term("Name", ToLower(name.Value)));
            }
        }

        if (extensions != null && extensions.Length > 0)
        {
            foreach (var extension in extensions)
            {
                yield return new TermQuery(new Term("Extension", ToLower(extension.Value)));
            }
        }

        if (paths != null && paths.Length > 0)
        {
            foreach (var path in paths)
            {
                yield return CreatePhraseQuery(ToLower(path.Value), tokenizer);
            }
        }

        if (namePatterns != null && namePatterns.Length > 0)
        {
            foreach (var pattern in namePatterns)
            {
                yield return new RegexpQuery(new Term("Name", pattern.Value), RegExpSyntax.NONE);
            }
        }

        if (directoryPatterns != null && directoryPatterns.Length > 0)
        {
            foreach (var pattern in directoryPatterns)
            {
                yield return new RegexpQuery(new Term("Directory", pattern.Value), RegExpSyntax.NONE);
            }
        }

        if (pathPatterns != null && pathPatterns.Length > 0)
        {
            foreach (var pattern in pathPatterns)
            {
                yield return new RegexpQuery(new Term("Path", pattern.Value), RegExpSyntax.NONE);
            }
        }
    }

    private static IEnumerable<SourceQuery> GetIncludedSourceQueries(EntryQueryFacade queryFacade, PathTokenizer tokenizer)
    {
        var definitions = queryFacade.Sources?.Included;

        // An empty sequence, never null, so BuildQuery can call ToArray on the result directly.
        if (definitions == null || definitions.Length == 0)
            yield break;

        foreach (var sourceQuery in BuildSourceQueries(definitions, tokenizer))
        {
            yield return sourceQuery;
        }
    }

    /// <summary>
    /// Returns null instead of an empty sequence, and AddSourceExclusions checks for that.
    /// </summary>
    private static IEnumerable<SourceQuery>? GetExcludedSourceQueries(EntryQueryFacade queryFacade, PathTokenizer tokenizer)
    {
        var definitions = queryFacade.Sources?.Excluded;

        if (definitions == null || definitions.Length == 0)
            return null;

        return BuildSourceQueries(definitions, tokenizer);
    }

    private static IEnumerable<SourceQuery> BuildSourceQueries(SourceDefinition[] definitions, PathTokenizer tokenizer)
    {
        if (definitions == null || definitions.Length == 0)
            yield break;

        foreach (var definition in definitions)
        {
            var query = BuildSourceQuery(definition, tokenizer);
            yield return new SourceQuery(definition, query);
        }
    }

    private static Query BuildSourceQuery(SourceDefinition definition, PathTokenizer tokenizer)
    {
        // A SourceId takes priority, and the directory is only used when it is null.
        if (definition.SourceId != null)
            return new TermQuery(new Term("SourceId", definition.SourceId));

        return CreatePhraseQuery(definition.Directory, tokenizer);
    }

    public static PhraseQuery CreatePhraseQuery(string path, PathTokenizer tokenizer)
    {
        return BuildPhraseQuery(tokenizer.Tokenize(path));
    }

    /// <summary>
    /// Terms go in order: the root, then each segment, with a separator term between segments. A
    /// segment with several tokens adds each token instead of its whole text, so root r with
    /// segments s1 and s2 gives r, s1, separator, s2.
    /// </summary>
    private static PhraseQuery BuildPhraseQuery(TokenizedPath path)
    {
        var query = new PhraseQuery();
        var segments = path.Segments;
        query.Add(new Term("Path", ToLower(path.Root)));

        if (segments != null && segments.Length > 0)
        {
            for (var i = 0; i < segments.Length; i++)
            {
                var segment = segments[i];

                if (i > 0)
                    query.Add(new Term("Path", PathTokens.Separator.ToString()));

                var tokens = segment.Tokens;

                if (tokens != null && tokens.Count > 1)
                {
                    var items = TokenSetExtensions.GetTokens(tokens, 0, false);
                    for (var j = 0; j < items.Count; j++)
                    {
                        query.Add(new Term("Path", ToLower(items[j].Text)));
                    }
                }
                else
                {
                    query.Add(new Term("Path", ToLower(segment.Text)));
                }
            }
        }

        // Slop 0 requires the terms at consecutive positions, so only that exact path sequence
        // matches.
        query.Slop = 0;

        return query;
    }

    public static PrefixQuery BuildPrefixQuery(string sourceText, string field, bool applyCaseFolding = ApplyCaseFolding)
    {
        var processedText = applyCaseFolding ? ToLower(sourceText) : sourceText;
        return new PrefixQuery(new Term(field, processedText));
    }

    private static string ToLower(string text)
    {
        return text.ToLowerInvariant();
    }

    /// <summary>
    /// Keeps a definition together with its built query so exclusion handling can check SourceId
    /// and Directory and reuse the query.
    /// </summary>
    [DebuggerDisplay("Def = {Def}, Query = {Query}")]
    private readonly struct SourceQuery
    {
        public SourceQuery(SourceDefinition def, Query query)
        {
            Def = def;
            Query = query;
        }

        public SourceDefinition Def { get; }

        public Query Query { get; }
    }
}
