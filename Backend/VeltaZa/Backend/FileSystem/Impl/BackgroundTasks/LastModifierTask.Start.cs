using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using NHibernate;
using VeltaZa.Backend.FileSystem.Entities;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.Outbox.Repository;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks;

/// <summary>
/// The last-modifier task at the program's start (before the volume indexes load their versions from its store): each
/// volume's latest index version from tz_NtfsDatabaseInfo into the store; and the save of a new version the volume
/// index (UsnIndex) hands it.
/// </summary>
partial class LastModifierTask : IAsyncInitService
{
    public ILogger<LastModifierTask> Logger { get; set; } = NullLogger<LastModifierTask>.Instance;

    public async Task InitAsync(IServiceScopeContext context)
    {
        Logger.LogInformation("Task last-modifier started");
        var session = ((IProvider<ISession>)_SessionFactory).Get();
        var rows = session.Query<LastModifierHistory>().ToList()
            .GroupBy(row => row.VolumeName)
            .Select(volume => volume.OrderByDescending(row => row.Date).First())
            .ToList();
        foreach (var row in rows)
        {
            var state = new NtfsDatabaseState(row.Id, row.VolumeName, row.Date)
            {
                EntryCount = row.EntryCount, FileCount = row.FileCount, DirectoryCount = row.DirectoryCount
            };
            await DispatchAsync(row, info => new LastModifierInfo
            {
                Values = info.Values.SetItem(state.Name, new LastModifierVolumeState { Volume = state })
            }, DispatchMode.Default);
        }

        Logger.LogInformation("Task last-modifier ended: {Count} volume index versions", rows.Count);
    }

    public Task SaveVersionAsync(NtfsDatabaseStateHolder command)
    {
        return ComputeAsync(new ComputeArg { Volume = command.GetState() });
    }
}
