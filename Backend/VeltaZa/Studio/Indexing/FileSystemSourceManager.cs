/*
 * Manages file-system sources as a Redux-style state service and builds the scheduled setup jobs
 * for each source: directory ready check, file enumeration, index building, and a repair chain.
 * The constructor stores the injected collaborators. Each job factory wraps an async work method
 * in a SetupJob keyed per source. When a dependency handle is passed, the factory chains the job
 * after it. Repair creates a cleanup job first, then fetch and index jobs that both wait on that
 * cleanup. Interpolate keeps one refreshed source consistent across two immutable source arrays.
 */
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FormatModels.Index;
using VeltaZa.Library;
using VeltaZa.Study.FileSystem;
using VeltaZa.Studio.FileSystem.Native;

namespace VeltaZa.Studio.Indexing;

partial class FileSystemSourceManager
    : ReduxStateService<FileSystemSourceState>, IFileSystemSourceSelector, IFileSystemSource
{
    private readonly IPriravioNoticeInfoService noticeService;
    /// <summary>
    /// 源就绪检测器
    /// </summary>
    private ISourceReadyCheckerSelector sourceReadyCheckerSelector;
    private readonly FileSystemSourceManager self;
    private readonly IJobScheduler jobScheduler;
    private readonly ILogger logger;
    private readonly IProgressTrackerOperation progressService;
    private IModuleLifetime<FileSystemSourceManager> moduleLifetime;
    private IEnumerable<ISourceOperateChecker> checkerSource;
    private FileSystemSourceFactory sourceFactory;
    private ISourceFinder[] sourceFinders;
    private readonly SourceIndexStateRepository indexStateRepository;
    private SourceIndexRepository sourceIndexRepository;
    /// <summary>
    /// NonSerialized keeps this message field out of runtime serialization of the instance.
    /// </summary>
    [NonSerialized]
    private string statusMessage;

    public FileSystemSourceManager(
        IStateStore<FileSystemSourceState> store,
        IStateDispatcher dispatcher,
        IPriravioNoticeInfoService noticeService,
        ILogger<FileSystemSourceManager> logger,
        IJobScheduler jobScheduler,
        IModuleLifetime<FileSystemSourceManager> moduleLifetime,
        ISourceReadyCheckerSelector selector,
        IProgressTrackerOperation progressService,
        IEnumerable<ISourceOperateChecker> sourceOperateCheckers,
        SourceIndexStateRepository indexStateRepository,
        SourceIndexRepository sourceIndexRepository,
        FileSystemSourceFactory sourceFactory,
        ISourceFinder[] sourceFinders)
        : base(store, dispatcher)
    {
        this.noticeService = noticeService;
        this.logger = logger;
        this.jobScheduler = jobScheduler;
        self = this;
        this.moduleLifetime = moduleLifetime;
        sourceReadyCheckerSelector = selector;
        this.progressService = progressService;
        checkerSource = sourceOperateCheckers;
        this.indexStateRepository = indexStateRepository;
        this.sourceIndexRepository = sourceIndexRepository;
        this.sourceFactory = sourceFactory;
        this.sourceFinders = sourceFinders;
    }

    /// <summary>
    /// Recomputes the state for a single source key through ReduceSourceState and applies it in
    /// Dispatch mode, so only that key's slice is reduced.
    /// </summary>
    private Task<FileSystemSourceState> UpdateSourceStateAsync(SourceKey key)
    {
        return UpdateStateAsync(key, state => ReduceSourceState(state, key), StateUpdateMode.Dispatch);
    }

    /// <summary>
    /// Only a Ready result counts as ready; every other SourceReadyState value yields false.
    /// </summary>
    private bool IsSourceDirectoryReady(SourceInfo source)
    {
        return sourceReadyCheckerSelector.Check(source.Directory) == SourceReadyState.Ready;
    }

    internal SetupJob<int> CreateReadyCheckJob(SourceInfo source)
    {
        // The key combines the source id's ready-check key with the directory, so each source and
        // directory pair gets its own ready-check job.
        return new SetupJob<int>(
            JobKey.From(JobDescriptor.For(SourceJobKeys.ReadyCheck(source.Id)).With("SourceDirectoryReadyCheck", source.Directory).Build()),
            _ => CheckSourceDirectoryReadyAsync(source));
    }

    private SetupJob<IndexBuildResult> CreateIndexJob(SourceInfo source, JobHandle? dependency = null)
    {
        var job = new SetupJob<IndexBuildResult>(
            SourceInfoExtensions.GetIndexStateKey(source),
            JobDescriptor.Create("创建索引", source.Directory),
            context => BuildIndexAsync(context, source));
        // DependsOn receives null when no dependency is given and a one-element array otherwise;
        // the other job factories here follow the same pattern.
        job.DependsOn(dependency.HasValue ? new[] { dependency.Value } : null);
        return job;
    }

    internal SetupJob<IndexBuildResult> ResumeIndexSetupProcessBackgroundTask(SourceInfo source, IndexSetupState indexState, JobHandle? dependency = null)
    {
        // Resuming requires an existing index state that has not reached an end status; a finished
        // or missing state fails these assertions instead of producing a job.
        Assertion.Assert(indexState != null);
        Assertion.Assert(!indexState.Status.IsEnd());
        var job = new SetupJob<IndexBuildResult>(
            SourceInfoExtensions.GetIndexStateKey(source),
            JobDescriptor.Create("创建索引", source.Directory),
            context => ResumeIndexAsync(context, source, indexState));
        job.DependsOn(dependency.HasValue ? new[] { dependency.Value } : null);
        return job;
    }

    internal Task SetSourceFailedAsync(SourceInfo source, Exception exception, SetupContext context)
    {
        // The formatted exception text is cut to at most 1000 characters before it is stored as
        // the SetupFail message.
        var message = TruncateMessage(ExceptionFormatter.Format(exception));
        return SetSourceStatusAsync(source, context, SourceStatus.SetupFail, message);
    }

    internal Task SetSourceStatusAsync(SourceInfo source, SetupContext context, SourceStatus status, string message)
    {
        // Forwards to the five-argument overload, passing null as the final argument.
        return SetSourceStatusAsync(source, context, status, message, null);
    }

    /// <summary>
    /// Finds share in each array by Equals. If it is in neither array, both arrays come back
    /// unchanged and OnShare is not called. Otherwise the element is refreshed once, taken from
    /// left when present and from right otherwise, and OnShare runs once. The refreshed value then
    /// replaces the entry in every array that contains it. For example, with share at left[2] and
    /// absent from right, only left[2] is replaced.
    /// </summary>
    private static (ImmutableArray<SourceInfo> left, ImmutableArray<SourceInfo> right) Interpolate(
        ImmutableArray<SourceInfo> left,
        ImmutableArray<SourceInfo> right,
        SourceInfo share,
        Action<SourceInfo> OnShare)
    {
        int l = left.FindIndex(m => m.Equals(share)), r = right.FindIndex(m => m.Equals(share));
        if (l == -1 && r == -1)
        {
            return (left, right);
        }

        var aggregation = SourceInfoExtensions.Refresh(l != -1 ? left[l] : right[r]);
        OnShare(aggregation);
        if (l != -1)
        {
            left = left.SetItem(l, aggregation);
        }

        if (r != -1)
        {
            right = right.SetItem(r, aggregation);
        }

        return (left, right);
    }

    /// <summary>
    /// Example: a 1500-character message returns its first 1000 characters, while a message of 1000
    /// or fewer is returned as is. A null message throws on Length.
    /// </summary>
    private static string TruncateMessage(string message)
    {
        if (message.Length > 1000)
        {
            return message.Substring(0, 1000);
        }

        return message;
    }

    internal SetupJob<FileListSnapshot> CreateFetchJob(SourceInfo source, JobHandle? dependency = null)
    {
        // The same key serves as the job key and is passed into the enumeration work, so both
        // refer to one fetch state entry.
        var stateKey = GetFetchStateKey(source);
        var job = new SetupJob<FileListSnapshot>(
            stateKey,
            JobDescriptor.Create("枚举文件列表", source.Directory),
            context => EnumerateFilesAsync(context, source, stateKey));
        job.DependsOn(dependency.HasValue ? new[] { dependency.Value } : null);
        return job;
    }

    internal SetupJob<FileListSnapshot> ResumeFetchSetupProcessBackgroundTask(SourceInfo source, FetchSetupState fetchState, JobHandle? dependency = null)
    {
        var stateKey = GetFetchStateKey(source);
        // The saved fetch state must belong to this source's fetch key; its Id then becomes the
        // job key.
        Assertion.Assert(fetchState.Id == stateKey);
        var job = new SetupJob<FileListSnapshot>(
            fetchState.Id,
            JobDescriptor.Create("枚举文件列表", source.Directory),
            context => ResumeEnumerateFilesAsync(context, source, fetchState));
        job.DependsOn(dependency.HasValue ? new[] { dependency.Value } : null);
        return job;
    }

    internal Task<(SetupJob<int>, SetupJob<FileListSnapshot>, SetupJob<IndexBuildResult>)> CreateRepairJobsAsync(SourceInfo source, string reason, JobHandle? dependency = null)
    {
        // The cleanup key is derived from the source id with a ".RepairCleanup" suffix, so it is
        // separate from the fetch and index job keys.
        var cleanupJob = new SetupJob<int>(
            JobDescriptor.For(source.Id + ".RepairCleanup").With("RepairCleanup", source.Directory).Build().ToKey(),
            context => RepairCleanupAsync(context, source, reason));
        cleanupJob.DependsOn(dependency.HasValue ? new[] { dependency.Value } : null);

        // Both the fetch and index jobs depend on the cleanup handle; the index job is not chained
        // after the fetch job here.
        var fetchJob = CreateFetchJob(source, cleanupJob.GetHandle());
        var indexJob = CreateIndexJob(source, cleanupJob.GetHandle());
        // Nothing is awaited; the three jobs are returned already completed through
        // Task.FromResult.
        return Task.FromResult((cleanupJob, fetchJob, indexJob));
    }
}
