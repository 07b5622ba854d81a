using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Actions;

/// <summary>
/// The volume change detection (task "VolumeChangeDetect"): reads the drives again every few seconds and hands every
/// change to <c>eval_a(VolumeChanged)</c>: a drive not known yet is added, a known one takes its new status, a drive
/// that is gone becomes invalid. The volumes are the sources' loader's topology (FileSystemSourceStateLoader).
/// </summary>
internal partial class VolumeService : IStateLoader<VolumeState>
{
    public Task<VolumeState> LoadStateAsync() => Task.FromResult(GetState());

    internal static readonly TimeSpan DetectionInterval = TimeSpan.FromSeconds(5);

    private async Task<Unit> DetectChangesLoopAsync(TaskContext A_0)
    {
        var cancellation = A_0.GetOwner().GetCancellationToken();
        while (!cancellation.IsCancellationRequested)
        {
            try
            {
                await DetectChangesAsync();
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Volume change detection failed");
            }
            try
            {
                await Task.Delay(DetectionInterval, cancellation);
            }
            catch (OperationCanceledException)
            {
                break;
            }
        }
        return default;
    }

    /// <summary>Reads the drives again now (a change scan does so first).</summary>
    public Task RefreshAsync() => DetectChangesAsync();

    internal async Task DetectChangesAsync()
    {
        var current = OsVolumeStore.CreateVolumes(OsVolumeStore.GetDrives(), null).ToArray();
        var known = GetState().Volumes;
        foreach (var volume in current)
        {
            var existing = known.FirstOrDefault(i => i.Name == volume.Name);
            if (existing is null)
            {
                await ApplyVolumeChangeAsync(new VolumeChanged { Volume = volume, Change = VolumeChangeKind.Added });
            }
            else if (existing.Status != volume.Status)
            {
                await ApplyVolumeChangeAsync(new VolumeChanged { Volume = volume, Change = VolumeChangeKind.Updated });
            }
        }
        foreach (var gone in known.Where(i => i.Status == VolumeStatus.Valid && current.All(c => c.Name != i.Name)))
        {
            var volume = new VolumeInfo { Name = gone.Name, Id = gone.Id, DriveType = gone.DriveType, Status = VolumeStatus.Invalid };
            await ApplyVolumeChangeAsync(new VolumeChanged { Volume = volume, Change = VolumeChangeKind.Updated });
        }
    }
}
