using System.Text.RegularExpressions;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.eval;
using VeltaZa.Backend.Engine;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Searches the local file index (the writer host's near-real-time reader) for one query text. The text is read in the
/// query language (039's lexer: words, "phrases", wildcards, and/or/not, +/-, parentheses, Field:) into the engine's
/// parsed query (gh_eval_j0, a clause per top-level word or group joined by its handler), each clause's terms are
/// compiled by QueryClauseExtensions into its name, folder and content clause sets (FileSearchClauses), and those become the Lucene query of
/// a search request (gh_eval_lk) over the file's name, path, content and image tag (RecognitionTags_Token) fields, cut
/// with the search engine's Chinese analyzer; one page of hits is returned.
/// </summary>
internal class LocalSearchService
{
    private static readonly string[] Fields = { "Name", "Path", "Content", "RecognitionTags_Token" };
    private static readonly DictionaryAnalyzer s_analyzer = new(new WordSegmenter());

    private readonly IndexWriterHost _index;
    private readonly DictionaryAnalyzer _analyzer;

    public LocalSearchService(IndexWriterHost index, SearchEngineCore engine)
    {
        _index = index;
        _analyzer = new DictionaryAnalyzer(engine.Segmenter);
    }

    public LocalSearchDomain SearchDomain(string searchText, SearchRequestContext context, LocalSearchCursor? cursor)
    {
        if (string.IsNullOrWhiteSpace(searchText))
            return new LocalSearchDomain(searchText, 0, Array.Empty<LocalSearchHit>(), null);

        var query = new SearchQuery(Parse(searchText, context.Fields, _analyzer), new OffsetPagination(0, context.PageSize, context.PageSize), SearchEngineSource.Lexical);
        return SearchDomain(query, cursor);
    }

    public LocalSearchDomain SearchDomain(SearchQuery query, LocalSearchCursor? cursor)
    {
        var request = new SearchRequest(BuildQuery(query.QueryAggregated), query.Pagination);
        using DirectoryReader reader = _index.OpenNewReader();
        var searcher = new IndexSearcher(reader);
        var take = request.Pagination.TakeCount;
        TopDocs top = cursor?.After is { } after
            ? searcher.SearchAfter(after, request.Query, request.Filter, take)
            : searcher.Search(request.Query, request.Filter, take);

        var hits = top.ScoreDocs
            .Select(scoreDoc =>
            {
                var document = searcher.Doc(scoreDoc.Doc);
                return new LocalSearchHit(document.Get("Id"), document.Get("Path"), scoreDoc.Score);
            })
            .ToArray();
        query.HitCount = top.TotalHits;
        query.IsExecuted = true;
        var next = top.ScoreDocs.Length == take ? new LocalSearchCursor(top.ScoreDocs[^1]) : null;
        return new LocalSearchDomain(query.GetQueryString(), top.TotalHits, hits, next);
    }

    /// <summary>
    /// Reads a query text into the engine's parsed query: each top-level word or parenthesized group is a clause joined to
    /// those before it by its handler (and, the default; and not; or), and clauses read as the query language reads them,
    /// "and" before "or". The words of a group are its terms, joined as the classic query parser joins them (and/or also
    /// set the one before). A word before a colon names the field(s) of what follows; a group without words is no clause
    /// (a text without any, such as *:*, matches all files).
    /// </summary>
    internal static VeltaZa.Common.QueryLanguage.ParsedQuery Parse(string text, string[]? fields, DictionaryAnalyzer? analyzer = null)
    {
        var element = new UltraQueryElement(new UltraQuery(text), new QueryParseContext(text));
        var tokens = element.LexResult.Tokens;
        var root = new Node(fields ?? Fields) { IsRoot = true };
        var current = root;
        var pending = new Pending();
        string[]? field = null;
        var depth = 0;
        for (var i = 0; i < tokens.Length; i++)
        {
            var token = tokens[i];
            switch (token.Type)
            {
                case gh_eval_agv.AND:
                    pending.Conjunction = SearchOccurrence.Must;
                    break;
                case gh_eval_agv.OR:
                    pending.Conjunction = SearchOccurrence.Should;
                    break;
                case gh_eval_agv.NOT:
                case gh_eval_agv.MINUS:
                    pending.Not = true;
                    break;
                case gh_eval_agv.PLUS:
                    pending.Must = true;
                    break;
                case gh_eval_agv.LPAREN:
                    if (depth++ == 0)
                    {
                        current = pending.Add(root, new Node(field ?? root.Fields));
                        pending = new Pending();
                        field = null;
                    }
                    break;
                case gh_eval_agv.RPAREN:
                    if (depth > 0 && --depth == 0)
                    {
                        current = root;
                        pending = new Pending();
                    }
                    break;
                case gh_eval_agv.TERM_NORMAL when i + 1 < tokens.Length && tokens[i + 1].Type == gh_eval_agv.COLON:
                    field = Fields.Where(name => name.Equals(token.Text, StringComparison.OrdinalIgnoreCase)).ToArray() is { Length: > 0 } named ? named : null;
                    i++;
                    break;
                case gh_eval_agv.TERM_NORMAL:
                case gh_eval_agv.TERM_TRUNCATED:
                case gh_eval_agv.PHRASE:
                case gh_eval_agv.NUMBER:
                case gh_eval_agv.DATE_TOKEN:
                    pending.Add(current, new Node(field ?? current.Fields) { Token = token });
                    field = null;
                    break;
            }
        }

        var clauses = root.Items.Where(node => node.Token != null || node.Items.Count > 0).Select(node => new HandlerBinding<ParsedQueryExpression>(
            new ParsedQueryExpression((node.Token != null ? new[] { new Node(node.Fields) { Token = node.Token, Occur = SearchOccurrence.Must } } : node.Items.ToArray()).Select(term => Term(term, analyzer ?? s_analyzer)).ToArray()),
            node.Occur switch { SearchOccurrence.Should => ClauseJoinOperator.Should, SearchOccurrence.Not => ClauseJoinOperator.Not, _ => ClauseJoinOperator.Must }));
        return new VeltaZa.Common.QueryLanguage.ParsedQuery(clauses.ToArray()) { Source = text, Options = element };
    }

    private static ParsedQueryTerm Term(Node node, DictionaryAnalyzer analyzer)
    {
        var quoted = QueryTokens.IsQuoted(node.Token);
        var text = Regex.Replace(QueryTokens.Unquote(node.Token), @"\\(.)", "$1");
        var truncated = node.Token.Type == gh_eval_agv.TERM_TRUNCATED;
        var pattern = truncated
            ? new Regex("^" + Regex.Escape(text).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase)
            : null;
        return new ParsedQueryCondition(text, node.Fields, truncated ? KeywordMatchOptions.Regex : KeywordMatchOptions.Default, node.Occur, new NamedItemList(Analyze(text, analyzer)), quoted, pattern);
    }

    /// <summary>
    /// The Lucene query of a parsed query: its clauses split at each "or" handler, each part all of its clauses (less its
    /// "not" ones; all files when it has no other), any part matching.
    /// </summary>
    internal static Query BuildQuery(VeltaZa.Common.QueryLanguage.ParsedQuery parsed)
    {
        var parts = new List<BooleanQuery>();
        foreach (var clause in parsed.GetClauses())
        {
            if (parts.Count == 0 || clause.Operator.Occur == SearchOccurrence.Should)
            {
                parts.Add(new BooleanQuery());
            }

            parts[^1].Add(Build(clause.Value), clause.Operator.Occur == SearchOccurrence.Not ? Occur.MUST_NOT : Occur.MUST);
        }

        if (parts.Count == 0)
        {
            return new MatchAllDocsQuery();
        }

        foreach (var part in parts.Where(part => part.Clauses.All(clause => clause.Occur == Occur.MUST_NOT)))
        {
            part.Add(new MatchAllDocsQuery(), Occur.MUST);
        }

        if (parts.Count == 1)
        {
            return parts[0];
        }

        var any = new BooleanQuery();
        foreach (var part in parts)
        {
            any.Add(part, Occur.SHOULD);
        }

        return any;
    }

    /// <summary>
    /// The query of one expression: its clause sets (FileSearchClauses) by field, a term looked for in any of its fields.
    /// </summary>
    private static Query Build(ParsedQueryExpression expression)
    {
        var compiled = QueryClauseExtensions.CompileClauses(expression.Conditions);
        var contentFields = expression.GetFieldNames().Where(name => name is "Content" or "RecognitionTags_Token").ToArray();
        var sets = new[] { (compiled.Name, new[] { "Name" }), (compiled.Directory, new[] { "Path" }), (compiled.Content, contentFields) };
        var query = new BooleanQuery();
        foreach (var term in sets
                     .Where(set => set.Item1 != null)
                     .SelectMany(set => set.Item1.Include.All.Items.Concat(set.Item1.Exclude.Items).Select(clause => (clause, fields: set.Item2)))
                     .GroupBy(x => (x.clause.Text, x.clause.Occur, x.clause.IsQuoted)))
        {
            var any = new BooleanQuery();
            foreach ((SearchClause clause, string[] fields) in term)
            {
                foreach (var field in fields)
                {
                    any.Add(Build(clause, field), Occur.SHOULD);
                }
            }

            query.Add(any, ToOccur(term.Key.Occur));
        }

        if (query.Clauses.Count > 0 && query.Clauses.All(clause => clause.Occur == Occur.MUST_NOT))
        {
            query.Add(new MatchAllDocsQuery(), Occur.MUST);
        }

        return query;
    }

    private static Occur ToOccur(SearchOccurrence occur)
    {
        return occur switch { SearchOccurrence.Must => Occur.MUST, SearchOccurrence.Not => Occur.MUST_NOT, _ => Occur.SHOULD };
    }

    /// <summary>
    /// A clause over one field: a wildcard term as such, a quoted one as a phrase of its words, else all its words.
    /// </summary>
    private static Query Build(SearchClause clause, string field)
    {
        if (clause.Pattern != null)
        {
            return new WildcardQuery(new Term(field, clause.Text.ToLowerInvariant()));
        }

        if (clause.IsQuoted && clause.Terms.Count > 1)
        {
            var phrase = new PhraseQuery();
            foreach (var word in clause.Terms)
            {
                phrase.Add(new Term(field, word.Word));
            }

            return phrase;
        }

        var words = new BooleanQuery();
        foreach (var word in clause.Terms)
        {
            words.Add(new TermQuery(new Term(field, word.Word)), Occur.MUST);
        }

        return words;
    }

    /// <summary>The words of a text as the index cuts them (lowercased), with where they stand.</summary>
    private static SegmentWord[] Analyze(string text, DictionaryAnalyzer analyzer)
    {
        var words = new List<SegmentWord>();
        using var stream = analyzer.GetTokenStream("Content", text);
        var term = stream.AddAttribute<ICharTermAttribute>();
        var offset = stream.AddAttribute<IOffsetAttribute>();
        stream.Reset();
        while (stream.IncrementToken())
        {
            words.Add(new SegmentWord(term.ToString(), offset.StartOffset, offset.EndOffset));
        }

        stream.End();
        return words.ToArray();
    }

    private sealed class Node(string[] fields)
    {
        public string[] Fields { get; } = fields;
        public QueryToken? Token { get; init; }
        public SearchOccurrence Occur { get; set; }
        public List<Node> Items { get; } = new();
        public bool IsRoot { get; init; }
    }

    /// <summary>The operators read before the next word or group (in a group, the classic parser's rules: and/or also set the one before).</summary>
    private sealed class Pending
    {
        public SearchOccurrence? Conjunction;
        public bool Not;
        public bool Must;

        public Node Add(Node level, Node node)
        {
            node.Occur = Not ? SearchOccurrence.Not : Must ? SearchOccurrence.Must : Conjunction == SearchOccurrence.Should ? SearchOccurrence.Should : SearchOccurrence.Must;
            if (!level.IsRoot && Conjunction != null && level.Items.Count > 0 && level.Items[^1].Occur != SearchOccurrence.Not)
            {
                level.Items[^1].Occur = Conjunction.Value;
            }

            level.Items.Add(node);
            Conjunction = null;
            Not = false;
            Must = false;
            return node;
        }
    }
}
