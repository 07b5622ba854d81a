/*
 * Builds the file-system source state from the persisted source rows. LoadStateAsync queries every
 * FileSystemSource through the NHibernate session and pairs each one with its volume from the
 * topology state. It then logs the result and returns a state holding both an active list and an
 * unfiltered list. Mutate and MutateAsync do nothing, so nothing is written back from this loader.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Data.NHibernate;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio.Ddd.AppService;

namespace VeltaZa.Backend.FileSystem;

internal class FileSystemSourceStateLoader : IStateLoader<FileSystemSourceState>
{
    private readonly ISession db;
    private IStateService<FileSystemTopologyState> volumeService;
    private readonly ILogger<FileSystemSourceStateLoader> logger;

    public FileSystemSourceStateLoader(ISession db, IStateService<FileSystemTopologyState> volumeService, ILogger<FileSystemSourceStateLoader> logger)
    {
        this.db = db;
        this.volumeService = volumeService;
        this.logger = logger;
    }

    public void Mutate(FileSystemSourceState state)
    {
    }

    public Task MutateAsync(FileSystemSourceState state)
    {
        return Task.CompletedTask;
    }

    public async Task<FileSystemSourceState> LoadStateAsync()
    {
        // The null-coalescing fallback gives an empty list, so an empty table yields a state with
        // two empty arrays instead of failing.
        var sources = await db.Query<FileSystemSource>().ToListAsync() ?? new List<FileSystemSource>();
        var directories = sources
            .Select(MapToState)
            .ToImmutableArray();

        logger.LogInformation(
            "FileSystemSourceStateLoader loaded {SourceCount} sources from tz_FileSystemSource: {Directories}",
            directories.Length,
            string.Join(" | ", directories.Select(x => $"{x.Id}:{x.Directory}")));

        var state = new FileSystemSourceState();
        // Directories keeps only sources whose status is neither Removing nor Removed, while
        // AllDirectories keeps every row, so lookups that must still see sources being removed use
        // the second list.
        state.Directories_Set(directories.Where(x => x.Status != FileSystemSourceStates.Removing && x.Status != FileSystemSourceStates.Removed).ToImmutableArray());
        state.AllDirectories_Set(directories);

        return state;
    }

    private FileVolumeState GetVolume(FileSystemSource source)
    {
        // Casts to the concrete StateService to read its current State, so the injected topology
        // service must be that type or an InvalidCastException is thrown.
        var volume = ((StateService<FileSystemTopologyState>)volumeService).State.Volumes_Items()
            .FirstOrDefault(x => x.Id == source.VolumeId);
        if (volume != null)
        {
            return volume;
        }

        // When the topology has no volume with this id, a placeholder marked Offline is built
        // instead; network volume ids also get a Network drive type and a Simulated format.
        if (VolumeHelper.IsNetworkVolume(source.VolumeId))
        {
            return new FileVolumeState
            {
                Name = GetVolumeName(source),
                Status = FileVolumeStatus.Offline,
                DriveFormat = "Simulated",
                DriveType = DriveType.Network,
            };
        }

        return new FileVolumeState
        {
            Name = GetVolumeName(source),
            Status = FileVolumeStatus.Offline,
        };
    }

    private static string GetVolumeName(FileSystemSource source)
    {
        var volumeId = source.VolumeId;
        // For example, on Windows a volume id of C becomes C:\, while longer ids, and any id on
        // other platforms, are returned unchanged.
        if (PlatformHelper.IsWindows() && volumeId.Length == 1)
        {
            return volumeId + ":\\";
        }

        return volumeId;
    }

    private FileSystemSourceDirectoryState MapToState(FileSystemSource source)
    {
        return FileSystemSourceMapper.ToDirectoryState(source, GetVolume(source));
    }
}
