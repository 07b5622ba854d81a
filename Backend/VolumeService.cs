/*
 * Tracks the OS volumes held in the store and answers lookups against them. ApplyVolumeChangeAsync
 * sends each change event to every hub client, copies its status onto a stored volume of the same
 * name, and appends unseen volumes on add, mount or ready events. GetTasksAsync registers a
 * background task that runs DetectChangesLoopAsync under the owner's cancellation token.
 * FindVolume and GetNtfsVolumes read the current state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.SignalR;
using System.Collections.Immutable;
using System.Linq;
using Priravio.Redux;
using Priravio.Startup.Init;
using VeltaZa;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Actions;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Core;

internal partial class VolumeService(OsVolumeStore A_0, IDispatcher A_1, Microsoft.Extensions.Logging.ILogger<VolumeService> A_2, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory A_3, Microsoft.AspNetCore.SignalR.IHubContext<AutoStartupHub> A_4) : AsyncStoreAccessor<VolumeState>(A_0, A_1), IVolumeService, IInit, IEntrySource {
    private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory scopeFactory = A_3;
    private readonly OsVolumeStore store = A_0;
    private readonly Microsoft.Extensions.Logging.ILogger<VolumeService> logger = A_2;
    private readonly Microsoft.AspNetCore.SignalR.IHubContext<AutoStartupHub> hubContext = A_4;

    public void b5(IServiceScopeContext A_0)
    {
    }

    public Task<VolumeState> ApplyVolumeChangeAsync(VolumeChanged A_0) => base.Update(A_0, state => {
        // The broadcast runs for every change, including those that leave the state unchanged.
        hubContext.Clients.All.SendAsync("Volume/VolumeChanged", A_0);

        var volume = A_0.Volume;
        var existing = state?.Volumes.FirstOrDefault(i => i.Name == volume.Name);

        // The status is changed on the stored object itself, so an Updated event can return the
        // same state and still show the new status.
        if (existing is not null && !ReferenceEquals(existing, volume))
        {
            existing.Status = volume.Status;
        }

        switch (A_0.Change)
        {
            case VolumeChangeKind.Updated:
                return state;

            case VolumeChangeKind.Added:
            case VolumeChangeKind.Mounted:
            case VolumeChangeKind.Ready:
            {
                // A volume already held by name is not added twice: a Mounted event for a held
                // "D:\" returns the current state.
                if (existing is not null) return state;

                return new VolumeState { Volumes = state.Volumes.Add(volume) };
            }

            default:
                // Any change kind other than the four listed throws.
                throw new ArgumentOutOfRangeException();
        }
    }, default);

    public async IAsyncEnumerable<ITaskOperation> GetTasksAsync(IServiceScopeContext A_0, BackgroundTaskOwner A_1)
    {
        yield return new DelegateTaskOperation<Unit>("VolumeChangeDetect", TaskName.FromShortName("磁盘挂载变更检测"), RunDetectionAsync);
    }

    public VolumeInfo? FindVolume(DirectoryInfo A_0) => FindVolume(A_0.FullName);

    public VolumeInfo? FindVolume(string? A_0)
    {
        // For "C:\data\x" the root is "C:\", which ComparePaths must report as equal to a volume
        // name.
        var root = Path.GetPathRoot(A_0);
        return GetState()
            .Volumes
            .FirstOrDefault(new Func<VolumeInfo, bool>((item) => FilePathHelper.ComparePaths(item.Name, root) == 0));
    }

    /// <summary>
    /// ToUpper lets a format reported as "ntfs" match too.
    /// </summary>
    public VolumeInfo[] GetNtfsVolumes() => GetState().Volumes.Where(item => item.IsReady() && item.DriveFormat.ToUpper() == "NTFS").ToArray();

    /// <summary>
    /// The owner's token is passed to Task.Run, so cancelling before the work starts stops it from
    /// running.
    /// </summary>
    private Task<Unit> RunDetectionAsync(TaskContext A_0) => Task.Run(async () => await DetectChangesLoopAsync(A_0), A_0.GetOwner().GetCancellationToken());

    internal static void eval_a(VolumeInfo[] A_0)
    {
    }
}
