/*
 * Holds the OS drives as store state, seeded at construction from drives that report ready, each
 * mapped to a Volume through VolumeFactory. CreateVolumes filters lazily into volumes, while
 * GetReadyDrives filters eagerly into a DriveInfo array.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.IO;
using Priravio.Redux;
using VeltaZa.Backend.FileSystem.Actions;

namespace VeltaZa.Backend.FileSystem;

internal class OsVolumeStore : AsyncStore<VolumeState>
{
    readonly IServiceScopeFactory _scope;
    readonly ILogger<OsVolumeStore> _log;

    public OsVolumeStore(ILogger<OsVolumeStore> log, IServiceScopeFactory scope) : base(default, CreateInitialState(), StoreDispatchMode.b)
    {
        _log = log;
        _scope = scope;
    }

    static VolumeState CreateInitialState()
    {
        // The spread runs the lazy query right away, and null is passed as the factory.
        Volume[] volumes = [.. CreateVolumes(GetDrives(), null)];

        return new()
        {
            Volumes = ImmutableArray.ToImmutableArray(volumes)
        };
    }

    public static IEnumerable<Volume> CreateVolumes(IEnumerable<DriveInfo> volumes, IUid<Volume> factory)
    {
        return volumes.Where(drive => drive.IsReady)
                        .Select(drive => VolumeFactory.Create(drive, factory));
    }

    public static DriveInfo[] GetDrives()
    {
        return DriveInfo.GetDrives();
    }

    public static DriveInfo[] GetReadyDrives()
    {
        DriveInfo[] volumes = GetDrives();

        int ready_count = 0;
        for (int i = 0; i < volumes.Length; i++)
        {
            if (volumes[i].IsReady)
            {
                ready_count++;
            }
        }

        // If every drive is ready, the original array is returned without copying; with 3 of 3
        // ready, that same array comes back.
        if (ready_count == volumes.Length)
        {
            return volumes;
        }

        DriveInfo[] ready_only = new DriveInfo[ready_count];

        int dest_idx = 0;
        // The loop stops once ready_count slots are filled; for drives that are ready, not ready,
        // ready, the copy holds entries 0 and 2.
        for (int i = 0; dest_idx < ready_count && i < volumes.Length; i++)
        {
            DriveInfo drive = volumes[i];
            if (drive.IsReady)
            {
                ready_only[dest_idx++] = drive;
            }
        }

        return ready_only;
    }
}
