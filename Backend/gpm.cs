/*
 * Turns one page of file search hits into a paged list of result entries. ComposeAsync runs the
 * configured preprocessors over the page's items, then splits the items into batches for
 * ParallelBatchRunner. Each batch goes through EnumerateResultsAsync, which loads stored entities
 * by path for items where FileItemExtensions.b returns null, rebuilds the matched items and yields
 * one entry per item. The entries are gathered into a list, wrapped with the context's pagination
 * and the page count, and passed to ResultSourceNamer with the elapsed time.
 */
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
    private readonly SearchIndexService _settings;
    private readonly ServiceScopeOpener _scopeFactory;
    private SearchQueryResolver _contextFactory;
    private ISearchResultPreprocessor[] _preprocessors;

    public SearchResultComposer(SearchIndexService settings, ServiceScopeOpener scopeFactory, SearchQueryResolver contextFactory, ISearchResultPreprocessor[] preprocessors)
    {
        _settings = settings;
        _scopeFactory = scopeFactory;
        _contextFactory = contextFactory;
        _preprocessors = preprocessors;
    }

    public async ValueTask<IPagedResult<FileSearchResultEntry>> ComposeAsync(SearchResultPage<FileSearchResult> query, FileSearchContext context, string source, bool lightweight)
    {
        Stopwatch totalWatch = ((ISearchPagingContext)context).GetStopwatch();
        SearchQueryDefinition options = query.GetSegment();
        bool supportsEnrichment = SearchResultRules.SupportsEnrichment(options.GetSearchContext());
        // Either a lightweight request or a search context without enrichment support skips
        // enrichment. Skipping also drops parallelism to 1 and suppresses the entity store lookup.
        bool skipEnrichment = lightweight || !supportsEnrichment;
        IList<FileSearchResult> items = query.GetValues().Items;
        SearchRequest searchContext = _contextFactory.Resolve(options);

        ISearchResultPreprocessor[] preprocessors = _preprocessors;
        // A null or empty array is skipped. Preprocessors are awaited one at a time in array
        // order, so each sees any changes the previous one made to items.
        if (preprocessors != null && preprocessors.Length > 0)
        {
            for (var index = 0; index < preprocessors.Length; index++)
            {
                await preprocessors[index].PreprocessAsync(items, context);
            }
        }

        // This loop runs once over all items before any batch starts, and only for hits whose
        // Model is an IFileObject.
        foreach (FileSearchResult item in items)
        {
            var hit = (SearchHit<IFileSystemEntry, FileSearchDocument>)item;
            if (hit.Model is IFileObject)
            {
                hit.GetFile();
            }
        }

        // Example: on a process limited to 4 CPUs with enrichment on, up to 4 batches run at once.
        // Lightweight requests run with 1.
        int parallelism = skipEnrichment ? 1 : ProcessCpuLimit.GetCurrent().GetProcessorCount();
        IAsyncEnumerable<FileSearchResultEntry> results = ParallelBatchRunner.RunBatchesAsync<FileSearchResult, FileSearchResultEntry>(
            items,
            batch => Task.FromResult(EnumerateResultsAsync(batch.a, options, searchContext, skipEnrichment)),
            parallelism);

        bool includeDetails = _settings.ShouldIncludeDetails();
        // Every batch must finish before paging, so a failing batch fails the whole call.
        List<FileSearchResultEntry> resultList = await SequenceExtensions.eval_a<FileSearchResultEntry>(results);
        SearchPagingState summary = SearchResultRules.GetPagingState(query.GetValues(), context);
        // ElapsedMilliseconds is read only after all batches finish, so the reported time includes
        // preprocessing and enrichment.
        return ResultSourceNamer.NameSources(
            PaginatedResultFactory.Create<FileSearchResultEntry>(
                resultList,
                ((ISearchPagingContext)context).GetPagination(),
                query.GetCount()),
            options, context, source, totalWatch.ElapsedMilliseconds, includeDetails, summary);
    }

    private async IAsyncEnumerable<FileSearchResultEntry> EnumerateResultsAsync(IList<FileSearchResult> items,
        SearchQueryDefinition options, SearchRequest searchContext, bool skipEnrichment)
    {
        using IServiceScope scope = _scopeFactory.CreateScope();
        FileTextReader resultFactory = scope.ServiceProvider.GetRequiredService<FileTextReader>();
        SearchResultHelper resultHelper = scope.ServiceProvider.GetRequiredService<SearchResultHelper>();
        FileEntityStore entryStore = scope.ServiceProvider.GetRequiredService<FileEntityStore>();

        FileSearchResult[] missing = items
            .Where(item => FileItemExtensions.b<IFileSystemEntry>(item.Model) == null)
            .ToArray();
        IList<EntityFileSystem> entries = null;
        // A batch makes at most one store call, covering every missing path at once.
        if (!skipEnrichment && missing.Length > 0)
        {
            entries = await entryStore.GetByPathsAsync(
                missing.Select(item => ((IPathEntry)item.Model).Path));
        }

        foreach (FileSearchResult item in items)
        {
            FileSearchResult current = item;
            var hit = (SearchHit<IFileSystemEntry, FileSearchDocument>)item;
            // Matching uses exact path equality, and the first stored entry wins if paths repeat.
            // With no match, the original item is used unchanged.
            EntityFileSystem match = entries?.FirstOrDefault(entry =>
                entry.Path == ((IPathEntry)hit.Model).Path);

            if (match != null)
            {
                current = new FileSearchResult(match, ref hit.Score, hit.Excerpt, hit.GetFile(), ref item.MatchRef);
            }

            // The last argument is true when the item still yields null from FileItemExtensions.b,
            // or when enrichment is skipped.
            yield return await SearchResultRules.CreateEntryAsync(current, options, searchContext, resultFactory, resultHelper,
                FileItemExtensions.b<IFileSystemEntry>(current.Model) == null | skipEnrichment);
        }
    }
}
