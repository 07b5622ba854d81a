/*
 * Declares the contracts for a Lucene.Net-based search backend. Mappers turn entities into
 * documents and terms and read results back from stored documents, and a query builder produces
 * Lucene queries. A search index exposes an analyzer, snapshots, and commit, delete, update and
 * optimize operations. Further interfaces cover analysis, directory storage, tokenizing, range
 * bounds, search context and writer sessions, while the enums and the correction struct carry
 * options and results between them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;

/// <summary>
/// Narrows the entity to types that are both gh_eval_gk and IFileEntry, and adds BuildDocument to
/// the inherited mapping methods.
/// </summary>
internal interface IFileDocumentMapper<TResult, TEntity> : IDocumentMapper<TResult, TEntity> where TEntity : gh_eval_gk, IFileEntry
{
    gh_eval_k8 BuildDocument(gh_eval_hp<TEntity> source, gh_eval_ja options, gh_eval_ko context);
}

/// <summary>
/// Converts in both directions: FromDocument builds a result from a Lucene Document and FromEntity
/// builds one from an entity, while the two Get...Term methods give a Term, the same type that
/// Delete(Term) accepts.
/// </summary>
internal interface IDocumentMapper<TResult, TEntity> where TEntity : gh_eval_gk
{
    TResult FromDocument(Document document);

    TResult FromEntity(TEntity entity);

    Term GetEntityTerm(TEntity entity);

    Term GetResultTerm(TResult result);
}

internal interface IQueryBuilder
{
    Query BuildQuery(gh_eval_j5 request, gh_eval_j1 options, gh_eval_lh context);
}

/// <summary>
/// Backed by a byte with Auto at zero, so an unassigned field or default(SearchPriority) reads as
/// Auto.
/// </summary>
internal enum SearchPriority : byte
{
    Auto = 0,
    Precision = 64,
    Quantity = 128,
}

internal interface ISearchIndex : gh_eval_bgr, System.IDisposable
{
    Analyzer Analyzer { get; }

    gh_eval_pf Snapshot { get; }

    gh_eval_pg Settings { get; }

    Analyzer CreateAnalyzer(gh_eval_jb options, gh_eval_be0 context = null);

    void Initialize(string path, bool readOnly);

    gh_eval_bk<gh_eval_pf> GetSnapshots();

    IList<gh_eval_po> Suggest(string text, int count = 100);

    void Commit();

    void Delete(Query query);

    void Delete(Term term);

    bool Update(gh_eval_k8 document, Analyzer analyzer);

    Task OptimizeAsync(gh_eval_pd options, InfoStream infoStream);
}

internal interface IAnalysisService : gh_eval_bgr, gh_eval_bgp
{
    Analyzer CreateAnalyzer(gh_eval_jb options, gh_eval_be0 context = null);

    string Normalize(string text);

    gh_eval_iq Parse(string text, gh_eval_h6 options, gh_eval_iu context = null);
}

internal interface IIndexStorage
{
    string IndexPath { get; }

    Lucene.Net.Store.Directory OpenDirectory();

    Lucene.Net.Store.Directory OpenDirectory(out bool created);
}

internal interface ITokenizer
{
    IEnumerable<gh_eval_h8> Tokenize(string text, in gh_eval_md options, int offset = 0);
}

/// <summary>
/// The bits are 2, 4 and 16 with no zero member, and TokenMergeOptions repeats these values and
/// adds None.
/// </summary>
[System.Flags]
internal enum TokenMergeFlags
{
    Merge = 2,
    IgnorePosition = 4,
    IgnoreWordType = 16,
}

internal interface IRangeBounds
{
    ref readonly gh_eval_iq Lower { get; }

    ref readonly gh_eval_iq Upper { get; }
}

internal interface ISearchContext
{
    ITopDocsCollector Collector { get; }

    IndexSearcher Searcher { get; }

    void SetCollector(ITopDocsCollector collector);

    void SetSearcher(IndexSearcher searcher);

    void SetScoreDocs(ScoreDoc[] scoreDocs);
}

[System.Flags]
internal enum TokenMergeOptions
{
    None = 0,
    Merge = 2,
    IgnorePosition = 4,
    IgnoreWordType = 16,
}

internal enum SortDirection
{
    Ascending = 0,
    Descending = 1,
}

internal interface IHighlightTags
{
    string PreTag { get; set; }

    string PostTag { get; set; }
}

internal interface IIndexWriterSession : System.IDisposable
{
    bool Add(gh_eval_k8 document);

    bool Add(gh_eval_k8 document, Analyzer analyzer);

    List<Term> PendingDeletes { get; }

    IndexWriter Writer { get; }

    int PendingCount { get; }

    void Delete(Term term);

    void Commit();

    void Flush();
}

/// <summary>
/// A mutable struct with public fields, so copying it shares the two arrays instead of duplicating
/// them.
/// </summary>
[DebuggerDisplay("Segments={Segments},Corrects={Corrects},probabilityLogSum={probabilityLogSum}")]
internal struct SegmentCorrection
{
    public string[] Segments;
    public string[] Corrects;
    public decimal probabilityLogSum;
}
