using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;
using VeltaZa;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem.Searching;

internal class SearchResultComposer
{
    private readonly gh_eval_at9 _settings;
    private readonly gh_eval_aao _scopeFactory;
    private gh_eval_au1 _contextFactory;
    private gh_eval_aum[] _preprocessors;

    public SearchResultComposer(gh_eval_at9 settings, gh_eval_aao scopeFactory, gh_eval_au1 contextFactory, gh_eval_aum[] preprocessors)
    {
        _settings = settings;
        _scopeFactory = scopeFactory;
        _contextFactory = contextFactory;
        _preprocessors = preprocessors;
    }

    public async ValueTask<gh_eval_ab8<gh_eval_aup>> ComposeAsync(gh_eval_aur<FileSearchResult> query, gh_eval_arb context, string source, bool lightweight)
    {
        Stopwatch totalWatch = ((gh_eval_iz)context).eval_m();
        gh_eval_au0 options = query.eval_f();
        bool supportsEnrichment = gh_eval_az4.eval_b(options.eval_o());
        bool skipEnrichment = lightweight || !supportsEnrichment;
        IList<FileSearchResult> items = query.eval_e().Items;
        gh_eval_lk searchContext = _contextFactory.eval_mt(options);

        gh_eval_aum[] preprocessors = _preprocessors;
        if (preprocessors != null && preprocessors.Length > 0)
        {
            for (var index = 0; index < preprocessors.Length; index++)
            {
                await preprocessors[index].eval_kn(items, context);
            }
        }

        foreach (FileSearchResult item in items)
        {
            var hit = (gh_eval_i1<IFileSystemEntry, FileSearchDocument>)item;
            if (hit.b is IFileObject)
            {
                hit.eval_b();
            }
        }

        int parallelism = skipEnrichment ? 1 : gh_eval_v1.eval_f().eval_c();
        IAsyncEnumerable<gh_eval_aup> results = gh_eval_wn.eval_a<FileSearchResult, gh_eval_aup>(
            items,
            batch => Task.FromResult(EnumerateResultsAsync(batch.a, options, searchContext, skipEnrichment)),
            parallelism);

        bool includeDetails = _settings.eval_h();
        List<gh_eval_aup> resultList = await SequenceExtensions.eval_a<gh_eval_aup>(results);
        SearchPagingState summary = gh_eval_az4.eval_a(query.eval_e(), context);
        return gh_eval_apt.eval_a(
            (gh_eval_ab8<gh_eval_aup>)gh_eval_acb.eval_a<gh_eval_aup>(
                resultList,
                ((gh_eval_iz)context).eval_o(),
                query.eval_d()),
            options, context, source, totalWatch.ElapsedMilliseconds, includeDetails, summary);
    }

    private async IAsyncEnumerable<gh_eval_aup> EnumerateResultsAsync(IList<FileSearchResult> items,
        gh_eval_au0 options, gh_eval_lk searchContext, bool skipEnrichment)
    {
        using IServiceScope scope = _scopeFactory.eval_f9();
        FileTextReader resultFactory = scope.ServiceProvider.GetRequiredService<FileTextReader>();
        gh_eval_az6 resultHelper = scope.ServiceProvider.GetRequiredService<gh_eval_az6>();
        gh_eval_awm entryStore = scope.ServiceProvider.GetRequiredService<gh_eval_awm>();

        FileSearchResult[] missing = items
            .Where(item => FileItemExtensions.b<IFileSystemEntry>(((gh_eval_i1<IFileSystemEntry, FileSearchDocument>)item).b) == null)
            .ToArray();
        IList<gh_eval_awk> entries = null;
        if (!skipEnrichment && missing.Length > 0)
        {
            entries = await entryStore.eval_a(
                missing.Select(item => ((IPathEntry)((gh_eval_i1<IFileSystemEntry, FileSearchDocument>)item).b).Path));
        }

        foreach (FileSearchResult item in items)
        {
            FileSearchResult current = item;
            var hit = (gh_eval_i1<IFileSystemEntry, FileSearchDocument>)item;
            gh_eval_awk match = entries?.FirstOrDefault(entry =>
                ((gh_eval_gl)entry).Path == ((IPathEntry)hit.b).Path);

            if (match != null)
            {
                current = new FileSearchResult((IFileEntry)match, ref hit.d, hit.a, hit.eval_b(), ref item.eval_a);
            }

            yield return await gh_eval_az4.eval_a(current, options, searchContext, resultFactory, resultHelper,
                FileItemExtensions.b<IFileSystemEntry>(((gh_eval_i1<IFileSystemEntry, FileSearchDocument>)current).b) == null | skipEnrichment);
        }
    }
}
