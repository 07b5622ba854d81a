/*
 * Runs keyword searches over per-volume USN indexes and merges them into one paginated result.
 * CanSearch gates a query on its match mode, fields, conditions and on whether the NTFS service
 * and USN search are available. The public SearchAsync then starts one private search per volume
 * in the query's scope, sums their totals, pools their scored records, keeps the best-scored ones
 * and hands them to a result builder. Each volume search resolves its searcher from its own DI
 * scope, which is disposed when that search ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio;
using Priravio.Collections;
using Priravio.Collections.Pagination;
using Priravio.DependencyInjection;
using Priravio.Extensions;
using Priravio.Windows;
using VeltaZa.Backend.Application.Ref.FileSystem;
using VeltaZa.Backend.FileSystem.Ntfs;
using VeltaZa.Backend.Search.Contracts;
using UsnIndex = VeltaZa.Backend.FileSystem.Services.UsnIndex;
using UsnRecordListItem = VeltaZa.Backend.FileSystem.UsnRecordListItem;
using VolumeProvider = DordeTo.VolumeProvider;

namespace VeltaZa.Backend.AppServices.FileSystem;

internal class NtfsFileSearchAppService : IRemoteService {
    private readonly NtfsServiceClient ntfs;
    private readonly VolumeProvider volumeProvider;
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly IIocResolver iocResolver;
    private readonly ILogger<NtfsFileSearchAppService> log;

    public NtfsFileSearchAppService(
        NtfsServiceClient ntfs,
        VolumeProvider volumeProvider,
        IServiceScopeFactory serviceScopeFactory,
        IIocResolver iocResolver,
        ILogger<NtfsFileSearchAppService> log) {
        this.ntfs = ntfs;
        this.volumeProvider = volumeProvider;
        this.serviceScopeFactory = serviceScopeFactory;
        this.iocResolver = iocResolver;
        this.log = log;
    }

    /// <summary>
    /// Checks the query alone: false for an unsupported match mode, a missing FileName field when
    /// one is required, any semantic condition, or an empty condition set.
    /// </summary>
    public static bool IsSearchable(FileSearchQuery query, bool needFilterFilename) {
        if (!UsnSearchHelper.IsSupportedMode(query.MatchMode)) {
            return false;
        }
        if (needFilterFilename && !SearchQueryExtensions.HasField(query.Fields, SearchField.FileName)) {
            return false;
        }
        if (SearchQueryExtensions.HasAny(query.Conditions, x => x.IsSemantic)) {
            return false;
        }
        return !SearchQueryExtensions.IsEmpty(query.Conditions);
    }

    /// <summary>
    /// Query checks run first, then USN mode, service availability and the USN-search setting; the
    /// first failing check returns false.
    /// </summary>
    public bool CanSearch(FileSearchQuery query, bool needFilterFilename) {
        if (!IsSearchable(query, needFilterFilename)) {
            return false;
        }
        if (!UsnSearchHelper.IsUsnMode(query.MatchMode)) {
            return false;
        }
        if (!Support.IsNtfsServiceAvailable()) {
            return false;
        }
        return Support.IsUsnSearchEnabled();
    }

    public async Task<PaginatedResult<NtfsSearchResult>?> SearchAsync(UsnFileSearchFilter filter) {
        var query = filter.Query;
        var volumes = ntfs.State.Volumes
            .Where(x => PathScopeExtensions.ContainsVolume(query.Scope, x.Name))
            .ToArray();
        // Returns null when no known volume falls inside the query scope.
        if (volumes is not { Length: > 0 }) {
            return null;
        }
        // Every volume search is started before any is awaited, so they run concurrently; the loop
        // below awaits them in volume order.
        var searchTasks = ParallelTasks.ConvertAll(volumes, x => {
            var volume = x.Item;
            var volumeScope = query.Scope?.ForVolume(volume.Name);
            return SearchAsync(filter, volume, volumeScope);
        });
        var keyword = query.Keyword;
        var total = 0;

        for (var i = 0; i < volumes.Length; i++) {
            var volume = volumes[i];
            var searchTask = searchTasks[i];
            // A failing volume is logged and skipped, so its total is not counted and its items
            // are dropped below because its task did not complete successfully.
            try {
                var searchResult = await searchTask;
                if (searchResult is not null && searchResult.Pagination is not null) {
                    total += searchResult.Pagination.Total;
                }
            } catch (Exception e) {
                log.LogError(e, "Error Execute USN File Search for Volume {Volume}, Keyword:{Keyword}", volume?.Name, keyword);
            }
        }

        // The summed total sizes the list and becomes the page total, so volumes reporting 30 and
        // 12 give 42.
        List<ScoredItem<UsnRecordListItem>> result = new(total);
        foreach (var searchTask in searchTasks) {
            // Every task has finished by now, so reading Result does not block.
            var searchResult = searchTask.IsCompletedSuccessfully ? searchTask.Result : null;
            if (searchResult is not null) {
                result.AddRange(searchResult.Items);
            }
        }
        if (result.Count == 0) {
            return null;
        }

        var pagination = query.Pagination;
        // The pooled records are sorted by ScoredItemComparer, highest first, and cut to
        // TakeCount; 40 pooled records with a TakeCount of 20 leave the 20 best.
        var takeCount = ((IHasTakeCount)pagination).TakeCount;
        var records = result
            .OrderByDescending(x => x, ScoredItemComparer.Instance)
            .Take(takeCount)
            .ToArray();
        // The builder is resolved as a disposable wrapper and released when this method returns.
        using var resultBuilder = iocResolver.ResolveAsDisposable<INtfsSearchResultBuilder>();
        var items = await resultBuilder.Object.BuildAsync(records);

        return new PaginatedResult<NtfsSearchResult>(new Page(pagination, total), items);
    }

    /// <summary>
    /// Returns null when the volume has no USN index; the DI scope and searcher live only for this
    /// one search.
    /// </summary>
    private async Task<PaginatedResult<ScoredItem<UsnRecordListItem>>?> SearchAsync(UsnFileSearchFilter filter, Volume volume, PathScope? scope) {
        var usnIndex = volumeProvider.GetUsnIndex(volume);
        if (usnIndex is null) {
            return null;
        }
        // The pagination is built from the filter and this volume's index file name.
        var pagination = UsnSearchHelper.CreatePagination(filter, GetFileName(volume));
        using var serviceScope = serviceScopeFactory.CreateScope();
        using var searcher = serviceScope.ServiceProvider.GetRequiredService<IUsnSearcher>();
        return await usnIndex.SearchAsync(new UsnSearchRequest(filter, scope, pagination), searcher);
    }

    public static string GetFileName(Volume volume) {
        return UsnIndex.GetFileName(volume);
    }
}
