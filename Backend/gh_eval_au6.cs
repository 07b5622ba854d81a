/*
 * Analyzes each incoming work event and hands the result to an index writer. The constructor reads
 * the search flags, paging and analysis level from the request once. For each event, OnEvent wraps
 * the event's data as an item, chooses direct or service-backed analysis, and writes the result
 * using options fixed at construction. Only Epub items whose job level is one of the two Jpeg
 * quality levels go through the analysis service.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;

/// <summary>
/// 索引分析处理器。对扫描到的文件进行分析，产生索引数据，并交给索引写入器。
/// </summary>
/// <remarks>
/// 分析是开销较大的过程，部分分析级别交给独立的分析服务完成。
/// </remarks>
class IndexAnalyzeHandler : Disruptor.IWorkHandler<gh_eval_au5>
{
    private readonly gh_eval_au7 indexWriter;
    private readonly gh_eval_av5 analyzeService;
    private readonly gh_eval_ja analyzeOptions;
    private readonly gh_eval_jr searchFlags;
    private readonly gh_eval_kn context;
    private readonly gh_eval_k2<gh_eval_oo> collector;
    private readonly gh_eval_au0 request;
    internal List<gh_eval_jn<gh_eval_oo>> results;
    private readonly bool extendedSearch;
    private readonly int takeCount;
    private readonly int skipCount;
    private int count;
    private float progress;
    private int position;
    private readonly bool fullAnalyze;
    [NonSerialized]
    private string statusText;

    public IndexAnalyzeHandler(gh_eval_kn context, gh_eval_au0 request, gh_eval_k2<gh_eval_oo> collector, gh_eval_au7 indexWriter, gh_eval_av5 analyzeService)
    {
        this.context = context;
        this.collector = collector;
        this.request = request;
        // Only the writer is null-checked, because every event is written through it.
        this.indexWriter = indexWriter ?? throw new ArgumentNullException("indexWriter");

        this.analyzeService = analyzeService;
        gh_eval_jr flags = request.eval_o().eval_n();
        this.searchFlags = flags;

        IPagination pagination = request.eval_r();
        // With no pagination, take defaults to 20 and skip defaults to 0.
        this.takeCount = pagination != null ? pagination.TakeCount : 20;
        this.skipCount = pagination != null ? pagination.SkipCount : 0;
        // The flag value with bit 8 set turns on extended search.
        this.extendedSearch = ((int)flags & 8) != 0;

        bool useFull = gh_eval_az4.eval_e(request.eval_o());
        this.fullAnalyze = useFull;
        // A full analysis writes at JpegQuality0To25; otherwise it writes at GSLevel2.
        this.analyzeOptions = new gh_eval_ja(5, useFull ? gh_eval_ih.JpegQuality0To25 : gh_eval_ih.GSLevel2, gh_eval_pj.Unknown16);
    }

    public void OnEvent(gh_eval_au5 eve)
    {
        gh_eval_awl entry = gh_eval_awo.eval_a(eve.eval_e(), (string)null, (string)null);
        try
        {
            gh_eval_oo item = entry;
            gh_eval_hp<gh_eval_oo> result = this.Analyze<gh_eval_oo>(eve, item);
            indexWriter.eval_a(result, this.analyzeOptions, this.context);
        }
        catch (Exception)
        {
            // The original exception is rethrown unchanged, so a failed analysis or write reaches
            // the caller.
            throw;
        }
    }

    private List<gh_eval_jn<gh_eval_oo>> GetResults()
    {
        // The list is created on first use with capacity takeCount, and the same list is returned
        // on every later call.
        return this.results ?? (this.results = new List<gh_eval_jn<gh_eval_oo>>(this.takeCount));
    }

    private gh_eval_hp<T> Analyze<T>(gh_eval_au5 job, T item) where T : gh_eval_oo
    {
        if (item.FileType != gh_eval_ok.Epub)
        {
            return this.AnalyzeDirect<T>(item, job.eval_a);
        }

        gh_eval_ih analyzeLevel = job.eval_a.eval_a.AnalyzeLevel;
        if (analyzeLevel == gh_eval_ih.JpegQuality0To25 || analyzeLevel == gh_eval_ih.JpegQuality75To100)
        {
            // This call blocks the handler thread until the service finishes, so OnEvent always
            // writes a completed result.
            return this.AnalyzeAsync<T>(item, job.eval_a).GetAwaiter().GetResult();
        }

        return this.AnalyzeDirect<T>(item, job.eval_a);
    }

    private gh_eval_hp<T> AnalyzeDirect<T>(T item, gh_eval_av9 options) where T : gh_eval_oo
    {
        return gh_eval_av3.a<T>(item, options);
    }

    private Task<gh_eval_hp<T>> AnalyzeAsync<T>(T item, gh_eval_av9 options) where T : gh_eval_oo
    {
        return gh_eval_av3.eval_a<T>(item, options, this.analyzeService, (gh_eval_avy)null);
    }
}
